/*
 * Holds an axis-aligned box as Min and Max corners plus a separate radius, with a copy constructor
 * and an in-place translation.
 */
using Microsoft.Xna.Framework;

namespace Jalletro
{
    class BoundingBox
    {
        public BoundingBox()
        {
            mMin = new Vector2();
            mMax = new Vector2();
            mRadius = 0.0f;
        }

        /// <summary>
        /// Vector2 is a value type, so the new box gets its own corners, and later changes to b
        /// don't reach it.
        /// </summary>
        public BoundingBox(BoundingBox b)
        {
            mMin = b.Min;
            mMax = b.Max;
            mRadius = b.Radius;
        }

        /// <summary>
        /// Moves both corners by point; Radius is a distance and stays as it is.
        /// </summary>
        public void Offset(Vector2 point)
        {
            mMin += point;
            mMax += point;
        }

        public Vector2 Min
        {
            get { return mMin; }
            set { mMin = value; }
        }

        public Vector2 Max
        {
            get { return mMax; }
            set { mMax = value; }
        }

        public float Radius
        {
            get { return mRadius; }
            set { mRadius = value; }
        }

        Vector2 mMin;
        Vector2 mMax;
        float mRadius;
    }
}
