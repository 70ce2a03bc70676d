/*
 * Static spline helpers evaluate a Catmull-Rom segment and turn a list of at least four points
 * into a sampled curve. They also supply a preset four-point drag-racer set and its curve, both
 * scaled by a factor.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Velrano
{
	// curvy class to help w/ spline stuffs
	public class Curvy
	{
		public enum PrefabCurveType { NONE = 0,DRAG_RACER };

		// calculates a catmull-rom spline given the 4 supporting points and the t value
		public static Vector2 CatmullRomSpline(Vector2 p0, Vector2 p1, Vector2 p2, Vector2 p3, float t)
		{
			Vector2 pos = new Vector2();
			
			float t2 = t * t;
			float t3 = t2 * t;
			
			// At t = 0 this gives p1 and at t = 1 it gives p2, so p0 and p3 only shape the
			// segment's tangents.
			pos.x = 0.5f * ((2 * p1.x) + (-p0.x + p2.x) * t + (2 * p0.x - 5 * p1.x + 4 * p2.x - p3.x) * t2 + (-p0.x + 3 * p1.x - 3 * p2.x + p3.x) * t3);
			pos.y = 0.5f * ((2 * p1.y) + (-p0.y + p2.y) * t + (2 * p0.y - 5 * p1.y + 4 * p2.y - p3.y) * t2 + (-p0.y + 3 * p1.y - 3 * p2.y + p3.y) * t3);
			return pos;
		}

		// generates a curve of vector2s
		public static List<Vector2> GenerateCurve(IList<Vector2> points, int divisions)
		{
			if(points.Count < 4)
			{
				throw new UnityException("Please provide at least 4 points");
			}
			Vector2 StartControl = points[0];
			Vector2 EndControl= points[points.Count - 1];
			Vector2 Pos = Vector2.zero;
			List<Vector2> vectors = new List<Vector2>();
			// The increment makes divisions of 9 give a step of 0.1 with j running 1 to 10. Each
			// segment's last sample therefore equals its end point, which the next segment adds
			// again as its start; four points yield 34 vectors.
			divisions++;
			float delta = 1.0f / divisions;
			
			for( int i = 0; i < points.Count - 1; i++)
			{
				vectors.Add(points[i]);
				for(int j = 1; j <= divisions; j++)
				{
					if(i == 0)
					{
						// The first segment has no point before it, so it uses points[0] as its
						// own leading control; likewise the last segment reuses the final point as
						// its trailing control.
						Pos = CatmullRomSpline(StartControl,points[i],points[i+1],points[i+2],delta*j);
					}
					else if(i == points.Count  - 2)
					{
						Pos = CatmullRomSpline(points[i-1],points[i],points[i+1],EndControl,delta*j);
					}
					else
					{
						Pos = CatmullRomSpline(points[i-1],points[i],points[i+1],points[i+2],delta*j);
					}
					vectors.Add(Pos);
				}
			}
			vectors.Add(points[points.Count-1]);
			return vectors;
		}

		// sample prebuilt curve for acceleration
		public static List<Vector2> DragRacerAccelerationCurve(float factor)
		{
			return GenerateCurve(DragRacerAccelerationPoints(factor), 9);
		}
		
		// sample prebuilt points
		public static List<Vector2> DragRacerAccelerationPoints(float factor)
		{
			List<Vector2> points = new List<Vector2>();
			
			points.Add( new Vector2( 0 * factor, 15 * factor ) );
			points.Add( new Vector2( 1 * factor, 2.5f * factor ) );
			points.Add( new Vector2( 2 * factor, 1.5f * factor ) );
			points.Add( new Vector2( 3 * factor, 1 * factor ) );
			
			return points;
		}
	}
}
