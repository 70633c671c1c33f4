/*
 * Holds the shapes available for placement and positions them for drawing, either as a vertical
 * list of up to five or as a wheel around the shelf origin. add records each grid in the working
 * list and in a level copy that reset restores, and removeCurrent drops the selected one. The
 * chosen shape is shapes[selected + shift], where shift is the first entry shown and selected the
 * slot inside that window. Slide moves the selection. getGrids caches its layout until a change
 * sets purturbed, while getGridsRelativeToCamera recomputes wheel positions on every call from
 * Global rotation values.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace TelreVik
{
    public class Shelf
    {
        private int shift = 0;
        private int selected = 0;
        /// <summary>
        /// Size of the list view window, used by getDisplayed and Slide.
        /// </summary>
        private int MAX_DISPLAY = 5;

        /// <summary>
        /// Set by every change to the list or the selection; getGrids lays the shapes out again
        /// only while it is true.
        /// </summary>
        private Boolean purturbed = true;
        private Grid[] display;
        private float x_off;
        private float y_off;
        private float z_off;
        private float scale;

        /// <summary>
        /// shapes is the working list, while levelShapes and levelScales keep everything added for
        /// the level so reset can bring removed shapes back.
        /// </summary>
        private List<Grid> shapes = new List<Grid>();
        private List<Grid> levelShapes = new List<Grid>();
        private List<float> scales = new List<float>();
        private List<float> levelScales = new List<float>();

        private float wheelAlphaInDegrees;
        private float wheelSpinBySomeDegrees;

        //Constructors
        public Shelf(float x_off_in, float y_off_in, float z_off_in, float scale_in)
        {
            x_off = x_off_in;
            y_off = y_off_in;
            z_off = z_off_in;
            scale = scale_in;
            wheelAlphaInDegrees = 0;
            wheelSpinBySomeDegrees = 0;
        }

        public Shelf(Vector3 v, float s)
            : this(v.X, v.Y, v.Z, s)
        {
        }

        /// <summary>
        /// Spaces the shapes evenly round the wheel and splits one spacing into
        /// WHEEL_SPIN_NUM_FRAMES frames; 4 shapes give 90 degrees, and 6 degrees per frame. With no
        /// shapes the float division gives infinity rather than throwing. It also zeroes the spin
        /// and the selected slot.
        /// </summary>
        private void RecalculateWheel()
        {
            wheelAlphaInDegrees = 360f / shapes.Count;
            wheelSpinBySomeDegrees = wheelAlphaInDegrees / ((float)Global.WHEEL_SPIN_NUM_FRAMES);
            Global.WHEEL_SPIN_ROTATION = 0;
            selected = 0;
        }

        //Add grid to the shelf
        public void add(Grid g)
        {
            Vertex[,,] grid = g.getVertices();
            // A grid whose first dimension is empty is not added at all.
            if (grid.GetLength(0) == 0)
                return;
            shapes.Add(g);
            levelShapes.Add(g);
            purturbed = true;
            // The shelf scale is spread over the grid's n - 1 cells, so scale 3 with a 4-wide grid
            // gives 1. A single-vertex grid gets 1, because n - 1 would be zero.
            if (grid.GetLength(0) > 1)
            {
                scales.Add(scale / (grid.GetLength(0) - 1));
                levelScales.Add(scale / (grid.GetLength(0) - 1)); // We do actually need this for resetting purposes
            }
            else
            {
                scales.Add(1);
                levelScales.Add(1);
            }

            
            // Every add returns the selection to slot 0 through RecalculateWheel.
            RecalculateWheel();
            
        }

        // Get position of the selected grid (minimum vertex) 
        public Vertex getSelectedPosition()
        {
            // Needs selected + shift to index an existing shape; with an empty shelf this throws.
            return shapes[selected + shift].get(0, 0, 0);
        }

        public Grid getSelectedShape()
        {
            return shapes[selected + shift];
        }

        public void reset()
        {
            // Restores the working lists from the level copies and returns the selection to the
            // first shape. Global.twilight is reset as well.
            selected = 0;
            shift = 0;
            shapes.Clear();
            scales.Clear();
            shapes.AddRange(levelShapes);
            scales.AddRange(levelScales);
            purturbed = true;
            RecalculateWheel();
            Global.twilight.reset();
        }

        /// <summary>
        /// Removes shapes[selected + shift] and moves focus to the world if the shelf is now empty,
        /// otherwise to the shelf.
        /// </summary>
        public void removeCurrent()
        {
            purturbed = true;
            shapes.RemoveAt(selected + shift);

            if (shapes.Count == 0)
            {
                Global.focus = Global.context.world;
            }
            else
            {
                // When the removed shape was the last one, bring the selection back inside the
                // list. With shift 0 only selected drops, so selected 2 with 2 shapes left gives
                // 1. Otherwise selected drops first, and shift only once selected is 0.
                // RecalculateWheel afterwards sets selected to 0, leaving shapes[shift] chosen.
                if (selected + shift >= shapes.Count)
                {
                    //only decrement selected if shift == 0
                    if (shift == 0) { while (selected >= shapes.Count) selected--; }
                    else
                    {
                        //only shift up if it will help see a grid
                        while (selected + shift >= shapes.Count)
                            if (selected == 0) shift--;
                            else selected--;
                    }
                }
                Global.focus = Global.context.shelf;
            }
            RecalculateWheel();

        }

        ///////////////////////// RENDERING ////////////////////////////////////

        public Grid[] getGrids()
        {
            // The layout is cached and the camera position is read only while recomputing. A
            // camera move alone therefore leaves the selected shape where it was until something
            // sets purturbed.
            if (purturbed)
            { 
                // Window bounds, e.g. shift 2 with 4 shapes shows indices 2 and 3.
                int[] displayed = getDisplayed();
                Grid[] grids = new Grid[displayed[1] - displayed[0]];
                int index = 0;
                for (int i = displayed[0]; i < displayed[1]; i++)
                {
                    grids[i - displayed[0]] = shapes[i];
                    // Only occupied vertices are repositioned. Window slots stack downward by
                    // twice the scale, so slot 1 with y_off 0 and scale 3 is placed at y = -6. The
                    // selected shape mixes 80 percent of that slot position with 20 percent of the
                    // camera position, with the shelf's z offset negated.
                    List<Vertex> vertexList = grids[i - displayed[0]].getOccupied();
                    foreach (Vertex v in vertexList)
                    {
                        //Everything is offset to z_off being on the shelf
                        if (selected + shift != i)
                            v.setWorldCoords(x_off, y_off - scale * index * 2, z_off, scale);
                        else
                            // The selected grid is pulled towards the camera
                            v.setWorldCoords(0.8f * x_off - 0.2f * Global.camera.Position.X, 0.8f * (y_off - scale * index * 2) - 0.2f * Global.camera.Position.Y, (-0.8f * z_off) + 0.2f * Global.camera.Position.Z, scale);
                    }
                    index++;
                }
                // Kept for later calls while nothing changes.
                display = grids;
                purturbed = false;
                return grids;
            }
            else
                return display;
        }

        /// <summary>
        /// Unlike getGrids, this places every shape on every call. The array holds the shelf's own
        /// Grid objects, so their world coordinates change in place.
        /// </summary>
        public Grid[] getGridsRelativeToCamera()
        {
            Grid[] grids = new Grid[shapes.Count];
            Vector3 translationalOffset = Global.ORIGIN_TO_SHELF_CURRENT;
            // The same Y rotation is applied to every shape, tilting the whole wheel.
            Matrix m = Matrix.CreateRotationY(MathHelper.ToRadians(Global.WHEEL_SIDE_ROTATION));

            for (int i = 0; i < shapes.Count; i++)
            {
                // Shape i sits at wheelAlphaInDegrees * i plus the current spin around X. Neither
                // rotation changes the length of WHEEL_OFFSET_TO_FIRST, so every shape stays 5
                // units from ORIGIN_TO_SHELF_CURRENT.
                Matrix r = Matrix.CreateRotationX(MathHelper.ToRadians(wheelAlphaInDegrees * i + Global.WHEEL_SPIN_ROTATION));
                grids[i] = shapes[i];
                grids[i].SetWorldCoords(
                    translationalOffset +
                    Vector3.Transform(
                    //the wheel spins around the first element around +X by however much we want
                    Vector3.Transform(Global.WHEEL_OFFSET_TO_FIRST, r),
                    m));
                //  ^^^^^^^^^^^^^^^^^^^^  now rotate the wheel around +Y py however much we want
            }

            return grids;
        }
        ///////////////////////////// DISPLAY LOGIC///////////////////////////////
        private int[] getDisplayed()
        {
            int[] displayed = new int[2]; //Min, Max list index of what to display
            displayed[0] = shift;
            // The upper bound is exclusive, so shift 3 with 6 shapes shows indices 3, 4 and 5.
            displayed[1] = Math.Min(shift + MAX_DISPLAY, shapes.Count);
            return displayed;
        }

        /// <summary>
        /// A negative dir moves to the next shape (higher index) and a positive dir to the previous
        /// one. At the last window slot (4) the window scrolls forward if a later shape exists, and
        /// at slot 0 it scrolls back while shift &gt; 0. For example, selected 4, shift 0 with 7
        /// shapes gives shift 1 after one negative step.
        /// </summary>
        public void Slide(int dir)
        {
            // up = -1 dir     down = +1 dir
            purturbed = true;
            if (dir < 0)
            {
                if (selected == MAX_DISPLAY - 1 && shift + selected + 1 < shapes.Count)
                    shift += 1;
                else if (shift + selected < shapes.Count - 1)
                    selected++;
            }
            if (dir > 0)
            {
                if (selected == 0 && shift != 0)
                    shift--;
                else if (selected != 0)
                    selected--;
            }
        }

        // May be needed later on (in the event that we need to use a zoom in function to the increase the scale)
        public float getScale()
        {
            return scale;
        }

        public int getSelected()
        {
            return selected;
        }

        public int NumGrids
        {
            get
            {
                return shapes.Count;
            }
        }

        /// <summary>
        /// The setter does no bounds check, so callers must keep selected + shift inside the list.
        /// </summary>
        public int Selected
        {
            get
            {
                return selected;
            }
            set
            {
                selected = value;
            }
        }

        public float WheelAlphaInDegrees
        {
            get
            {
                return wheelAlphaInDegrees;
            }
        }

        public float WheelSpinBySomeDegrees
        {
            get
            {
                return wheelSpinBySomeDegrees;
            }
        }

    }
}
