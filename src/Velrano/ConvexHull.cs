/*
 * Two convex-hull routines over 2D points, each returning the hull as indices into the input list.
 * GrahamScan picks the lowest point as pivot, sorts the points by angle around it and keeps only
 * turning points on a stack. ConvexHull.GiftWrap walks from a leftmost point, choosing each next
 * hull point by cross-product sign until it returns to the start. Both map hull points back with
 * IndexOf, so a duplicated input point yields its first index.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Velrano {
    public class GrahamScan {
        /// <summary>
        /// Scan sets this before sorting and PointCompare reads it, so the sort depends on it.
        /// </summary>
        public Vector2 Pivot { get; set; }

        public int[] Scan(IList<Vector2> points) {
            int first = 0;
            int n = points.Count;
            // The lowest y wins, with ties broken by the lowest x; for (2,0), (0,0), (1,3) the
            // pivot is (0,0).
            for (int i = 1; i < n; i++) {
                Vector2 point = points[i];
                if (point.y < points[first].y) {
                    first = i;
                } else if (point.y == points[first].y) {
                    if (point.x < points[first].x) {
                        first = i;
                    }
                }
            }

            Pivot = points[first];

            Vector2[] array = new Vector2[points.Count];
            points.CopyTo(array, 0);
            List<Vector2> sortedPoints = new List<Vector2>(array);
            sortedPoints.Sort(PointCompare);
            // The pivot is now both first and, through AngleCompare, last among the n+1 entries,
            // so indices 1 to n-1 hold the other points in angle order.
            sortedPoints.Insert(0, Pivot);

            Stack<Vector2> hull = new Stack<Vector2>();
            // The last point in angle order sits under the pivot so the scan's final step closes
            // the loop; it gets pushed again at the end, and the final Pop removes that second
            // copy.
            hull.Push(sortedPoints[n - 1]);
            hull.Push(Pivot);
            for (int i = 1; i < n;) {
                Vector2 top = hull.Pop();
                Vector2 next = hull.Peek();
                hull.Push(top);
                float wiseness = ccw(top, next, sortedPoints[i]);
                // A positive ccw keeps the new point; zero or negative pops the top and retests
                // the same point, so collinear points are dropped.
                if (wiseness > 0) {
                    hull.Push(sortedPoints[i]);
                    i++;
                } else {
                    hull.Pop();
                }
            }
            hull.Pop();
            List<int> convex = new List<int>();

            foreach (Vector2 hullPoint in hull) {
                convex.Add(points.IndexOf(hullPoint));
            }

            return convex.ToArray();
        }

        private int PointCompare(Vector2 p1, Vector2 p2) {
            if (p1.x == p2.x && p1.y == p2.y) return 0;
            // A true result sorts p1 after p2; with pivot (0,0), (1,0) goes after (0,1), so
            // steeper angles come first.
            if (AngleCompare(Pivot, p1, p2)) {
                return 1;
            } else {
                return -1;
            }
        }

        private static float ccw(Vector2 p, Vector2 q, Vector2 r) {
            return (r.x - q.x) * (p.y - q.y) - (r.y - q.y) * (p.x - q.x);
        }

        private bool AngleCompare(Vector2 pivot, Vector2 p1, Vector2 p2) {
            if (Area(pivot, p1, p2) == 0) {
                // For points collinear with the pivot, the farther one counts as smaller, so the
                // nearer comes first; the pivot itself counts as largest and sorts last.
                return p1 == pivot || p2 != pivot && Vector2.Distance(pivot, p1) > Vector2.Distance(pivot, p2);
            } else {
                Vector2 A = p1 - pivot;
                Vector2 B = p2 - pivot;

                return (Mathf.Atan2(A.y, A.x) - Mathf.Atan2(B.y, B.x)) < 0.0f;
            }
        }

        /// <summary>
        /// Twice the signed triangle area by the shoelace formula; zero means the three points are
        /// collinear.
        /// </summary>
        private float Area(Vector2 p1, Vector2 p2, Vector2 p3) {
            return (p1.x * p2.y - (p1.y * p2.x) + p2.x * p3.y - (p2.y * p3.x) + p3.x * p1.y - p3.y * p1.x);
        }
    }
	public class ConvexHull {
        /**
     * Uses the Gift Wrapping Algorithm
     * 
     */
        public static int[] GiftWrap(IList<Vector2> points) { 
            List<Vector2> sorted = new List<Vector2>(points);
            // The sort uses x only, so among points sharing the leftmost x any of them may come
            // first.
            sorted.Sort(LeftmostCompare);
            Vector2[] outPoints = new Vector2[points.Count];
            Vector2 outPoint = sorted[0];

            Vector2 candidate = Vector2.zero;
            int counter = 0;
            do {
                outPoints[counter] = outPoint;
                candidate = sorted[0];
                for (int i = 1; i < sorted.Count; i++) {
                    // A positive ccw means sorted[i] lies left of the line from outPoint to
                    // candidate, so the candidate swings toward it; a candidate equal to the
                    // current point is always replaced.
                    if (Equals(candidate, outPoint) || ccw(outPoint, candidate, sorted[i]) > 0)
                        candidate = sorted[i];
                }
                counter += 1;
                outPoint = candidate;
            }
            while (candidate != sorted[0]);
            List<int> convex = new List<int>();
            System.Array.Resize(ref outPoints, counter);
            foreach (Vector2 hullPoint in outPoints) {
                int index = points.IndexOf(hullPoint);
                if (index > -1)
                    convex.Add(index);
            }
            return convex.ToArray();
        }
        public static int LeftmostCompare(Vector2 p1, Vector2 p2) {
            if (p1.x == p2.x) return 0;
            if (p1.x < p2.x) return -1;
            return 1;
        }

        public static bool Equals(Vector2 p1, Vector2 p2) {
            return p1.x == p2.x && p1.y == p2.y;
        }

        public static float ccw(Vector2 p1, Vector2 p2, Vector2 p3) {
            return (p2.x - p1.x) * (p3.y - p1.y) - (p2.y - p1.y) * (p3.x - p1.x);
        }
	}
}
