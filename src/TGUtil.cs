/*
 * Holds geometry helpers: a Catmull-Rom spline over a copied point array, a left/right test and a
 * look-at basis builder. Evaluate maps t across all sections of the spline, and the static helpers
 * do not depend on it.
 */
using UnityEngine;

// A collection of helper data structures and algorithms.
public class CatmullRomSpline
{
    private Vector3[] _points;

    public CatmullRomSpline(Vector3[] points)
    {
        // Copying keeps later changes to the caller's array from moving the curve.
        this._points = new Vector3[points.Length];
        System.Array.Copy(points, this._points, points.Length);
    }

    public Vector3 Evaluate(float t)
    {
        int numSections = _points.Length - 3;
        if (numSections < 1)
        {
            Debug.Log("Not enough points; you need to define at least 4 points to use the Catmull-Rom spline");
            return Vector3.zero;
        }
        // Six points give three sections, so t=0.5 picks section 1 with u=0.5, halfway between
        // points 2 and 3. The Min clamp keeps t=1 in the last section with u=1, so the curve ends
        // on the second-to-last point.
        int currPt = Mathf.Min(Mathf.FloorToInt(t * numSections), numSections - 1);
        float u = t * numSections - currPt;

        Vector3 a = _points[currPt];
        Vector3 b = _points[currPt + 1];
        Vector3 c = _points[currPt + 2];
        Vector3 d = _points[currPt + 3];

        return 0.5F * ((-a + 3F * b - 3F * c + d) * (u * u * u)
                        + (2F * a - 5F * b + 4F * c - d) * (u * u)
                        + (-a + c) * u
                        + 2F * b);
    }
}

public static class TgHelper
{
    public static float LeftRight(Vector3 forward, Vector3 targetDir, Vector3 up)
    {

        Vector3 perp = Vector3.Cross(forward, targetDir);
        float dir = Vector3.Dot(perp, up);

        // This takes the sign of (forward × targetDir)·up: forward +z, target +x and up +y give 1.
        if (dir > 0)
        {//right
            return 1.0f;
        }
        else if (dir < 0)
        {//left
            return -1.0f;
        }
        else
        {// forward or backward
            return 0.0f;
        }
    }

    public static Vector3[] LookAt(Transform looker, Transform target)
    {
        // Equal positions would give a zero forward vector, so the current axes are returned
        // instead.
        if (looker.position == target.position)
            return new Vector3[3] { looker.transform.forward, looker.transform.up, looker.transform.right };

        Vector3 forward = Vector3.zero;
        Vector3 up = Vector3.zero;
        Vector3 right = Vector3.zero;

        forward = target.position - looker.transform.position;
        forward.Normalize();

        up = looker.transform.up;
        up.Normalize();

        right = Vector3.Cross(up, forward);

        return new Vector3[3] { forward, up, right };
    }
}
