/*
 * Lists two trigger shapes: a circle or a rectangle.
 */
namespace Com.LuisPedroFonseca.ProCamera2D
{
    public enum TriggerShape { CIRCLE, RECTANGLE }	
}
