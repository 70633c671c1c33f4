using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace TelreVik
{
    /// <summary>
    /// The Grid class, also known as the global coordinates on the "world"
    /// or the "puzzle."
    /// </summary>
    public class Grid
    {
        private int x, y, z;

        private float xf, yf, zf, scalef;

        private Vertex[,,] vertices;

        private Vector3 centreOffset = Vector3.Zero;

        private bool autoOccupy = true;
        /// <summary>
        /// The occupied vertices of the grid
        /// </summary>
        private List<Vertex> occupied = new List<Vertex>();

        private bool isPlacementGrid = false;
        /// <summary>
        /// Set to true if this Grid instance is the placement grid in a given level
        /// </summary>
        public bool IsPlacementGrid
        {
            set { isPlacementGrid = value; }
        }

        /// <summary>
        /// Get the Grid's world coords for the <see cref="Camera"/> to use.
        /// </summary>
        public Vector3 WorldCoords
        {
            get
            {
                // If the Grid is not the placement Grid
                // rotate the Grid's position by the rotation matrix and add the centre offset to it
                if (!isPlacementGrid)
                    return Vector3.Transform(new Vector3(xf, yf, zf), Global.camera.Mtx90MinusRotY)
                        + centreOffset;
                else
                    return new Vector3(xf, yf, zf) + centreOffset;
            }
        }

        public Vector3 CentreOffset
        {
            get { return centreOffset; }
            set { centreOffset = value; }
        }

        /// <summary>
        /// Get the Grid's distance between vertices
        /// </summary>
        public float Scale
        {
            get { return scalef; }
        }

        /// <summary>
        /// Get the Grid's absolute location in 3D space
        /// </summary>
        public Vector3 Origin
        {
            get
            {
                return new Vector3(xf, yf, zf) + centreOffset;
            }
        }

        /// <summary>
        /// Constructs the grid from the bounds below.
        /// </summary>
        /// <param name="in_x">number of vertices in the grid on the x-axis</param>
        /// <param name="in_y">number of vertices in the grid on the y-axis</param>
        /// <param name="in_z">number of vertices in the grid on the z-axis</param>
        /// <param name="x_off_in">3D offset on the x-axis</param>
        /// <param name="y_off_in">3D offset on the y-axis</param>
        /// <param name="z_off_in">3D offset on the z-axis</param>
        /// <param name="scale">The scale factor for the grid, for zooming of the world plane.</param>
        public Grid(int in_x, int in_y, int in_z, float x_off_in, float y_off_in, float z_off_in, float scale)
        {
            // Counts are cells plus one on each axis: a 2x2x2 grid holds 3x3x3 vertices.
            x = in_x + 1;
            y = in_y + 1;
            z = in_z + 1;
            xf = x_off_in;
            yf = y_off_in;
            zf = z_off_in;
            scalef = scale;
            vertices = new Vertex[x, y, z];

            for (int xp = 0; xp < x; xp++)
            {
                for (int yp = 0; yp < y; yp++)
                {
                    for (int zp = 0; zp < z; zp++)
                    {
                        // Position in 3D space depends on the scale
                        vertices[xp, yp, zp] = new Vertex(this, xp, yp, zp, scale * xp + x_off_in,          scale * yp + y_off_in,          scale * zp + z_off_in);
                    }
                }
            }
        }

        /// <summary>
        /// Basic getter method for the <code>3-d Vertex</code> array.
        /// </summary>
        /// <returns><code>Vertex[]</code> in grid</returns>
        public Vertex[,,] getVertices()
        {
            return vertices;
        }

        /// <summary>
        /// Determines if grid exists at the given index range.
        /// </summary>
        /// <param name="x_in">3D index x</param>
        /// <param name="y_in">3D index y</param>
        /// <param name="z_in">3D index z</param>
        public bool exists(int x_in, int y_in, int z_in)
        {
            return (x_in >= 0 && y_in >= 0 && z_in >= 0 &&
                    x_in < x && y_in < y && z_in < z);
        }

        /// <summary>
        /// Retrieves a vertex at the specified index range.
        /// </summary>
        /// <param name="x_in">3D index x</param>
        /// <param name="y_in">3D index y</param>
        /// <param name="z_in">3D index z</param>
        /// <returns>The given <code>Vertex</code> at <code>x,y,z</code></returns>
        public Vertex get(int x_in, int y_in, int z_in)
        {
            // Returns null when out of range. Callers that chain calls on the result must stay
            // within getSize() - 1.
            if (x_in < 0 || x_in >= x ||
                y_in < 0 || y_in >= y ||
                z_in < 0 || z_in >= z)
                return null;

            return vertices[x_in, y_in, z_in];
        }

        /// <summary>
        /// Retrieve a vertex at the specified world coordinates
        /// </summary>
        /// <param name="x_in">x world coordinate</param>
        /// <param name="y_in">y world coordinate</param>
        /// <param name="z_in">z world coordinate</param>
        /// <returns>Vertex at given world coord</returns>
        public Vertex get(float x_in, float y_in, float z_in)
        {
            // Maps world coordinates back to indices using the same origin as WorldCoords. Indices
            // are truncated, so with scale 2 a point 3 units along the x axis falls on index 1.
            Vector3 this_coord = WorldCoords;
            float x_val = (x_in - this_coord.X) / scalef;
            float y_val = (y_in - this_coord.Y) / scalef;
            float z_val = (z_in - this_coord.Z) / scalef;
            if (x_val < 0 || y_val < 0 || z_val < 0 ||
                x_val >= x || y_val >= y || z_val >= z)
                return null;
            return vertices[(int)x_val, (int)y_val, (int)z_val];
        }

        /// <summary>
        /// Get the list of occupied vertices.
        /// </summary>
        /// <returns>list of occupied vertices</returns>
        public List<Vertex> getOccupied()
        {
            return occupied;
        }

        /// <summary>
        /// Returns the size of the grid along the x, y, and z axes.
        /// </summary>
        /// <returns>The x, y, and z dimensions of the grid. NOT RELATIVE ZERO-INDEXED.</returns>
        public int[] getSize()
        {
            int[] dims = new int[3];
            dims[0] = x;
            dims[1] = y;
            dims[2] = z;
            return dims;
        }

        /// <summary>
        /// Occupies the given vertex.
        /// </summary>
        /// <param name="v_in">vertex to occupy</param>
        public void occupy(Vertex v_in)
        {
            // Vertices are not checked for duplicates; isOccupied only tests that a vertex is
            // present.
            occupied.Add(v_in);
        }

        /// <summary>
        /// Frees up the given vertex.
        /// </summary>
        /// <param name="v_in">vertex to free up</param>
        public void unOccupy(Vertex v_in)
        {
            // Remove takes out only one entry, so a vertex added twice stays occupied after one
            // removal.
            occupied.Remove(v_in);
        }

        /// <summary>
        /// Retrieves the info saying whether the grid is occupied or not
        /// at the given vertex.
        /// </summary>
        /// <param name="v_in">vertex to check</param>
        /// <returns><code>true</code> if occupied, <code>false</code> if is not occupied</returns>
        public bool isOccupied(Vertex v_in)
        {
            return occupied.Contains(v_in);
        }

        /// <summary>
        /// Sets the positioning of the <code>Grid'</code>s upper left vertex
        /// </summary>
        /// <param name="pos"><Vector3/> containing coordinates</param>
        public void SetWorldCoords(Vector3 pos)
        {
            xf = pos.X;
            yf = pos.Y;
            zf = pos.Z;
        }

        /// <summary>
        /// Returns the largest dimensions of occupied vertices within the grid.
        /// </summary>
        /// <returns>The x, y, and z dimensions of the grid. RELATIVE ZERO-INDEXED.</returns>
        public int[] getAbsSize()
        {
            // If nothing is occupied, this returns 1,1,1, the same as when only the origin vertex
            // is occupied.
            int x_abs = 0, y_abs = 0, z_abs = 0;
            // Traverse all vertices and search for max dimensions
            for (int x_ind = 0; x_ind < x; x_ind++)
                for (int y_ind = 0; y_ind < y; y_ind++)
                    for (int z_ind = 0; z_ind < z; z_ind++)
                    {
                        // If we find an occupied vertice, see if its values are bigger than our current max dimension
                        // values, and if so, then reset our current max dimension values accordingly
                        if (isOccupied(vertices[x_ind, y_ind, z_ind]))
                        {
                            if (x_ind > x_abs) x_abs = x_ind;
                            if (y_ind > y_abs) y_abs = y_ind;
                            if (z_ind > z_abs) z_abs = z_ind;
                        }
                    }

            int[] dims = new int[3];
            // Turns the highest occupied index into a count: a highest index of 2 gives 3.
            dims[0] = x_abs + 1;
            dims[1] = y_abs + 1;
            dims[2] = z_abs + 1;
            return dims;
        }
    }
}
