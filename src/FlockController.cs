/*
 * Places a group of copies of one object around this object's position when the scene starts,
 * using a list of offsets, and draws editor gizmos that mark this object and those offsets. Start
 * moves the existing reference object to the first offset, then clones it at each remaining offset
 * and parents every clone under this object.
 */
using System.Collections.Generic;
using UnityEngine;

public class FlockController : MonoBehaviour {

    public GameObject referenceObject;
    public GameObject internalReferenceObject;
    public bool randomPlacement;
    public Vector3 offsetPosition;
    public List<Vector3> originPoints;

    public int howMany = 3;

    void Start () {
        // Offsets are relative to this object's position. The first offset moves the existing
        // reference object instead of spawning a clone.
        if (originPoints.Count > 0)
        {
            internalReferenceObject.transform.position =
                transform.position + originPoints[0];
        }
      
        // Starts at index 1 because index 0 is taken by the existing object. With three offsets,
        // two clones are created.
        for (int i = 1; i < originPoints.Count; i++)
        {
            Vector3 origin = originPoints[i];
            GameObject flockElement = (GameObject) Instantiate(
                internalReferenceObject, transform.position + origin,
                Quaternion.identity);

            // Parenting the clones under this object is also what makes HasReferenceInstantiated
            // return true.
            flockElement.transform.parent = transform;
        }
	}

    void Update()
    {

    }

    void OnDrawGizmos()
    {
        // Makes sure originPoints is not null before the loop below walks it.
        Assert();
        DrawBaseIndicator();
        if (HasReferenceInstantiated())
        {
            //We don't overwrite "originPoints" if we spawn a flock,
            //and we don't overwrite "internalReferenceObject". These 
            //are set manually in the editor.
            foreach (Vector3 p in originPoints)
            {
                // Each offset is marked by a wire sphere of radius 5 world units.
                Gizmos.DrawWireSphere(transform.position + p, 5f);
            }
        }
    }

    private void DrawBaseIndicator()
    {
        Vector3 startOrigin = transform.position;
        Vector3 endOrigin = transform.position;
        Vector3 origin = transform.position;

        startOrigin += (Vector3.up * -5f);
        endOrigin += (Vector3.up * -2.5f);

        Gizmos.DrawLine(startOrigin, startOrigin + Vector3.right);
        Gizmos.DrawLine(endOrigin, endOrigin + Vector3.right * 3);
        Gizmos.DrawLine(origin, origin + Vector3.right * 5);

        Gizmos.DrawLine(startOrigin, startOrigin + Vector3.up * 10);
        Gizmos.DrawLine(origin + Vector3.right * 5, startOrigin + Vector3.right);
    }

    private bool HasReferenceInstantiated()
    {
        // GetComponentsInChildren includes this object's own Transform, so a length of 1 means it
        // has no children. Any child at all gives true.
        return gameObject.GetComponentsInChildren<Transform>().Length == 1 ? false : true;
    }

    private void Assert()
    {
        //Assert
        if (originPoints == null)
        {
            originPoints = new List<Vector3>();
        }
    }
}
