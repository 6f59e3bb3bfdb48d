/*
 * Drives and draws a large square obstacle whose four jittery edges fly apart when it explodes.
 * Update advances the wiggle and, once mExplode is set, grows ExplodeSize until mExplodeDone is
 * raised. Draw uses ExplodeSize to push each edge outward, and ExplodeWarning, set from outside,
 * tints the square red beforehand.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
namespace Jalletro
{
    internal class BigBoxObj : SmallShipObj
    {
        private bool mExplodeWarning;
        public BigBoxObj()
        {
            Size = 100;
            mSegmentSpacing = 15;
            mRandomRadius = 5;
            mLineWidth = 5;
            mExplodeSpeed = 150.0f;

            // The box is centred on the object's origin: with Size 100 it spans -50 to 50 on both
            // axes.
            mBoundingBox.Min = new Vector2(-Size / 2, -Size / 2);
            mBoundingBox.Max = new Vector2(Size / 2, Size / 2);

            mExplodeWarning = false;
        }

        public override void Update(float elapsedTime)
        {
            UpdateWiggle(elapsedTime);

            if (mExplode)
            {
                // ExplodeSize grows by 150 units per second of elapsed time, so from zero it
                // passes the 150 limit after a little over one second, and mExplodeDone then marks
                // the explosion finished.
                ExplodeSize += mExplodeSpeed * elapsedTime;
                if (ExplodeSize > 150.0f)
                {
                    mExplodeDone = true;
                }
            }
        }

        public bool ExplodeWarning
        {
            get { return mExplodeWarning; }
            set { mExplodeWarning = value; }
        }

        public override void Draw(GfxMan gfxMan)
        {
            float x = mPosition.X;
            float y = mPosition.Y;

            float side = Size / 2;

            Vector2 topLeft = new Vector2(x - side, y - side);
            Vector2 topRight = new Vector2(x + side, y - side);
            Vector2 bottomLeft = new Vector2(x - side, y + side);
            Vector2 bottomRight = new Vector2(x + side, y + side);

            // Each edge is pushed outward along its own side by ExplodeSize, so the square splits
            // into four separating lines; with ExplodeSize 20 the top edge sits at y - 70 instead
            // of y - 50.
            Vector2 topOffet = new Vector2(0,-ExplodeSize);
            Vector2 rightOffset = new Vector2(ExplodeSize, 0);
            Vector2 leftOffset = new Vector2(-ExplodeSize, 0);
            Vector2 bottomOffset = new Vector2(0, ExplodeSize);

            // Exploding wins over the warning, so a warned box turns black rather than red once it
            // starts to explode.
            Color color = Color.Gray;
            if (IsExploding())
            {
                color = Color.Black;
            }
            else if (mExplodeWarning)
            {
                color = Color.Red;
            }

            GfxEffects.DrawLineBoltBegin(mSeed);
                       
            GfxEffects.DrawLineBolt(gfxMan, topLeft + topOffet, topRight + topOffet, mLineWidth, color, mSegmentSpacing, mRandomRadius);
            GfxEffects.DrawLineBolt(gfxMan, topRight + rightOffset, bottomRight + rightOffset, mLineWidth, color, mSegmentSpacing, mRandomRadius);
            GfxEffects.DrawLineBolt(gfxMan, topLeft + leftOffset, bottomLeft + leftOffset, mLineWidth, color, mSegmentSpacing, mRandomRadius);
            GfxEffects.DrawLineBolt(gfxMan, bottomLeft + bottomOffset, bottomRight + bottomOffset, mLineWidth, color, mSegmentSpacing, mRandomRadius);
        }
    }
}
