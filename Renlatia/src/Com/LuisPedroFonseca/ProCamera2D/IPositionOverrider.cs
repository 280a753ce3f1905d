/*
 * Contract for a component that takes a time step and a position and returns a replacement
 * position, with a settable integer order value.
 */
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
	public interface IPositionOverrider
    {
    	int POOrder { get; set; }
    	Vector3 OverridePosition(float deltaTime, Vector3 originalPosition);
    }
}
