/*
 * Wraps the XNA device for 2D drawing in a fixed 852x480 coordinate space. LoadContent must run
 * before any drawing; it builds the vertex declarations, loads the effect with an orthographic
 * projection padded by a margin on every side, and loads the font. DrawLineConnected appends each
 * polyline to one shared triangle-strip vertex array, which is drawn when it would overflow or
 * when FlushBatchDrawing is called. DrawQuad and DrawText draw immediately, so queued lines
 * flushed later end up on top of them. DrawText converts coordinates to back-buffer pixels and
 * shrinks them so they match the margin projection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.GamerServices;

namespace Jalletro
{
	class GfxMan
	{
		private const float safePercent     = 0.05f; // dont write off the screen
		/// <summary>
		/// This is the capacity of the shared strip. Polylines accumulate in it until the next one
		/// would not fit.
		/// </summary>
		private const int sBatchVertListSize = 1024;

		Effect              mBasicEffect;
        VertexDeclaration   mQuadVertexDecl; 
		VertexDeclaration   mBasicVertexDecl; 		
		Vector2             mScreenResolution;
		VertexPositionColor[] mBatchVertList;
		/// <summary>
		/// Holds the number of vertices queued since the last flush, which is also the index where
		/// the next vertex is written.
		/// </summary>
		int mBatchVertOffset;
		private SpriteFont mFont;
        private SpriteBatch mSpriteBatch;
		GraphicsDeviceManager mGraphicsMan;
		public GfxMan(GraphicsDeviceManager graphicsMan)
		{
			mGraphicsMan = graphicsMan;
			// All game coordinates use this virtual size, whatever the actual back-buffer size is.
			mScreenResolution = new Vector2(852, 480);
			mBatchVertList = new VertexPositionColor[sBatchVertListSize];
			mBatchVertOffset = 0;
		}
		public void LoadContent(ContentManager content)
		{
			// The margin is 852*0.05 = 42.6 horizontally and 480*0.05 = 24 vertically, so the view
			// spans X -42.6..894.6 and Y -24..504.
			float leftWidth  = -mScreenResolution.X*safePercent;
			float rightWidth =  mScreenResolution.X + mScreenResolution.X*safePercent;
			float topHeight = -mScreenResolution.Y*safePercent;
            float bottomHeight = mScreenResolution.Y + mScreenResolution.Y*safePercent;

			mQuadVertexDecl = new VertexDeclaration( 
				mGraphicsMan.GraphicsDevice, VertexPositionColor.VertexElements);

			mBasicVertexDecl = new VertexDeclaration( 
				mGraphicsMan.GraphicsDevice, 
				VertexPositionColor.VertexElements);

			mBasicEffect = content.Load<Effect>("TransformEffect");
			// The larger bottomHeight is passed as the bottom and the negative topHeight as the
			// top, so Y grows downward, as in screen coordinates.
			mBasicEffect.Parameters["Projection"].SetValue(Matrix.CreateOrthographicOffCenter(
				leftWidth, rightWidth, bottomHeight, topHeight, 0.0f, 700.0f));
			
			mBasicEffect.CurrentTechnique = mBasicEffect.Techniques["Technique1"];
		
            mSpriteBatch = new SpriteBatch(mGraphicsMan.GraphicsDevice);
    
            mFont = content.Load<SpriteFont>("Linds");
		}
		/// <summary>
		/// Draws the text centred on the position.
		/// </summary>
		public void DrawText(string text, Vector2 position, Color color, float scale)
		{
			DrawText(text, position, color, scale, true);
		}
		public void DrawText(string text, Vector2 position, Color color, float scale, bool center)
		{
			// These ratios convert virtual units to back-buffer pixels, because SpriteBatch draws
			// in pixels and does not use the effect's projection.
			float width = mGraphicsMan.GraphicsDevice.PresentationParameters.BackBufferWidth;
			float height = mGraphicsMan.GraphicsDevice.PresentationParameters.BackBufferHeight;
			float xr = width / mScreenResolution.X;
			float yr = height / mScreenResolution.Y;

			mSpriteBatch.Begin();
            
			Vector2 halfScreenRes = new Vector2(mScreenResolution.X / 2.0f, mScreenResolution.Y / 2.0f);

			// Scaling about the centre by the projection's shrink keeps text aligned with lines: a
			// point at x=0 moves to 38.7, where the -5% margin projection places it.
			position -= halfScreenRes;
			position *= 1.0f / (1.0f + 2.0f * safePercent);
			position += halfScreenRes;

			// The two factors combine to 0.5225. On a 1280-wide back buffer, xr is about 1.502, so
			// a scale of 1 draws text about 0.785 of font size horizontally.
			scale *= 0.95f;
			scale *= 0.55f;
			Vector2 scaleVec = new Vector2(scale*xr, scale*yr);

			position.X *= xr;
			position.Y *= yr;

			Vector2 origin = new Vector2(0, 0);
			if (center)
			{
				// The origin is in unscaled font units, and SpriteBatch applies the scale to it,
				// so the text stays centred at any scale.
				origin = mFont.MeasureString(text) / 2;
			}
			mSpriteBatch.DrawString(mFont, text, position, color, 0, origin, scaleVec, SpriteEffects.None, 0.5f);

            mSpriteBatch.End();
		}
        /// <summary>
        /// Draws an axis-aligned rectangle from two opposite corners as a two-triangle strip
        /// without touching the line batch. Culling is disabled because the winding flips depending
        /// on which corner is start. Alpha blending is switched on only for colours with A below
        /// 255, and this method never switches it back off.
        /// </summary>
        public void DrawQuad(Vector2 start, Vector2 end, Color color)
		{
			VertexPositionColor v1 = new VertexPositionColor();
			VertexPositionColor v2 = new VertexPositionColor();
			VertexPositionColor v3 = new VertexPositionColor();
			VertexPositionColor v4 = new VertexPositionColor();

			v1.Position.X = start.X;
			v1.Position.Y = start.Y;
			v1.Position.Z = 0;
			v1.Color = color;

			v2.Position.X = end.X;
			v2.Position.Y = start.Y;
			v2.Position.Z = 0;
			v2.Color = color;

			v3.Position.X = start.X;
			v3.Position.Y = end.Y;
			v3.Position.Z = 0;
			v3.Color = color;

			v4.Position.X = end.X;
			v4.Position.Y = end.Y;
			v4.Position.Z = 0;
			v4.Color = color;
		
			mBasicEffect.Begin();
			mGraphicsMan.GraphicsDevice.VertexDeclaration = mBasicVertexDecl;			
			VertexPositionColor[] vertList = new VertexPositionColor[4];
			vertList[0] = v1;
			vertList[1] = v2;
			vertList[2] = v3;
			vertList[3] = v4;
			foreach (EffectPass pass in mBasicEffect.CurrentTechnique.Passes)
			{
				pass.Begin();
				if (color.A != 255)
				{
					mGraphicsMan.GraphicsDevice.RenderState.AlphaBlendEnable = true;
				}				
				GraphicsDevice g = mGraphicsMan.GraphicsDevice;
				g.RenderState.CullMode = CullMode.None;
				g.DrawUserPrimitives(PrimitiveType.TriangleStrip, vertList, 0, 2);
				pass.End();				
			}
			mBasicEffect.End();
		}
		/// <summary>
		/// Call this once everything for the frame has been queued, or pending lines are never
		/// drawn. It does nothing when the batch is empty.
		/// </summary>
		public void FlushBatchDrawing()
		{
			if (mBatchVertOffset > 0)
			{
				DrawLineBatch();
				mBatchVertOffset = 0;
			}
		}
		public void DrawLineConnected(List<Vector2> points, float width, Color color)
		{
			// The method reserves the polyline's vertex count plus 2. If that does not fit, the
			// queued batch is drawn first and this line starts at index 0 with no bridge.
			// Otherwise, on a non-empty batch, the last vertex is duplicated so the strips join
			// through degenerate triangles.
			int maxBatchCount = LineConnected.CalcLineVertexCount(points.Count) + 2; // 2 for connection
			bool connectedVertices = false;
			if (maxBatchCount + mBatchVertOffset > mBatchVertList.Length)
			{
				DrawLineBatch();
				mBatchVertOffset = 0;
			}
			else if (mBatchVertOffset > 0)
			{
				mBatchVertList[mBatchVertOffset] = mBatchVertList[mBatchVertOffset - 1];
				mBatchVertOffset += 1;
				connectedVertices = true;
			}
			LineConnected line = new LineConnected(mBatchVertList, mBatchVertOffset, points.Count, color, width, connectedVertices);
			for (int i = 0; i < points.Count; i++)
			{
				line.AddSegment(points[i]);					
			}
			// The offset advances by the count LineConnected reports it wrote, not by the reserved
			// maximum.
			mBatchVertOffset += line.GetVertexCount();
		}
        private void DrawLineBatch()
        {
            int vertexCount = mBatchVertOffset;
            // A strip of n vertices forms n-2 triangles; for example, 10 vertices give 8.
            int primCount = vertexCount - 2;
            mBasicEffect.Begin();
            mGraphicsMan.GraphicsDevice.VertexDeclaration = mBasicVertexDecl;
            foreach (EffectPass pass in mBasicEffect.CurrentTechnique.Passes)
            {
                pass.Begin();
                mGraphicsMan.GraphicsDevice.RenderState.AlphaBlendEnable = true;

                // With fewer than 4 vertices nothing is drawn, but the effect passes are still
                // begun and ended.
                if (vertexCount >= 4)
                {
                    GraphicsDevice g = mGraphicsMan.GraphicsDevice;
                    g.RenderState.CullMode = CullMode.None;
                    g.DrawUserPrimitives(PrimitiveType.TriangleStrip, mBatchVertList, 0, primCount);
                }
                pass.End();
            }
            mBasicEffect.End();
        }

		/// <summary>
		/// This is the virtual 852x480 size, not the back-buffer size.
		/// </summary>
		public Vector2 GetScreenResolution()
		{
			return mScreenResolution;
		}
		public GraphicsDeviceManager GraphicsDeviceManager
		{
			get { return mGraphicsMan; }
			set { mGraphicsMan = value; }
		}
	}
}
