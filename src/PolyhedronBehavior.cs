/*
 * Generates a polyhedron of the chosen shape and edge length, then draws it as a wireframe with
 * one LineRenderer per face and one child object per vertex. Create builds the Polyhedron and the
 * renderer list. VectorDraw fills those renderers, pairing face i with renderer i, so Create must
 * run first, and Start calls them in that order when their flags are set.
 */
using UnityEngine;
using System.Collections.Generic;

using Velrano;

public class PolyhedronBehavior : MonoBehaviour {
    public Polyhedra.Shapes shape;
    public float edgeLength = 10;
    public bool showVertices;
    public bool createOnStart = true;
    public bool drawOnStart = true;

    public Material lineMaterial;
    public Color lineStartColor;
    public Color lineEndColor;
    public float lineWidth;

    public Polyhedron poly;
    public List<LineRenderer> lineRenderers;
	// Use this for initialization
	void Start () {
        // When createOnStart is off, poly and lineRenderers must be set before VectorDraw runs,
        // because it reads both.
        if (createOnStart)
            Create();
        if (drawOnStart)
            VectorDraw();
	}

    // Update is called once per frame
    void Update()
    {
	
	}

    public void Create()
    {
        this.poly = Polyhedra.Generate(shape, edgeLength, Vector3.zero);
        lineRenderers = new List<LineRenderer>();

        for (int i = 0; i < poly.faces.Length; i++)
        {
            GameObject line = new GameObject("line_"+i);
            line.transform.parent = this.transform;
            line.transform.localPosition = Vector3.zero;
            LineRenderer lr = line.AddComponent<LineRenderer>();
            lr.SetVertexCount(0);
            lr.material = lineMaterial;
            lr.SetColors(lineStartColor, lineEndColor);
            lr.SetWidth(lineWidth, lineWidth);
            lr.useWorldSpace = false;
            lineRenderers.Add(lr);
        }

        for (int i = 0; i < this.poly.vertices.Length; i++)
        {
            GameObject vertex = this.showVertices ? GameObject.CreatePrimitive(PrimitiveType.Sphere) : new GameObject();
            vertex.name = "Vertex" + i;
            // The position is set before parenting, so each marker keeps this world position
            // rather than an offset from this object; with showVertices off it is an empty object
            // with no mesh.
            vertex.transform.position = this.poly.vertices[i];
            vertex.transform.parent = this.transform;
        }
    }

    public void VectorDraw()
    {
        for (int i = 0; i < poly.faces.Length; i++)
        {
            int[] face = poly.faces[i];
            Vector3[] verts = new Vector3[face.Length+1];

            for (int j = 0; j < face.Length; j++)
            {
                verts[j] = poly.vertices[face[j]];
            }
            // Repeating the first vertex closes the outline: face {0,1,2,3} becomes five positions
            // that end back at vertex 0.
            verts[face.Length] = poly.vertices[face[0]];
            
            LineRenderer lr = lineRenderers[i];
            lr.SetVertexCount(verts.Length);
            for (int j = 0; j < verts.Length; j++)
            {
                lr.SetPosition(j, verts[j]);
            }
        }
    }

    public void OnDrawGizmosSelected()
    {
        Gizmos.DrawSphere(transform.position, 5);
    }
}
