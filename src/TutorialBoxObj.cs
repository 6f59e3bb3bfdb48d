/*
 * Draws a square box with wiggling bolt-style edges, 100 units wide, around its position, in a
 * colour set by its owner. Update only advances the wiggle animation of SmallShipObj. Draw
 * computes the four corners and draws one bolt per edge.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;

namespace Jalletro
{
    class TutorialBoxObj : SmallShipObj
    {
        Color mColor;

        public TutorialBoxObj()
        {
            Size = 100;
            mSegmentSpacing = 15;
            mRandomRadius = 5;
            mLineWidth = 5;
            // The bounding box spans ±50 about the object's origin, matching the drawn square.
            mBoundingBox.Min = new Vector2(-Size / 2, -Size / 2);
            mBoundingBox.Max = new Vector2(Size / 2, Size / 2);
        }

        public override void Update(float elapsedTime)
        {
            UpdateWiggle(elapsedTime);
        }

        public Color Color
        {
            get { return mColor; }
            set { mColor = value; }
        }

        public override void Draw(GfxMan gfxMan)
        {
            float x = mPosition.X;
            float y = mPosition.Y;

            float s = Size / 2;
            Vector2 TL = new Vector2(x - s, y - s);
            Vector2 TR = new Vector2(x + s, y - s);
            Vector2 BL = new Vector2(x - s, y + s);
            Vector2 BR = new Vector2(x + s, y + s);

            Vector2 offset1 = new Vector2(0, 0);
            Vector2 offset2 = new Vector2(0, 0);
            Vector2 offset3 = new Vector2(0, 0);
            Vector2 offset4 = new Vector2(0, 0);
            Color c = mColor;
            // The bolt drawing is begun once with mSeed before the four edges are drawn. Each edge
            // adds its own offset vector, all zero here, so the edges meet at the corners.
            GfxEffects.DrawLineBoltBegin(mSeed);
            GfxEffects.DrawLineBolt(gfxMan, TL + offset1, TR + offset1, mLineWidth, c, mSegmentSpacing, mRandomRadius);
            GfxEffects.DrawLineBolt(gfxMan, TR + offset2, BR + offset2, mLineWidth, c, mSegmentSpacing, mRandomRadius);
            GfxEffects.DrawLineBolt(gfxMan, TL + offset3, BL + offset3, mLineWidth, c, mSegmentSpacing, mRandomRadius);
            GfxEffects.DrawLineBolt(gfxMan, BL + offset4, BR + offset4, mLineWidth, c, mSegmentSpacing, mRandomRadius);
        }
    }
}
