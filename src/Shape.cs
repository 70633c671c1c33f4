using Microsoft.Xna.Framework;

namespace TelreVik
{
    /// <summary>
    /// Holds a 3D block of lattice vertices making up a shape.
    /// </summary>
    class Shape
    {
        // Grid of vertices that makes up the shape
        Vertex[, ,] verts;

        public Shape(Vertex[, ,] verts_in)
        {
            verts = verts_in;
        }

        public Vertex[, ,] getVerts()
        {
            return verts;
        }
    }
}
