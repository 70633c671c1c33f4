using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace TelreVik
{
    public class Cube
    {
        Vertex start;
        
        public Vertex Start
        {
            get { return start; }
            set { start = value; }
        }

        /// <summary>
        /// If <= 0 things don't work; 1 is enabled; >1 is because of overlaps
        /// </summary>
        int active = 0;
        /// <summary>
        /// If <= 0 then not visible; 1 is visible; >1 is because of overlaps
        /// </summary>
        int visible = 0;

        /// <summary>
        /// If true then is a blocker.
        /// </summary>
        bool blocks = false;

        /// <summary>
        /// Constructor for Cube.
        /// </summary>
        /// <param name="start_in">The <code>Vertex</code> that the Cube is at.</param>
        public Cube(Vertex start_in)
        {
            start = start_in;
        }

        public void CopyFromCube(Cube other)
        {
            // blocks is not copied.
            active = other.active;
            visible = other.visible;
            start = other.start;
        }

        /// <summary>
        /// Retrieves the start <code>Vertex</code>.
        /// </summary>
        /// <returns><code>Cube'</code>s start</returns>
        public Vertex getStart()
        {
            return start;
        }

        /// <summary>
        /// Retrieves the Edges of the <code>Cube</code>.
        /// The Cube's Edges must all be in the same <code>Grid</code>.
        /// </summary>
        /// <returns>array of <code>Edges</code> in a <code>Cube</code></returns>
        public Edge[] getEdges()
        {
            Edge[] edg = new Edge[12];
            // see if this is still in bounds
            if (start.x + 1 >= Global.size ||
                start.y + 1 >= Global.size ||
                start.z + 1 >= Global.size)
                return null;

            // get first in order of x, y, then z
            Edge[] firstVertEdges = start.getEdges();
            edg[0] = firstVertEdges[(int)Edge.Type.X];
            edg[1] = firstVertEdges[(int)Edge.Type.Y];
            edg[2] = firstVertEdges[(int)Edge.Type.Z];

            // seventh
            edg[3] = Global.twilight.grid.
                get(start.x, start.y + 1, start.z).
                getEdges()[(int)Edge.Type.X];
            // fourth
            edg[4] = Global.twilight.grid.
                get(start.x, start.y + 1, start.z).
                getEdges()[(int)Edge.Type.Z];
            // tenth
            edg[5] = Global.twilight.grid.
                get(start.x, start.y + 1, start.z + 1).
                getEdges()[(int)Edge.Type.X];
            // ninth
            edg[6] = Global.twilight.grid.
                get(start.x + 1, start.y + 1, start.z).
                getEdges()[(int)Edge.Type.Z];
            // second
            edg[7] = Global.twilight.grid.
                get(start.x + 1, start.y, start.z).
                getEdges()[(int)Edge.Type.Y];
            // third
            edg[8] = Global.twilight.grid.
                get(start.x + 1, start.y, start.z).
                getEdges()[(int)Edge.Type.Z];
            // twelfth
            edg[9] = Global.twilight.grid.
                get(start.x + 1, start.y, start.z + 1).
                getEdges()[(int)Edge.Type.Y];
            // sixth
            edg[10] = Global.twilight.grid.
                get(start.x, start.y, start.z + 1).
                getEdges()[(int)Edge.Type.X];
            // fifth
            edg[11] = Global.twilight.grid.
                get(start.x, start.y, start.z + 1).
                getEdges()[(int)Edge.Type.Y];

            return edg;
        }

        /// <summary>
        /// Retrieves the <code>Plane</code>s of the <code>Cube</code>.
        /// The <code>Cube</code>'s <code>Plane</code>s must all be in the same
        /// <code>Grid</code>.
        /// </summary>
        /// <returns>Array of <code>Planes</code> in a <code>Cube</code></returns>
        public Plane[] getPlanes()
        {
            // Unlike getEdges, this checks against and reads from the cube's own parent grid.
            int[] size = start.ParentGrid.getSize();
            Plane[] planes = new Plane[6];
            // see if this is still in bounds
            if (start.x + 1 >= size[0] ||
                start.y + 1 >= size[1] ||
                start.z + 1 >= size[2])
                return null;

            Plane[] firstPlanes = start.getPlanes();

            // get first 3 in the order of first back, left, then bottom
            // back is z-coming-at
            planes[0] = firstPlanes[(int)Plane.Type.Back];
            planes[1] = firstPlanes[(int)Plane.Type.Left];
            planes[2] = firstPlanes[(int)Plane.Type.Bottom];
            // get last three in order of front, down, then right
            // front is opposite back
            planes[3] = start.ParentGrid.
                get(start.x, start.y, start.z + 1).
                getPlanes()[(int)Plane.Type.Back];// z-away
            planes[4] = start.ParentGrid.
                get(start.x, start.y + 1, start.z).
                getPlanes()[(int)Plane.Type.Left];// y-up
            planes[5] = start.ParentGrid.
                get(start.x + 1, start.y, start.z).
                getPlanes()[(int)Plane.Type.Bottom]; // x-right

            return planes;
        }

        /// <summary>
        /// Is the parent <code>Cube</code> visible or not?
        /// </summary>
        /// <returns><code>true</code> iff visible, <code>false</code> if otherwise</returns>
        public bool getVisible()
        {
            return visible > 0;
        }

        /// <summary>
        /// Sets whether the parent <code>Cube</code> is visible or not.
        /// </summary>
        /// <param name="b"><code>true</code> iff visible, <code>false</code> if otherwise</param>
        public void setVisible(bool b)
        {
            if (b)
                visible++;
            else
            {
                // The count never goes below zero, so more hides than shows leave it at 0 rather
                // than needing extra shows.
                visible--;
                if (visible < 0)
                    visible = 0;
            }
        }

        /// <summary>
        /// Does the parent <code>Cube</code> matter in collisions or not?
        /// </summary>
        /// <returns><code>true</code> iff obstacle, <code>false</code> otherwise</returns>
        public bool isObstacle()
        {
            return blocks;
        }

        /// <summary>
        /// Sets whether or not the parent <code>Cube</code> matters in collisions or not.
        /// </summary>
        /// <param name="block_in"><code>true</code> iff obstacle, <code>false</code> otherwise</param>
        public void setObstacle(bool block_in)
        {
            blocks = block_in;
            // Planes shared with a neighbouring cube are set as well, which changes the
            // neighbour's blocking through those shared faces. A cube at the last index on an
            // axis has no planes to set.
            foreach (Plane p in getPlanes() ?? new Plane[0])
                p.setObstacle(block_in);
        }

        /// <summary>
        /// Is the parent <code>Cube</code> active for <code>User</code> selection and manipulation?
        /// </summary>
        /// <returns><code>true</code> iff cube is active, <code>false</code> otherwise</returns>
        public bool getActive()
        {
            return (active > 0);
        }

        /// <summary>
        /// Sets whether or not the parent <code>Cube</code> is active for <code>User</code> selection.
        /// </summary>
        /// <param name="b"><code>true</code> iff cube is to be active, <code>false</code> otherwise</param>
        public void setActive(bool b)
        {
            if (b)
                active++;
            else
                active--;// no negatives allowed!
            if (active < 0)
                active = 0;
        }
    }
}
