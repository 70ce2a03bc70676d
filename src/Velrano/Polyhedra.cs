using UnityEngine;

namespace Velrano
{
	/// <summary>
	/// Builds regular polyhedra as vertices and faces. Each face is a loop of vertex indices,
	/// wound so that Cross(v1 - v0, v2 - v0) points out of the solid.
	/// </summary>
	public static class Polyhedra
	{
		public enum Shapes
		{
			Cube
		}
		
		public static Polyhedron Generate (Shapes shape, float edgeLength, Vector3 center)
		{
			switch (shape) {
			case Shapes.Cube:
				return Cube (edgeLength, center);
			default:
				throw new System.ArgumentException ("Unknown shape " + shape);
			}
		}
		
		/// <summary>
		/// Vertices sit at center ± edgeLength/2 on each axis, so an edge of 2 puts them sqrt(3)
		/// from the center.
		/// </summary>
		private static Polyhedron Cube (float edgeLength, Vector3 center)
		{
			float h = edgeLength / 2f;
			Vector3[] vertices = new Vector3[] {
				center + new Vector3 (-h, -h, -h),
				center + new Vector3 ( h, -h, -h),
				center + new Vector3 ( h,  h, -h),
				center + new Vector3 (-h,  h, -h),
				center + new Vector3 (-h, -h,  h),
				center + new Vector3 ( h, -h,  h),
				center + new Vector3 ( h,  h,  h),
				center + new Vector3 (-h,  h,  h)
			};
			int[][] faces = new int[][] {
				new int[] { 0, 3, 2, 1 }, // -z
				new int[] { 4, 5, 6, 7 }, // +z
				new int[] { 0, 1, 5, 4 }, // -y
				new int[] { 3, 7, 6, 2 }, // +y
				new int[] { 0, 4, 7, 3 }, // -x
				new int[] { 1, 2, 6, 5 }  // +x
			};
			return new Polyhedron (vertices, faces);
		}
	}
}
