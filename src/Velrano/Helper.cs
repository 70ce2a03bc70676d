/*
 * Static Unity helpers with no shared state: each works only from its arguments and Unity globals
 * such as Physics, Input, Random and the main camera. Most geometry treats x–z as the ground
 * plane, and 2D results map their y onto world z. Several functions build on one another:
 * GizmoCircle passes GenerateCircle's points to DrawGizmoCircleArray, DrawGizmoText passes digit
 * glyphs to TracePoints, the list form of GenerateSineWave runs the two-point form per segment,
 * which places each point with GenerateSineWavePoint, and AnimatedRotate runs DoAnimatedRotate as
 * a coroutine. The Gizmos calls draw only when made from a gizmo callback such as OnDrawGizmos.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Velrano {
    public static class Helper {
        /// Checks visibility between the looker and target, above a certain angle, closer than a certain distance
        public static bool LineOfSight(GameObject looker, GameObject target, float viewingAngle, float viewingDistance) {
                RaycastHit hit;
                // Vector3.Angle gives degrees in 0–180, so viewingAngle is a half-angle in
                // degrees. The Linecast's first hit must be the target's own GameObject, not a
                // child collider, and it must lie within viewingDistance.
                if (Vector3.Angle(target.transform.position - looker.transform.position, looker.transform.forward) <= viewingAngle 
                        && Physics.Linecast(looker.transform.position, target.transform.position, out hit) && hit.collider.gameObject == target
                    && hit.distance <= viewingDistance) {
                    return true;
                } else {
                    return false;
                }
            }
        public static List<Vector3> GenerateSineWave (Vector3 p1,Vector3 p2, float frequency,float amplitude,float phase){
                List<Vector3> points = new List<Vector3>();
                // The differences run from p2 toward p1, so the wave starts at p2 and heads toward
                // p1; y is ignored and every output point has y = 0.
                float xdist = p1.x - p2.x;
                float zdist = p1.z - p2.z;
                float lineLength = Mathf.Sqrt(Mathf.Pow(xdist,2) + Mathf.Pow(zdist,2));
                float angle = Mathf.Atan2(zdist,xdist);
                //angle of linear line
                float spacePerUnit = 1/lineLength;
                //hacky
                for(float i = 0;i <= 1;i+= spacePerUnit){
                    float relativeX = i*lineLength; //to give amplitude a bit more niceness
                    // Because i only spans 0..1, frequency is radians across the whole segment,
                    // whatever its length.
                    float relativeY = amplitude*Mathf.Sin(frequency*i+phase);
                    Vector3 finalPos = GenerateSineWavePoint(relativeX,relativeY,p2,angle);
                    points.Add(finalPos);
                }
                return points;
            }
        
        public static Vector3 GenerateSineWavePoint(float x, float y, Vector3 point, float angle){
                // Rotates the local offset (x along the line, y across it) by angle in the x–z
                // plane, then shifts it by point.
                float xPrime = x*Mathf.Cos(angle) - y*Mathf.Sin(angle) + point.x; //pull the trig is black magic card
                float zPrime = x*Mathf.Sin(angle) + y*Mathf.Cos(angle) + point.z; //pull the trig is black magic card
                return new Vector3(xPrime,0,zPrime);
            }
        public static List<Vector3> GenerateSineWave(List<Vector3> points,float frequency,float amplitude,float phase){
                List<Vector3> wavePoints = new List<Vector3>();
                // Each consecutive pair becomes one segment; the inner call starts at points[i+1]
                // and runs toward points[i]. Fewer than two points gives an empty list.
                for(int i=0;i < points.Count - 1;i++){
                    Vector3 point = points[i];
                    Vector3 point2 = points[i+1];
                    wavePoints.AddRange(GenerateSineWave(point,point2,frequency,amplitude,phase));
                }
                return wavePoints;
            }
        /// <summary>
        /// Checks to see if a direction has changed within a margin
        /// </summary>
        /// <returns><c>false</c> if the direction are the same within the margin, <c>true</c> otherwise</returns>
        /// <param name="p1">Vector 1</param>
        /// <param name="p2">Vector 2 against which you want to test for changes</param>
        /// <param name="margin">Margin.</param>
        public static bool ChangedDirection(Vector3 p1, Vector3 p2, float margin) {
            // Compares the x/z ratio in the horizontal plane, so opposite directions count as the
            // same: (1,0,2) and (-1,0,-2) both give 0.5 and return false.
            float xSlope = p1.x / p1.z;
            float xSlope2 = p2.x / p2.z;
            return !EqualWithinMarginOfError(xSlope, xSlope2, margin);
        }

        public static bool EqualWithinMarginOfError(float f1, float f2, float margin) {
            // The equality test lets matching infinities count as equal, since their difference
            // would be NaN and fail the margin test.
            return ( (f1 == f2) || Math.Abs(f1 - f2) <= margin );
        }

        public static bool EqualWithinMarginOfError(Vector3 v1, Vector3 v2, float margin) {
            if (EqualWithinMarginOfError(v1.x, v2.x, margin) 
                && EqualWithinMarginOfError(v1.y, v2.y, margin) 
                && EqualWithinMarginOfError(v1.z, v2.z, margin)) {
                return true;
            } else {
                return false;
            }
        }


        // Returns the horizontal (x,z) 2d distance between points
        public static float Vector2Distance(Vector3 p1, Vector3 p2) {
            return Vector2.Distance(new Vector2(p1.x, p1.z), new Vector2(p2.x, p2.z));
        }

        public static float Angle(Vector3 p1, Vector3 p2) {
            float p1z = p1.z;
            float p1x = p1.x;
            float p2z = p2.z;
            float p2x = p2.x;

            // Atan gives radians in (-π/2, π/2) for the x–z slope from p2 to p1; equal x values
            // return 0 instead of dividing by zero.
            if (p1x - p2x == 0) return 0;

            return Mathf.Atan(( p1z - p2z ) / ( p1x - p2x ));
        }

        // Returns a Vector3 with the mouse position in world space
        public static Vector3 GetMousePosition() {
            // The camera's height is passed as the depth from the camera, which reaches the y = 0
            // plane when the camera looks straight down.
            return Camera.mainCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, Camera.mainCamera.transform.position.y));
        }

        // Returns a Vector3 with the mouse position with y=0f
        public static Vector3 GetMousePositionYZero() {
            // Returns Vector3.zero when there is no main camera; otherwise drops y from the
            // converted point.
            if (Camera.mainCamera != null) {
                Vector3 pos = Camera.mainCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, Camera.mainCamera.transform.position.y));
                return new Vector3(pos.x, 0, pos.z);
            }
            return Vector3.zero;
        }

        // Returns 1f if target is to the right of forwards, -1f if to the left and 0f if forwards and targetDir are facing the same way.
        // The up vector is the normal of the hit location.
        public static float LeftRight(Vector3 forward, Vector3 targetDir, Vector3 up) {

            // The cross product's sign along up shows the side. In Unity's left-handed axes,
            // forward (0,0,1), target (1,0,0) and up (0,1,0) give a cross of (0,1,0), a positive
            // dot, and return 1.
            Vector3 perp = Vector3.Cross(forward, targetDir);
            float dir = Vector3.Dot(perp, up);

            if (dir > 0f) {
                return 1f;
            } else if (dir < 0f) {
                return -1f;
            } else {
                return 0f;
            }
        }

        /// <summary>
        /// Type of the optional AnimatedRotate callback, which receives the opts object.
        /// </summary>
        public delegate void Callback(object input);

        public delegate void CallbackEmpty();

        public static void AnimatedRotate(MonoBehaviour context, Transform obj, float angle, Vector3 axis, float delay, float t, Callback callback, object opts) {
            // StartCoroutine ties the rotation's lifetime to context; callback is invoked with
            // opts once the coroutine has been started.
            context.StartCoroutine(DoAnimatedRotate(obj, angle, axis, delay, t));
            if (callback != null) callback(opts);
        }

        public static void AnimatedRotate(MonoBehaviour context, Transform obj, float angle, Vector3 axis, float delay, float t) {
            AnimatedRotate(context, obj, angle, axis, delay, t, null, null);
        }

        public static IEnumerator DoAnimatedRotate(Transform obj, float angle, Vector3 axis, float delay, float t) {
            // The target is an absolute local rotation about axis, not one relative to the start
            // rotation.
            Quaternion startRotation = obj.localRotation;
            Quaternion targetRotation = Quaternion.AngleAxis(angle, axis);
            // Each step advances the blend by t and then waits delay seconds. Example: t = 0.25
            // applies blends of 0, 0.25, 0.5 and 0.75.
            for (float i = 0f; i < 1f; i += t) {
                obj.localRotation = Quaternion.Lerp(startRotation, targetRotation, i);
                yield return new WaitForSeconds(delay);
            }
        }


        // Generates a circle with the given radius, with a start and end angle (in degrees), with a number of segments in the arc
        // Assume 0 degree is to the right (positive x), increasing ccw
        public static Vector2[] GenerateCircle(float radius, float start, float end, int resolution) {

            float x1;
            float y1;
            const float oneDegree = Mathf.Deg2Rad;
            // Radians per step: resolution 36 gives 10° per step.
            float angleResolutionRatio = oneDegree * (360f / resolution);
            // Degrees are turned into step indices and truncated. Example: resolution 36, start 0,
            // end 90 gives indices 0..8, nine points at 0°, 10°, … 80°, with end excluded.
            int startDeg = (int) (start / 360 * resolution);
            int endDeg = (int) (end / 360 * resolution);
            int j = 0;

            Vector2[] circle;
            if (endDeg > startDeg) {
                circle = new Vector2[endDeg - startDeg];
                int i;
                for (i = startDeg; i < endDeg; i++) {
                    x1 = radius * Mathf.Cos(i * angleResolutionRatio);
                    y1 = radius * Mathf.Sin(i * angleResolutionRatio);
                    circle[j] = new Vector2(x1, y1);
                    j++;
                }
            }
            else {
                // When end is below start, indices count down (clockwise). Equal indices give an
                // empty array.
                circle = new Vector2[startDeg - endDeg];
                int i;
                for (i = startDeg; i > endDeg ; i--) {
                    x1 = radius * Mathf.Cos(i * angleResolutionRatio);
                    y1 = radius * Mathf.Sin(i * angleResolutionRatio);
                    circle[j] = new Vector2(x1, y1);
                    j++;
                }
            }

            return circle;
        }

        public static void GizmoCircle(Vector3 center, float radius, float start, float end, int resolution) {
            Vector2[] circle = GenerateCircle(radius, start, end, resolution);
            DrawGizmoCircleArray(center, circle);
        }

        public static void DrawGizmoCircleArray(Vector3 center, Vector2[] circle) {
            for (int i = 0; i < circle.Length; i++) {
                Vector2 point = circle[i];
                // The last point joins back to the first, closing the shape; 2D y is drawn along
                // world z at center.y.
                Vector2 point2 = i + 1 > circle.Length - 1 ? circle[0] : circle[i + 1];
                Gizmos.DrawLine(new Vector3(center.x + point.x, center.y, center.z + point.y), new Vector3(center.x + point2.x, center.y, center.z + point2.y));
            }
        }

        public static void DrawGizmoText(Vector3 center, string str) {

            // Glyphs exist only for digits, as polylines inside x -0.5..0.5 and y 0..2.
            Dictionary<char, Vector2[]> text = new Dictionary<char, Vector2[]>();

            text['0'] = new Vector2[] { new Vector2(-.5f, 2f), new Vector2(.5f, 2f), new Vector2(.5f, 0f), new Vector2(-.5f, 0f), new Vector2(-.5f, 2f) };
            text['1'] = new Vector2[] { new Vector2(0, 2f), new Vector2(0, 0f) };
            text['2'] = new Vector2[] { new Vector2(-.5f, 2f), new Vector2(.5f, 2f), new Vector2(.5f, 1f), new Vector2(-.5f, 1f), new Vector2(-.5f, 0f), new Vector2(.5f, 0f) };
            text['3'] = new Vector2[] { new Vector2(-.5f, 2f), new Vector2(.5f, 2f), new Vector2(.5f, 1f), new Vector2(-.5f, 1f), new Vector2(.5f, 1f), new Vector2(.5f, 0f), new Vector2(-.5f, 0f) };
            text['4'] = new Vector2[] { new Vector2(-.5f, 2f), new Vector2(-.5f, 1f), new Vector2(.5f, 1f), new Vector2(.5f, 2f), new Vector2(.5f, 0f) };
            text['5'] = new Vector2[] { new Vector2(.5f, 2f), new Vector2(-.5f, 2f), new Vector2(-.5f, 1f), new Vector2(.5f, 1f), new Vector2(.5f, 0f), new Vector2(-.5f, 0f) };
            text['6'] = new Vector2[] { new Vector2(.5f, 2f), new Vector2(-.5f, 2f), new Vector2(-.5f, 0f), new Vector2(.5f, 0f), new Vector2(.5f, 1f), new Vector2(-.5f, 0f) };
            text['7'] = new Vector2[] { new Vector2(-.5f, 2f), new Vector2(.5f, 2f), new Vector2(.5f, 0f) };
            text['8'] = new Vector2[] { new Vector2(-.5f, 2f), new Vector2(.5f, 2f), new Vector2(.5f, 0f), new Vector2(-.5f, 0f), new Vector2(-.5f, 2f), new Vector2(-.5f, 1f), new Vector2(.5f, 1f) };
            text['9'] = new Vector2[] { new Vector2(.5f, 1f), new Vector2(-.5f, 1f), new Vector2(-.5f, 2f), new Vector2(.5f, 2f), new Vector2(.5f, 0f) };


            // Shifts left by half the character count using integer division, so a three-character
            // string moves 1 unit.
            center = new Vector3(center.x - str.Length / 2, center.y, center.z);

            for (int i = 0; i < str.Length; i++) { // for each letter
                // Each character takes a 1.5-unit slot along x; characters without a glyph draw
                // nothing but still use their slot.
                Vector3 trueCenter = center + new Vector3(1.5f * i, 0f, 0f);

                if (text.ContainsKey(str[i])) {
                    TracePoints(text[str[i]], trueCenter);
                }
            }


        }

        public static void TracePoints(Vector2[] points, Vector3 start) {
            // Draws an open polyline, so n points give n-1 lines; glyph y maps to world z, offset
            // by start.
            for (int i = 0; i < points.Length - 1; i++) {
                Vector3 p1 = new Vector3(points[i].x, 0f, points[i].y) + start;
                Vector3 p2 = new Vector3(points[i + 1].x, 0f, points[i + 1].y) + start;
                Gizmos.DrawLine(p1, p2);
            }
        }

        public static Vector3 Flerp(Vector3 start, Vector3 end, float distance, bool capped) {
            float dist = Vector3.Distance(start, end);
            // Moves distance units from start toward end. Lerp clamps, so capped stops at end,
            // while uncapped extrapolates. Example: start at the origin, end at (10,0,0), distance
            // 15 gives (10,0,0) capped and (15,0,0) uncapped.
            return capped ? Vector3.Lerp(start, end, distance / dist) : start + (end - start) * ( distance / dist );
        }


        public static T GetInterfaceFromBehaviors<T>(GameObject obj) where T : class {

            T interf = null;

            if (obj != null) {
                // Returns the first MonoBehaviour in GetComponents order that implements T, or
                // null when there is none or obj is null.
                MonoBehaviour[] monos = obj.GetComponents<MonoBehaviour>();
                foreach (MonoBehaviour mono in monos) {
                    if (mono is T) {
                        interf = mono as T;
                        break;
                    }
                }
            }
            return interf;

        }

        public static List<T> GetInterfacesFromBehaviors<T>(GameObject obj) where T : class {


            List<T> interfaces = new List<T>();
            if(obj != null) { 

                // Collects every matching MonoBehaviour; a null obj gives an empty list rather
                // than null.
                MonoBehaviour[] monos = obj.GetComponents<MonoBehaviour>();
                foreach (MonoBehaviour mono in monos) {
                    if (mono is T) {
                        interfaces.Add(mono as T);
                    }
                }
            }
           return interfaces;
           
        }

        public static List<GameObject> SortByName(List<GameObject> list) {
            // Sorts the given list in place by name and returns that same list.
            list.Sort( (GameObject a, GameObject b) => a.name.CompareTo(b.name));
            return list;
        }

        // Returns a random point on the 2d space that lies on the unit circle
        public static Vector2 PointOnUnitCircle() {
            // x is uniform in [-1, 1]; z is the matching circle height with a random sign.
            float xValue = UnityEngine.Random.Range(-1f, 1f);
            float zValue = Mathf.Sqrt(1f - Mathf.Pow(xValue, 2));
            zValue *= UnityEngine.Random.value > 0.5f ? 1f : -1;

            return new Vector2(xValue, zValue);
        }

        // Returns a random point on the 2d space that lies on the unit circle, with the x value constrainted between [xConstraint, .. ] & [.., -xContraint] 
        public static Vector2 PointOnUnitCircle(float xConstraint) {
            xConstraint = Mathf.Abs(xConstraint);

            if (xConstraint > 1f) {
                Debug.Log("Invalid constraint");
                xConstraint = 1f;
            }

            // Puts |x| in [xConstraint, 1] on a random side. Example: 0.6 gives x in ±[0.6, 1], so
            // |z| is at most 0.8.
            float xValue = UnityEngine.Random.value > 0.5f ? UnityEngine.Random.Range(-1, -xConstraint) : UnityEngine.Random.Range(xConstraint, 1);

            float zValue = Mathf.Sqrt(1f - Mathf.Pow(xValue, 2));
            zValue *= UnityEngine.Random.value > 0.5f ? 1f : -1;

            return new Vector2(xValue, zValue);

        }


        public static Vector3 PointOnRectange(float width, float length) {
            // The int overload of Random.Range excludes its max, so i is 1 to 4 and picks a side:
            // 1 and 3 fix z at +length/2 and -length/2, while 2 and 4 fix x at +width/2 and
            // -width/2.
            int i = Mathf.RoundToInt(UnityEngine.Random.Range(1, 5));
            float x, z;
            if (i % 2 == 0) {
                z = UnityEngine.Random.Range(-length / 2f, length / 2f);
                x = i == 2 ? width / 2f : -width / 2f;
            }
            else {
                x = UnityEngine.Random.Range(-width / 2f, width / 2f);
                z = i == 1 ? length / 2f : -length / 2f;
            }
            return new Vector2(x, z);
        }

        /// <summary>
        /// Finds a target that has a line of sight
        /// </summary>
        /// <returns>A target gameobject (if found); null otherwise</returns>
        public static GameObject FindNewTarget(Vector3 pos, string targetTag, float targetFindRadius) {
            // Candidates come in OverlapSphere order, and the first tagged collider that passes
            // the ray test is returned.
            Collider[] cols = Physics.OverlapSphere(pos, targetFindRadius);

            foreach (Collider col in cols) {
                RaycastHit hit;
                if (col.gameObject.tag == targetTag) {
                    // The ray aims at the collider's transform position and is limited to the
                    // search radius; its first hit must be that same GameObject.
                    if (Physics.Raycast(pos, col.transform.position - pos, out hit, targetFindRadius)) {
                        if (hit.transform.gameObject == col.gameObject) {
                            return col.gameObject;
                        }
                    }
                }
            }

            return null;
        }
    }
}
