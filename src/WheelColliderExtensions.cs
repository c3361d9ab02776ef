/*
 * Sets the forward and sideways friction stiffness of a WheelCollider, with a one-value overload
 * that applies the same stiffness to both.
 */
using UnityEngine;

public static class WheelColliderExtensions
{
	public static void SetFrictionStiffness(this WheelCollider wc, float forward, float side)
	{
		// WheelFrictionCurve is a struct, so the copy must be changed and assigned back before the
		// change takes effect.
		WheelFrictionCurve forwardFriction = wc.forwardFriction;
		forwardFriction.stiffness = forward;
		wc.forwardFriction = forwardFriction;
		WheelFrictionCurve sidewaysFriction = wc.sidewaysFriction;
		sidewaysFriction.stiffness = side;
		wc.sidewaysFriction = sidewaysFriction;
	}

	public static void SetFrictionStiffness(this WheelCollider wc, float forwardAndSide)
	{
		wc.SetFrictionStiffness(forwardAndSide, forwardAndSide);
	}
}
