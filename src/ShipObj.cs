/*
 * Base ship state: a position, a palette colour, a bounding box and two explosion flags. Explode
 * only raises mExplode, and the base Update and Draw do nothing, so the explosion advances and
 * ExplodeDone is set only in a subclass Update.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Jalletro
{
    class ShipObj
    {
		public ShipObj()
		{
			// Palette colour starts at 1 and both explosion flags start cleared; mPosition keeps
			// the default zero vector.
			mPalColor = 1;
			mExplodeDone = false;
			mExplode = false;
            mBoundingBox = new BoundingBox();
		}

        public BoundingBox BoundingBox
        {
            get { return mBoundingBox; }
            set { mBoundingBox = value; }
        }

        public bool ExplodeDone
        {
            get { return mExplodeDone; }
            set { mExplodeDone = value; }
        }

        public uint PalColor
        {
            get { return mPalColor; }
            set { mPalColor = value; }
        }

        public Vector2 Position
        {
            get { return mPosition; }
            set { mPosition = value; }
        }
		
		public void Explode()
		{
			mExplode = true;
		}
		
		public bool IsExploding()
		{
			return mExplode;
		}

        public virtual void Update(float elaspedTime)
        {

        }
        
        public virtual void Draw(GfxMan gfxMan)
        {
            
        }

        protected Vector2 mPosition;
        protected uint mPalColor;
		protected bool mExplode;
		protected bool mExplodeDone;
        protected BoundingBox mBoundingBox;


    }
}
