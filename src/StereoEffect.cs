using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace TelreVik
{
    /// <summary>
    /// Draws the grids and points added each frame twice, once for each eye, the left through the
    /// red mask and the right through the cyan mask, for red-cyan glasses; then the HUD, flat.
    /// </summary>
    public class StereoEffect
    {
        /// <summary>
        /// Half the width of a lattice point's cross, as a part of the grid's scale.
        /// </summary>
        const float LATTICE_MARK_SIZE = 0.05f;

        private GraphicsDevice device;
        private BasicEffect effect;
        private BlendState leftEyeBlend, rightEyeBlend;
        private RasterizerState noCulling;
        private SpriteBatch spriteBatch;

        // What was added this frame: lines and solid triangles are drawn first, then the
        // translucent triangles, then the points over everything.
        private List<VertexPositionColor> lines = new List<VertexPositionColor>();
        private List<VertexPositionColor> solids = new List<VertexPositionColor>();
        private List<VertexPositionColor> translucents = new List<VertexPositionColor>();
        private List<Vector3> points = new List<Vector3>();

        private GraphicsDeviceManager gdm;
        /// <summary>
        /// Gives the back buffer's size for the HUD's layout.
        /// </summary>
        public GraphicsDeviceManager GDM
        {
            get { return gdm; }
            set { gdm = value; }
        }

        public StereoEffect(GraphicsDevice device_in)
        {
            device = device_in;
        }

        public void Initialize()
        {
            effect = new BasicEffect(device);
            effect.VertexColorEnabled = true;
            effect.World = Matrix.Identity;
            leftEyeBlend = MakeEyeBlend(Global.ANAGLYPH_RED_MASK);
            rightEyeBlend = MakeEyeBlend(Global.ANAGLYPH_CYAN_MASK);
            noCulling = new RasterizerState();
            noCulling.CullMode = CullMode.None;
        }

        public void LoadContent(ContentManager content)
        {
            spriteBatch = new SpriteBatch(device);
        }

        /// <summary>
        /// Alpha blending that writes only the colour channels the mask holds.
        /// </summary>
        private BlendState MakeEyeBlend(Vector4 mask)
        {
            BlendState blend = new BlendState();
            blend.ColorSourceBlend = Blend.SourceAlpha;
            blend.ColorDestinationBlend = Blend.InverseSourceAlpha;
            blend.AlphaSourceBlend = Blend.One;
            blend.AlphaDestinationBlend = Blend.InverseSourceAlpha;
            blend.ColorWriteChannels = ColorWriteChannels.None;
            if (mask.X > 0) blend.ColorWriteChannels |= ColorWriteChannels.Red;
            if (mask.Y > 0) blend.ColorWriteChannels |= ColorWriteChannels.Green;
            if (mask.Z > 0) blend.ColorWriteChannels |= ColorWriteChannels.Blue;
            if (mask.W > 0) blend.ColorWriteChannels |= ColorWriteChannels.Alpha;
            return blend;
        }

        /// <summary>
        /// Forgets what was added last frame, and clears the back buffer.
        /// </summary>
        public void Clear()
        {
            lines.Clear();
            solids.Clear();
            translucents.Clear();
            points.Clear();
            device.SetRenderTarget(null);
            device.Clear(Global.ANAGLYPH_BKGD_COLOUR);
        }

        /// <summary>
        /// Adds the grid's active edges (existing ones are not rendered), its active planes, its
        /// obstacles, and a faint mark on each of its lattice points.
        /// </summary>
        public void AddGrid(Grid grid)
        {
            float mark = grid.Scale * LATTICE_MARK_SIZE;
            foreach (Vertex v in grid.getVertices())
            {
                Vector3 pos = v.GetWorldCoords();
                AddLine(pos - Vector3.UnitX * mark, pos + Vector3.UnitX * mark, Global.ANAGLYPH_VERTEX_COLOUR_TRANS);
                AddLine(pos - Vector3.UnitY * mark, pos + Vector3.UnitY * mark, Global.ANAGLYPH_VERTEX_COLOUR_TRANS);
                AddLine(pos - Vector3.UnitZ * mark, pos + Vector3.UnitZ * mark, Global.ANAGLYPH_VERTEX_COLOUR_TRANS);

                foreach (Edge e in v.edges)
                {
                    if (e == null || e.getEnd() == null || e.getExisting() || !(e.getActive() || e.isObstacle()))
                        continue;
                    AddLine(pos, e.getEnd().GetWorldCoords(), Global.ANAGLYPH_VERTEX_COLOUR);
                }

                foreach (Plane p in v.planes)
                {
                    if (p == null || !(p.getActive() || p.isObstacle()))
                        continue;
                    Vertex[] corners = p.getPoints();
                    if (corners == null || corners[1] == null || corners[2] == null || corners[3] == null)
                        continue;
                    if (p.isObstacle())
                        AddQuad(solids, corners, Global.ANAGLYPH_VERTEX_COLOUR);
                    else
                        AddQuad(translucents, corners, Global.ANAGLYPH_VERTEX_COLOUR_TRANS);
                }
            }
        }

        private void AddLine(Vector3 from, Vector3 to, Color colour)
        {
            lines.Add(new VertexPositionColor(from, colour));
            lines.Add(new VertexPositionColor(to, colour));
        }

        private void AddQuad(List<VertexPositionColor> triangles, Vertex[] corners, Color colour)
        {
            foreach (int i in new int[] { 0, 1, 2, 0, 2, 3 })
                triangles.Add(new VertexPositionColor(corners[i].GetWorldCoords(), colour));
        }

        /// <summary>
        /// Adds a point, drawn as a mark PLAYER_RENDER_SIZE pixels across.
        /// </summary>
        public void AddPoint(Vector3 point)
        {
            points.Add(point);
        }

        /// <summary>
        /// Draws everything added, once for each eye, then the HUD.
        /// </summary>
        public void Render()
        {
            Vector3 right = Vector3.Normalize(Vector3.Cross(Global.camera.Lookat - Global.camera.Position, Vector3.Up));
            Vector3 halfSeparation = right * (Global.INTERPUPIL_DIST / 2);

            RenderEye(Global.camera.Position - halfSeparation, leftEyeBlend);
            device.Clear(ClearOptions.DepthBuffer, Global.ANAGLYPH_BKGD_COLOUR, 1f, 0);
            RenderEye(Global.camera.Position + halfSeparation, rightEyeBlend);

            RenderHUD();
        }

        private void RenderEye(Vector3 eye, BlendState blend)
        {
            device.BlendState = blend;
            device.RasterizerState = noCulling;
            effect.View = Matrix.CreateLookAt(eye, Global.camera.Lookat, Vector3.Up);
            effect.Projection = Global.camera.Projection;

            device.DepthStencilState = DepthStencilState.Default;
            Draw(PrimitiveType.LineList, lines, 2);
            Draw(PrimitiveType.TriangleList, solids, 3);
            device.DepthStencilState = DepthStencilState.DepthRead;
            Draw(PrimitiveType.TriangleList, translucents, 3);

            // Points are marks of a fixed size on the screen, drawn over the grids.
            Viewport viewport = device.Viewport;
            List<VertexPositionColor> marks = new List<VertexPositionColor>();
            float half = Global.PLAYER_RENDER_SIZE / 2;
            foreach (Vector3 point in points)
            {
                Vector3 s = viewport.Project(point, effect.Projection, effect.View, Matrix.Identity);
                Vector3[] corners = { new Vector3(s.X - half, s.Y - half, 0), new Vector3(s.X + half, s.Y - half, 0),
                                      new Vector3(s.X + half, s.Y + half, 0), new Vector3(s.X - half, s.Y + half, 0) };
                foreach (int i in new int[] { 0, 1, 2, 0, 2, 3 })
                    marks.Add(new VertexPositionColor(corners[i], Global.ANAGLYPH_PLAYER_COLOUR));
            }
            effect.View = Matrix.Identity;
            effect.Projection = Matrix.CreateOrthographicOffCenter(0, viewport.Width, viewport.Height, 0, 0, 1);
            device.DepthStencilState = DepthStencilState.None;
            Draw(PrimitiveType.TriangleList, marks, 3);
        }

        private void Draw(PrimitiveType type, List<VertexPositionColor> vertices, int verticesPerPrimitive)
        {
            if (vertices.Count == 0)
                return;
            foreach (EffectPass pass in effect.CurrentTechnique.Passes)
            {
                pass.Apply();
                device.DrawUserPrimitives(type, vertices.ToArray(), 0, vertices.Count / verticesPerPrimitive);
            }
        }

        /// <summary>
        /// The HUD's instructions at their rectangles, and the seconds left at the top right.
        /// </summary>
        private void RenderHUD()
        {
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
            foreach (TextureQuad quad in Global.HUDTextureQuads)
                spriteBatch.Draw(quad.Texture, quad.PlacementRectangle, Color.White);
            string seconds = Global.numSecondsLeft.ToString();
            Vector2 textSize = Global.dejaVuSansBoldFont.MeasureString(seconds);
            int width = gdm.GraphicsDevice.PresentationParameters.BackBufferWidth;
            spriteBatch.DrawString(Global.dejaVuSansBoldFont, seconds, new Vector2(width - textSize.X - 20, 20), Color.Black);
            spriteBatch.End();
        }
    }
}
