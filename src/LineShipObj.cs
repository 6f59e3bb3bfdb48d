/*
 * A square ship object of side 50. It is drawn as four jagged black bolt edges around its position
 * rather than as a sprite.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Jalletro
{
    class LineShipObj:SmallShipObj
    {
        public LineShipObj():base()
        {
            Size = 50;
            mSegmentSpacing = 5.0f;
            mRandomRadius = 5.0f;
            mLineWidth = 5.0f;
            // The box is local, centred on the origin at ±25, not on mPosition.
            mBoundingBox.Min = new Vector2(-Size / 2, -Size / 2);
            mBoundingBox.Max = new Vector2(Size / 2, Size / 2);

        }

        public override void Draw(GfxMan gfxMan)
        { 
            float cX = mPosition.X;
            float cY = mPosition.Y;

            float halfSize = Size / 2;
            Vector2 upperLeft = new Vector2(cX - halfSize, cY - halfSize);
            Vector2 upperRight = new Vector2(cX + halfSize, cY - halfSize);
            Vector2 bottomLeft = new Vector2(cX - halfSize, cY + halfSize);
            Vector2 bottomRight = new Vector2(cX + halfSize, cY + halfSize);

            // One DrawLineBoltBegin call with the object's seed comes before all four edges. Each
            // edge is 5 wide, with segment spacing and random radius both 5.
            GfxEffects.DrawLineBoltBegin(mSeed);
            GfxEffects.DrawLineBolt(gfxMan, upperLeft, upperRight, mLineWidth, Color.Black, mSegmentSpacing, mRandomRadius);
            GfxEffects.DrawLineBolt(gfxMan, upperRight, bottomRight, mLineWidth, Color.Black, mSegmentSpacing, mRandomRadius);
            GfxEffects.DrawLineBolt(gfxMan, upperLeft, bottomLeft, mLineWidth, Color.Black, mSegmentSpacing, mRandomRadius);
            GfxEffects.DrawLineBolt(gfxMan, bottomLeft, bottomRight, mLineWidth, Color.Black, mSegmentSpacing, mRandomRadius);
            
        }

    }
}
