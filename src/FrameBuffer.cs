/*
 * Holds a 640x480 pixel image in CPU memory as one uint per pixel, stored row by row at index
 * y*width+x. Clear fills every pixel and DrawLine rasterises a line into the array with an integer
 * error accumulator. DrawBuffer then uploads the whole array to a texture of the same size and
 * stretches it over the current viewport with a SpriteBatch.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.GamerServices;

namespace Jalletro
{
    class FrameBuffer
    {
        private uint[] mPixelData;
        GraphicsDeviceManager mGraphics;
        SpriteBatch mSpriteBatch;

        Texture2D mBGTexture;

        int mScreenWidth;
        int mScreenHeight;
        public FrameBuffer(GraphicsDeviceManager graphics)
        {
            mGraphics = graphics;
            mScreenWidth = 640;
            mScreenHeight = 480;
            mSpriteBatch = new SpriteBatch(mGraphics.GraphicsDevice);
            mBGTexture = new Texture2D(mGraphics.GraphicsDevice, mScreenWidth, mScreenHeight, 1, TextureUsage.None, SurfaceFormat.Color);
            mPixelData = new uint[mScreenWidth * mScreenHeight];
        }
        public void Clear(uint color)
        {
            for (int i = 0; i < mScreenWidth * mScreenHeight; i++)
            {
                mPixelData[i] = color;
            }
        }
        /// <summary>
        /// Packs four channels into one ARGB word, for example (255, 255, 0, 0) gives 0xFFFF0000.
        /// </summary>
        private uint ToColor(int a, int r, int g, int b)
        {
            return (uint)(a << 24 | r << 16 | g << 8 | b);
        }

        public void DrawLine(int x1, int y1, int x2, int y2, uint color)
	 {
		// If either endpoint lies outside 0..width or 0..height, the whole line is skipped rather
		// than clipped. The upper bounds are inclusive here, so x = 640 passes this test and is
		// then filtered per pixel.
		if (x1 < 0 || x1 > mScreenWidth || y1 < 0 || y1 > mScreenHeight ||
		    x2 < 0 || x2 > mScreenWidth || y2 < 0 || y2 > mScreenHeight)
		 { return; }

		 // slope is the error accumulator. The longer axis steps on every iteration, and the
		 // shorter axis steps only when the accumulator exceeds the longer axis length, which is
		 // then subtracted from it.
		 int slope = 0;
		 int incX = (x2 - x1);
		 int incY = (y2 - y1);
		 int dx, dy;
		 int longestpath =0;

		if (incX < 0)
		{
			dx = -1;
			incX = -incX;
		}
		else
		{
			dx = 1;
		}

		if (incY < 0)
		{
			dy = -1;
			incY = -incY;
		}
		else
		{
			dy = 1;
		}

		 // Worked example for (0,0) to (2,4), a steep line: y steps to 1, 2, 3 and 4 while slope
		 // goes 2, 4, 6 and then back to 2. Only the step at slope 6 moves x, so the pixels
		 // written are (0,1), (0,2), (1,3) and (1,4). The start pixel is never written because
		 // each step comes before its plot.
		 if (incX < incY)
		 {
			 longestpath = incY;
			 for (int i = 0; i < longestpath; i++)
			 {
				 y1 += dy;
				 slope += incX;

				 if (slope > incY)
				 {
					 x1 += dx;
					 slope -= incY;
				 }
                 // This keeps the array index in range. The strict > 0 test also means row 0 and
                 // column 0 are never written.
                 if (y1 < mScreenHeight && x1 < mScreenWidth && y1 > 0 && x1 > 0)
                 {
                     mPixelData[y1 * mScreenWidth + x1] = color;
                 }
			 }
		 }
		 else
		 {
			 longestpath = incX;
			 for (int i = 0; i < longestpath; i++)
			 {
				 x1 += dx;
				 slope += incY;

				 if (slope > incX)
				 {
					 y1 += dy;
					 slope -= incX;
				 }
				 if (y1 < mScreenHeight && x1 < mScreenWidth && y1 > 0 && x1 > 0)
				 {
					 mPixelData[y1 * mScreenWidth + x1] = color;
				 }
			 }
		 }
	 }
        public void DrawBuffer()
        {
            // The full CPU buffer is re-uploaded on every call, so all edits made since the last
            // call appear together.
            mBGTexture.SetData(mPixelData);

            mGraphics.GraphicsDevice.Clear(Color.Magenta);
            Rectangle screenRectangle = new Rectangle(mGraphics.GraphicsDevice.Viewport.X, mGraphics.GraphicsDevice.Viewport.Y, mGraphics.GraphicsDevice.Viewport.Width, mGraphics.GraphicsDevice.Viewport.Height);

            mSpriteBatch.Begin();
            mSpriteBatch.Draw(mBGTexture, screenRectangle, Color.White);
            mSpriteBatch.End();

            // Unbinding the texture from sampler 0 lets the next DrawBuffer call SetData on it,
            // which XNA refuses for a texture still set on the device.
            mGraphics.GraphicsDevice.Textures[0] = null;
        }
        /// <summary>
        /// Changing these properties does not resize mPixelData or the texture, which keep the size
        /// set in the constructor.
        /// </summary>
        public int ScreenWidth
        {
            get { return mScreenWidth; }
            set { mScreenWidth = value; }
        }
        public int ScreenHeight
        {
            get { return mScreenHeight; }
            set { mScreenHeight = value; }
        }
    }
}
