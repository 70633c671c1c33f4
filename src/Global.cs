/*
 * Static fields and constants shared by the whole program: stereo and anaglyph settings, the
 * countdown, colours, level file paths, player stepping, wheel and camera placement, HUD anchors
 * and the current focus. Several values are computed from other fields in static initializers.
 * Those run once, in textual order, so later assignments to their inputs do not flow through to
 * them. orient2Vector turns an orient value into the 0/1 axis mask that Vertex.check(Plane) builds
 * its corner offsets from.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace TelreVik
{
    /* This class holds global state accessible by the whole program. Keep this
     * as organized as possible.  
     */
    public class Global
    {
        // Used for wiggling the focal plane (set to 0 for no vibration)
        public static float INTERPUPIL_DIST = 1.0f;  // MUST DISABLE NVIDIA 3D VISION ON NVIDIA CONTRL PANEL
        /// <summary>
        /// Bounds and increment for adjusting INTERPUPIL_DIST; at 0.01 per step the whole 0 to 10
        /// range is 1000 steps.
        /// </summary>
        public const float INTERPUPIL_MIN = 0f;
        public const float INTERPUPIL_MAX = 10f;
        public const float INTERPUPIL_STEP = 0.01f;

        // Used for the count down timer 
        public const int NUM_SECONDS_TIMEOUT = 300;
        /// <summary>
        /// Nothing here gives these a value, so until the countdown code sets them timerStartTime
        /// is DateTime's default and both counts are 0.
        /// </summary>
        public static DateTime timerStartTime;
        public static int numSecondsLeft;
        public static int previousSecondsLeft;

        // Constants for textures and colour
        public const float PLAYER_RENDER_SIZE = 3f;
        public static Color ANAGLYPH_BKGD_COLOUR = Color.DarkGray;
        public static Color ANAGLYPH_VERTEX_COLOUR = Color.Gray;
        /// <summary>
        /// Same grey as ANAGLYPH_VERTEX_COLOUR but with alpha 75 of 255, roughly 29 percent opaque.
        /// </summary>
        public static Color ANAGLYPH_VERTEX_COLOUR_TRANS = new Color(128, 128, 128, 75);
        public static Color ANAGLYPH_PLAYER_COLOUR = Color.Black;
        
        /// <summary>
        /// Channel masks for the two eye images: red keeps only R, cyan keeps G and B, and both
        /// keep alpha at 1.
        /// </summary>
        public static Vector4 ANAGLYPH_RED_MASK = new Vector4(1.0f, 0f, 0f, 1.0f);
        public static Vector4 ANAGLYPH_CYAN_MASK = new Vector4(0f, 1.0f, 1.0f, 1.0f);

        /// <summary>
        /// The level files lie in Content/Levels under the program's install folder.
        /// </summary>
        public static string LEVEL_FILE_PATH = System.IO.Path.Combine(AppContext.BaseDirectory, "Content", "Levels");
        /// <summary>
        /// Built from LEVEL_FILE_PATH during static initialisation, so assigning LEVEL_FILE_PATH
        /// later leaves this path as it was.
        /// </summary>
        public static string LEVEL_ORDER_FILE = System.IO.Path.Combine(LEVEL_FILE_PATH, "LevelOrder.xml");

        public const float PLAYER_MOVE_SPEED = 0.0125f;
        /// <summary>
        /// Offsets inside one vertex run from 0 to 49. At 0.02 per step, the highest offset sits
        /// 0.98 from the vertex on that axis (see Player.WorldPosition).
        /// </summary>
        public const int PLAYER_NUM_STEPS = 50;
        public const float PLAYER_STEP_DIST = .02f;
        public const float PLAYER_SNAP_DIST = 0.001f;


        // Wheel related constants
        public static Vector3 WHEEL_OFFSET_TO_FIRST = new Vector3(0, 0, 5);
        public static float WHEEL_SIDE_ROTATION = -30;  // purely cosmetic. can be anything :) 
        public static float WHEEL_SPIN_ROTATION = 0;
        public const int WHEEL_SPIN_NUM_FRAMES = 15;

        // Camera
        public static float CAM_DIST_AS_CROW_FLIES = 20;
        public static float CAM_HEIGHT_AS_CROW_GETS_HIGH = 5;
        /// <summary>
        /// Fixed at initialisation from the two fields above, (0, 5, 20) with the defaults;
        /// changing those fields later does not move it.
        /// </summary>
        public static Vector3 CAM_DEFAULT_TO_ORIGIN = new Vector3(0, CAM_HEIGHT_AS_CROW_GETS_HIGH, CAM_DIST_AS_CROW_FLIES);

        public static Vector3 ORIGIN_TO_ZONE_CLOSE = Vector3.Zero;
        public static Vector3 ORIGIN_TO_ZONE_FAR = new Vector3(-10, 0, -20);
        public static Vector3 ORIGIN_TO_ZONE_CURRENT = ORIGIN_TO_ZONE_CLOSE;

        public static Vector3 ORIGIN_TO_SHELF_CLOSE = new Vector3(5, 0, 0);
        public static Vector3 ORIGIN_TO_SHELF_FAR = new Vector3(20, 0, -20);
        public static Vector3 ORIGIN_TO_SHELF_CURRENT = ORIGIN_TO_SHELF_FAR;

        public static int CAM_ZOOM_NUM_FRAMES = 15;
        /// <summary>
        /// Per-frame increments for a 15-frame zoom: zone (-10,0,-20)/15 ≈ (-0.667, 0, -1.333) and
        /// shelf (15,0,-20)/15 = (1, 0, -1.333). Changing CAM_ZOOM_NUM_FRAMES afterwards does not
        /// rescale them.
        /// </summary>
        public static Vector3 ZONE_ZOOM_OUT_STEP = (ORIGIN_TO_ZONE_FAR - ORIGIN_TO_ZONE_CLOSE) / (float)CAM_ZOOM_NUM_FRAMES;
        public static Vector3 SHELF_ZOOM_OUT_STEP = (ORIGIN_TO_SHELF_FAR - ORIGIN_TO_SHELF_CLOSE) / (float)CAM_ZOOM_NUM_FRAMES;

        // Orientation indices
        public const int ORIENT_X = 0;
        public const int ORIENT_Y = 1;
        public const int ORIENT_Z = 2;
        public const int ORIENT_XY = 0;
        public const int ORIENT_XZ = 1;
        public const int ORIENT_YZ = 2;
        public const int ORIENT_XYZ = 0;


        public static SpriteFont arialFont;
        public static SpriteFont dejaVuSansFont;
        public static SpriteFont dejaVuSansBoldFont;

        public static List<string> orderedLevelList;
        public static Level currentLevel;

        // HUD ELEMENTS
        public static List<TextureQuad> HUDTextureQuads;
        public static TextureQuad hudWorldInstructions;
        public static TextureQuad hudShelfInstructions;
        public static TextureQuad hudPlaceInstructions;

        // DEBUG UI 
        public static string output = "";

        // Hard coded zone size
        public static int size = 9;
        /// <summary>
        /// Relies on size being declared above, because static initializers run in textual order;
        /// placed below this line, size would still be 0 here.
        /// </summary>
        public static Zone twilight = new Zone(size, size, size, -7, -4.75f, -5f, .6f);
        public static bool showTitleScreen = true;
        public static bool showTutorialScreen = false;
        public static bool amSpinningWheel = false;
        public static bool spinningWheelUp = false;
        public static bool showPlacementGrid = false;


        public static BasicEffect basicEffect;
        public static Grid placementGrid;
        public static Vector3 placementGridVertex;

        // Common global vars
        public static Camera camera;
        public static Player player;
        public static bool verticalMovement = false;

        public static bool lookingAtZone = true; //set to false for placement

        public static bool switchingFocus = false;

        public static bool showPlayer = true; //for debugging

        public static bool restartLevel = false;

        // Create 0,0,0 with focus on the zone
        public static context focus;
        public static context prevFocus;

        public static Shelf shelf;

        public static Vector3 HUD_OFFSET_BOTTOM_LEFT = new Vector3(1, -2, -4);
        public static Vector3 HUD_OFFSET_BOTTOM_RIGHT = new Vector3(10, -2, -4);
        public static Vector3 HUD_OFFSET_TOP_RIGHT = new Vector3(10, 10, -4);
        public static Vector3 HUD_OFFSET_TOP_LEFT = new Vector3(1, 10, -4);

        public enum context
        {
            world = 0,
            shelf = 1,
            placement = 2
        };

        public enum draw
        {
            visible = 0,
            half = 1,    // for screens_put warnings, aesthetic effect, outlines, 
            invisible = 2,
        };

        /// <summary>
        /// Replaces the debug text rather than appending to it, so only the latest message is kept.
        /// </summary>
        public static void write(String s)
        {
            output = s;
        }

        /// <summary>
        /// Edge directions take 0 to 2 and plane orientations 3 to 5, matching how Vertex indexes
        /// its edges and planes arrays.
        /// </summary>
        public enum orient
        {
            x = 0,
            y = 1,
            z = 2,
            xy = 3,
            xz = 4,
            yz = 5,
            xyz = 6
        };

        /// <summary>
        /// Gives a 0/1 mask of the axes an orientation spans, e.g. xz gives [1, 0, 1], and a value
        /// outside the enum gives [0, 0, 0]. A new array is made on each call, so callers may
        /// modify it.
        /// </summary>
        public static int[] orient2Vector(orient o)
        {
            int[] v = new int[3];
            if (o == orient.x) v[0] = 1;
            if (o == orient.y) v[1] = 1;
            if (o == orient.z) v[2] = 1;
            if (o == orient.xy)
            {
                v[0] = 1;
                v[1] = 1;
            }
            if (o == orient.xz)
            {
                v[0] = 1;
                v[2] = 1;
            }
            if (o == orient.yz)
            {
                v[1] = 1;
                v[2] = 1;

            }
            if (o == orient.xyz)
            {
                v[0] = 1;
                v[1] = 1;
                v[2] = 1;
            }
            return v;
        }
    }
}
