using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace TelreVik
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class Game1 : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Max alpha for credits screen fade in
        /// </summary>
        const int CREDITS_ALPHA_MAX = 750;
        /// <summary>
        /// Max alpha for congratulations screen fade in
        /// </summary>
        const int CONGRATS_ALPHA_MAX = 500;
        /// <summary>
        /// Max alpha for game over screen fade in
        /// </summary>
        const int GAMEOVER_ALPHA_MAX = 500;
        /// <summary>
        /// Alpha value to disable the drawing of some sprites
        /// </summary>
        const int ALPHA_DISABLE = -1;

        private GraphicsDeviceManager graphics;
        private SpriteBatch spriteBatch;
        private VertexDeclaration vertexDeclaration;
        StereoEffect stereoEffect;

        int currentLevelNum = 0;

        TextureQuad creditsQuad;
        /// <summary>
        /// Starts above 255 so the credits stay fully opaque for a while before fading. At 2 per
        /// drawn frame, 750 holds full opacity for about 248 frames and then fades over about 128
        /// more.
        /// </summary>
        int creditsAlpha = CREDITS_ALPHA_MAX;

        TextureQuad titleQuad;
        TextureQuad pressStartQuad;

        TextureQuad tutorialQuad;

        TextureQuad congratsQuad;
        int congratsAlpha;

        TextureQuad gameOverQuad;
        int gameOverAlpha;

        LevelLoader levelLoader;

        Controls controls;


        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
            // Fixed 1024x768 back buffer; the screen-space rectangles in LoadContent assume this
            // size.
            graphics.PreferredBackBufferWidth = 1024;
            graphics.PreferredBackBufferHeight = 768;
            Content.RootDirectory = "Content";
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            // Initialize camera and vertex declarations.
            Global.camera = new Camera();
            vertexDeclaration = VertexPositionColorTexture.VertexDeclaration;

            // Initialize the effect that draws vertices with red-cyan glasses.
            stereoEffect = new StereoEffect(graphics.GraphicsDevice);
            stereoEffect.Initialize();
            stereoEffect.LoadContent(Content);
            stereoEffect.GDM = this.graphics;

            // Initialize the SpriteBatch
            spriteBatch = new SpriteBatch(GraphicsDevice);
            // An empty Begin/End pair made once at start-up, before any drawing.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
            spriteBatch.End();

            // Set initial focus of the game - on the world
            Global.focus = Global.context.world;

            // Initial parameters set for the camera
            Global.basicEffect = new BasicEffect(graphics.GraphicsDevice);
            Global.basicEffect.EnableDefaultLighting();
            Global.basicEffect.World = Matrix.Identity;
            Global.basicEffect.View = Matrix.CreateLookAt(new Vector3(0.0f, 0.0f, 5.0f),
                                                          Vector3.Zero, Vector3.Up);
            Global.basicEffect.Projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver4,
                                                (float)graphics.GraphicsDevice.Viewport.Width / graphics.GraphicsDevice.Viewport.Height,
                                                1.0f, 500);
            Global.basicEffect.TextureEnabled = true;

            // Initialize the list of HUD texture quads
            Global.HUDTextureQuads = new List<TextureQuad>();

            // Set up level loader and controls
            levelLoader = new LevelLoader();
            controls = new Controls(graphics);

            base.Initialize();
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            // Load all of our fonts
            Global.arialFont = Content.Load<SpriteFont>("Fonts\\Arial");
            Global.dejaVuSansFont = Content.Load<SpriteFont>("Fonts\\DejaVuSans");
            Global.dejaVuSansBoldFont = Content.Load<SpriteFont>("Fonts\\DejaVuSansBold");

            // Load our title and tutorial screens
            creditsQuad = new TextureQuad(Content.Load<Texture2D>("Textures\\11sides"),
                                          new Rectangle(0,0,1024,768));
            titleQuad = new TextureQuad(Content.Load<Texture2D>("Textures\\Title_Dimensia"),
                                          new Rectangle(0, 150, 1024, 137));
            pressStartQuad = new TextureQuad(Content.Load<Texture2D>("Textures\\Title_PressStart"),
                                          new Rectangle(262, 450, 500, 57));
            tutorialQuad = new TextureQuad(Content.Load<Texture2D>("Textures\\Tutorial"),
                                           new Rectangle(80, 78, 864, 612));
            congratsQuad = new TextureQuad(Content.Load<Texture2D>("Textures\\congratulations"),
                                           new Rectangle(80, 96, 864, 576));
            gameOverQuad = new TextureQuad(Content.Load<Texture2D>("Textures\\GameOver"),
                                           new Rectangle(0, 0, 1024, 768));


            // Load our HUD instructions
            Global.hudPlaceInstructions = new TextureQuad(Content.Load<Texture2D>("Textures\\HUD_PlaceInstruct"),
                                                          new Rectangle(0, 0, 550, 100));
            Global.hudShelfInstructions = new TextureQuad(Content.Load<Texture2D>("Textures\\HUD_ShelfInstruct"),
                                                          new Rectangle(0, 0, 550, 100));
            Global.hudWorldInstructions = new TextureQuad(Content.Load<Texture2D>("Textures\\HUD_WorldInstruct"),
                                                          new Rectangle(0, 0, 550, 100));

            // Only the world instructions are shown at first, matching the initial world focus.
            Global.HUDTextureQuads.Add(Global.hudWorldInstructions);

            levelLoader.LoadLevelOrder();
            // currentLevelNum starts at 0, so this loads the first entry of the ordered level
            // list.
            BeginLevel(currentLevelNum);
        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent()
        {
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            // We don't do anything during this period
            if (!Global.switchingFocus)
            {
                // Handle Xbox controller input
                GamePadState pad = GamePad.GetState(PlayerIndex.One);
                // Handle keyboard input
                KeyboardState key = Keyboard.GetState();

                // Determine whether we should quit based on input
                if (pad.Buttons.Back == ButtonState.Pressed)
                    this.Exit();
                if (key.IsKeyDown(Keys.Escape))
                    this.Exit();

                // Input is handled before the spin and distance checks so that changes made by
                // controls this frame are seen by them.
                controls.handleControls(key, pad);

                // If the wheel is spinning, spin it a little more
                if (Global.amSpinningWheel)
                    DoRotatingShelf();
                    

                // Check to see if the player is within the target distance
                CheckPlayerDistance();
                // Check to see if the user has run out of time
                CheckNoMoreTime();
            }
            else
            {
                // Focus animation advances one zoom step per Update call, so its speed depends on
                // the update rate.
                DoSwitchingFocus();
            }

            // Restart the level if needed
            if (Global.restartLevel)
            {
                // Runs after both branches, so a restart requested during a focus switch still
                // applies this frame.
                RestartLevel();
            }

            base.Update(gameTime);
        }

        /// <summary>
        /// Called if the player is in the process of switching from the shelf to the world or vice versa
        /// </summary>
        private void DoSwitchingFocus()
        {
            Console.WriteLine("Focus: " + (int)Global.focus);
            if (Global.focus == Global.context.shelf)
            {
                Console.WriteLine("To shelf!!");
                // Zone and shelf move in opposite directions by their own steps; the loop ends
                // when the zone is within distance 1 (squared length <= 1) of the far position.
                Global.ORIGIN_TO_ZONE_CURRENT += Global.ZONE_ZOOM_OUT_STEP;
                Global.twilight.grid.SetWorldCoords(Global.ORIGIN_TO_ZONE_CURRENT);
                Global.showPlayer = false;
                Global.ORIGIN_TO_SHELF_CURRENT -= Global.SHELF_ZOOM_OUT_STEP;
                if ((Global.ORIGIN_TO_ZONE_CURRENT - Global.ORIGIN_TO_ZONE_FAR).LengthSquared() <= 1.0f)
                {
                    // Snaps both positions exactly to their end points so that rounding from
                    // repeated steps does not build up.
                    Global.ORIGIN_TO_ZONE_CURRENT = Global.ORIGIN_TO_ZONE_FAR;
                    Global.ORIGIN_TO_SHELF_CURRENT = Global.ORIGIN_TO_SHELF_CLOSE;
                    Global.lookingAtZone = false;
                    Global.switchingFocus = false;
                }
            }
            else if ((Global.focus == Global.context.world && Global.prevFocus == Global.context.shelf) || (Global.focus == Global.context.placement && Global.prevFocus == Global.context.shelf))
            {
                Console.WriteLine("To World!!!");
                // Mirror of the shelf branch, entered when coming back from the shelf to either
                // world or placement focus.
                Global.ORIGIN_TO_ZONE_CURRENT -= Global.ZONE_ZOOM_OUT_STEP;
                Global.twilight.grid.SetWorldCoords(Global.ORIGIN_TO_ZONE_CURRENT);
                Global.ORIGIN_TO_SHELF_CURRENT += Global.SHELF_ZOOM_OUT_STEP;
                if ((Global.ORIGIN_TO_ZONE_CURRENT - Global.ORIGIN_TO_ZONE_CLOSE).LengthSquared() <= 1.0f)
                {
                    Global.ORIGIN_TO_ZONE_CURRENT = Global.ORIGIN_TO_ZONE_CLOSE;
                    Global.ORIGIN_TO_SHELF_CURRENT = Global.ORIGIN_TO_SHELF_FAR;
                    Global.lookingAtZone = true;
                    Global.switchingFocus = false;
                    // The player is shown again only once the zoom back has finished.
                    Global.showPlayer = true;
                }
            }
        }

        /// <summary>
        /// Called if the player is in the process of rotating the shelf
        /// </summary>
        private void DoRotatingShelf()
        {
            // Check to see if we have spun enough
            // if so, then update the selected index in the shelf class

            float abs_remainder;
            // clockwise - spinning up
            if (Global.spinningWheelUp)
            {
                Global.WHEEL_SPIN_ROTATION += Global.shelf.WheelSpinBySomeDegrees;
                // Fractional part of rotation divided by the slot angle. It is near zero only when
                // the wheel lands on a multiple of WheelAlphaInDegrees, so WheelSpinBySomeDegrees
                // must divide that angle evenly or the spin never stops.
                abs_remainder = System.Math.Abs(Global.WHEEL_SPIN_ROTATION / Global.shelf.WheelAlphaInDegrees - 
                    (int)(Global.WHEEL_SPIN_ROTATION / Global.shelf.WheelAlphaInDegrees));
                if (abs_remainder < 0.001f)
                {
                    // Adding NumGrids - 1 instead of subtracting 1 keeps the result non-negative.
                    // With 4 grids and Selected 0, (0 + 3) % 4 gives 3.
                    Global.shelf.Selected = (Global.shelf.Selected + Global.shelf.NumGrids - 1) % Global.shelf.NumGrids;
                    Global.amSpinningWheel = false;
                }
                // Resets after a full turn so that the float does not drift.
                if (Global.WHEEL_SPIN_ROTATION >= 360.0f)
                    Global.WHEEL_SPIN_ROTATION = 0.0f;
            }
            // counterclockwise - spinning down
            else
            {
                Global.WHEEL_SPIN_ROTATION -= Global.shelf.WheelSpinBySomeDegrees;
                abs_remainder = System.Math.Abs(Global.WHEEL_SPIN_ROTATION / Global.shelf.WheelAlphaInDegrees - 
                    (int)(Global.WHEEL_SPIN_ROTATION / Global.shelf.WheelAlphaInDegrees));
                if (abs_remainder < 0.001f)
                {
                    Global.shelf.Selected = (Global.shelf.Selected + 1) % Global.shelf.NumGrids;
                    Global.amSpinningWheel = false;
                }
                // The downward spin resets at -360 to match the upward spin.
                if (Global.WHEEL_SPIN_ROTATION <= -360.0f)
                    Global.WHEEL_SPIN_ROTATION = 0.0f;
            }
        }

        /// <summary>
        /// Called if the level needs to be restarted
        /// </summary>
        private void RestartLevel()
        {
            // lower the flag
            Global.restartLevel = false;

            // reset all of the camera related flags and coords
            Global.focus = Global.context.world;
            Global.amSpinningWheel = false;
            Global.WHEEL_SPIN_ROTATION = 0.0f;
            Global.lookingAtZone = true;
            Global.ORIGIN_TO_ZONE_CURRENT = Global.ORIGIN_TO_ZONE_CLOSE;
            Global.ORIGIN_TO_SHELF_CURRENT = Global.ORIGIN_TO_SHELF_FAR;
            
            // reset all of the falgs and coords for the
            // placement grid instance data members

            Global.placementGrid = null;
            // The placement state is cleared before BeginLevel builds a new shelf and player.
            Global.placementGridVertex = Vector3.Zero;

            // currentLevelNum is unchanged, so the same level reloads.
            BeginLevel(currentLevelNum); // Restart the level!
        }
        
        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            if (Global.showTitleScreen)
            {
                foreach (EffectPass pass in Global.basicEffect.CurrentTechnique.Passes)
                {
                    pass.Apply();
                    // Clear the current buffer.
                    graphics.GraphicsDevice.Clear(Color.LightGray);
                    // Render the title screen and instructions
                    spriteBatch.Begin();
                    spriteBatch.Draw(titleQuad.Texture, titleQuad.PlacementRectangle, Color.White);
                    spriteBatch.Draw(pressStartQuad.Texture, pressStartQuad.PlacementRectangle, Color.White);
                    if (creditsAlpha > 0)
                    {
                        // Alpha is clamped to 255 before the byte cast, so values from 256 to 750
                        // all draw fully opaque.
                        Color temp = new Color((byte)255, (byte)255, (byte)255, (byte)MathHelper.Min(creditsAlpha,255));
                        spriteBatch.Draw(creditsQuad.Texture, creditsQuad.PlacementRectangle, temp);
                        // The fade decreases per Draw call, not per unit of time.
                        creditsAlpha -= 2;
                    }
                    if (congratsAlpha > 0)
                    {
                        Color temp = new Color((byte)255, (byte)255, (byte)255, (byte)MathHelper.Min(congratsAlpha, 255));
                        spriteBatch.Draw(congratsQuad.Texture, congratsQuad.PlacementRectangle, temp);
                        congratsAlpha -= 2;
                    }
                    if (gameOverAlpha > 0)
                    {
                        Color temp = new Color((byte)255, (byte)255, (byte)255, (byte)MathHelper.Min(gameOverAlpha, 255));
                        spriteBatch.Draw(gameOverQuad.Texture, gameOverQuad.PlacementRectangle, temp);
                        gameOverAlpha -= 2;
                    }
                    spriteBatch.End();
                }
            }
            else if (Global.showTutorialScreen)
            {
                // Setting the counters to -1 hides every overlay on non-title screens; BeginLevel
                // later sets congrats and game over back to 0.
                creditsAlpha = congratsAlpha = gameOverAlpha = ALPHA_DISABLE;
                foreach (EffectPass pass in Global.basicEffect.CurrentTechnique.Passes)
                {
                    pass.Apply();
                    // Clear the current buffer.
                    graphics.GraphicsDevice.Clear(Color.LightGray);
                    // Render the tutorial page
                    spriteBatch.Begin();
                    spriteBatch.Draw(tutorialQuad.Texture, tutorialQuad.PlacementRectangle, Color.White);
                    spriteBatch.End();
                }
            }
            else
            {
                creditsAlpha = congratsAlpha = gameOverAlpha = ALPHA_DISABLE;
                // Set the current render target and clear it.
                stereoEffect.Clear();

                // Draw playable grid
                stereoEffect.AddGrid(Global.twilight.grid);

                // Draw placement grid if an active vertex exists.
                if (Global.placementGrid != null && Global.showPlacementGrid)
                {
                    // The placement grid is drawn only when it exists and its display flag is set.
                    stereoEffect.AddGrid(Global.placementGrid);
                }

                // draw player
                if (Global.showPlayer)
                stereoEffect.AddPoint(Global.player.WorldPosition);

                // draw the shelf grids
                Grid[] shelfGrids = Global.shelf.getGridsRelativeToCamera();
                // Shelf grids are positioned relative to the camera, so they are fetched again
                // each frame.
                foreach (Grid grid in shelfGrids)
                    stereoEffect.AddGrid(grid);

                // Draw everything we added above in the correct order
                stereoEffect.Render();
            }

            base.Draw(gameTime);
        }

        /// <summary>
        /// Loads a new level with the number given from the level file and places the grid,
        /// instance variables, and camera into position according to the level file.
        /// </summary>
        /// <param name="num">integer for which 3D level to load from the file</param>
        private void BeginLevel(int num)
        {
            // A negative number means no level is to be loaded, which is the -1 set after the last
            // level.
            if (num < 0) return;
            // Zero means both overlays are hidden until the end of a run or a timeout sets them
            // again.
            congratsAlpha = 0;
            gameOverAlpha = 0;
            Console.WriteLine("BFOOAI");
            // Create C# level container that the levelLoader can load.
            Global.currentLevel = new Level();

            // Load the desired level from the level file and assign private values within.
            Global.twilight.grid = levelLoader.LoadLevelFromFile(System.IO.Path.Combine(Global.LEVEL_FILE_PATH, Global.orderedLevelList[num]));

            // Copy the start and end indices from our loaded level container into our C# level container
            Global.currentLevel.StartVertex  = levelLoader.PlayerStartVertex;
            // Vertices are grid indices stored as Vector3; they are cast to int below for the
            // lookup.
            Global.currentLevel.FinishVertex = levelLoader.PlayerFinishVertex;
            
            // Retrieve and calculate our XNA container's world coordinates for each index and assign them
            // to the grid's start and end acondingly.
            Global.currentLevel.StartPos  = Global.twilight.grid.
                get((int)Global.currentLevel.StartVertex.X,
                    (int)Global.currentLevel.StartVertex.Y,
                    (int)Global.currentLevel.StartVertex.Z).GetWorldCoords();
            // World positions are taken once at load time; the finish test uses FinishPos.
            Global.currentLevel.FinishPos = Global.twilight.grid.
                get((int)Global.currentLevel.FinishVertex.X,
                    (int)Global.currentLevel.FinishVertex.Y,
                    (int)Global.currentLevel.FinishVertex.Z).GetWorldCoords();

            // Calculate the squared length between start and end
            Global.currentLevel.DeterminePathLengthSq(); 

            // Initialize and populate shelf with cubes from our level container
            Global.shelf = new Shelf(Global.ORIGIN_TO_SHELF_FAR, 1f);
            // A new shelf on each level start throws away cubes left over from the last attempt.
            foreach (Grid shelfgrid in levelLoader.GridList)
                Global.shelf.add(shelfgrid);

            // Create a new player and position it somewhere in the world.
            Global.player = new Player(Global.twilight.grid.get((int)Global.currentLevel.StartVertex.X,
                                                                (int)Global.currentLevel.StartVertex.Y,
                                                                (int)Global.currentLevel.StartVertex.Z));
            // Starts the best distance at the index-based path length; the check below then lowers
            // it using world distance.
            Global.player.ClosestToFinish = Global.currentLevel.PathLengthSq;
            Global.showPlayer = true;
        }

        /// <summary>
        /// If the squared length of the different between the current world position of the player
        /// and the target vertex's world position is less than a certain number, then we go to the next level.
        /// </summary>
        private void CheckPlayerDistance()
        {
            // Tracks the closest approach the player has made, so the win test passes once the
            // finish was reached, even if the player has since moved off it.
            if (!Global.showTitleScreen && !Global.showTutorialScreen)
            {
                // Note: We are using the squared length for this comparison
                float newLength = (Global.player.WorldPosition - Global.currentLevel.FinishPos).LengthSquared();
                if (newLength < Global.player.ClosestToFinish)
                {
                    Global.player.ClosestToFinish = newLength;
                }
            }

            // A win needs a squared distance below 0.001, which in practice means standing on the
            // finish vertex.
            if (Global.player.ClosestToFinish < 0.001)
            {
                if (!Global.showTitleScreen && !Global.showTutorialScreen)
                {
                    // Begin the next level
                    if (++currentLevelNum < Global.orderedLevelList.Count)
                        BeginLevel(currentLevelNum);
                    else
                    {
                        Console.WriteLine(DateTime.Now);
                        Global.showTitleScreen = true;
                        // Sets the value to 500, which is well above the win threshold, so the win
                        // does not fire again while the title screen is up.
                        Global.player.ClosestToFinish = MathHelper.Min(CREDITS_ALPHA_MAX, 500);
                        Console.WriteLine("is now " + Global.player.ClosestToFinish);
                        congratsAlpha = CONGRATS_ALPHA_MAX;
                        // With -1, the next BeginLevel call on this number returns without loading
                        // anything.
                        currentLevelNum = -1;
                    }
                }
            }
        }

        /// <summary>
        /// Check to see if no more time is left in the game
        /// </summary>
        private void CheckNoMoreTime()
        {
            // Check the remaining time
            TimeSpan timerOffset = DateTime.Now.Subtract(Global.timerStartTime);
            // Only the Minutes and Seconds fields are used, so hours are dropped. Two minutes and
            // five seconds in leaves 300 - 125 = 175 seconds.
            Global.numSecondsLeft = 300 - (timerOffset.Minutes * 60 + timerOffset.Seconds);

            // see if the timer expired since the last check, even with a second passed over; if
            // so, go back to the title screen
            if (Global.numSecondsLeft <= 0 && Global.previousSecondsLeft > 0)
            {
                Global.showTitleScreen = true;
                gameOverAlpha = GAMEOVER_ALPHA_MAX;
                currentLevelNum = 0;
            }
            Global.previousSecondsLeft = Global.numSecondsLeft;
        }
    }
}
