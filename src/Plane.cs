using System.Linq;

namespace TelreVik
{
    /// <summary>
    /// A square face of the vertex lattice, anchored at its lowest corner and spanning two axes
    /// given by dir.
    /// </summary>
    public class Plane
    {
        /// <summary>
        /// Indexes Vertex.getPlanes(): back is xy, left is xz and bottom is yz.
        /// </summary>
        public enum Type { Back, Left, Bottom };

        public Global.orient dir;
        private Vertex start;
        public Vertex Start { get { return start; } set { start = value; } }

        private bool blocks = false;
        private int visible = 0, active = 0;

        public Plane(Vertex start_in, Global.orient dir_in)
        {
            dir = dir_in;
            start = start_in;
        }

        // Copy contents from another
        public void CopyFromPlane(Plane other)
        {
            // The blocking flag is not copied, so the edges are left unchanged.
            dir = other.dir;
            visible = other.visible;
            active = other.active;
            start = other.start;
        }

        // Return the initial (lowest) coordinates
        public Vertex getStart()
        {
            return start;
        }

        // Return all edges of the triangles on this
        public Edge[] getEdges()
        {
            // Edges index 0, 1 and 2 run along x, y and z; the far two sides are reached through
            // the end vertex of each near side.
            if (dir == Global.orient.xy)
                return new Edge[] 
                { start.edges[0],
                  start.edges[1],
                  start.edges[0].getEnd().edges[1],
                  start.edges[1].getEnd().edges[0] };
            else if (dir == Global.orient.xz)
                return new Edge[] 
                { start.edges[0],
                  start.edges[2],
                  start.edges[0].getEnd().edges[2],
                  start.edges[2].getEnd().edges[0] };
            else
                return new Edge[] 
                { start.edges[1],
                  start.edges[2],
                  start.edges[1].getEnd().edges[2],
                  start.edges[2].getEnd().edges[1] };
        }

        // Return all corners
        public Vertex[] getPoints()
        {
            Vertex[] ret = new Vertex[4];
            ret[0] = start;
            int[] size = start.ParentGrid.getSize();
            // Returns null when the face would reach past the grid size on a bounded axis; one of
            // its two axes is not checked here.
            if (dir == Global.orient.xy)
            {
                if (start.x < size[0])
                    ret[1] = start.ParentGrid.get(start.x + 1, start.y, start.z); 
                    else return null;
                if (start.y < size[1])
                    ret[2] = start.ParentGrid.get(start.x + 1, start.y + 1, start.z); 
                    else return null;
                ret[3] = start.ParentGrid.get(start.x, start.y + 1, start.z); 
            }
            else if (dir == Global.orient.xz)
            {
                if (start.x < size[0])
                    ret[1] = start.ParentGrid.get(start.x, start.y, start.z + 1); 
                    else return null;
                if (start.z < size[2])
                    ret[2] = start.ParentGrid.get(start.x + 1, start.y, start.z + 1); 
                    else return null;
                ret[3] = start.ParentGrid.get(start.x + 1, start.y, start.z);
            }
            else
            {
                if (start.y < size[1])
                    ret[1] = start.ParentGrid.get(start.x, start.y + 1, start.z); 
                    else return null;
                if (start.z < size[2])
                    ret[2] = start.ParentGrid.get(start.x, start.y + 1, start.z + 1); 
                    else return null;
                ret[3] = start.ParentGrid.get(start.x, start.y, start.z + 1);
            }
            return ret;
        }

        // Check if this is currently displaying
        public bool getVisible()
        {
            if (visible > 0)
                Global.write("Shit");
            return visible > 0;
        }

        // Set visibility counter to visible / invisible
        public void setVisible(bool b)
        {
            // Visibility is a counter, so each request to show needs a matching hide; hiding below
            // zero is clamped to zero.
            if (b)
                visible++;
            else
            {
                visible--;
                if (visible < 0)
                    visible = 0;
            }
        }

        // Work out whether this plane is to be treated as an obstacle
        public bool isObstacle()
        {
            return blocks;
        }

        // Set whether this plane is an obstacle or not and reflect this in the edges
        public void setObstacle(bool block_in)
        {
            // Edges shared with neighbouring faces take this value too, so the latest call on any
            // face sharing an edge decides it.
            blocks = block_in;

            Edge t;
            Edge[] e = getEdges();
            for (int i = 0; i < e.Length; i++)
            {
                t = e[i];
                t.setObstacle(block_in);
            }
        }

        // Check if this is currently taking part in a shape
        public bool getActive()
        {
            return active > 0;
        }

        // Set active counter to active / inactive
        public void setActive(bool b)
        {
            // Active works like visibility: a count of shapes using this face, clamped at zero.
            if (b)
                active++;
            else
                active--;
            if (active < 0)
                active = 0;
        }
    }
}
