/*
 * Reads level data from XML. LoadLevelOrder fills Global.orderedLevelList with level file names,
 * and LoadLevelFromFile builds the level Grid, the player start and finish, and a list of 3x3x3
 * shape grids. Each loader first opens and closes the file to learn whether it can be read,
 * returning early on failure. It then walks every node with an XmlTextReader that resolves no
 * external resources. MakeVertexInGridActive turns comma-separated orientation tokens into active
 * vertex orientations and occupied cells for both the level grid and the shape grids.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using System.Xml;
using System.IO;
using System.Timers;

namespace TelreVik
{
    public class LevelLoader
    {
        //--VARS----------------------------------------------

        //loc
        private Vector3 playerStartVertex = Vector3.Zero;
        public Vector3 PlayerStartVertex
        {
            get { return playerStartVertex; }
        }

        /// <summary>
        /// Start and finish are vertex indices, set to zero when their elements fail to parse.
        /// Values from an earlier load remain if a file lacks the elements.
        /// </summary>
        Vector3 playerFinishVertex = Vector3.Zero;
        public Vector3 PlayerFinishVertex
        {
            get { return playerFinishVertex; }
        }

        /// <summary>
        /// Replaced with a new list on every LoadLevelFromFile call.
        /// </summary>
        private List<Grid> gridList; //to be passed to shelf in Game1
        public List<Grid> GridList
        {
            get { return gridList; }
        }

        //--METHODS-------------------------------------------
        public LevelLoader()
        {
        }

        /// <summary>
        /// Handles each token on its own, so "x,y" activates two orientations, and tokens must
        /// match exactly, so "x, y" fails on " y". Single axes also mark the matching edge as
        /// existing (0 x, 1 y, 2 z, as in Edge.Type). An unknown token returns false with earlier
        /// tokens already applied.
        /// </summary>
        private bool MakeVertexInGridActive(int x, int y, int z, string[] locs, Grid g)
        {
            foreach (string l in locs)
            {
                if (l == "x")
                {
                    g.get(x, y, z).setActive(Global.orient.x, true);
                    g.get(x, y, z).getEdges()[0].setExisting(true);
                    g.occupy(g.get(x, y, z));
                }
                else if (l == "y")
                {
                    g.get(x, y, z).setActive(Global.orient.y, true);
                    g.get(x, y, z).getEdges()[1].setExisting(true);
                    g.occupy(g.get(x, y, z));
                }
                else if (l == "z")
                {
                    g.get(x, y, z).setActive(Global.orient.z, true);
                    g.get(x, y, z).getEdges()[2].setExisting(true);
                    g.occupy(g.get(x, y, z));
                }
                else if (l == "xy")
                {
                    g.get(x, y, z).setActive(Global.orient.xy, true);
                    g.occupy(g.get(x, y, z));
                }
                else if (l == "xz")
                {
                    g.get(x, y, z).setActive(Global.orient.xz, true);
                    g.occupy(g.get(x, y, z));
                }
                else if (l == "yz")
                {
                    g.get(x, y, z).setActive(Global.orient.yz, true);
                    g.occupy(g.get(x, y, z));
                }
                else if (l == "xyz")
                {
                    g.get(x, y, z).setActive(Global.orient.xyz, true);
                    g.occupy(g.get(x, y, z));
                }
                else
                {
                    Console.Write("ERROR: Bad shape orient value (" + l + ")!");
                    return false;
                }
            }
            return true;
        }

        public void LoadLevelOrder()
        {
            List<String> levelFilenames = new List<string>();
            Console.WriteLine("Looking for order in " + Global.LEVEL_ORDER_FILE);

            Stream stream = null;

            // The opened stream serves only to test access; the reader below reopens the file by
            // name.
            try
            {
                stream = File.OpenRead(Global.LEVEL_ORDER_FILE);
            }
            catch (FileNotFoundException e)
            {
                Console.Write("ERROR: Could not find file \"" + Global.LEVEL_ORDER_FILE + "\"!");
                e.ToString();
                // A null list, not an empty one, signals that the order file could not be opened.
                Global.orderedLevelList = null;
                return;
            }
            catch (Exception e)
            {
                e.ToString();
                Global.orderedLevelList = null;
                return;
            }

            stream.Close();

            using XmlTextReader reader = new XmlTextReader(Global.LEVEL_ORDER_FILE);
            reader.XmlResolver = null;

            while (reader.Read())
            {
                // Each level element adds its filename attribute in document order; one without
                // the attribute adds null, and a file with no level elements leaves an empty list.
                if (reader.NodeType == XmlNodeType.Element && reader.Name == "level")
                {
                    levelFilenames.Add(reader.GetAttribute("filename"));
                }
            }

            Global.orderedLevelList = levelFilenames;
        }
        
        public Grid LoadLevelFromFile(string filename)
        {
            Console.WriteLine("Looking for " + filename);

            Grid ret = null;

            Stream stream = null;

            try
            {
                stream = File.OpenRead(filename);
            }
            catch (FileNotFoundException e)
            {
                Console.Write("ERROR: Could not find file \"" + filename + "\"!");
                e.ToString();
                return null;
            }
            catch (Exception e)
            {
                e.ToString();
                return null;
            }

            stream.Close();

            using XmlTextReader reader = new XmlTextReader(filename);
            reader.XmlResolver = null;

            // -1, or NaN for the offsets, which may be -1, means "not read yet". The Grid is built
            // only after all seven properties have been set.
            int x = -1;
            int y = -1;
            int z = -1;

            float xoff = float.NaN;
            float yoff = float.NaN;
            float zoff = float.NaN;
            float scale = -1;

            gridList = new List<Grid>();

            while (reader.Read())
            {
                // Checked at the top of each iteration, so the Grid appears on the read after the
                // last of the seven properties. existingshape and obstacle elements need it, so
                // they must come after all properties; otherwise the null grid makes them throw
                // and the general catch returns null.
                if (ret == null && x != -1 && y != -1 && z != -1 && !float.IsNaN(xoff) && !float.IsNaN(yoff) && !float.IsNaN(zoff) && scale != -1)
                {
                    Global.size = x; //not supporting non-cubes. So all sizes should be 3*n
                    ret = new Grid(x, y, z, xoff, yoff, zoff, scale);
                    ret.SetWorldCoords(Global.ORIGIN_TO_ZONE_CURRENT);
                    // Half the grid's extent on each axis, negated; sizes of 6 with scale 2 give
                    // (-6, -6, -6).
                    ret.CentreOffset = new Vector3(-x * scale / 2, -y * scale / 2, -z * scale / 2);
                }

                //Properties section
                if (reader.NodeType == XmlNodeType.Element && reader.Name == "xsize")
                    x = XmlConvert.ToInt32(reader.ReadString());
                else if (reader.NodeType == XmlNodeType.Element && reader.Name == "ysize")
                    y = XmlConvert.ToInt32(reader.ReadString());
                else if (reader.NodeType == XmlNodeType.Element && reader.Name == "zsize")
                    z = XmlConvert.ToInt32(reader.ReadString());
                else if (reader.NodeType == XmlNodeType.Element && reader.Name == "xoff")
                    xoff = XmlConvert.ToSingle(reader.ReadString());
                else if (reader.NodeType == XmlNodeType.Element && reader.Name == "yoff")
                    yoff = XmlConvert.ToSingle(reader.ReadString());
                else if (reader.NodeType == XmlNodeType.Element && reader.Name == "zoff")
                    zoff = XmlConvert.ToSingle(reader.ReadString());

                //Vertex section
                else if (reader.NodeType == XmlNodeType.Element && reader.Name == "player_start")
                {
                    // The vector is set only after all three attributes parse; any failure, such
                    // as a missing attribute, resets the start to zero and parsing goes on.
                    int ix = -1;
                    int iy = -1;
                    int iz = -1;
                    try
                    {
                        ix = int.Parse(reader.GetAttribute("x"));
                        iy = int.Parse(reader.GetAttribute("y"));
                        iz = int.Parse(reader.GetAttribute("z"));

                        playerStartVertex = new Vector3(ix, iy, iz);
                    }
                    catch (Exception e)
                    {
                        Console.Write("ERROR: Processing player start (" + e.ToString() + "). Setting Zero...\n");
                        playerStartVertex = Vector3.Zero;
                    }
                }
                else if (reader.NodeType == XmlNodeType.Element && reader.Name == "player_finish")
                {
                    int ix = -1;
                    int iy = -1;
                    int iz = -1;
                    try
                    {
                        ix = int.Parse(reader.GetAttribute("x"));
                        iy = int.Parse(reader.GetAttribute("y"));
                        iz = int.Parse(reader.GetAttribute("z"));

                        playerFinishVertex = new Vector3(ix, iy, iz);
                    }
                    catch (Exception e)
                    {
                        Console.Write("ERROR: Processing player start (" + e.ToString() + "). Setting Zero...\n");
                        playerFinishVertex = Vector3.Zero;
                    }
                }
                else if (reader.NodeType == XmlNodeType.Element && reader.Name == "scale")
                    scale = XmlConvert.ToSingle(reader.ReadString());
                else if (reader.NodeType == XmlNodeType.Element && reader.Name == "existingshape")
                {
                    int ix = -1;
                    int iy = -1;
                    int iz = -1;
                    try
                    {
                        ix = int.Parse(reader.GetAttribute("x"));
                        iy = int.Parse(reader.GetAttribute("y"));
                        iz = int.Parse(reader.GetAttribute("z"));
                        string orient = reader.GetAttribute("orient");
                        string[] locs = orient.Split(',');

                        MakeVertexInGridActive(ix, iy, iz, locs, ret);
                    }
                    catch (IndexOutOfRangeException e)
                    {
                        e.ToString();
                        Console.Write("ERROR: Bad index (" + ix + "," + iy + "," + iz + ") for existing shape!\n");
                    }
                    catch (Exception e)
                    {
                        Console.Write("ERROR: Parsing " + filename + ":\n  " + e.ToString());
                        return null;
                    }
                    
                }
                else if (reader.NodeType == XmlNodeType.Element && reader.Name == "obstacle")
                {
                    int ix = -1;
                    int iy = -1;
                    int iz = -1;
                    try
                    {
                        ix = int.Parse(reader.GetAttribute("x"));
                        iy = int.Parse(reader.GetAttribute("y"));
                        iz = int.Parse(reader.GetAttribute("z"));
                        string orient = reader.GetAttribute("orient");
                        string[] locs = orient.Split(',');

                        // Tokens map to plane 0 for xy, 1 for xz, 2 for yz, or the cube for xyz;
                        // unlike MakeVertexInGridActive, an unknown token abandons the whole
                        // level.
                        foreach (string l in locs)
                        {
                            if (l == "xy")
                            {
                                ret.get(ix, iy, iz).getPlanes()[0].setObstacle(true);
                                ret.occupy(ret.get(ix, iy, iz));
                            }
                            else if (l == "xz")
                            {
                                ret.get(ix, iy, iz).getPlanes()[1].setObstacle(true);
                                ret.occupy(ret.get(ix, iy, iz));
                            }
                            else if (l == "yz")
                            {
                                ret.get(ix, iy, iz).getPlanes()[2].setObstacle(true);
                                ret.occupy(ret.get(ix, iy, iz));
                            }
                            else if (l == "xyz")
                            {
                                ret.get(ix, iy, iz).getCube().setObstacle(true);
                                ret.occupy(ret.get(ix, iy, iz));
                            }
                            else
                            {
                                Console.Write("ERROR: Bad obstacle orient value (" + l + ")!");
                                return null;
                            }
                        }
                    }
                    catch (IndexOutOfRangeException e)
                    {
                        e.ToString();
                        Console.Write("ERROR: Bad index (" + ix + "," + iy + "," + iz + ") for obstacle!\n");
                    }
                    catch (Exception e)
                    {
                        Console.Write("ERROR: Parsing " + filename + ":\n  " + e.ToString());
                        return null;
                    }
                }
                else if (reader.NodeType == XmlNodeType.Element && reader.Name == "playershape")
                {
                    // Every playershape gets a fresh 3x3x3 grid at zero offset and unit scale,
                    // appended to GridList after its v elements are read.
                    Grid shelf_grid = new Grid(3, 3, 3, 0, 0, 0, 1);

                    // Walks only this element's content. The playershape node itself and nameless
                    // nodes such as whitespace pass, while any element other than v abandons the
                    // level.
                    XmlReader playershapeSubtree = reader.ReadSubtree();
                    while(playershapeSubtree.Read())
                    {
                        if (playershapeSubtree.NodeType == XmlNodeType.Element && playershapeSubtree.Name == "v")
                        {
                            int ix = -1;
                            int iy = -1;
                            int iz = -1;
                            try
                            {
                                ix = int.Parse(reader.GetAttribute("x"));
                                iy = int.Parse(reader.GetAttribute("y"));
                                iz = int.Parse(reader.GetAttribute("z"));
                                string orient = reader.GetAttribute("orient");
                                string[] locs = orient.Split(',');

                                MakeVertexInGridActive(ix, iy, iz, locs, shelf_grid);
                            }
                            catch (IndexOutOfRangeException e)
                            {
                                e.ToString();
                                Console.Write("ERROR: Bad index (" + ix + "," + iy + "," + iz + ") for player shape!\n");
                            }
                            catch (Exception e)
                            {
                                Console.Write("ERROR: Parsing " + filename + ":\n  " + e.ToString());
                                return null;
                            }
                            
                        }
                        else if (playershapeSubtree.Name != "playershape" && playershapeSubtree.Name != "")
                        {
                            Console.Write("ERROR: Unknown element for playershape: " + playershapeSubtree.Name + "!\n");
                            return null;
                        }
                    }
                    gridList.Add(shelf_grid);
                }
                else if (reader.NodeType == XmlNodeType.Element && reader.Name == "/playershape")
                {
                    Console.Write("End of playershape\n");
                }
                
            }
            // Null if the seven properties never all appeared.
            return ret;
        }
    }
}
