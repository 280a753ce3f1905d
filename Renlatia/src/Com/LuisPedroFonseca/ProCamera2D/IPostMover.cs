/*
 * Contract for a component run with a time step through PostMove, with a settable integer order
 * value.
 */
namespace Com.LuisPedroFonseca.ProCamera2D
{
	public interface IPostMover
    {
    	int PMOrder { get; set; }
    	void PostMove(float deltaTime);
    }
}
