using System;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TelreVik.Tests
{
    /// <summary>
    /// Runs the game itself under X (Xvfb in CI): keys go to Game1's own Controls, frames through
    /// RunOneFrame, so Update and Draw run as they do for a player.
    /// </summary>
    public class Harness : IDisposable
    {
        public Game1 Game;

        /// <summary>
        /// Global is static state: its values before any game ran, put back for each test's game.
        /// </summary>
        private static readonly FieldInfo[] globals = typeof(Global).GetFields(BindingFlags.Public | BindingFlags.Static)
                                                                    .Where(f => !f.IsLiteral).ToArray();
        private static readonly object[] startValues = globals.Select(f => f.GetValue(null)).ToArray();

        public Harness()
        {
            for (int i = 0; i < globals.Length; i++)
                globals[i].SetValue(null, startValues[i]);
            // Not the program's default, which puts the time out at five past each hour.
            Global.timerStartTime = DateTime.Now;
            Game = new Game1();
            Game.IsFixedTimeStep = false;
            Game.InactiveSleepTime = TimeSpan.Zero;
            Game.RunOneFrame();
        }

        public void Dispose()
        {
            Game.Dispose();
        }

        public T Field<T>(string name)
        {
            return (T)typeof(Game1).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Game);
        }

        public void SetField(string name, object value)
        {
            typeof(Game1).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Game, value);
        }

        /// <summary>
        /// Holds the keys down for the given number of frames of input, then lets them go in a
        /// frame of the game.
        /// </summary>
        public void Press(int frames, params Keys[] keys)
        {
            for (int i = 0; i < frames; i++)
                Field<Controls>("controls").handleControls(new KeyboardState(keys), new GamePadState());
            Game.RunOneFrame();
        }

        public void Tap(params Keys[] keys)
        {
            Press(1, keys);
        }

        public void Frames(int count)
        {
            for (int i = 0; i < count; i++)
                Game.RunOneFrame();
        }

        /// <summary>
        /// Draws one frame through Game1.Draw and reads the back buffer before it is presented.
        /// </summary>
        public Color[] DrawFrame()
        {
            typeof(Game).GetMethod("Draw", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Game, new object[] { new GameTime() });
            GraphicsDevice device = Game.GraphicsDevice;
            Color[] pixels = new Color[device.PresentationParameters.BackBufferWidth * device.PresentationParameters.BackBufferHeight];
            device.GetBackBufferData(pixels);
            return pixels;
        }

        public Color Pixel(Color[] pixels, int x, int y)
        {
            return pixels[y * Game.GraphicsDevice.PresentationParameters.BackBufferWidth + x];
        }

        /// <summary>
        /// Title, tutorial, then play, by R as a player starts the game.
        /// </summary>
        public void StartPlaying()
        {
            Tap(Keys.R);
            Tap(Keys.R);
        }
    }
}
