/*
 * Lists four door directions: left, right, up and down.
 */
namespace Com.LuisPedroFonseca.ProCamera2D.TopDownShooter
{
	public enum DoorDirection { Left, Right, Up, Down }
}
