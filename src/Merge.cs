using UnityEngine;

/// <summary>
/// In the uncommon event that you instantiate your object at run time. If you need
/// access to the root object reference immediately after this script is attached,
/// you can either pass in the reference to the root object yourself or call the Merge()
/// function explicitly from the outside with a reference to the root object. Otherwise,
/// simply attach this script to your root object and all setup will be done automatically
/// for you. Also, if you want to efficiently re-combine after changes at run time, call
/// the public MeshMerger.Merge() function directly.
/// </summary>
[AddComponentMenu("Mesh/Mesh Merger")]
public class Merge : MonoBehaviour{
	
	/// <summary>
	/// Runs once before the first frame, so only children present then are merged; later additions
	/// need an explicit MeshMerger.Merge() call.
	/// </summary>
	public void Start(){
		MeshMerger.Merge(gameObject);
	}
}
