/*
 * A lattice point of a Grid that owns the edges, planes and cube starting at it in the positive
 * directions, each created only while its coordinates are at most Global.size. setActive cascades
 * activation from cube to planes to edges, and active edges and planes are mirrored in per-vertex
 * lists. isSolitary and the check overloads look at neighbouring vertices through the parent grid
 * and produce two flags per element. positionIsReachable maps an offset within the cell to the
 * element it lies on.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace TelreVik
{
    public class Vertex
    {
        /// <summary>
        /// Integer position inside the parent grid; neighbours are reached by offsetting these
        /// through grid.get.
        /// </summary>
        public int x, y, z;

        /// <summary>
        /// How many edges (0 to 3), planes (0 to 3) and cubes (0 or 1) this vertex owns; getEdges
        /// and getPlanes size their arrays from these.
        /// </summary>
        public int max_edge;
        public int max_plane;
        public int max_cube;

        private float xf;
        private float yf;
        private float zf;

        /// <summary>
        /// Slots are indexed by orientation: edges[0..2] for x, y, z and planes[0..2] for xy, xz,
        /// yz. An absent element leaves its slot null.
        /// </summary>
        public Edge[] edges = new Edge[3];
        public Plane[] planes = new Plane[3];
        public Cube cube;

        public List<Edge> activeEdges = new List<Edge>();
        public List<Plane> activePlanes = new List<Plane>();

        public Grid grid;

        public Grid ParentGrid
        {
            get
            {
                return grid;
            }
            set
            {
                grid = value;
            }
        }

        /// <summary>
        /// Each of XF, YF and ZF calls GetWorldCoords, so the value always follows the grid's
        /// current scale and position.
        /// </summary>
        public float XF
        {
            get
            {
                return GetWorldCoords().X;
            }
        }

        public float YF
        {
            get
            {
                return GetWorldCoords().Y;
            }
        }

        public float ZF
        {
            get
            {
                return GetWorldCoords().Z;
            }
        }

        /// <summary>
        /// With size 9, a vertex at x = 10 gets no x edge, no xy or xz plane and no cube, but may
        /// still get its y and z edges and the yz plane.
        /// </summary>
        public Vertex(Grid parent, int x_in, int y_in, int z_in, float xf_in, float yf_in, float zf_in)
        {
            grid = parent;
            x = x_in;
            y = y_in;
            z = z_in;

            xf = xf_in;
            yf = yf_in;
            zf = zf_in;

            if (x <= Global.size)
            {

                edges[0] = new Edge(this, Global.orient.x);
                max_edge += 1;
            }
            else
                edges[0] = null;
            if (y <= Global.size)
            {

                edges[1] = new Edge(this, Global.orient.y);
                max_edge += 1;
            }
            else
                edges[1] = null;
            if (z <= Global.size)
            {
                edges[2] = new Edge(this, Global.orient.z);
                max_edge += 1;
            }

            if ((x <= Global.size) && (y <= Global.size))
            {
                planes[0] = new Plane(this, Global.orient.xy);
                max_plane += 1;
            }
            else
                planes[0] = null;
            if ((x <= Global.size) && (z <= Global.size))
            {
                planes[1] = new Plane(this, Global.orient.xz);
                max_plane += 1;
            }
            else
                planes[1] = null;
            if ((y <= Global.size) && (z <= Global.size))
            {
                planes[2] = new Plane(this, Global.orient.yz);
                max_plane += 1;
            }
            else
                planes[2] = null;

            if ((x <= Global.size) && (y <= Global.size) && (z <= Global.size))
            {
                cube = new Cube(this);
                max_cube += 1;
            }
            else
                cube = null;

        }

        /// <summary>
        /// Grid index times the grid's Scale, plus the grid's WorldCoords. Index (2, 0, 1) with
        /// scale 0.5 and the grid at (10, 0, 0) gives (11, 0, 0.5).
        /// </summary>
        public Vector3 GetWorldCoords()
        {
            float scale = grid.Scale;

            Vector3 xyz = new Vector3(x * scale, y * scale, z * scale);
            return xyz + grid.WorldCoords;
        }

        /// <summary>
        /// Index times scale plus offset, e.g. x = 3, scale 0.5 and offset 2 give 3.5; the overload
        /// below takes the offset as a vector.
        /// </summary>
        public void setWorldCoords(float x_off_in, float y_off_in, float z_off_in, float scale_in)
        {
            xf = (x * scale_in) + x_off_in;
            yf = (y * scale_in) + y_off_in;
            zf = (z * scale_in) + z_off_in;
        }
        public void setWorldCoords(Vector3 coords, float scale)
        {
            xf = (x * scale) + coords.X;
            yf = (y * scale) + coords.Y;
            zf = (z * scale) + coords.Z;
        }

        /// <summary>
        /// Packs the non-null slots in x, y, z order, so an index into the result matches the
        /// orientation only when all three edges exist. getPlanes packs xy, xz, yz the same way.
        /// </summary>
        public Edge[] getEdges()
        {
            Edge[] list = new Edge[max_edge];
            int ct = 0;
            for (int i = 0; i < 3; i++)
            {
                if (edges[i] != null)
                {
                    list[ct] = edges[i];
                    ct++;
                }
            }

            return list;
        }

        public Plane[] getPlanes()
        {
            Plane[] list = new Plane[max_plane];
            int ct = 0;
            for (int i = 0; i < 3; i++)
            {
                if (planes[i] != null)
                {
                    list[ct] = planes[i];
                    ct++;
                }
            }
            return list;
        }

        public Cube getCube()
        {
            return cube;
        }

        /// <summary>
        /// A cube sets each of its planes through that plane's start vertex, and a plane sets each
        /// of its edges through the edge's start vertex. This can change the flags and active lists
        /// of neighbouring vertices too. The element for the given orientation must exist here.
        /// </summary>
        public void setActive(Global.orient orient, bool b_in)
        {
            if (orient == Global.orient.xyz)
            {
                cube.setActive(b_in);

                // A null plane list from the cube counts as empty.
                Plane[] planes = cube.getPlanes() ?? new Plane[0];
                foreach (Plane p in planes)
                {
                    p.getStart().setActive(p.dir, b_in);
                }
            }
            else if ((int)orient < 3)
            {
                // The active list is kept in step with the element's own flag after the change,
                // and holds each element once however many shapes share it.
                edges[(int)orient].setActive(b_in);
                if (edges[(int)orient].getActive() && !this.activeEdges.Contains(edges[(int)orient]))
                    this.activeEdges.Add(edges[(int)orient]);
                else if (!edges[(int)orient].getActive())
                    this.activeEdges.Remove(edges[(int)orient]);
            }
            else
            {
                // Plane orientations 3 to 5 map to slots 0 to 2.
                planes[(int)orient - 3].setActive(b_in);
                Edge[] edges = planes[(int)orient - 3].getEdges();
                foreach (Edge e in edges)
                {
                    e.Start.setActive(e.dir, b_in);
                }
                if (planes[(int)orient - 3].getActive() && !this.activePlanes.Contains(planes[(int)orient - 3]))
                    this.activePlanes.Add(planes[(int)orient - 3]);
                else if (!planes[(int)orient - 3].getActive())
                    this.activePlanes.Remove(planes[(int)orient - 3]);
            }
        }

        /// <summary>
        /// Reads the flag of this vertex's element for the orientation, which must exist.
        /// </summary>
        public bool getActive(Global.orient orient)
        {
            if (orient == Global.orient.xyz)
                return cube.getActive();
            else if ((int)orient < 3)
                return edges[(int)orient].getActive();
            else
                return planes[(int)orient - 3].getActive();
        }

        /// <summary>
        /// Hands the caller the active edges, the active planes and the cube if it is active.
        /// </summary>
        public void getActive(out List<Edge> e, out List<Plane> p, out Cube c)
        {
            e = getActiveEdges();
            p = getActivePlanes();
            c = getActiveCube();
        }

        /// <summary>
        /// Returns the live list, so changes made by the caller alter this vertex's record.
        /// </summary>
        public List<Edge> getActiveEdges()
        {
            return activeEdges;
        }

        public List<Plane> getActivePlanes()
        {
            return activePlanes;
        }

        /// <summary>
        /// Null when the cube is inactive; the cube itself must exist.
        /// </summary>
        public Cube getActiveCube()
        {
            if (cube.getActive())
                return cube;
            else
                return null;
        }

        /// <summary>
        /// Looks at this vertex's edge in e's direction, using e only for dir. That edge is
        /// solitary when none of the four planes containing it is active. Two of those planes are
        /// owned here, and one each belongs to the vertex one step back along each of the other two
        /// axes. A missing neighbour counts as inactive.
        /// </summary>
        public bool isSolitary(Edge e)
        {
            //true for solitary alone
            bool a, b, c, d;
            if (e.dir == Global.orient.x)
            {
                a = planes[0].getActive();
                b = planes[1].getActive();
                c = ((this.grid.exists(x, y - 1, z)) && (this.grid.get(x, y - 1, z).getPlanes()[0].getActive()));
                d = ((this.grid.exists(x, y, z - 1)) && (this.grid.get(x, y, z - 1).getPlanes()[1].getActive()));
                if (!a && !b && !c && !d)
                    return true;
            }

            else if (e.dir == Global.orient.y)
            {
                a = planes[0].getActive();
                b = planes[2].getActive();
                c = ((this.grid.exists(x - 1, y, z)) && (this.grid.get(x - 1, y, z).getPlanes()[0].getActive()));
                d = ((this.grid.exists(x, y, z - 1)) && (this.grid.get(x, y, z - 1).getPlanes()[2].getActive()));
                if (!a && !b && !c && !d)
                    return true;
            }
            else
            {
                a = planes[2].getActive();
                b = planes[1].getActive();
                c = ((this.grid.exists(x, y - 1, z)) && (this.grid.get(x, y - 1, z).getPlanes()[2].getActive()));
                d = ((this.grid.exists(x - 1, y, z)) && (this.grid.get(x - 1, y, z).getPlanes()[1].getActive()));
                if (!a && !b && !c && !d)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Solitary when neither cube on the two sides of the plane is active. Those are the cube
        /// here and the cube one step back along the normal: z - 1 for xy, y - 1 for xz, x - 1 for
        /// yz.
        /// </summary>
        public bool isSolitary(Plane p)
        {
            bool a, b;
            if (p.dir == Global.orient.xy)
            {
                a = cube.getActive();
                b = ((this.grid.exists(x, y, z - 1)) && (this.grid.get(x, y, z - 1).getCube().getActive()));
                if (!a && !b)
                    return true;
            }

            else if (p.dir == Global.orient.xz)
            {
                a = cube.getActive();
                b = ((this.grid.exists(x, y - 1, z)) && (this.grid.get(x, y - 1, z).getCube().getActive()));
                if (!a && !b)
                    return true;
            }
            else
            {
                a = cube.getActive();
                b = ((this.grid.exists(x - 1, y, z)) && (this.grid.get(x - 1, y, z).getCube().getActive()));
                if (!a && !b)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Two flags for this vertex's edge in e's direction, paired with the next edge along the
        /// same line, owned by its end vertex.
        /// </summary>
        public bool[] check(Edge e, bool eIsSolitary)
        {
            bool[] choices = new bool[2];

            //special case FOR PLANES
            if ((this.isSolitary(this.edges[(int)e.dir]) && !this.edges[(int)e.dir].getExisting()) || eIsSolitary)
            {
                //try retracting it first
                try
                {
                    // Reached when the edge is solitary and not existing, or when the caller marks
                    // it solitary. Flag 0 then needs a next edge, with it and this edge both
                    // inactive. A null end vertex makes the chained call throw, which the catch
                    // turns into false.
                    if (this.edges[(int)e.dir].getEnd().edges[(int)e.dir] != null
                  && (!this.edges[(int)e.dir].getActive() && !this.edges[(int)e.dir].getEnd().edges[(int)e.dir].getActive()))

                        choices[0] = true;

                }
                catch (NullReferenceException)
                {
                    choices[0] = false;
                }


            }

            else
            {
                // Any other edge gets flag 0 with no further checks.
                choices[0] = true;
            }

            //check obstacle; with no next edge past the grid, only this edge can block
            Vertex end = this.edges[(int)e.dir].getEnd();
            // False only when both this edge and the next edge are obstacles; the earlier terms
            // short-circuit before a null end or next edge is dereferenced.
            if (!this.edges[(int)e.dir].isObstacle() || end == null || end.edges[(int)e.dir] == null || !end.edges[(int)e.dir].isObstacle())
            {
                choices[1] = true;
            }

            return choices;

        }

        /// <summary>
        /// The plane owned here in p's orientation is judged together with three same-oriented
        /// planes; all four share the corner diagonally opposite this vertex.
        /// </summary>
        public bool[] check(Plane p, bool pIsSolitary)
        {
            bool[] choices = new bool[2];
            int[] oDir = Global.orient2Vector(p.dir);
            int[] testvs = (int[])oDir.Clone();
            int[] testh = (int[])oDir.Clone();
            bool starter = true;

            // Flag 0 is set when neither this plane nor the caller's plane is solitary; the corner
            // test below can also set it.
            if (!this.isSolitary(this.planes[(int)p.dir - 3]) && !pIsSolitary)
                choices[0] = true;


            // Builds two single-axis offsets: testvs keeps only the second spanned axis and testh
            // only the first. For xz, oDir is [1,0,1], testvs [0,0,1] and testh [1,0,0].
            for (int i = 0; i < 3; i++)
            {
                if (oDir[i] == 1)
                {
                    if (starter)
                    {
                        testvs[i] = 0;
                        starter = false;
                    }
                    else
                        testh[i] = 0;
                }
            }
            // A test vertex outside the grid stands in as this one, so it is skipped as check(Cube)
            // skips them.
            Vertex[] testvertices = new Vertex[] { this, this, this, this };
            if (grid.exists(x + testh[0], y + testh[1], z + testh[2]))
                testvertices[1] = grid.get(x + testh[0], y + testh[1], z + testh[2]);
            if (grid.exists(x + testvs[0], y + testvs[1], z + testvs[2]))
                testvertices[2] = grid.get(x + testvs[0], y + testvs[1], z + testvs[2]);
            if (grid.exists(x + oDir[0], y + oDir[1], z + oDir[2]))
                testvertices[3] = grid.get(x + oDir[0], y + oDir[1], z + oDir[2]);
            // Flag 0 is also set when all four planes are inactive; every corner vertex must own a
            // plane in this orientation.
            if (!planes[(int)p.dir - 3].getActive() && !testvertices[1].planes[(int)p.dir - 3].getActive() && !testvertices[2].planes[(int)p.dir - 3].getActive() && !testvertices[3].planes[(int)p.dir - 3].getActive())
                choices[0] = true;


            // Flag 1 is false only when all four planes are obstacles.
            if (!planes[(int)p.dir - 3].isObstacle() || !testvertices[1].planes[(int)p.dir - 3].isObstacle() || !testvertices[2].planes[(int)p.dir - 3].isObstacle() || !testvertices[3].planes[(int)p.dir - 3].isObstacle())
                choices[1] = true;

            return choices;
        }

        /// <summary>
        /// Looks at the up-to-eight vertices at offsets 0 or 1, skipping those outside the grid
        /// or without a cube.
        /// </summary>
        public bool[] check(Cube c)
        {
            // Both flags start true and are narrowed by AND over the examined cubes, which are
            // found from this vertex's position.
            bool[] choices = new bool[2];
            choices[0] = true;
            choices[1] = true;

            Vertex[] testvertices = new Vertex[8];
            for (int i = 0; i < 2; i++)
                for (int j = 0; j < 2; j++)
                    for (int k = 0; k < 2; k++)
                    {
                        if (grid.exists(x + i, y + j, z + k) && grid.get(x + i, y + j, z + k).getCube() != null)
                        {
                            Vertex testv = grid.get(x + i, y + j, z + k);
                            // Flag 0 survives only if every examined cube is inactive; the second
                            // accumulator stays true only while every examined cube is an
                            // obstacle.
                            choices[0] &= ((!testv.getCube().getActive()));
                            choices[1] &= testv.getCube().isObstacle();

                        }
                    }
            // Negating gives true when some examined cube is not an obstacle; if no vertex was
            // examined the result is true, false.
            choices[1] = !choices[1];
            return choices;
        }

        /// <summary>
        /// Half-open box from this vertex to the ends of its x, y and z edges in world coordinates,
        /// which needs all three edges. From (0,0,0) with edges ending at 1, (0.5, 0, 0.99) is
        /// inside and (1, 0, 0) is not.
        /// </summary>
        public bool contains(Vector3 point)
        {
            Vector3 position = this.GetWorldCoords();
            if ((point.X >= position.X) && (point.X < this.getEdges()[0].getEnd().XF)
                && (point.Y >= position.Y) && (point.Y < this.getEdges()[1].getEnd().YF)
                && (point.Z >= position.Z) && (point.Z < this.getEdges()[2].getEnd().ZF))
                return true;
            else
                return false;
        }

        /// <summary>
        /// All three offsets positive means the cube, two zeros mean the edge along the remaining
        /// axis, and one zero means the plane of the other two. (0,0,7) and (0,0,0) give the z
        /// edge, (0,3,7) the yz plane and (4,5,0) the xy plane. Edges and planes are read through
        /// the packed getEdges and getPlanes arrays.
        /// </summary>
        public bool positionIsReachable(int px, int py, int pz)
        {
            //return true if active and not an obstacle
            if (px > 0 && py > 0 && pz > 0)
            {
                //is a cube
                return (this.getCube().getActive() && !this.getCube().isObstacle());
            }
            else if (px == 0)
            {
                if (py == 0)
                {
                    //the z axis
                    return (this.getEdges()[2].getActive() && !this.getEdges()[2].isObstacle());
                }
                else if (pz == 0)
                {
                    //the y axis
                    return (this.getEdges()[1].getActive() && !this.getEdges()[1].isObstacle());
                }
                else
                {
                    //plane yz
                    return (this.getPlanes()[2].getActive() && !this.getPlanes()[2].isObstacle());
                }
            }
            else if (py == 0)
            {
                if (px == 0)
                {
                    //the z axis
                    return (this.getEdges()[2].getActive() && !this.getEdges()[2].isObstacle());
                }
                else if (pz == 0)
                {
                    //the x
                    return (this.getEdges()[0].getActive() && !this.getEdges()[0].isObstacle());
                }
                else
                {
                    //plane xz
                    return (this.getPlanes()[1].getActive() && !this.getPlanes()[1].isObstacle());
                }
            }
            else
            {
                if (px == 0)
                {
                    //the y axis
                    return (this.getEdges()[1].getActive() && !this.getEdges()[1].isObstacle());
                }
                else if (py == 0)
                {
                    //the x
                    return (this.getEdges()[0].getActive() && !this.getEdges()[0].isObstacle());
                }
                else
                {
                    //plane xy
                    return (this.getPlanes()[0].getActive() && !this.getPlanes()[0].isObstacle());
                }
            }
        }

        /// <summary>
        /// Same mapping, but world coordinates are compared exactly with this vertex's world point.
        /// A coordinate that differs only by float rounding therefore counts as off that face.
        /// </summary>
        public bool positionIsReachable(Vector3 pos)
        {
            Vector3 position = this.GetWorldCoords();
            if (pos.X > position.X && pos.Y > position.Y && pos.Z > position.Z)
            {
                //is a cube
                return (this.getCube().getActive() && !this.getCube().isObstacle());
            }
            else if (pos.X == position.X)
            {
                if (pos.Y == position.Y)
                {
                    //the z axis
                    return (this.getEdges()[2].getActive() && !this.getEdges()[2].isObstacle());
                }
                else if (pos.Z == position.Z)
                {
                    //the y axis
                    return (this.getEdges()[1].getActive() && !this.getEdges()[1].isObstacle());
                }
                else
                {
                    //plane yz
                    return (this.getPlanes()[2].getActive() && !this.getPlanes()[2].isObstacle());
                }
            }
            else if (pos.Y == position.Y)
            {
                if (pos.X == position.X)
                {
                    //the z axis
                    return (this.getEdges()[2].getActive() && !this.getEdges()[2].isObstacle());
                }
                else if (pos.Z == position.Z)
                {
                    //the x
                    return (this.getEdges()[0].getActive() && !this.getEdges()[0].isObstacle());
                }
                else
                {
                    //plane xz
                    return (this.getPlanes()[1].getActive() && !this.getPlanes()[1].isObstacle());
                }
            }
            else
            {
                if (pos.X == position.X)
                {
                    //the y axis
                    return (this.getEdges()[1].getActive() && !this.getEdges()[1].isObstacle());
                }
                else if (pos.Y == position.Y)
                {
                    //the x
                    return (this.getEdges()[0].getActive() && !this.getEdges()[0].isObstacle());
                }
                else
                {
                    //plane xy
                    return (this.getPlanes()[0].getActive() && !this.getPlanes()[0].isObstacle());
                }
            }
        }
    }
}
