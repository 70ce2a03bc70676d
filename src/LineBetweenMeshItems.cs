/*
 * Keeps a LineRenderer's vertices on the positions of each MeshFilter on this object and its
 * children, in the order they are found. In the editor it also draws gizmo lines from the first
 * mesh to every other mesh.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent (typeof (LineRenderer))] 
public class LineBetweenMeshItems : MonoBehaviour {

	private List<MeshFilter> meshItems;

	// Use this for initialization
	void Start () {
		AssignMeshItems();
	}
	
	// Update is called once per frame
	void Update () {
		
		if(meshItems.Count > 0){
			for(int i = 0; i < meshItems.Count; i ++){
				gameObject.GetComponent<LineRenderer>().SetPosition(i, meshItems[i].transform.position);
			}
		}
		
	}

	void OnDrawGizmos () {
		AssignMeshItems();

		if(meshItems.Count > 0){

			Vector3 firstPosition = meshItems[0].transform.position;

			for(int i = 1; i < meshItems.Count; i ++){
				Gizmos.DrawLine(firstPosition, meshItems[i].transform.position);
			}
		}
	}

	private void AssignMeshItems(){
		meshItems = new List<MeshFilter>( gameObject.GetComponentsInChildren<MeshFilter>() );
		// Sizing the vertex count to match the list keeps Update's SetPosition indices in range.
		// Start calls this only once, so meshes added at runtime are not picked up.
		gameObject.GetComponent<LineRenderer>().SetVertexCount(meshItems.Count);	
	}
}
