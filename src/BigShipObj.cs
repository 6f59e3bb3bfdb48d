/*
 * A larger variant of the small ship that draws itself as a jittered triangle outline around its
 * position, with an optional jittered circle for a shield. The public flags let other code turn
 * the hull and the shield on or off separately and switch the shield to gray. The hull edges drift
 * apart as the inherited ExplodeSize grows.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;

namespace Jalletro
{
    class BigShipObj : SmallShipObj
    {
        private float mShieldSize;
        private bool mDrawShields;
        private bool mDrawShip;
        private bool mShieldLowPower;

        public BigShipObj()
            : base()
        {
            Size = 50.0f;
            mSegmentSpacing = 15.0f;
            mRandomRadius = 5.0f;
            mLineWidth = 5.0f;
            // With Size 50 the box spans -25 to 25 on each axis around the ship.
            mBoundingBox.Min = new Vector2(-Size / 2, -Size / 2);
            mBoundingBox.Max = new Vector2(Size / 2, Size / 2);
            mDrawShields = false;
            // The shield radius starts equal to the ship size and stays there unless ShieldSize is
            // set.
            mShieldSize = mSize;
            mDrawShip = true;
            mShieldLowPower = false;
        }

        public bool DrawShip
        {
            get { return mDrawShip; }
            set { mDrawShip = value; }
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

        public override void Draw(GfxMan gfxMan)
        {
            if (mDrawShields)
            {
                Color c = Color.Black;
                if (mShieldLowPower)
                {
                    c = Color.Gray;
                }
                GfxEffects.DrawCircleBolt(gfxMan, mPosition, mShieldSize, mLineWidth, c,
                                            mSegmentSpacing, mRandomRadius, mSeed);
            }

            if (mDrawShip)
            {
                float topx = mPosition.X;
                float topy = mPosition.Y;
                // Apex above centre, then the bottom-right and bottom-left corners; at position
                // (100,100) with size 50 these are (100,75), (125,125) and (75,125).
                Vector2 v1 = new Vector2(topx, topy - mSize/2.0f);
                Vector2 v2 = new Vector2(topx + mSize / 2.0f, topy + mSize/2.0f);
                Vector2 v3 = new Vector2(topx - mSize/2.0f, topy + mSize/2.0f);

                // Each edge is pushed outward by ExplodeSize: the v1–v2 edge up and right, the
                // v1–v3 edge up and left, and the base down, so at zero the triangle is closed.
                Vector2 right = new Vector2(-ExplodeSize, -ExplodeSize);
                Vector2 left = new Vector2(ExplodeSize, -ExplodeSize);
                Vector2 back = new Vector2(0, ExplodeSize);

                GfxEffects.DrawLineBoltBegin(mSeed);
                GfxEffects.DrawLineBolt(gfxMan, v1+left, v2+left, mLineWidth, Color.Black,
                    mSegmentSpacing, mRandomRadius);
                GfxEffects.DrawLineBolt(gfxMan, v1+right, v3+right, mLineWidth, Color.Black,
                    mSegmentSpacing, mRandomRadius);
                GfxEffects.DrawLineBolt(gfxMan, v2+back, v3+back, mLineWidth, Color.Black,
                    mSegmentSpacing, mRandomRadius);
            }
        }
    }
}
