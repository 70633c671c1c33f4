/*
 * Drives a real Game1 through the Harness, which restores Global's static fields and runs one
 * frame before each test, then feeds held keys to the game's Controls and reads pixels from the
 * back buffer. Each test follows one path through the game: leaving the title and tutorial,
 * walking the player, meeting an obstacle, zooming to the shelf and spinning its wheel, finishing
 * levels, running out of time, reloading, orbiting the camera and toggling full screen. Most
 * checks read Global's static state directly. Field and SetField reach Game1's private fields by
 * name, so renaming currentLevelNum, controls or graphics breaks these tests at run time rather
 * than at compile time.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace TelreVik.Tests
{
    public class GameTests
    {
        [Fact]
        public void StartsOnTheTitleWithTheCreditsFadingOut()
        {
            using (Harness h = new Harness())
            {
                // The pixel reads in these tests, such as (512,200) and (512,384), assume this
                // 1024 by 768 back buffer.
                Assert.Equal(1024, h.Game.GraphicsDevice.PresentationParameters.BackBufferWidth);
                Assert.Equal(768, h.Game.GraphicsDevice.PresentationParameters.BackBufferHeight);
                Assert.True(Global.showTitleScreen);
                // The same pixel is expected to hold one colour on the first drawn frame and
                // another after 400 more frames, so both colours are tied to these exact frame
                // counts.
                Color[] first = h.DrawFrame();
                Assert.Equal(new Color(0x2f, 0x3e, 0x5c), h.Pixel(first, 512, 200));
                h.Frames(400);
                Color[] faded = h.DrawFrame();
                Assert.Equal(new Color(0x5c, 0x2f, 0x2f), h.Pixel(faded, 512, 200));
                Assert.Equal(Color.LightGray, h.Pixel(faded, 512, 350));
            }
        }

        [Fact]
        public void RLeavesTheTitleForTheTutorialThenStartsPlayAndTheTimer()
        {
            using (Harness h = new Harness())
            {
                // Each Tap holds R for one input frame and then runs one game frame. The second
                // tap is expected to leave the tutorial and set numSecondsLeft to
                // NUM_SECONDS_TIMEOUT.
                h.Tap(Keys.R);
                Assert.False(Global.showTitleScreen);
                Assert.True(Global.showTutorialScreen);
                h.Tap(Keys.R);
                Assert.False(Global.showTutorialScreen);
                Assert.Equal(Global.NUM_SECONDS_TIMEOUT, Global.numSecondsLeft);
            }
        }

        [Fact]
        public void WalksOnlyOverActiveUnblockedElements()
        {
            using (Harness h = new Harness())
            {
                h.StartPlaying();
                Vertex start = Global.player.CurrentVertex;
                // No y edge at the start: PageUp is refused.
                h.Tap(Keys.PageUp);
                Assert.Equal(0, Global.player.Y);
                // Left of the start is outside the zone.
                h.Tap(Keys.Left);
                Assert.Same(start, Global.player.CurrentVertex);
                Assert.Equal(0, Global.player.X);
                // Two units along the floor's x edges.
                h.Press(99, Keys.Right);
                Assert.Equal(new Vector3(2, 0, 0), new Vector3(Global.player.CurrentVertex.x, Global.player.CurrentVertex.y, Global.player.CurrentVertex.z));
                Assert.Equal(0, Global.player.X);
                Assert.Equal(start.GetWorldCoords() + new Vector3(2, 0, 0), Global.player.WorldPosition);
                // Up the wall at x = 3, along y.
                h.Press(49, Keys.Right);
                // Y reaches 41 after 40 held frames, then drops to 30 after 10 frames of PageDown.
                // Each Press thus moves one frame further than its count, which fits the 99 and 49
                // frame holds along x.
                h.Press(40, Keys.PageUp);
                Assert.Equal(41, Global.player.Y);
                h.Press(10, Keys.PageDown);
                Assert.Equal(30, Global.player.Y);
            }
        }

        [Fact]
        public void AnObstacleStopsTheWayItStandsOn()
        {
            using (Harness h = new Harness())
            {
                // SetField changes Game1's private level index, and restartLevel is expected to
                // make the following frames load that level, so StartPlaying begins on it.
                h.SetField("currentLevelNum", 2);
                Global.restartLevel = true;
                h.StartPlaying();
                h.Press(200, Keys.Right);
                // The block at (2,0,0) holds the player on the last step before it.
                Assert.Equal(1, Global.player.CurrentVertex.x);
                // X at PLAYER_NUM_STEPS - 1 means the player has gone as far along the edge toward
                // (2,0,0) as it can without reaching that vertex.
                Assert.Equal(Global.PLAYER_NUM_STEPS - 1, Global.player.X);
            }
        }

        [Fact]
        public void QZoomsToTheShelfUpDownSpinTheWheelAndWZoomsBack()
        {
            using (Harness h = new Harness())
            {
                h.SetField("currentLevelNum", 1);
                Global.restartLevel = true;
                h.StartPlaying();
                // The wheel checks below need this level to offer two shelf shapes, so that
                // Selected can move to 1 and back to 0.
                Assert.Equal(2, Global.shelf.NumGrids);

                h.Tap(Keys.Q);
                Assert.Equal(Global.context.shelf, Global.focus);
                Assert.Same(Global.hudShelfInstructions, Global.HUDTextureQuads[0]);
                // Waiting CAM_ZOOM_NUM_FRAMES frames lets the zoom complete. With fewer frames,
                // switchingFocus would still be set and the distance would fall short of
                // ORIGIN_TO_SHELF_CLOSE.
                h.Frames(Global.CAM_ZOOM_NUM_FRAMES);
                Assert.False(Global.switchingFocus);
                Assert.False(Global.lookingAtZone);
                Assert.Equal(Global.ORIGIN_TO_SHELF_CLOSE, Global.ORIGIN_TO_SHELF_CURRENT);

                h.Tap(Keys.Up);
                // Each spin is given WHEEL_SPIN_NUM_FRAMES frames to finish before the next key is
                // sent, so Up and Down are each counted once.
                h.Frames(Global.WHEEL_SPIN_NUM_FRAMES);
                Assert.False(Global.amSpinningWheel);
                Assert.Equal(1, Global.shelf.Selected);
                h.Tap(Keys.Down);
                h.Frames(Global.WHEEL_SPIN_NUM_FRAMES);
                Assert.Equal(0, Global.shelf.Selected);

                h.Tap(Keys.W);
                h.Frames(Global.CAM_ZOOM_NUM_FRAMES);
                Assert.True(Global.lookingAtZone);
                Assert.Equal(Global.context.world, Global.focus);
                Assert.Equal(Global.ORIGIN_TO_ZONE_CLOSE, Global.ORIGIN_TO_ZONE_CURRENT);
            }
        }

        [Fact]
        public void ReachingTheFinishLoadsTheNextLevelAndTheLastBringsBackTheTitle()
        {
            using (Harness h = new Harness())
            {
                h.StartPlaying();
                // Counting each Press's extra frame, 150 frames of Right and 50 of PageUp are
                // expected to reach level 0's finish. That loads level 1, whose finish vertex is
                // (5,0,0).
                h.Press(149, Keys.Right);
                h.Press(49, Keys.PageUp);
                Assert.Equal(1, h.Field<int>("currentLevelNum"));
                Assert.Equal(new Vector3(5, 0, 0), Global.currentLevel.FinishVertex);

                // The last level: round the block by z = 2.
                h.SetField("currentLevelNum", 2);
                Global.restartLevel = true;
                // One frame loads the last level before any input, because Press feeds its input
                // before its own game frame runs.
                h.Frames(1);
                h.Press(99, Keys.Down);
                h.Press(249, Keys.Right);
                h.Press(99, Keys.Up);
                Assert.True(Global.showTitleScreen);
                Assert.Equal(new Color(0xe0, 0xc0, 0x60), h.Pixel(h.DrawFrame(), 512, 384));
            }
        }

        [Fact]
        public void RunningOutOfTimeBringsBackTheTitleWithGameOver()
        {
            using (Harness h = new Harness())
            {
                h.StartPlaying();
                // Moving the start time back by the whole timeout leaves no seconds for the next
                // frame, which is expected to return to the title.
                Global.timerStartTime = DateTime.Now.AddSeconds(-Global.NUM_SECONDS_TIMEOUT);
                h.Frames(1);
                Assert.True(Global.showTitleScreen);
                Assert.Equal(new Color(0x60, 0x20, 0x20), h.Pixel(h.DrawFrame(), 5, 5));
            }
        }

        [Fact]
        public void BackspaceReloadsTheLevel()
        {
            using (Harness h = new Harness())
            {
                h.StartPlaying();
                Grid played = Global.twilight.grid;
                h.Press(30, Keys.Right);
                // Backspace is expected to replace twilight's grid with a new instance, put the
                // player back at StartPos and stay on level 0.
                h.Tap(Keys.Back);
                Assert.NotSame(played, Global.twilight.grid);
                Assert.Equal(Global.currentLevel.StartPos, Global.player.WorldPosition);
                Assert.Equal(0, h.Field<int>("currentLevelNum"));
            }
        }

        [Fact]
        public void TheRightStickOrbitsTheCamera()
        {
            using (Harness h = new Harness())
            {
                Vector3 before = Global.camera.Position;
                // The right stick is held fully to the right for 30 input frames, sent straight to
                // Controls without running any game frames.
                GamePadState stick = new GamePadState(new GamePadThumbSticks(Vector2.Zero, new Vector2(1, 0)),
                                                      new GamePadTriggers(), new GamePadButtons(), new GamePadDPad());
                for (int i = 0; i < 30; i++)
                    h.Field<Controls>("controls").handleControls(new KeyboardState(), stick);
                // The orbit is expected to keep AngleAroundY at 0 and the camera's distance from
                // the origin, to three decimal places, while its position changes.
                Assert.Equal(0f, Global.camera.AngleAroundY);
                Assert.Equal(before.Length(), Global.camera.Position.Length(), 3);
                Assert.NotEqual(before, Global.camera.Position);
                // A new aspect ratio is kept and leaves the orbit where it is.
                Vector3 orbited = Global.camera.Position;
                Global.camera.AspectRatio = 1.6f;
                Assert.Equal(1.6f, Global.camera.AspectRatio);
                Assert.Equal(orbited, Global.camera.Position);
            }
        }

        [Fact]
        public void LeftCtrlFTogglesFullScreenOnceWhileHeld()
        {
            using (Harness h = new Harness())
            {
                GraphicsDeviceManager graphics = h.Field<GraphicsDeviceManager>("graphics");
                bool before = graphics.IsFullScreen;
                // Both keys are held for two input frames. A toggle on each held frame would flip
                // IsFullScreen twice, leaving it equal to before, and fail this check.
                h.Press(2, Keys.LeftControl, Keys.F);
                Assert.NotEqual(before, graphics.IsFullScreen);
            }
        }
    }
}
