/*
 * Steps through a list of points one frame at a time, scaling the MinForce and MaxForce of every
 * IEnemyMovement on this object by each point's y value. Start fills the curve from a preset and
 * gathers the movement components, so Update relies on both. Before a point's factor is applied,
 * the previous point's factor is divided back out, so the forces never compound from frame to
 * frame. The x values are used only by the editor drawing.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Velrano;

[AddComponentMenu("Enemies/Acceleration Curve Behavior")]
public class AccelerationCurveBehavior : MonoBehaviour {
    public Curvy.PrefabCurveType prefabCurve;
    public List<Vector2> curve;

    public int curveIndex;
    public bool repeat;

    public List<IEnemyMovement> movements; // Find all y'all

    // Use this for initialization
    void Start() {
        switch (prefabCurve) {
            case Curvy.PrefabCurveType.DRAG_RACER:
                curve = Curvy.DragRacerAccelerationCurve(1.0f);
                break;

            case Curvy.PrefabCurveType.NONE:
            default:
                // Don't do anything if none is set
                break;
        }

        // Go get all the movement-like behaviors
        movements = Helper.GetInterfacesFromBehaviors<IEnemyMovement>(gameObject);
    }

    // Update is called once per frame
    void Update() {
        if(curve.Count > 0) {
            // Well, shit guys, apply the curve!
            foreach(IEnemyMovement m in movements) {
                // With 3 points the index runs 0 to 4. Frames 0 to 2 multiply by y0, y1 and y2,
                // each after undoing the factor before it. Frame 3 only divides by y2, which
                // restores the original forces. Frame 4 changes nothing, then the index resets or
                // the component disables itself.
                if(curveIndex > 0 && curveIndex <= curve.Count) {
                    m.MinForce = m.MinForce / curve[curveIndex - 1].y;
                    m.MaxForce = m.MaxForce / curve[curveIndex - 1].y;
                }

                if(curveIndex < curve.Count) {
                    m.MinForce = m.MinForce * curve[curveIndex].y;
                    m.MaxForce = m.MaxForce * curve[curveIndex].y;
                }
            }
                
            if(curveIndex <= curve.Count) {
                curveIndex++;
            } else {
                if(repeat) {
                    curveIndex = 0;
                } else {
                    enabled = false;
                }
            }
        }
    }

    void DrawCurve() {
        Gizmos.color = Color.green;
        // Points are drawn in world space, with x on the X axis and y on the Z axis, wherever this
        // object is.
        for(int i = 0; i < curve.Count - 1; i++) {
            Vector3 point = new Vector3(curve[i].x, 0, curve[i].y);
            Gizmos.color = Color.green;
            Gizmos.DrawWireSphere(point, 0.3f);
            Gizmos.color = Color.white;
            Gizmos.DrawLine(point, new Vector3(curve[i + 1].x, 0, curve[i + 1].y));
        }
    }

    
    void OnDrawGizmosSelected() {
        DrawCurve();
    }
}
