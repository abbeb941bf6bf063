/*
 * A cubic Bezier curve from st to en shaped by two control points. It gives the position and
 * derivative for t in [0,1] and draws itself as gizmos.
 */
using System;
using UnityEngine;

[Serializable]
public class CubicBez  
{ 
	public Vector3 st;
	public Vector3 en;
	public Vector3 ctrl1;
	public Vector3 ctrl2;

	public CubicBez(Vector3 st, Vector3 en, Vector3 ctrl1, Vector3 ctrl2)
	{
		this.st = st;
		this.en = en;
		this.ctrl1 = ctrl1;
		this.ctrl2 = ctrl2;
	}

	public Vector3 Interp(float t)
	{ 
		float omt = 1f - t;
		return omt * omt * omt * st + 3f * omt * omt * t * ctrl1 + 3f * omt * t * t * ctrl2 + t * t * t * en;
	}
 
	public Vector3 Velocity(float t)
	{
		// This is the derivative of Interp in t: at t = 0 it equals 3*(ctrl1 - st), and at t = 1
		// it equals 3*(en - ctrl2).
		return(-3 * st + 9 * ctrl1 - 9 * ctrl2 + 3 * en) * t * t + (6 * st - 12 * ctrl1 + 6 * ctrl2) * t - 3 * st + 3 * ctrl1;
	}

	public void GizmoDraw(float t)
	{
		Gizmos.color = Color.red;
		// Red lines show the two control handles, and the white polyline samples the curve at 20
		// steps.
		Gizmos.DrawLine(st, ctrl1); Gizmos.DrawLine(ctrl2, en);
		
		Gizmos.color = Color.white;
		Vector3 prv = st;
		for(int i = 1; i <= 20; i++)
		{
			float r = i/20.0f;
			
			Vector3 nxt = Interp(r);
			Gizmos.DrawLine(nxt, prv);
			prv = nxt;
		}
		
		Gizmos.color = Color.blue;
		Vector3 cur = Interp(t);
		Gizmos.DrawLine(cur, cur + Velocity(t));
	}
}
