using UnityEngine;

/// <summary>
/// Cubic Bézier curves chained by shared end points: 3n+1 control points, given in local space, make n
/// curves. t runs from 0 to 1 across all of them, and points and directions come back in world space.
/// </summary>
public class BezierSpline : MonoBehaviour {

    public Vector3[] points;

    private bool loop;

    /// <summary>
    /// A looped spline is closed: setting it moves the last point onto the first, so t=1 meets t=0.
    /// </summary>
    public bool Loop {
        get {
            return loop;
        }
        set {
            loop = value;
            if(value) {
                points[points.Length - 1] = points[0];
            }// if
        }
    }

    public Vector3 GetPoint(float t) {
        int i = ToCurve(ref t);
        return transform.TransformPoint(Bezier.GetPoint(points[i], points[i + 1], points[i + 2], points[i + 3], t));
    }

    public Vector3 GetDirection(float t) {
        int i = ToCurve(ref t);
        // Subtracting the position drops the translation, as BezierCurve.GetVelocity does.
        return (transform.TransformPoint(Bezier.GetFirstDerivative(points[i], points[i + 1], points[i + 2], points[i + 3], t))
            - transform.position).normalized;
    }

    /// <summary>
    /// Turns the spline's t into the index of the first point of its curve and the t along that curve.
    /// </summary>
    private int ToCurve(ref float t) {
        int curveCount = (points.Length - 1) / 3;
        if(t >= 1f) {
            t = 1f;
            return points.Length - 4;
        }// if
        t = Mathf.Clamp01(t) * curveCount;
        int curve = (int)t;
        t -= curve;
        return curve * 3;
    }
}
