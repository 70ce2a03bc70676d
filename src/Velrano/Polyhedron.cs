/*
 * Holds a polyhedron's vertex positions and its faces as int arrays, stored as given.
 */
using UnityEngine;

namespace Velrano
{
	public class Polyhedron
	{
		public Polyhedron (Vector3[] v, int[][] f)
		{
			vertices = v;
			faces = f;
		}
		
		public Vector3[] vertices { get; set; }
		
		public int[][] faces { get; set; }
	}
}
