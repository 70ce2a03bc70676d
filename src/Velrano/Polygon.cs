/*
 * Holds a polygon as the vertex array it was given.
 */
using UnityEngine;

namespace Velrano
{
	public class Polygon
	{
		public Polygon (Vector3[] v)
		{
			vertices = v;
		}
		
		public Vector3[] vertices { get; set; }
	}
}
