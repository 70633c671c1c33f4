/*
 * Drives the game through a Harness of simulated key taps, holds and frame steps, then reads the
 * shared Global state to check how a shape is taken from the shelf, moved in a placement grid and
 * put into the zone. Both tests start from the same helper, which loads the second level, walks
 * the player to the gap, opens the shelf and turns its wheel to the strip. Each wait lasts a full
 * zoom or spin frame count, so the next key acts on a settled state.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace TelreVik.Tests
{
    public class PlacementTests
    {
        /// <summary>
        /// The second level, with the player stopped by the gap in the floor from x = 2, on the
        /// shelf with the strip of two floor squares selected.
        /// </summary>
        private static Harness OnTheShelfOfTheSecondLevel()
        {
            Harness h = new Harness();
            // The level index is set through the harness by field name and counts from zero, as
            // finishing this level later makes it 2.
            h.SetField("currentLevelNum", 1);
            Global.restartLevel = true;
            h.StartPlaying();
            h.Press(149, Keys.Right);
            // The player has stopped at vertex x = 2 with no leftover offset; a shorter hold would
            // leave it still moving.
            Assert.Equal(2, Global.player.CurrentVertex.x);
            Assert.Equal(0, Global.player.X);
            h.Tap(Keys.Q);
            h.Frames(Global.CAM_ZOOM_NUM_FRAMES);
            h.Tap(Keys.Up);
            h.Frames(Global.WHEEL_SPIN_NUM_FRAMES);
            return h;
        }

        [Fact]
        public void EnterTakesTheShapeArrowsMoveItAndEnterPlacesItForThePlayerToWalkOn()
        {
            using (Harness h = OnTheShelfOfTheSecondLevel())
            {
                // Kept so the test can later check that placing removes this exact grid from the
                // shelf.
                Grid strip = Global.shelf.getSelectedShape();
                h.Tap(Keys.Enter);
                Assert.Equal(Global.context.placement, Global.focus);
                Assert.True(Global.showPlacementGrid);
                Assert.Same(Global.hudPlaceInstructions, Global.HUDTextureQuads[0]);
                // The strip's two squares sit on planes[1] of placement vertices (0,0,0) and
                // (1,0,0), not on planes[0].
                Assert.True(Global.placementGrid.get(0, 0, 0).getPlanes()[1].getActive());
                Assert.True(Global.placementGrid.get(1, 0, 0).getPlanes()[1].getActive());
                Assert.False(Global.placementGrid.get(0, 0, 0).getPlanes()[0].getActive());
                h.Frames(Global.CAM_ZOOM_NUM_FRAMES);

                // The strip is two squares long: in a zone of six it stops at x = 4.
                for (int i = 0; i < 6; i++)
                    h.Tap(Keys.Right);
                Assert.Equal(new Vector3(4, 0, 0), Global.placementGridVertex);
                // The placement grid's origin is drawn over zone vertex (4,0,0); a small distance
                // tolerance allows for float error.
                Assert.True(Vector3.Distance(Global.twilight.grid.get(4, 0, 0).GetWorldCoords(), Global.placementGrid.get(0, 0, 0).GetWorldCoords()) < 0.0001f);
                h.Tap(Keys.Left);
                h.Tap(Keys.Left);
                h.Tap(Keys.PageDown);
                // PageDown leaves the vertex unchanged here, so it is still at y = 0.
                Assert.Equal(new Vector3(2, 0, 0), Global.placementGridVertex);

                h.Tap(Keys.Enter);
                Assert.Equal(Global.context.world, Global.focus);
                Assert.False(Global.showPlacementGrid);
                Assert.Same(Global.hudWorldInstructions, Global.HUDTextureQuads[0]);
                // The shelf held two grids, so placing one leaves one.
                Assert.Equal(1, Global.shelf.NumGrids);
                Assert.DoesNotContain(strip, Global.shelf.getGrids());
                // The strip's squares are copied into the zone offset by the placement vertex,
                // landing on x = 2 and x = 3.
                Assert.True(Global.twilight.grid.get(2, 0, 0).getPlanes()[1].getActive());
                Assert.True(Global.twilight.grid.get(3, 0, 0).getPlanes()[1].getActive());

                // Now the player crosses the gap to the finish, and the next level loads.
                h.Press(199, Keys.Right);
                // Read back by field name; reaching 2 shows the finish was reached over the placed
                // strip.
                Assert.Equal(2, h.Field<int>("currentLevelNum"));
            }
        }

        [Fact]
        public void ShelfResetTakesBackThePlacedShapes()
        {
            using (Harness h = OnTheShelfOfTheSecondLevel())
            {
                h.Tap(Keys.Enter);
                h.Frames(Global.CAM_ZOOM_NUM_FRAMES);
                h.Tap(Keys.Right);
                h.Tap(Keys.Right);
                h.Tap(Keys.Enter);
                Assert.True(Global.twilight.grid.get(2, 0, 0).getPlanes()[1].getActive());

                Global.shelf.reset();
                // reset returns the placed strip, so the count is back to two and the wheel angle
                // is reset too.
                Assert.Equal(2, Global.shelf.NumGrids);
                Assert.Equal(180f, Global.shelf.WheelAlphaInDegrees);
                Assert.False(Global.twilight.grid.get(2, 0, 0).getPlanes()[1].getActive());
                Assert.False(Global.twilight.grid.get(3, 0, 0).getEdges()[2].getActive());
                Assert.False(Global.twilight.grid.isOccupied(Global.twilight.grid.get(2, 0, 0)));
                // The level's own floor, which the strip overlapped at x = 2, is still there.
                Assert.True(Global.twilight.grid.get(2, 0, 0).getEdges()[2].getActive());
                Assert.False(Global.showPlacementGrid);
            }
        }
    }
}
