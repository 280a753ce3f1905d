/*
 * Contract for a component that takes a time step and a size delta and returns an adjusted delta,
 * with a settable integer order value.
 */
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
	public interface ISizeDeltaChanger
    {
    	int SDCOrder { get; set; }
    	float AdjustSize(float deltaTime, float originalDelta);
    }
}
