using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace TelreVik
{
    /// <summary>
    /// The play area: holds the level's grid, and places the shapes picked from the shelf into
    /// it through the placement grid.
    /// </summary>
    public class Zone
    {
        public Grid grid;

        /// <summary>
        /// The shelf shape picked last, which the placement grid carries.
        /// </summary>
        private Grid shape;

        /// <summary>
        /// Every shape placed so far: the grid it went into, the shape, and the zone vertex its
        /// vertex (0,0,0) sits on, so reset can take each back.
        /// </summary>
        private List<Tuple<Grid, Grid, Vector3>> placed = new List<Tuple<Grid, Grid, Vector3>>();

        public Zone(int in_x, int in_y, int in_z, float x_off_in, float y_off_in, float z_off_in, float scale)
        {
            grid = new Grid(in_x, in_y, in_z, x_off_in, y_off_in, z_off_in, scale);
        }

        public void setShape(Grid shape_in)
        {
            shape = shape_in;
        }

        /// <summary>
        /// Builds the placement grid carrying the shape's elements, on the zone vertex kept in
        /// Global.placementGridVertex, and shows it.
        /// </summary>
        public void initShape()
        {
            int[] absSize = shape.getAbsSize();
            Global.placementGrid = new Grid(absSize[0], absSize[1], absSize[2], 0, 0, 0, grid.Scale);
            Global.placementGrid.IsPlacementGrid = true;
            Global.placementGrid.CentreOffset = grid.CentreOffset;
            copyShape(shape, Global.placementGrid, Vector3.Zero, true);

            // The vertex kept from the last placement may leave too little room for this shape.
            int[] size = grid.getSize();
            Global.placementGridVertex = new Vector3(Math.Min(Global.placementGridVertex.X, size[0] - 1 - absSize[0]),
                                                     Math.Min(Global.placementGridVertex.Y, size[1] - 1 - absSize[1]),
                                                     Math.Min(Global.placementGridVertex.Z, size[2] - 1 - absSize[2]));
            Global.placementGrid.SetWorldCoords(Global.placementGridVertex * grid.Scale);
            Global.showPlacementGrid = true;

            Global.HUDTextureQuads.Clear();
            Global.HUDTextureQuads.Add(Global.hudPlaceInstructions);
        }

        /// <summary>
        /// Steps the placement grid one vertex, unless the shape would leave the zone's grid.
        /// </summary>
        public void move(int dx, int dy, int dz)
        {
            Vector3 next = Global.placementGridVertex + new Vector3(dx, dy, dz);
            int[] absSize = shape.getAbsSize();
            int[] size = grid.getSize();
            // The shape's elements reach one vertex past its last occupied vertex.
            if (next.X < 0 || next.Y < 0 || next.Z < 0 ||
                next.X + absSize[0] >= size[0] ||
                next.Y + absSize[1] >= size[1] ||
                next.Z + absSize[2] >= size[2])
                return;

            Global.placementGridVertex = next;
            Global.placementGrid.SetWorldCoords(next * grid.Scale);
        }

        /// <summary>
        /// Puts the shape's elements into the zone's grid where the placement grid stands, and
        /// takes the shape off the shelf.
        /// </summary>
        public void placeShape()
        {
            copyShape(shape, grid, Global.placementGridVertex, true);
            placed.Add(Tuple.Create(grid, shape, Global.placementGridVertex));
            Global.shelf.removeCurrent();
            Global.showPlacementGrid = false;

            Global.HUDTextureQuads.Clear();
            Global.HUDTextureQuads.Add(Global.hudWorldInstructions);
        }

        /// <summary>
        /// Takes back every shape placed into the current grid.
        /// </summary>
        public void reset()
        {
            foreach (Tuple<Grid, Grid, Vector3> p in placed)
            {
                if (p.Item1 == grid)
                    copyShape(p.Item2, grid, p.Item3, false);
            }
            placed.Clear();
            Global.showPlacementGrid = false;
        }

        /// <summary>
        /// Sets active (or inactive again) in target, at the offset, each edge, plane and cube that
        /// is active in the shape, and occupies (or frees) the vertices they start at.
        /// </summary>
        private void copyShape(Grid from, Grid target, Vector3 offset, bool active)
        {
            foreach (Vertex v in from.getVertices())
            {
                Cube cube = v.getCube() != null ? v.getActiveCube() : null;
                if (v.getActiveEdges().Count == 0 && v.getActivePlanes().Count == 0 && cube == null)
                    continue;

                Vertex t = target.get(v.x + (int)offset.X, v.y + (int)offset.Y, v.z + (int)offset.Z);
                foreach (Edge e in v.getActiveEdges())
                    t.setActive(e.dir, active);
                foreach (Plane p in v.getActivePlanes())
                    t.setActive(p.dir, active);
                if (cube != null)
                    t.setActive(Global.orient.xyz, active);

                if (active)
                    target.occupy(t);
                else
                    target.unOccupy(t);
            }
        }
    }
}
