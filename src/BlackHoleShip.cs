/*
 * Draws a small ship as an X of two jittered diagonal lines inside a square of side mSize centred
 * on mPosition, optionally ringed by a gray shield polygon. While IsExploding reports true, the
 * shield is hidden and the crossing diagonal is replaced by a second copy of the first, so the X
 * becomes two parallel strokes pushed apart by ExplodeSize. DrawShields and ShieldSize are plain
 * fields that Draw reads each frame.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Jalletro
{
    class BlackHoleShip : SmallShipObj
    {
        public BlackHoleShip()
        {
            // With Size 20 the box runs from (-10, -10) to (10, 10), and its radius, like the
            // default shield radius, is 20.
            Size = 20.0f;
            mSegmentSpacing = 5.0f;
            mRandomRadius = 5.0f;
            mLineWidth = 5.0f;
            mBoundingBox.Min = new Vector2(-Size / 2.0f, -Size / 2.0f);
            mBoundingBox.Max = new Vector2(Size / 2.0f, Size / 2.0f);
            mBoundingBox.Radius = Size;
            mShieldSize = Size;
            mPosition = new Vector2(0.0f, 0.0f);
        }

        public bool DrawShields
        {
            get { return mDrawShields; }
            set { mDrawShields = value; }
        }

        public float ShieldSize
        {
            get { return mShieldSize; }
            set { mShieldSize = value; }
        }

        public bool ShieldLowPower
        {
            get { return mShieldLowPower; }
            set { mShieldLowPower = value; }
        }

        //draws the ship from its world space position
        public override void Draw(GfxMan gfxMan)
        {

            float x = mPosition.X;
            float y = mPosition.Y;
            float s2 = mSize / 2;

            // The shield is a gray 15-sided polygon of radius mShieldSize, because the shorter
            // DrawCircleBolt overload passes 15 segments.
            if (mDrawShields && !IsExploding())
            {
                Color c = Color.Gray;
                GfxEffects.DrawCircleBolt(gfxMan, mPosition, mShieldSize, mLineWidth, c, mSegmentSpacing, mRandomRadius, mSeed);
            }

            // p1 and p4 are opposite corners of the square, as are p2 and p3, so the two lines
            // below form the diagonals.
            Vector2 p1 = new Vector2(x - s2, y - s2);
            Vector2 p2 = new Vector2(x + s2, y - s2);
            Vector2 p3 = new Vector2(x - s2, y + s2);
            Vector2 p4 = new Vector2(x + s2, y + s2);

            // The two offsets point in opposite directions along (1, -1); with ExplodeSize 10, one
            // copy moves by (10, -10) and the other by (-10, 10). The first diagonal is always
            // shifted by exOffsetNeg, so it lies on p1–p4 only while ExplodeSize is zero.
            Vector2 exOffsetPos = new Vector2(ExplodeSize, -ExplodeSize);
            Vector2 exOffsetNeg = new Vector2(-ExplodeSize, ExplodeSize);

            // Resets the shared random source to mSeed before both lines, so their jitter comes
            // from that seed.
            GfxEffects.DrawLineBoltBegin(mSeed);
            //first line
            GfxEffects.DrawLineBolt(gfxMan, p1 + exOffsetNeg, p4 + exOffsetNeg, mLineWidth, Color.Black, mSegmentSpacing, mRandomRadius);

            // When exploding, the crossing diagonal is swapped for a second p1–p4 line shifted the
            // opposite way, which moves away from the first as ExplodeSize grows.
            if (IsExploding())
                GfxEffects.DrawLineBolt(gfxMan, p1 + exOffsetPos, p4 + exOffsetPos, mLineWidth, Color.Black, mSegmentSpacing, mRandomRadius);
            else
                GfxEffects.DrawLineBolt(gfxMan, p2, p3, mLineWidth, Color.Black, mSegmentSpacing, mRandomRadius);
        }

        /// <summary>
        /// Shield radius passed to DrawCircleBolt; the constructor sets it to Size.
        /// </summary>
        float mShieldSize;
        bool mDrawShields;
        bool mShieldLowPower;
    }
}
