/*
 * Draws a small triangular ship as three jittery bolt lines and animates its explosion by sliding
 * each edge outward. Update re-rolls the bolt seed on a timer and, once Explode has been called,
 * grows the explosion offset until it passes a limit and sets ExplodeDone. Draw reads both the
 * seed and the offset, so it shows whatever the last Update left.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Jalletro
{
    class SmallShipObj : ShipObj
    {
		protected float mExplodeSpeed;
        private float mExplodeSize;
        protected float mSegmentSpacing;
        protected float mRandomRadius;
        protected float mLineWidth;
        protected float mSize;
        protected float mWiggleTimer;
        protected int mSeed;

		public SmallShipObj()
        {
            mSegmentSpacing = 5f;
            mRandomRadius = 5f;
            mLineWidth = 5f;
            mSize = 20f;
            // The base constructor has already created mBoundingBox. Its radius and corners are
            // set once here from mSize (20 gives radius 10 and corners at plus or minus 10), and
            // the Size setter leaves them unchanged.
            mBoundingBox.Radius = mSize / 2f;
            mWiggleTimer = 0;

			mExplodeSpeed = 200f;
			mExplodeSize = 0;

            mBoundingBox.Min = new Vector2(-mSize / 2f, -mSize / 2f);
            mBoundingBox.Max = new Vector2(mSize / 2f, mSize / 2f);
		}
	
        public override void Update(float elapsedTime)
        {
		    UpdateWiggle(elapsedTime);
		
			if(mExplode)
			{
				// Grows by 200 units per second, so it passes 150 after 0.75 seconds; it keeps
				// growing after ExplodeDone is set because mExplode stays true.
				mExplodeSize += mExplodeSpeed * elapsedTime;
				if (mExplodeSize > 150)
				{
					mExplodeDone = true;
				}
			}
		}
	
		protected void UpdateWiggle(float elapsedTime)
		{
			mWiggleTimer += elapsedTime;
			if (mWiggleTimer > 0.07f)
			{
				mWiggleTimer = 0;
				// Runs once the timer passes 0.07 seconds: the shared GameSys generator is
				// reseeded from the clock's millisecond and a new mSeed is drawn, which Draw hands
				// to DrawLineBoltBegin.
				GameSys.Instance.SeedRandom(DateTime.Now.Millisecond);
				mSeed = GameSys.Instance.GetRandom(0, 1000);
			}
		}

        public override void Draw(GfxMan gfxMan)
        {
            float x = mPosition.X;
            float y = mPosition.Y;
            Vector2 p1 = new Vector2(x, y - mSize / 2f);
            Vector2 p2 = new Vector2(x + mSize / 2f, y + mSize / 2f);
            Vector2 p3 = new Vector2(x - mSize / 2f, y + mSize / 2f);
            // p1 is the apex and p2, p3 the lower corners. The p1-p2 edge shifts by (+s, -s), the
            // p1-p3 edge by (-s, -s) and the base by (0, +s), so at an explode size of 0 the
            // triangle is closed.
            Vector2 explodeL = new Vector2(-mExplodeSize, -mExplodeSize);
            Vector2 explodeR = new Vector2(mExplodeSize, -mExplodeSize);
            Vector2 explodeB = new Vector2(0, mExplodeSize);


            GfxEffects.DrawLineBoltBegin(mSeed);
            GfxEffects.DrawLineBolt(gfxMan, p1 + explodeR, p2 + explodeR, mLineWidth, Color.Black, mSegmentSpacing, mRandomRadius);
			GfxEffects.DrawLineBolt(gfxMan, p1 + explodeL, p3 + explodeL, mLineWidth, Color.Black, mSegmentSpacing, mRandomRadius);
			GfxEffects.DrawLineBolt(gfxMan, p2 + explodeB, p3 + explodeB, mLineWidth, Color.Black, mSegmentSpacing, mRandomRadius);
        }

        public float Size
        {
            get { return mSize; }
            set { mSize = value; }
        }
		
		public float ExplodeSize
		{
            get { return mExplodeSize; }
            set { mExplodeSize = value; }
		}
		
       
    }
}
