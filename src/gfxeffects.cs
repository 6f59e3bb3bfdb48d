/*
 * Builds point lists for sketchy lines and passes them to GfxMan.DrawLineConnected. DrawLineBolt
 * splits a segment into steps of spacing and pushes each interior point off the line by a random
 * vector from the shared GameSys generator. DrawFillBolt zigzags such lines across a rectangle,
 * and DrawCircleBolt joins evenly spaced points on a circle. Callers reset the generator through
 * DrawLineBoltBegin before drawing, so the random offsets that follow come from their seed.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Jalletro
{
    /// <summary>
    /// Contains methods for GfxMan to use to render lines
    /// </summary>
    class GfxEffects
    {
        /// <summary>
        /// Fills the box between start and end with a zigzag whose points alternate between radius
        /// in from the left edge and radius in from the right, stepping down by spacing / 2 each
        /// time. The loop test equals y &lt; end.Y, so nothing is drawn when end.Y is not below
        /// start.Y. For example, start.Y 0, end.Y 20 and spacing 10 give points at y 0, 5, 10 and
        /// 15, which makes four jittered legs starting from start.
        /// </summary>
        public static void DrawFillBolt(GfxMan mGfxMan, Vector2 start, Vector2 end, float width, Color color, float spacing, float radius, int seed)
        {
            float y = start.Y;
            Vector2 lastPos = new Vector2(start.X, start.Y);
            Vector2 curPos;

            float ysegment = spacing / 2.0f;

            int counter = 0;
            DrawLineBoltBegin(seed);
            while (y - start.Y < end.Y - start.Y)
            {
                if (counter++ % 2 == 0)
                    curPos = new Vector2(start.X + radius, y);
                else
                    curPos = new Vector2(end.X - radius, y);

                curPos += GetRandomInRadius(radius);

                // Reseeding before every leg means that each leg's DrawLineBolt call starts from
                // the same seed.
                DrawLineBoltBegin(seed);
                DrawLineBolt(mGfxMan, lastPos, curPos, width, color, spacing, radius);

                lastPos = curPos;
                y += ysegment;
            }
        }

        public static void DrawCircleBolt(GfxMan mGfxMan, Vector2 circleCenter, float circleRadius, float width, Color color, float spacing, float radius, int seed)
        {
            // The short overload uses 15 segments, which is a 24° step.
            DrawCircleBolt(mGfxMan, circleCenter, circleRadius, width, color, spacing, radius, seed, 15);
        }

        /// <summary>
        /// Points are placed every 360 / segments degrees using integer division, so segments must
        /// be between 1 and 360. For example, 15 gives 24° steps and 15 points, and 7 gives 51°
        /// steps and 8 points; the line then returns to the first. The angle runs from +Y, with sin
        /// giving X.
        /// </summary>
        public static void DrawCircleBolt(GfxMan mGfxMan, Vector2 circleCenter, float circleRadius, float width, Color color, float spacing, float radius, int seed, int segments)
        {
            DrawLineBoltBegin(seed);
            List<Vector2> points = new List<Vector2>();
            // The vertices lie exactly on the circle, with no random offset.
            for (int i = 0; i < 360; i += 360 / segments)
            {
                Vector2 circlePos = new Vector2(circleRadius * (float)Math.Sin(i * Math.PI / 180.0),
                    circleRadius * (float)Math.Cos(i * Math.PI / 180.0));
                points.Add(circlePos + circleCenter);
            }
            // Repeating the first point closes the ring.
            points.Add(points[0]);
            mGfxMan.DrawLineConnected(points, width, color);
        }

        public static void DrawLineBoltBegin(int seed)
        {
            GameSys.Instance.SeedRandom(seed);            
        }

        /// <summary>
        /// segments is length / spacing rounded down, and segments - 1 interior points are placed
        /// spacing apart, so the last leg takes the remainder. For example, length 50 and spacing
        /// 15 give segments 3, interior points at 15 and 30, and a final leg of 20 to end. Below 2
        /// × spacing there are no interior points and the line is straight; start and end are never
        /// offset.
        /// </summary>
        public static void DrawLineBolt(GfxMan mGfxMan, Vector2 start, Vector2 end, float width, Color color, float spacing, float radius)
        {
            Vector2 increment = end - start;
            float length = increment.Length();
            int segments = (int)(length / spacing);

            List<Vector2> points = new List<Vector2>();

            Vector2 curPos = start;
            // Dividing by the length makes increment a unit direction, so each step moves exactly
            // spacing.
            increment.X = increment.X / length;
            increment.Y = increment.Y / length;

            points.Add(start);

            for (int i = 0; i < segments - 1; ++i)
            {
                curPos += increment * spacing;
                Vector2 randomPos = GetRandomInRadius(radius);
                points.Add(curPos + randomPos);
            }

            points.Add(end);

            mGfxMan.DrawLineConnected(points, width, color);
        }

        /// <summary>
        /// Same as DrawLineBolt: each interior point is pushed exactly radius away from the
        /// straight line, at a random angle over the whole turn.
        /// </summary>
        public static void DrawLineBoltFixed(GfxMan mGfxMan, Vector2 start, Vector2 end, float width, Color color, float spacing, float radius)
        {
            Vector2 increment = end - start;
            float length = increment.Length();
            int segments = (int)(length / spacing);

            List<Vector2> points = new List<Vector2>();

            Vector2 curPos = start;
            increment.X = increment.X / length;
            increment.Y = increment.Y / length;

            points.Add(start);

            for (int i = 0; i < segments - 1; ++i)
            {
                curPos += increment * spacing;
                Vector2 randomPos = GetRandomInRadiusFixed(radius);
                points.Add(curPos + randomPos);
            }

            points.Add(end);

            mGfxMan.DrawLineConnected(points, width, color);
        }

        /// <summary>
        /// Sin gives X and Cos gives Y, so angle 0 points along +Y, which matches DrawCircleBolt.
        /// </summary>
        private static Vector2 GetRandomInRadiusFixed(float radius)
        {
            float r = (float)(GameSys.Instance.GetRandomF() * Math.PI * 2);

            Vector2 v = new Vector2((float)Math.Sin(r), (float)Math.Cos(r));

            v = v * radius;

            return v;
        }

        private static Vector2 GetRandomInRadius(float radius)
        {
            // Scaling by 2π spreads the angle over a full turn. The length is exactly radius.
            float r = (float)(GameSys.Instance.GetRandomF() * Math.PI * 2);
            Vector2 v = new Vector2((float)Math.Sin(r), (float)Math.Cos(r));

            v = v * radius;

            return v;
        }
    }
}
