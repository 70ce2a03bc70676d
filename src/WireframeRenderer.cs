/*
 * Draws a child mesh's triangles as one continuous line, built once in Start by offsetting each
 * corner vertex by the object's position only.
 */
using UnityEngine;

public class WireframeRenderer : MonoBehaviour {
    LineRenderer line;

    Mesh mesh;

    void Start() {
        line = gameObject.GetComponentInChildren<LineRenderer>();
        mesh = gameObject.GetComponentInChildren<MeshFilter>().sharedMesh;

        // One point per triangle index: 12 triangles give 36 points.
        line.SetVertexCount(mesh.triangles.Length);
        for (int i = 0; i < mesh.triangles.Length; i += 3) {
            line.SetPosition(i + 2, gameObject.transform.position + mesh.vertices[mesh.triangles[i + 2]]);
            line.SetPosition(i + 1, gameObject.transform.position + mesh.vertices[mesh.triangles[i + 1]]);
            line.SetPosition(i, gameObject.transform.position + mesh.vertices[mesh.triangles[i]]);
        }
    }

    void Update() {
    }
}
