/*
 * Static 2D geometry tests used for collision. They cover segment intersection in two variants,
 * box overlap by corner containment, circle overlap, and segment–circle overlap built on a clamped
 * closest-point projection. Every function is pure and keeps no state.
 */
using Microsoft.Xna.Framework;

namespace Jalletro
{
  class GameMath
    {
        /// <summary>
        /// Solves p1 + ua(p2-p1) = p3 + ub(p4-p3) with Cramer's rule. The point is written out even
        /// when the segments miss, and the bounds are strict, so touching at an endpoint returns
        /// false. Example: (0,0)-(2,2) against (0,2)-(2,0) gives d = -8, ua = ub = 0.5 and the
        /// point (1,1).
        /// </summary>
        public static bool LineIntersect(Vector2 p1, Vector2 p2, 
                                         Vector2 p3, Vector2 p4,
                                         out Vector2 intersection)
      {
          // Cross product of the two directions; zero means the segments are parallel, collinear
          // or of zero length, so there is no single point.
          float d = (p4.Y - p3.Y) * (p2.X - p1.X) - (p4.X - p3.X) * (p2.Y - p1.Y);
          if (d == 0.0f)
          {
              intersection = new Vector2();
              return false;
          }

          float ua = (p4.X - p3.X) * (p1.Y - p3.Y) - (p4.Y - p3.Y) * (p1.X - p3.X);
          float ub = (p2.X - p1.X) * (p1.Y - p3.Y) - (p2.Y - p1.Y) * (p1.X - p3.X);

          ua = ua / d;
          ub = ub / d;
          intersection = new Vector2();
          intersection.X = p1.X + ua * (p2.X - p1.X);
          intersection.Y = p1.Y + ua * (p2.Y - p1.Y);

          if (ua > 0.0f && ua < 1.0f && ub > 0.0f && ub < 1.0f)
          {
              return true;
          }
		  else
		  {
			  return false;
		  }
      }



      /// <summary>
      /// Reports overlap when any corner of either box lies strictly inside the other; both boxes
      /// must already be in the same space. A corner lying exactly on the other box's edge does not
      /// count.
      /// </summary>
      public static bool IsBBCollision(BoundingBox a, BoundingBox b)
      {
          Vector2 a1 = a.Min;
          Vector2 a2 = a.Max;
          Vector2 b1 = b.Min;
          Vector2 b2 = b.Max;

          if (GameMath.IsPointInBB(new Vector2(a1.X, a1.Y), b1, b2) == true)
          {
              return true;
          }
          if (GameMath.IsPointInBB(new Vector2(a2.X, a1.Y), b1, b2) == true)
          {
              return true;
          }
          if (GameMath.IsPointInBB(new Vector2(a2.X, a2.Y), b1, b2) == true)
          {
              return true;
          }
          if (GameMath.IsPointInBB(new Vector2(a1.X, a2.Y), b1, b2) == true)
          {
              return true;
          }

          // The second pass swaps roles, so a small box wholly inside a larger one is caught too.
          if (GameMath.IsPointInBB(new Vector2(b1.X, b1.Y), a1, a2) == true)
          {
              return true;
          }
          if (GameMath.IsPointInBB(new Vector2(b2.X, b1.Y), a1, a2) == true)
          {
              return true;
          }
          if (GameMath.IsPointInBB(new Vector2(b2.X, b2.Y), a1, a2) == true)
          {
              return true;
          }
          if (GameMath.IsPointInBB(new Vector2(b1.X, b2.Y), a1, a2) == true)
          {
              return true;
          }

          return false;
      }

      static bool IsPointInBB(Vector2 point, Vector2 min, Vector2 max)
      {

          return (point.X > min.X && point.X < max.X &&
              point.Y > min.Y && point.Y < max.Y);
      }

      static bool IsPointInBB(Vector2 point, BoundingBox box)
      {

          return (point.X > box.Min.X && point.X < box.Max.X &&
              point.Y > box.Min.Y && point.Y < box.Max.Y);
      }

