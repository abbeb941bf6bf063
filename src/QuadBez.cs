/*
 * A quadratic Bezier curve from st to en, bent toward one control point. Interp and Velocity give
 * the position and derivative for t in [0,1], and GizmoDraw shows the control polygon, a 20-step
 * curve and the velocity at t.
 */
using System;
using UnityEngine;

[Serializable]
public class QuadBez
{
	public Vector3 st;
	public Vector3 en;
	public Vector3 ctrl;

	public QuadBez(Vector3 st, Vector3 en, Vector3 ctrl)
	{
		this.st = st;
		this.en = en;
		this.ctrl = ctrl;
	}

	public Vector3 Interp(float t)
	{
		float omt = 1 - t;
		return omt * omt * st + 2 * omt * t * ctrl + t * t * en;
	}

	public Vector3 Velocity(float t)
	{
		// At t = 0 this equals 2*(ctrl - st), and at t = 1 it equals 2*(en - ctrl).
		return (2 * st - 4 * ctrl + 2 * en) * t +
			   2 * ctrl - 2 * st;
	}

	public void GizmoDraw(float t)
	{
		Gizmos.color = Color.red;
		Gizmos.DrawLine(st, ctrl); Gizmos.DrawLine(ctrl, en);

		Gizmos.color = Color.white;
		Vector3 prv = st;
		for (int i = 1; i <= 20; i++)
		{
			float r = i / 20.0f;

			Vector3 nxt = Interp(r);
			Gizmos.DrawLine(nxt, prv);
			prv = nxt;
		}

		Gizmos.color = Color.blue;
		Vector3 cur = Interp(t);
		Gizmos.DrawLine(cur, cur + Velocity(t));
	}
}
