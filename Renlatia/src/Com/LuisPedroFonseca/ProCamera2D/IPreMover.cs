/*
 * Contract for a component run with a time step through PreMove, with a settable integer order
 * value.
 */
namespace Com.LuisPedroFonseca.ProCamera2D
{
	public interface IPreMover
    {
    	int PrMOrder { get; set; }
    	void PreMove(float deltaTime);
    }
}
