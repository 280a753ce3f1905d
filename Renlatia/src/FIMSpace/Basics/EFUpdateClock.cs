/*
 * Lists three update timings: Update, LateUpdate or FixedUpdate.
 */
namespace FIMSpace.Basics
{
    public enum EFUpdateClock { Update, LateUpdate, FixedUpdate }
}
