/*
 * Contract for a component that takes a time step and a position delta and returns an adjusted
 * delta, with a settable integer order value.
 */
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
	public interface IPositionDeltaChanger
    {
    	int PDCOrder { get; set; }
    	Vector3 AdjustDelta(float deltaTime, Vector3 originalDelta);
    }
}
