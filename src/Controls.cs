/*
 * Turns keyboard and gamepad input into game actions, reading and writing shared state in Global.
 * handleControls is the entry point: it runs handleAlways, then, outside the title screen, the
 * handler for the current focus, and finally stores both input states in static fields. isPressed
 * and isReleased compare against those stored states, so they report transitions only because
 * handleControls saves the states after every handler has looked at them. Each buttonMap pairs a
 * key with a gamepad button and asks the static helpers about either one.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace TelreVik
{
    class Controls
    {
        private enum style { minotro, nick };

        private style method = style.minotro;

        private GraphicsDeviceManager graphics;

        /// <summary>
        /// Static, so every Controls instance shares one previous frame; both hold default states
        /// until the first handleControls call ends.
        /// </summary>
        private static GamePadState previousGamepadState;
        private static KeyboardState previousKeyboardState;

        /// <summary>
        /// Each action has a key and, for most, a gamepad button; either one triggers it.
        /// </summary>
        private buttonMap quit = new buttonMap(Keys.Escape, Buttons.Back);
        private buttonMap start = new buttonMap(Keys.R, Buttons.Start);
        private buttonMap d_up = new buttonMap(Keys.Up, Buttons.DPadUp);
        private buttonMap d_down = new buttonMap(Keys.Down, Buttons.DPadDown);
        private buttonMap d_left = new buttonMap(Keys.Left, Buttons.DPadLeft);
        private buttonMap d_right = new buttonMap(Keys.Right, Buttons.DPadRight);
        private buttonMap y_up = new buttonMap(Keys.PageUp, Buttons.Y);
        private buttonMap y_down = new buttonMap(Keys.PageDown, Buttons.A);
        private buttonMap enter = new buttonMap(Keys.Enter, Buttons.B);
        private buttonMap reset = new buttonMap(Keys.Back, Buttons.X);
        private buttonMap increase = new buttonMap(Keys.OemComma, Buttons.LeftShoulder);
        private buttonMap decrease = new buttonMap(Keys.OemPeriod, Buttons.RightShoulder);

        private buttonMap toShelf = new buttonMap(Keys.Q, Buttons.RightTrigger);
        private buttonMap toWorld = new buttonMap(Keys.W, Buttons.LeftTrigger);

        /// <summary>
        /// Keyboard-only maps; the gamepad is never consulted for these.
        /// </summary>
        private buttonMap lCtrl = new buttonMap(Keys.LeftControl);
        private buttonMap btnF = new buttonMap(Keys.F);

        public Controls(GraphicsDeviceManager graphics_in)
        {
            graphics = graphics_in;
        }

        /// <summary>
        /// True only on the call where the key goes from down to up, judged against the state saved
        /// by the last handleControls call.
        /// </summary>
        public static bool isReleased(KeyboardState keyboardState, Keys key)
        {
            return previousKeyboardState.IsKeyDown(key) && (keyboardState.IsKeyUp(key));
        }

        public static bool isPressed(KeyboardState keyboardState, Keys key)
        {
            return previousKeyboardState.IsKeyUp(key) && (keyboardState.IsKeyDown(key));
        }

        /// <summary>
        /// Looks only at the current state, so it is true on every call while the key is down.
        /// </summary>
        public static bool isHeld(KeyboardState keyboardState, Keys key)
        {
            return keyboardState.IsKeyDown(key);
        }

        /// <summary>
        /// Gamepad counterparts of the keyboard checks above, using the saved gamepad state.
        /// </summary>
        public static bool isReleased(GamePadState gamepadState, Buttons butt)
        {
            return previousGamepadState.IsButtonDown(butt) && (gamepadState.IsButtonUp(butt));
        }

        public static bool isPressed(GamePadState gamepadState, Buttons butt)
        {
            return previousGamepadState.IsButtonUp(butt) && (gamepadState.IsButtonDown(butt));
        }

        public static bool isHeld(GamePadState gamepadState, Buttons butt)
        {
            return gamepadState.IsButtonDown(butt);
        }

        public void handleControls(KeyboardState ks, GamePadState gps)
        {
            handleAlways(ks, gps);
            // The checks are separate ifs in the order placement, shelf, world. A handler that
            // sets focus to world therefore lets handleWorld act on the same input in the same
            // call, while moves into shelf or placement wait for the next call.
            if (!Global.showTitleScreen)
            {
                if (Global.focus == Global.context.placement)
                    handlePlacement(ks, gps);
                if (Global.focus == Global.context.shelf)
                    handleShelf(ks, gps);
                if (Global.focus == Global.context.world)
                    handleWorld(ks, gps);
            }
            
            // Saved last, after all handlers, so every isPressed or isReleased in this call
            // compares against the previous call's input.
            previousKeyboardState = ks;
            previousGamepadState = gps;

            return;
        }

        public void handleAlways(KeyboardState ks, GamePadState gps)
        {
            // F is checked as pressed, so holding both keys toggles full screen once.
            if (lCtrl.isHeld(ks, gps) && btnF.isPressed(ks, gps))
            {
                graphics.ToggleFullScreen();
            }

            // Runs on every call, title screen included, so the camera keeps easing toward the
            // target given by the right stick's X.
            Global.camera.RotateCameraHoriz(gps.ThumbSticks.Right.X);

            // Holding either map changes the distance by 0.01 per call within 0..10, and holding
            // both nets zero. From 9.995, an increase gives 10.005, which is clamped to 10.
            if (increase.isHeld(ks, gps))
            {
                Global.INTERPUPIL_DIST += 0.01f;
                Global.INTERPUPIL_DIST = MathHelper.Clamp(Global.INTERPUPIL_DIST, 0.0f, 10.0f);
            }
            if (decrease.isHeld(ks, gps))
            {
                Global.INTERPUPIL_DIST -= 0.01f;
                Global.INTERPUPIL_DIST = MathHelper.Clamp(Global.INTERPUPIL_DIST, 0.0f, 10.0f);
            }
            
            // On release, the title screen gives way to the tutorial, and a second release hides
            // the tutorial and starts the timer; once both are hidden, this does nothing.
            if (start.isReleased(ks, gps))
            {
                if (Global.showTitleScreen == true)
                {
                    Global.showTitleScreen = false;
                    Global.showTutorialScreen = true;
                }
                else if (Global.showTutorialScreen == true)
                {
                    Global.showTutorialScreen = false;
                    Global.timerStartTime = DateTime.Now;
                }
            }
            return;
        }

        /// <summary>
        /// Moves the shape one step per released direction. The else-if chain allows only one move
        /// per call, favouring up, then down, left, right, Y up and Y down.
        /// </summary>
        public void handlePlacement(KeyboardState ks, GamePadState gps)
        {
            if (d_up.isReleased(ks, gps))
            {
                Global.twilight.move(0, 0, -1);
            }
            else if (d_down.isReleased(ks, gps))
            {
                Global.twilight.move(0, 0, 1);
            }
            else if (d_left.isReleased(ks, gps))
            {
                Global.twilight.move(-1, 0, 0);
            }
            else if (d_right.isReleased(ks, gps))
            {
                Global.twilight.move(1, 0, 0);
            }
            else if (y_up.isReleased(ks, gps))
            {
                Global.twilight.move(0, 1, 0);
            }
            else if (y_down.isReleased(ks, gps))
            {
                Global.twilight.move(0, -1, 0);
            }

            // Checked apart from the moves, so a move and a placement can happen in one call, the
            // move first; focus then goes to world.
            if (enter.isReleased(ks, gps))
            {
                Global.twilight.placeShape();
                Global.prevFocus = Global.context.placement;
                Global.focus = Global.context.world;
            }

            return;
        }
        
        /// <summary>
        /// Up and down are separate ifs, so if both are released in one call the wheel spins down.
        /// </summary>
        public void handleShelf(KeyboardState ks, GamePadState gps)
        {
            if (d_up.isReleased(ks, gps))
            {
                Global.amSpinningWheel = true;
                Global.spinningWheelUp = true;
            }
                
            if (d_down.isReleased(ks, gps))
            {
                Global.amSpinningWheel = true;
                Global.spinningWheelUp = false;
            }
                
            if (reset.isReleased(ks, gps))
                Global.restartLevel = true;
            // The selected shelf shape becomes the shape being placed, with setShape before
            // initShape; focus then moves to placement and switchingFocus is flagged.
            if (enter.isReleased(ks, gps))
            {
                Global.HUDTextureQuads.Clear();
                Global.HUDTextureQuads.Add(Global.hudWorldInstructions);

                Global.twilight.setShape(Global.shelf.getSelectedShape());
                Global.twilight.initShape();
                Global.prevFocus = Global.context.shelf;
                Global.focus = Global.context.placement;

                Global.switchingFocus = true;
            }
            // Leaves the shelf for the world without picking a shape.
            if (toWorld.isReleased(ks, gps))
            {
                Global.HUDTextureQuads.Clear();
                Global.HUDTextureQuads.Add(Global.hudWorldInstructions);

                Global.prevFocus = Global.context.shelf;
                Global.focus = Global.context.world;

                Global.switchingFocus = true;
            }
            return;
        }
        
        /// <summary>
        /// Movement accepts held or released, so a direction moves the player on every call while
        /// it is down and once more on the call it comes up; the else-if chain allows one axis per
        /// call.
        /// </summary>
        public void handleWorld(KeyboardState ks, GamePadState gps)
        {
            if (d_up.isReleased(ks, gps) || d_up.isHeld(ks, gps))
            {
                Global.player.Move(0, 0, -1);
            }
            else if (d_down.isReleased(ks, gps) || d_down.isHeld(ks, gps))
            {
                Global.player.Move(0, 0, 1);
            }
            else if (d_left.isReleased(ks, gps) || d_left.isHeld(ks, gps))
            {
                Global.player.Move(-1, 0, 0);
            }
            else if (d_right.isReleased(ks, gps) || d_right.isHeld(ks, gps))
            {
                Global.player.Move(1, 0, 0);
            }
            else if (y_up.isReleased(ks, gps) || y_up.isHeld(ks, gps))
            {
                Global.player.Move(0, 1, 0);
            }
            else if (y_down.isReleased(ks, gps) || y_down.isHeld(ks, gps))
            {
                Global.player.Move(0, -1, 0);
            }

            // Uses isPressed here, where the shelf uses isReleased, so restart fires on the call
            // the key goes down.
            if (reset.isPressed(ks, gps))
                Global.restartLevel = true;

            // Switches to the shelf only when it has at least one grid.
            if (toShelf.isReleased(ks, gps) && Global.shelf.getGrids().Length > 0)
            {
                Global.HUDTextureQuads.Clear();
                Global.HUDTextureQuads.Add(Global.hudShelfInstructions);
                Console.WriteLine("Bitchnaks");

                Global.prevFocus = Global.context.world;
                Global.focus = Global.context.shelf;

                Global.switchingFocus = true;
            }
            return;
        }
    }

    /// <summary>
    /// Pairs one key with an optional gamepad button; noButton marks maps made with the key-only
    /// constructor.
    /// </summary>
    class buttonMap
    {
        Keys key;
        Buttons button;
        bool noButton = false;
        public buttonMap(Keys k_in)
        {
            key = k_in;
            noButton = true;
        }
        public buttonMap(Keys k_in, Buttons b_in) 
        { 
            key = k_in; 
            button = b_in;
        }

        /// <summary>
        /// With a button, either device counts; otherwise only the key does.
        /// </summary>
        public bool isPressed(KeyboardState ks, GamePadState gps)
        {
            if (!noButton)
                return (Controls.isPressed(ks, key) || Controls.isPressed(gps, button));
            else
                return (Controls.isPressed(ks, key));

        }
        public bool isReleased(KeyboardState ks, GamePadState gps)
        {
            if (!noButton)
                return (Controls.isReleased(ks, key) || Controls.isReleased(gps, button));
            else
                return (Controls.isReleased(ks, key));
        }
        public bool isHeld(KeyboardState ks, GamePadState gps)
        {
            if (!noButton)
                return (Controls.isHeld(ks, key) || Controls.isHeld(gps, button));
            else
                return (Controls.isHeld(ks, key));
        }
    }
}
