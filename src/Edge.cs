/*
 * Models one grid edge that starts at a vertex and runs along x, y or z, with reference-counted
 * visible and active flags plus plain obstacle and existing flags. setVisible and setActive add or
 * remove one reference and never go below zero, and their getters report true while the count is
 * above zero. getEnd finds the neighbouring vertex through the start vertex's parent grid.
 */
using Microsoft.Xna.Framework;

namespace TelreVik
{
    public class Edge
    {
        /// <summary>
        /// Indexes Vertex.getEdges(): the edges along x, y and z.
        /// </summary>
        public enum Type { X, Y, Z };

        /// <summary>
        /// Axis of the edge; getEnd treats any value other than x and y as z.
        /// </summary>
        public Global.orient dir;

        private Vertex start;
        public Vertex Start
        {
            get { return start; }
            set { start = value; }
        }

        /// <summary>
        /// Counts of outstanding true calls rather than flags.
        /// </summary>
        private int visible = 0;
        private bool blocks = false;
        private bool existing = false; //left and bottom sides are guaranteed to exist for each quad, so they're 1 edge. We don't render existing edges, but we still need hollow quads to block.

        private int active = 0;

        public Edge(Vertex start_in, Global.orient dir_in)
        {
            dir = dir_in;
            start = start_in;
        }

        /// <summary>
        /// Copies direction, both counters, the obstacle flag and the start vertex; this edge's
        /// existing flag stays as it was.
        /// </summary>
        public void CopyFromEdge(Edge other)
        {
            dir = other.dir;
            visible = other.visible;
            blocks = other.blocks;
            active = other.active;
            start = other.Start;
        }

        /// <summary>
        /// Returns null only when the start's coordinate on the edge's axis is not below the grid
        /// size. With size 3, x = 2 asks the grid for x = 3, while x = 3 gives null.
        /// </summary>
        public Vertex getEnd()
        {
            int[] gridsize = start.ParentGrid.getSize();
            if (dir == Global.orient.x)
            {
                if (start.x < gridsize[0])
                    return start.ParentGrid.get(start.x + 1, start.y, start.z);
                else
                    return null;
            }
            else if (dir == Global.orient.y)
            {
                if (start.y < gridsize[1])
                    return start.ParentGrid.get(start.x, start.y + 1, start.z);
                else
                    return null;
            }
            else
            {
                if (start.z < gridsize[2])
                    return start.ParentGrid.get(start.x, start.y, start.z + 1);
                else
                    return null;
            }
        }


        public bool getVisible()
        {
            return visible > 0;
        }

        /// <summary>
        /// Two true calls and one false leave the count at 1, so the edge is still visible; a false
        /// at 0 stays at 0.
        /// </summary>
        public void setVisible(bool b)
        {
            if (b == true)
                visible++;
            else
            {
                visible--;
                if (visible < 0)
                    visible = 0;
            }
        }

        public bool isObstacle()
        {
            return blocks;
        }

        /// <summary>
        /// Unlike visible and active, a single false clears this.
        /// </summary>
        public void setObstacle(bool block_in)
        {
            blocks = block_in;
        }

        public bool getActive()
        {
            return active > 0;
        }

        public void setActive(bool b)
        {
            if (b == true)
                active++;
            else
                active--;
            if (active < 0)
                active = 0;
        }

        public void setExisting(bool b)
        {
            existing = b;
        }

        public bool getExisting()
        {
            return existing;
        }
    }
}
