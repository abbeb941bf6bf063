/*
 * Builds a uniform cubic B-spline from 2D control points and caches it as a polyline for lookups.
 * The constructor steps finely through every four-point window. It keeps only samples that move at
 * least half a unit in x or y, and sums the straight-line gaps between kept samples into
 * allDistance. GetPoint and GetPointByDistance index into that cached list, while Interpolate
 * evaluates the curve directly for sampling and gizmo drawing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BSpline
{
  public Vector3[] pts;
  public List<Vector3> allPts = new List<Vector3>();
  public float allDistance;

  /// <summary>
  /// Needs at least four control points, because Interpolate(0, 0) reads pts[0] to pts[3]; the
  /// implicit Vector2 to Vector3 conversion gives each stored point a z of 0.
  /// </summary>
  public BSpline(params Vector2[] _pts)
  {
    pts = new Vector3[_pts.Length];
    for (int i = 0; i < _pts.Length; i++)
    {
      pts[i] = _pts[i];
    }
    Vector3 prevP = Interpolate(0, 0);
    allPts.Add(prevP);
    for (int currPt = 0; currPt < pts.Length - 3; currPt++)
    {
      for (float t=0.0f; t<=1.0f; t+=0.0005f)
      {
        Vector3 currP = Interpolate(currPt, t);
        // A sample is kept only if it differs from the last kept point by at least 0.5 in x or in
        // y, so allDistance measures this coarser polyline rather than every tiny step.
        if (Math.Abs(allPts[allPts.Count - 1].x - currP.x) < 0.5f &&
          Math.Abs(allPts[allPts.Count - 1].y - currP.y) < 0.5f)
        {
          continue;
        }

        allPts.Add(currP);
        allDistance += (float)Math.Sqrt(Math.Pow(currP.x - prevP.x, 2) + Math.Pow(currP.y - prevP.y, 2));
        prevP = currP;
      }
    }
  }

  public Vector3 GetPoint(float _t)
  {
    int count = allPts.Count - 3;
    // Maps t by sample index, clamped to count - 1, so the last three samples are never returned:
    // with 103 samples, count is 100, t 0.5 gives index 50 and t 1 gives 99.
    int currPt = Mathf.Min(Mathf.FloorToInt(_t * count), count - 1);

    return allPts[currPt];
  }

  public Vector3 GetPointByDistance(float distance, out bool end)
  {
    end = false;
    // Distance becomes a fraction of the sampled length, so 50 of 200 gives t 0.25; past the end,
    // end is set and the index clamps to the last usable sample.
    float _t = distance / allDistance;
    if (_t >= 1.0f)
    {
      end = true;
    }

    int count = allPts.Count - 3;
    int currPt = Mathf.Min(Mathf.FloorToInt(_t * count), count - 1);

    return allPts[currPt];
  }

  public float RemainingDistance(float distance)
  {
    return (allDistance - distance);
  }

  public Vector3 Interpolate(int currPt, float _t)
  {
    float oneMinusT = 1.0f - _t;
    float t2 = _t * _t;
    float t3 = t2 * _t;

    // Uniform cubic B-spline basis over pts[currPt] to pts[currPt + 3], divided by 6 below; at t =
    // 0 the weights are 1, 4, 1, 0, so a segment starts at (p0 + 4p1 + p2) / 6, not at p0.
    float tx = oneMinusT * oneMinusT * oneMinusT * pts[currPt + 0].x;
    float ty = oneMinusT * oneMinusT * oneMinusT * pts[currPt + 0].y;
    float _x = (3 * t3 - 6 * t2 + 0 * _t + 4) * pts[currPt + 1].x;
    float _y = (3 * t3 - 6 * t2 + 0 * _t + 4) * pts[currPt + 1].y;
    float x_ = (-3 * t3 + 3 * t2 + 3 * _t + 1) * pts[currPt + 2].x;
    float y_ = (-3 * t3 + 3 * t2 + 3 * _t + 1) * pts[currPt + 2].y;
    float _tx = (t3 + 0 * t2 + 0 * _t + 0) * pts[currPt + 3].x;
    float _ty = (t3 + 0 * t2 + 0 * _t + 0) * pts[currPt + 3].y;

    Vector3 pos;
    pos.x = (tx + _x + x_ + _tx) / 6.0f;
    pos.y = (ty + _y + y_ + _ty) / 6.0f;
    pos.z = -1.0f;
    return pos;
  }

  public void GizmoDraw(float t)
  {
    Gizmos.color = Color.white;

    Vector3 prevP = Interpolate(0, 0);
    for (int currPt = 0; currPt < pts.Length - 3; currPt++)
    {
      for (float ti = 0; ti <= 1.0f; ti += 0.005f)
      {
        Vector3 currP = Interpolate(currPt, ti);
        Gizmos.color = Color.red;
        Gizmos.DrawLine(currP, prevP);
        Gizmos.color = Color.green;
        Gizmos.DrawLine(currP, currP - new Vector3(0, 0.1f, 0));
        prevP = currP;
      }
    }

    Gizmos.color = Color.blue;
  }

  public float DistanceToPoint(Vector3 point)
  {
    // Uses full 3D distance, and every cached sample has z of -1, so the query point's z adds to
    // the result.
    return allPts.Min(a => Vector3.Distance(point, a));
  }
}
