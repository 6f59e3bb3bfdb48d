/*
 * Draws a small ship as a black ten-sided ring around mPosition and, once mExplode is set, widens
 * that ring on each Update until the explosion is marked done.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Jalletro
{
    class CircleShip : SmallShipObj
    {
        public CircleShip()
        {
            Size = 100.0f;
            mSegmentSpacing = 15.0f;
            mRandomRadius = 5.0f;
            mLineWidth = 5.0f;
            mExplodeSpeed = 400.0f;
            ExplodeSize = 0.0f;

            // The bounding box uses mSize, which gives a square from (-6, -6) to (6, 6).
            mSize = 12.0f;

            mBoundingBox.Min = new Vector2(-mSize / 2.0f, -mSize / 2.0f);
            mBoundingBox.Max = new Vector2(mSize / 2.0f, mSize / 2.0f);
        }

        public override void Update(float elapsedTime)
        {
            UpdateWiggle(elapsedTime);
            if (mExplode)
            {
                // At 400 per second, ExplodeSize passes 150 after about 0.375 s, and that sets
                // mExplodeDone.
                ExplodeSize += mExplodeSpeed * elapsedTime;
                if (ExplodeSize > 150.0f)
                    mExplodeDone = true;
            }
        }

        public override void Draw(GfxMan gfxMan)
        {
            // The radius grows from 12 to about 12 + 150 / 2 = 87 over the explosion; 10 segments
            // means 36° steps and a ten-sided ring.
            float cr = this.mSize + ExplodeSize / 2.0f;
            GfxEffects.DrawCircleBolt(gfxMan, mPosition, cr, mLineWidth, Color.Black, mSegmentSpacing, mRandomRadius, mSeed, 10);
        }
    }
}
