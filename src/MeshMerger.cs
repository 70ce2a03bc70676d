using UnityEngine;
/// <summary>
/// Useful for static batches. Call Merge() upon 
/// the completion of building your level, and all the 
/// enabled child meshes will be combined into one skinned mesh
/// in an effort to reduce draw calls per frame. The resulting
/// combined mesh will be stored in the root object of this 
/// script, so it's important to attach it on the right transform. 
/// Ex) let's pretend we have an object named "root", which has two 
/// children named "little" & "big". little and big have mesh filters,
/// mesh renders, and share the same material. You can then perform the following 
/// function to combine their meshes and attach them to the root object.
/// 
/// Usage:
/// GameObject root = GameObject.Find("root");
/// MeshMerger.Merge(root);
///
/// The script will add a skinned mesh renderer to the root object
/// with the combined mesh applied and the first material found.
/// The original mesh renderers are disabled.
/// </summary>
public class MeshMerger{
		
	/// <summary>
	/// Combines every child with an enabled MeshRenderer into one SkinnedMeshRenderer on root,
	/// keeping each child's transform as a bone so moving a child still moves its vertices.
	/// </summary>
	public static void Merge(GameObject root){
		MeshFilter[] filters = null;
		Material theMaterial = null;
			
		// Get all mesh filters
		Component[] comps = root.GetComponentsInChildren(typeof(MeshFilter));
		// Sized for every filter found; slots for skipped filters stay null, and both later loops
		// skip them.
		filters = new MeshFilter[comps.Length];
		int index = 0;
		foreach(Component comp in comps){
			// Skip game objects with no mesh renders
			if(comp.gameObject.GetComponent<MeshRenderer>() == null){
				continue;
			}
			// Only add mesh filters with a mesh rendered on
			if(comp.gameObject.GetComponent<MeshRenderer>().enabled)
				filters[index++] = comp as MeshFilter;
		}
			
		int vertexCount = 0;
		int normalCount = 0;
		int faceCount = 0;
		int uvCount = 0;
		int colorCount = 0;
			
		foreach(MeshFilter filter in filters){
			// If there are no renderers, skip
			if(filter == null || filter.gameObject.GetComponent<MeshRenderer>() == null){
				continue;
			}
				
			// Only count this one if it's being drawn
			if(filter.gameObject.GetComponent<MeshRenderer>().enabled){
				// Totals size the combined arrays, e.g. children with 24 and 8 vertices give 32
				// slots.
				vertexCount += filter.mesh.vertices.Length;
				normalCount += filter.mesh.normals.Length;
				faceCount += filter.mesh.triangles.Length;
				uvCount += filter.mesh.uv.Length;
				colorCount += filter.mesh.colors32.Length;
					
				// Make sure we have a material
				if(theMaterial == null){
					// Only the first drawn child's material is kept, and all merged geometry
					// renders with it.
					theMaterial = filter.gameObject.renderer.material;
				}
			}
		}
						
		// Create our new array of bones
		Vector3[] skinVertices = new Vector3[vertexCount];
		Vector3[] skinNormals = new Vector3[normalCount];
		Transform[] skinBones = new Transform[filters.Length];
		Matrix4x4[] skinBindPoses = new Matrix4x4[filters.Length];
		BoneWeight[] skinBoneWeight = new BoneWeight[vertexCount];
		int[] skinTriangles = new int[faceCount];
		Vector2[] skinUVs = new Vector2[uvCount];
		Color32[] skinColors = new Color32[colorCount];
		if(skinColors.Length == vertexCount){
			skinColors = new Color32[vertexCount];
		}
		
		// Triangle index offset
		int boneOffset = 0;
		int polyOffset = 0;
		int uvOffset = 0;
		int vertOffset = 0;
		int normOffset = 0;
		int colorOffset = 0;
		
		// Merge all the meshes
		foreach(MeshFilter filter in filters){
			// If there are no renderers, skip
			if(filter == null || filter.gameObject.GetComponent<MeshRenderer>() == null){
				continue;
			}
			
			if(filter.gameObject.GetComponent<MeshRenderer>().enabled){
				// Update the triangles
				foreach(int tri in filter.mesh.triangles){
					// Indices are shifted by the vertices already copied, so this must run before
					// the vertex loop advances vertOffset: with a first mesh of 24 vertices, the
					// second mesh's index 0 becomes 24.
					skinTriangles[polyOffset++] = tri + vertOffset;
				}
				
				// Store the transform as a bone
				skinBones[boneOffset] = filter.transform;
				// Bind the pose
				skinBindPoses[boneOffset] = Matrix4x4.identity;
				
				// Store the verticies
				foreach(Vector3 vert in filter.mesh.vertices){
					// Each vertex is fully weighted to its own child's bone.
					skinBoneWeight[vertOffset].weight0 = 1;
					skinBoneWeight[vertOffset].boneIndex0 = boneOffset;
					skinVertices[vertOffset++] = vert;
				}
				
				// Store the normals
				foreach(Vector3 norm in filter.mesh.normals){
					skinNormals[normOffset++] = norm;
				}
				// Store the uvs
				foreach(Vector2 uv in filter.mesh.uv){
					skinUVs[uvOffset++] = uv;
				}
				// Store the colors
				foreach(Color32 clr in filter.mesh.colors32){
					skinColors[colorOffset++] = clr;
				}
				
				// Next bone the next available bone transform slot
				boneOffset++;
								
				// Disable the old meshRenderer
				MeshRenderer mRender = filter.gameObject.GetComponent(typeof(MeshRenderer)) as MeshRenderer;
				if(mRender){
					// Hiding the original stops the geometry being drawn twice, and a later Merge
					// call no longer counts this child.
					mRender.enabled = false;
				}
			}
		}
			
		// Create the skinned mesh
		Mesh sMesh = new Mesh();
		sMesh.name = root.name;
		sMesh.vertices = skinVertices;
		sMesh.normals = skinNormals;
		sMesh.boneWeights = skinBoneWeight;
		sMesh.uv = skinUVs;
		sMesh.triangles = skinTriangles;
		sMesh.bindposes = skinBindPoses;
		sMesh.colors32 = skinColors;
			
		// We need a skinned mesh renderer
		SkinnedMeshRenderer rendSkin = root.AddComponent(typeof(SkinnedMeshRenderer)) as SkinnedMeshRenderer;
		rendSkin.sharedMesh = sMesh;
		rendSkin.bones = skinBones;
		root.renderer.material = theMaterial;
		
	}
}
