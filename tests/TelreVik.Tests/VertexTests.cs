using System;
using Xunit;

namespace TelreVik.Tests
{
    /// <summary>
    /// The rules the walk rests on, in grids of a level whose x size is 2: Global.size is the x
    /// size, so vertices past it on another axis hold no elements.
    /// </summary>
    public class VertexTests : IDisposable
    {
        private int size = Global.size;

        public VertexTests()
        {
            Global.size = 2;
        }

        public void Dispose()
        {
            Global.size = size;
        }

        [Fact]
        public void ChecksAtTheFarBorderOfTheGrid()
        {
            // 2 by 2 by 3: the vertices at z = 3 have no z edge, no xz or yz face and no cube.
            Grid grid = new Grid(2, 2, 3, 0, 0, 0, 1);
            Vertex v = grid.get(0, 0, 2);
            Assert.Equal(new[] { false, true }, v.check(v.edges[2], true));
            v.edges[2].setObstacle(true);
            Assert.Equal(new[] { false, true }, v.check(v.edges[2], true));
            Assert.Equal(new[] { true, true }, v.check(v.cube));

            // The x edge and the xy face at x = 2 reach past the grid.
            Vertex last = grid.get(2, 0, 0);
            last.edges[0].setObstacle(true);
            Assert.Equal(new[] { false, true }, last.check(last.edges[0], true));
            Assert.Equal(new[] { true, true }, last.check(last.planes[0], false));
        }

        [Fact]
        public void AFaceSharedByTwoCubesStaysOnceInItsActiveList()
        {
            Grid grid = new Grid(2, 2, 2, 0, 0, 0, 1);
            Vertex v = grid.get(1, 0, 0);
            grid.get(0, 0, 0).setActive(Global.orient.xyz, true);
            v.setActive(Global.orient.xyz, true);
            Assert.Single(v.activePlanes.FindAll(p => p == v.planes[2]));

            grid.get(0, 0, 0).setActive(Global.orient.xyz, false);
            v.setActive(Global.orient.xyz, false);
            Assert.Empty(v.activePlanes);
            Assert.Empty(v.activeEdges);
        }
    }
}
