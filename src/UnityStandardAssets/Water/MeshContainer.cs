/*
 * Holds a mesh together with working arrays of its vertices and normals, read once at
 * construction. Callers edit the arrays and then call Update, which assigns both back to the mesh.
 */
using UnityEngine;

namespace UnityStandardAssets.Water
{
    public class MeshContainer
    {
        public Mesh mesh;
        public Vector3[] vertices;
        public Vector3[] normals;

        public MeshContainer(Mesh m)
        {
            this.mesh = m;
            this.vertices = m.vertices;
            this.normals = m.normals;
        }

        public void Update()
        {
            this.mesh.vertices = this.vertices;
            this.mesh.normals = this.normals;
        }
    }
}
