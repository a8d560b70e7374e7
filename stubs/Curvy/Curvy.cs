// Stand-in for Curvy splines (FluffyUnderware.Curvy): a spline is a Catmull-Rom curve through its
// child CurvySplineSegment objects (the control points, in child order), computed from their
// current local positions on each query, in the spline's local space. TF runs 0..1 with an equal
// share per segment, as Curvy's. SplineController only has Play, which moves nothing: no object
// built here has a controller.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FluffyUnderware.Curvy
{
	public class CurvySplineSegment : MonoBehaviour
	{
		public Vector3 localPosition { get { return transform.localPosition; } set { transform.localPosition = value; } }

		public float TF
		{
			get
			{
				List<CurvySplineSegment> points = transform.parent.GetComponent<CurvySpline>().ControlPoints;
				return points.Count > 1 ? (float)points.IndexOf(this) / (points.Count - 1) : 0f;
			}
		}
	}

	public class CurvySpline : MonoBehaviour
	{
		public List<CurvySplineSegment> ControlPoints
		{
			get
			{
				List<CurvySplineSegment> points = new List<CurvySplineSegment>();
				foreach (Transform child in transform)
				{
					CurvySplineSegment point = child.GetComponent<CurvySplineSegment>();
					if (point != null) { points.Add(point); }
				}
				return points;
			}
		}

		// The curve is computed from the points on every query, so there is nothing to rebuild.
		public void SetDirtyAll(bool dirtyCurve, bool dirtyOrientation) { }
		public void Refresh() { }

		// The segment holding tf and the position within it.
		int Segment(List<CurvySplineSegment> points, float tf, out float local)
		{
			int segments = points.Count - 1;
			float f = Mathf.Clamp(tf, 0f, 1f) * segments;
			int segment = Math.Min((int)f, segments - 1);
			local = f - segment;
			return segment;
		}

		Vector3 Point(List<CurvySplineSegment> points, int index)
		{
			return points[Math.Max(0, Math.Min(points.Count - 1, index))].localPosition;
		}

		public Vector3 Interpolate(float tf)
		{
			List<CurvySplineSegment> points = ControlPoints;
			if (points.Count < 2) { return points.Count == 1 ? points[0].localPosition : Vector3.zero; }
			float t;
			int i = Segment(points, tf, out t);
			Vector3 p0 = Point(points, i - 1), p1 = Point(points, i), p2 = Point(points, i + 1), p3 = Point(points, i + 2);
			return 0.5f * ((2f * p1) + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (t * t) + (3f * p1 - p0 - 3f * p2 + p3) * (t * t * t));
		}

		public Vector3 GetTangent(float tf, Vector3 position)
		{
			List<CurvySplineSegment> points = ControlPoints;
			if (points.Count < 2) { return Vector3.forward; }
			float t;
			int i = Segment(points, tf, out t);
			Vector3 p0 = Point(points, i - 1), p1 = Point(points, i), p2 = Point(points, i + 1), p3 = Point(points, i + 2);
			Vector3 d = 0.5f * ((p2 - p0) + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (2f * t) + (3f * p1 - p0 - 3f * p2 + p3) * (3f * t * t));
			return d.magnitude > 0f ? d.normalized : (p2 - p1).normalized;
		}

		// Blends the up vectors of the two control points around tf.
		public Vector3 GetOrientationUpFast(float tf)
		{
			List<CurvySplineSegment> points = ControlPoints;
			if (points.Count < 2) { return Vector3.up; }
			float t;
			int i = Segment(points, tf, out t);
			return Vector3.Lerp(points[i].transform.localRotation * Vector3.up, points[i + 1].transform.localRotation * Vector3.up, t).normalized;
		}
	}
}

namespace FluffyUnderware.Curvy.Controllers
{
	public class SplineController : MonoBehaviour
	{
		public void Play() { }
	}
}
