/*
 * Lists the plane pairs for movement: XY, XZ or YZ.
 */
namespace Com.LuisPedroFonseca.ProCamera2D
{
	public enum MovementAxis { XY, XZ, YZ }
}
