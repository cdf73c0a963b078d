/*
 * Quadratic Bezier through three control points, optionally drawn as cyan debug lines for ten
 * seconds when built.
 */
using UnityEngine;

public class Curve
{
    public bool drawCurve;
    public Vector3[] points = new Vector3[3];

    public Curve(Vector3 _p0, Vector3 _p1, Vector3 _p2, bool _tdraw)
    {
        drawCurve   = _tdraw;
        points      = new Vector3[] {_p0, _p1, _p2 } ;

        if (drawCurve)
        {
            int segment = 10;
            
            Vector3 point;
            Vector3 prevPoint = GetPoint(0f);
            for (int i = 0; i <= segment; i++)
            {
                // Takes eleven samples from t = 0 to 1, so the first line runs from the start
                // point to itself.
                float t = (float) i / segment;
                point   = GetPoint(t);
                Debug.DrawLine(prevPoint, point, Color.cyan, 10f, true);

                prevPoint = point;
            }
        }
    }

    public Vector3 GetPoint(float t)
    {
        t = Mathf.Clamp01(t);

        float invT = 1 - t;
        // At t = 0.5 the three points are weighted 0.25, 0.5 and 0.25.
        return invT * invT * points[0] + 2 * invT * t * points[1] + t * t * points[2];
    }
}
