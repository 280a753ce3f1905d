/*
 * Contract for a component that takes a time step and a size and returns a replacement size, with
 * a settable integer order value.
 */
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
	public interface ISizeOverrider
    {
    	int SOOrder { get; set; }
    	float OverrideSize(float deltaTime, float originalSize);
    }
}
