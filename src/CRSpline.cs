/*
 * A Catmull-Rom spline through the pts array. Interp and Velocity map a global t in [0,1] onto one
 * of pts.Length - 3 segments and evaluate the position or derivative on it from four consecutive
 * points, and GizmoDraw samples both for editor display.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

[Serializable]
public class CRSpline
{
	public Vector3[] pts;

	public CRSpline(params Vector3[] pts)
	{ 
		this.pts = new Vector3[pts.Length];
		Array.Copy(pts, this.pts, pts.Length);
	}

	public CRSpline(params Vector2[] pts)
	{
		this.pts = new Vector3[pts.Length];
		for (int i=0;i<pts.Length;i++)
			this.pts[i] = new Vector3(pts[i].x - 512f, -pts[i].y + 384f, -0.7f);
	}

	public Vector3 Interp(float t)
	{
		// Each segment reads four consecutive points, so at least four points are needed; 6 points
		// give 3 segments.
		int mint = pts.Length - 3;
		// Example with 6 points: t = 0.5 gives mint 3, key 1 and u 0.5; at t = 1 the Min holds key
		// at 2, so u becomes 1 and no point past the array is read.
		int key = Mathf.Min(Mathf.FloorToInt(t * mint), mint - 1);
		
		float u = t * mint - key; 
		Vector3 a = this.pts[key];
		Vector3 b = this.pts[key + 1];
		Vector3 c = this.pts[key + 2];
		Vector3 d = this.pts[key + 3];
		return 0.5f * ((-a + 3f * b - 3f * c + d) * (u * u * u) + (2f * a - 5f * b + 4f * c - d) * (u * u) + (-a + c) * u + 2f * b);
	}

	public Vector3 Velocity(float t)
	{
		int mint = pts.Length - 3;
		int key = Mathf.Min(Mathf.FloorToInt(t * mint), mint - 1);
		
		float u = t * mint - key;
		Vector3 a = pts[key];
		Vector3 b = pts[key + 1];
		Vector3 c = pts[key + 2];
		Vector3 d = pts[key + 3];
		// This is the derivative of Interp with respect to the local u, not t; multiply by mint to
		// get it per unit of t.
		return 1.5f * (-a + 3f * b - 3f * c + d) * (u * u) + (2f * a - 5f * b + 4f * c - d) * u + 0.5f * c - 0.5f * a;
	}

	public void GizmoDraw(float t)
	{
		Gizmos.color = Color.white;
		// The curve is drawn as 20 straight pieces, then a blue line shows the velocity at t.
		Vector3 prv = Interp(0);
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
