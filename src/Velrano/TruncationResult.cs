/*
 * Carries the outcome of a truncation: face indices to delete, new faces as vertex-position
 * arrays, one vertex index to delete, and new vertices.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Velrano
{
	public class TruncationResult
	{
		public TruncationResult (IList<int> facesToDelete, IList<Vector3[]> newFaces, int vertToDelete, IList<Vector3> newVerts)
		{
			FacesToDelete = facesToDelete;
			NewFaces = newFaces;
			VertexToDelete = vertToDelete;
			NewVertices = newVerts;
		}
		
		public IList<int> FacesToDelete { get; set; }
		
		public IList<Vector3[]> NewFaces { get; set; }
		
		public int VertexToDelete { get; set; }
		
		public IList<Vector3> NewVertices { get; set; }
	}
}