      /// <summary>
      /// The comparison is strict: centres (0,0) and (3,0) with radii 1 and 2 are 3 apart, which is
      /// not less than 3, so touching circles return false.
      /// </summary>
      public static bool CircleCircleCollision(Vector2 pointA, float radiusA, Vector2 pointB, float radiusB)
      {
          float distAB = (pointA - pointB).Length();
          if (distAB < radiusA + radiusB)
          {
              return true;
          }
          return false;

      }


      /// <summary>
      /// Same parametric solve as LineIntersect but with inclusive bounds, so shared endpoints
      /// count; colPoint is zero when there is no hit.
      /// </summary>
      public static bool LineLineCollision(Vector2 pointA, Vector2 pointB, Vector2 pointC, Vector2 pointD, out Vector2 colPoint)
      {
          float A_PointX = pointA.X;
          float A_PointY = pointA.Y;
          float B_PointX = pointB.X;
          float B_PointY = pointB.Y;
          float C_PointX = pointC.X;
          float C_PointY = pointC.Y;
          float D_PointX = pointD.X;
          float D_PointY = pointD.Y;
          
          float denominator = ((D_PointY - C_PointY) * (B_PointX - A_PointX)) - ((D_PointX - C_PointX) * (B_PointY - A_PointY));
          if (denominator != 0)
          {
              float numerator1 = ((D_PointX - C_PointX) * (A_PointY - C_PointY)) - ((D_PointY - C_PointY) * (A_PointX - C_PointX));
              float numerator2 = ((B_PointX - A_PointX) * (A_PointY - C_PointY)) - ((B_PointY - A_PointY) * (A_PointX - C_PointX));
              float a = numerator1 / denominator;
              float b = numerator2 / denominator;

              if ((a >= 0) && (a <= 1) && (b >= 0) && (b <= 1))
              {
                  //Intersection Found
                  colPoint = new Vector2(A_PointX + a * (B_PointX - A_PointX), A_PointY + a * (B_PointY - A_PointY));
                  return true;
              }
          }
          colPoint = new Vector2();
          return false;
      }
      /// <summary>
      /// Segment AB hits the circle when the point of AB nearest the centre is strictly closer than
      /// the radius.
      /// </summary>
      public static bool LineCircleCollision(Vector2 pointA, Vector2 pointB, Vector2 circleCenter, float circleRadius)
      {
          Vector2 pointE;
          ClosestPointOnLine(pointA, pointB, circleCenter, out pointE);
          if ((pointE - circleCenter).Length() < circleRadius)
          {
              return true;
          }
          return false;
      }

      /// <summary>
      /// Projects C onto AB: u is the dot product of AC and AB over the squared length of AB,
      /// clamped to [0,1] so the result stays on the segment, and a zero-length segment yields A.
      /// Example: A (0,0), B (10,0) and C (15,5) give u = 150/100 = 1.5, clamped to 1, so the point
      /// is (10,0).
      /// </summary>
      static void ClosestPointOnLine(Vector2 pointA, Vector2 pointB, Vector2 pointC, out Vector2 point)
      {
          float A_PointX = pointA.X;
          float A_PointY = pointA.Y;
          float B_PointX = pointB.X;
          float B_PointY = pointB.Y;
          float C_PointX = pointC.X;
          float C_PointY = pointC.Y;

          float AB_Dist = ((B_PointX - A_PointX)*(B_PointX - A_PointX) + (B_PointY - A_PointY)*(B_PointY - A_PointY));
          if (AB_Dist != 0)
          {
              float numerator1 = (C_PointX - A_PointX)*(B_PointX - A_PointX) + (C_PointY - A_PointY)*(B_PointY - A_PointY);
              float u = numerator1/AB_Dist;
              if (u < 0)
              {
                  u = 0;
              }
              else if (u > 1)
              {
                  u = 1;
              }
              point = pointA + (u * (pointB - pointA));
              return;
          }
          point =  pointA;

      }
    }
}
