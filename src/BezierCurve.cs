using UnityEngine;

/// <summary>
/// A Bezier curve over the control points set in the scene: it starts at the first point and ends
/// at the last, the points between pull it toward them.
/// </summary>
public class BezierCurve : MonoBehaviour
{
	public Transform[] controlPoints;

	/// <summary>
	/// De Casteljau's construction for t from 0 to 1.
	/// </summary>
	public Vector3 GetPointAt(float t)
	{
		Vector3[] points = new Vector3[controlPoints.Length];
		for (int i = 0; i < points.Length; i++)
		{
			points[i] = controlPoints[i].position;
		}
		for (int n = points.Length - 1; n > 0; n--)
		{
			for (int i = 0; i < n; i++)
			{
				points[i] = Vector3.Lerp(points[i], points[i + 1], t);
			}
		}
		return points[0];
	}
}
