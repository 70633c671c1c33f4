/*
 * Holds a texture and the rectangle it is placed in, both settable through properties or the
 * two-argument constructor.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace TelreVik
{
    public class TextureQuad
    {
        private Texture2D texture;
        public Texture2D Texture
        {
            get { return texture; }
            set { texture = value; }
        }

        private Rectangle placementRectangle;
        public Rectangle PlacementRectangle
        {
            get { return placementRectangle; }
            set { placementRectangle = value; }
        }
        
        /// <summary>
        /// Leaves Texture null and PlacementRectangle as the default Rectangle, all zeros.
        /// </summary>
        public TextureQuad()
        { 
        }
        public TextureQuad(Texture2D t, Rectangle pr)
        {
            texture = t;
            placementRectangle = pr;
        }
    }
}
