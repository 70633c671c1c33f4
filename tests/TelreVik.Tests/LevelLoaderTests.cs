/*
 * Tests LevelLoader against the level files it ships with and against small level files written
 * into a temporary folder, with Console output captured so that logged messages can be checked.
 * Each test gets its own folder and StringWriter, and Dispose puts Console.Out back and deletes
 * the folder. Level wraps a body in a fixed 3 by 3 by 3 level with scale 1, start (0,0,0) and
 * finish (1,0,0). It always writes the same file name, so each call overwrites the last.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Xunit;

namespace TelreVik.Tests
{
    public class LevelLoaderTests : IDisposable
    {
        /// <summary>
        /// The loader reports problems through Console, so Console is redirected into this writer.
        /// The previous writer is kept so that Dispose can restore it.
        /// </summary>
        private StringWriter log = new StringWriter();
        private TextWriter console = Console.Out;
        private string folder = Directory.CreateTempSubdirectory("levels").FullName;

        public LevelLoaderTests()
        {
            Console.SetOut(log);
        }

        public void Dispose()
        {
            Console.SetOut(console);
            Directory.Delete(folder, true);
        }

        private string Level(string body)
        {
            string path = Path.Combine(folder, "level.xml");
            File.WriteAllText(path, "<level>\n<xsize>3</xsize>\n<ysize>3</ysize>\n<zsize>3</zsize>\n<xoff>0</xoff>\n<yoff>0</yoff>\n<zoff>0</zoff>\n<scale>1</scale>\n"
                                    + "<player_start x=\"0\" y=\"0\" z=\"0\" />\n<player_finish x=\"1\" y=\"0\" z=\"0\" />\n" + body + "\n</level>");
            return path;
        }

        [Fact]
        public void TheShippedOrderAndLevelsLoad()
        {
            LevelLoader loader = new LevelLoader();
            loader.LoadLevelOrder();
            // LoadLevelOrder is expected to fill Global.orderedLevelList with these three names in
            // this order. Each file must then load as a 7 by 7 by 7 grid with one to four player
            // shapes.
            Assert.Equal(new[] { "Level1.xml", "Level2.xml", "Level3.xml" }, Global.orderedLevelList);
            foreach (string name in Global.orderedLevelList)
            {
                Grid grid = loader.LoadLevelFromFile(Path.Combine(Global.LEVEL_FILE_PATH, name));
                Assert.NotNull(grid);
                Assert.Equal(new[] { 7, 7, 7 }, grid.getSize());
                Assert.InRange(loader.GridList.Count, 1, 4);
                // The player stands on a vertex only where its z edge is active.
                foreach (Vector3 v in new[] { loader.PlayerStartVertex, loader.PlayerFinishVertex })
                    Assert.True(grid.get((int)v.X, (int)v.Y, (int)v.Z).positionIsReachable(0, 0, 0));
            }
            // Any "ERROR" in the captured log fails the test, even when every grid loaded.
            Assert.DoesNotContain("ERROR", log.ToString());
        }

        [Fact]
        public void ALevelsShapesObstaclesAndShelfShapesAreRead()
        {
            LevelLoader loader = new LevelLoader();
            // The body mixes two existing shapes, two obstacles and two player shapes. The asserts
            // check where each one lands, including that the player shape's xy at (0,0,0) leaves
            // plane 0 of the level grid inactive.
            Grid grid = loader.LoadLevelFromFile(Level(
                "<existingshape x=\"0\" y=\"0\" z=\"0\" orient=\"x,xz\" />\n<obstacle x=\"1\" y=\"1\" z=\"1\" orient=\"xyz\" />\n"
                + "<existingshape x=\"3\" y=\"3\" z=\"3\" orient=\"xyz\" />\n<obstacle x=\"3\" y=\"0\" z=\"0\" orient=\"xyz\" />\n"
                + "<playershape>\n<v x=\"0\" y=\"0\" z=\"0\" orient=\"xy\" />\n<v x=\"1\" y=\"0\" z=\"0\" orient=\"z\" />\n</playershape>\n"
                + "<playershape>\n<v x=\"0\" y=\"0\" z=\"0\" orient=\"xyz\" />\n</playershape>"));
            Assert.Equal(new Vector3(1, 0, 0), loader.PlayerFinishVertex);
            Assert.True(grid.get(0, 0, 0).getEdges()[0].getExisting());
            Assert.True(grid.get(0, 0, 0).getPlanes()[1].getActive());
            Assert.True(grid.get(1, 0, 0).getEdges()[2].getActive());
            Assert.False(grid.get(0, 0, 0).getPlanes()[0].getActive());
            Assert.True(grid.get(1, 1, 1).getCube().isObstacle());
            // An obstacle cube at (1,1,1) is expected to also mark plane 2 of vertex (2,1,1) as an
            // obstacle.
            Assert.True(grid.get(2, 1, 1).getPlanes()[2].isObstacle());
            // Cubes at the last index have no planes in the grid, and are still set.
            Assert.True(grid.get(3, 3, 3).getCube().getActive());
            Assert.True(grid.get(3, 0, 0).getCube().isObstacle());
            Assert.Equal(2, loader.GridList.Count);
            // The first player shape, with vertices at x 0 and 1, reports an absolute size of
            // 2,1,1.
            Assert.Equal(new[] { 2, 1, 1 }, loader.GridList[0].getAbsSize());
            Assert.True(loader.GridList[1].get(0, 0, 0).getCube().getActive());
        }

        [Fact]
        public void BadDataIsLogged()
        {
            LevelLoader loader = new LevelLoader();
            // A missing file gives null, and the exception's message text is logged.
            Assert.Null(loader.LoadLevelFromFile(Path.Combine(folder, "missing.xml")));
            Assert.Contains("Could not find file", log.ToString());

            // A bad shape orient value is logged, and the level still loads.
            Assert.NotNull(loader.LoadLevelFromFile(Level("<existingshape x=\"0\" y=\"0\" z=\"0\" orient=\"xq\" />")));
            Assert.Contains("Bad shape orient value (xq)", log.ToString());

            // A bad obstacle orient value stops the load.
            Assert.Null(loader.LoadLevelFromFile(Level("<obstacle x=\"0\" y=\"0\" z=\"0\" orient=\"x\" />")));
            Assert.Contains("Bad obstacle orient value (x)", log.ToString());

            // The log is cleared so that the next ERROR can only come from the x of 9, which lies
            // outside the 3-wide grid.
            log.GetStringBuilder().Clear();
            loader.LoadLevelFromFile(Level("<existingshape x=\"9\" y=\"0\" z=\"0\" orient=\"x\" />"));
            Assert.Contains("ERROR", log.ToString());

            // LEVEL_ORDER_FILE is a static Global field, so it is restored right after the call
            // and before any assertion can throw. A missing order file is expected to leave
            // orderedLevelList null.
            string order = Global.LEVEL_ORDER_FILE;
            Global.LEVEL_ORDER_FILE = Path.Combine(folder, "missing.xml");
            loader.LoadLevelOrder();
            Global.LEVEL_ORDER_FILE = order;
            Assert.Null(Global.orderedLevelList);
        }
    }
}
