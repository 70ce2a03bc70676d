/*
 * Draws in the editor the four drag-racer control points scaled by 5, joined by lines and marked
 * with red wire spheres. It then draws the generated Catmull-Rom curve as green spheres, mapping
 * each Vector2's y onto world z.
 */
using UnityEngine;
using System.Collections.Generic;
using Velrano;

// tester script that draws a spline guide for the given spline
public class CurvyTester : MonoBehaviour
{
	void Start ()
	{
	}

	void Update ()
	{
	}

	void OnDrawGizmos()
	{
		List<Vector2> points = Curvy.DragRacerAccelerationPoints( 5.0f );
		
		for( int i = 0; i < points.Count - 1; i++)
		{
			Gizmos.DrawLine(new Vector3(points[i].x, 0, points[i].y), new Vector3(points[i + 1].x, 0, points[i + 1].y));
		}
		
		Gizmos.color = Color.red;
		
		foreach( Vector2 vec in points )
		{
			Gizmos.DrawWireSphere( new Vector3(vec.x, 0, vec.y), 0.75f );
		}
		
		Gizmos.color = Color.green;
		
		List<Vector2> curve = Curvy.DragRacerAccelerationCurve( 5.0f );
		
		foreach( Vector2 vec in curve )
		{
			Gizmos.DrawWireSphere( new Vector3(vec.x, 0, vec.y), 0.5f );
		}
	}
}
