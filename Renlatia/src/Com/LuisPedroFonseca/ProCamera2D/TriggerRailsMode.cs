/*
 * Lists two rail trigger actions: disable or enable.
 */
namespace Com.LuisPedroFonseca.ProCamera2D
{
	public enum TriggerRailsMode { Disable, Enable }
}
