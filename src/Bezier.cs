using UnityEngine;

/// <summary>
/// Cubic Bézier curve through p0 and p3, pulled toward p1 and p2. t is clamped to 0..1, as Curve.GetPoint does.
/// </summary>
public static class Bezier {

    public static Vector3 GetPoint(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t) {
        t = Mathf.Clamp01(t);
        float invT = 1f - t;
        // Cubic Bernstein weights, which sum to 1.
        return invT * invT * invT * p0 + 3f * invT * invT * t * p1 + 3f * invT * t * t * p2 + t * t * t * p3;
    }

    public static Vector3 GetFirstDerivative(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t) {
        t = Mathf.Clamp01(t);
        float invT = 1f - t;
        return 3f * invT * invT * (p1 - p0) + 6f * invT * t * (p2 - p1) + 3f * t * t * (p3 - p2);
    }
}
