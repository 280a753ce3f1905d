/*
 * Lists three update timings: LateUpdate, FixedUpdate or manual.
 */
namespace Com.LuisPedroFonseca.ProCamera2D
{
	public enum UpdateType { LateUpdate, FixedUpdate, ManualUpdate }
}
