/*
 * Renders frames through the harness into pixel arrays of a 1024-column frame and checks them by
 * counting pixels that pass colour tests. Each test starts in an empty three-cell grid with an
 * empty shelf, turns on a single element and compares frames. The first test checks that the two
 * eyes draw in their own tints and are offset by the eye separation. The second test checks that
 * faces and the HUD are drawn.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Xunit;

namespace TelreVik.Tests
{
    public class StereoEffectTests
    {
        /// <summary>
        /// Play, with the zone replaced by an empty grid of three cells, three units apart, and an
        /// empty shelf.
        /// </summary>
        private static Harness PlayingInAnEmptyZone()
        {
            Harness h = new Harness();
            h.StartPlaying();
            Global.twilight.grid = new Grid(3, 3, 3, 0, 0, 0, 3);
            Global.twilight.grid.CentreOffset = new Vector3(-4.5f, -4.5f, -4.5f);
            Global.shelf = new Shelf(Global.ORIGIN_TO_SHELF_FAR, 1f);
            return h;
        }

        private static int Count(Color[] pixels, Func<Color, bool> test)
        {
            return pixels.Count(test);
        }

        private static double MeanX(Color[] pixels, Func<Color, bool> test)
        {
            // Takes i % 1024 as the column of pixel i and averages it over the matching pixels;
            // Average throws on an empty match, so callers first check that counts are positive.
            return Enumerable.Range(0, pixels.Length).Where(i => test(pixels[i])).Average(i => i % 1024);
        }

        [Fact]
        public void EachEyeDrawsAnEdgeInItsOwnColoursApartUnlessTheEyesMeet()
        {
            using (Harness h = PlayingInAnEmptyZone())
            {
                Global.twilight.grid.get(0, 0, 0).setActive(Global.orient.x, true);
                Color[] pixels = h.DrawFrame();
                // Exact channel matches, so any change to the eye tints or blending breaks these
                // tests.
                Func<Color, bool> red = c => c.R == 128 && c.G == 169 && c.B == 169;
                Func<Color, bool> cyan = c => c.R == 169 && c.G == 128 && c.B == 128;
                Assert.True(Count(pixels, red) > 20);
                Assert.True(Count(pixels, cyan) > 20);
                // The edge lies beyond the point the eyes look at, so the left eye's (red) image
                // is left of the right eye's.
                Assert.True(MeanX(pixels, red) < MeanX(pixels, cyan) - 2);
                // The player's mark, in both eyes.
                Assert.True(Count(pixels, c => c.R == 0 && c.G == 0) > 0);

                // With no eye separation both images coincide, so neither tint is left and only
                // the plain grey appears.
                Global.INTERPUPIL_DIST = 0;
                pixels = h.DrawFrame();
                Assert.Equal(0, Count(pixels, c => c.R == 128 && c.G == 169));
                Assert.Equal(0, Count(pixels, c => c.R == 169 && c.G == 128));
                Assert.True(Count(pixels, c => c.R == 128 && c.G == 128 && c.B == 128) > 20);
            }
        }

        [Fact]
        public void ActivePlanesAndTheHudAreDrawn()
        {
            using (Harness h = PlayingInAnEmptyZone())
            {
                Func<Color, bool> translucent = c => c.R > 150 && c.R < 165;
                // The count of the empty zone is a baseline, so the check below measures only what
                // the active face adds.
                int empty = Count(h.DrawFrame(), translucent);
                Global.twilight.grid.get(0, 0, 0).setActive(Global.orient.xz, true);
                Color[] pixels = h.DrawFrame();
                Assert.True(Count(pixels, translucent) > empty + 1000);

                // A pixel near the top-left corner must have this exact colour from the HUD.
                Assert.Equal(new Color(0xe0, 0xc0, 0xa0), h.Pixel(pixels, 5, 5));
                int dark = 0;
                // Counts dark pixels in the top-right block, 100 columns wide and 60 rows high,
                // where more than 20 are required.
                for (int x = 1024 - 100; x < 1024; x++)
                    for (int y = 0; y < 60; y++)
                        if (h.Pixel(pixels, x, y).R < 60)
                            dark++;
                Assert.True(dark > 20);
            }
        }
    }
}
