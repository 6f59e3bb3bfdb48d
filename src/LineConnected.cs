/*
 * Builds a thick polyline as a triangle strip written into a caller-owned vertex array from a
 * given offset. Points arrive one at a time through AddSegment; from the second point on, each
 * segment appends vertices offset half the width to either side. DrawBatch submits the strip once
 * it holds a full segment.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using System;

namespace Jalletro
{
	class LineConnected
	{
		enum Style
		{
			Stroke,
			Full
		};

		private bool mInitialPoint;
		private VertexPositionColor[] mVertList;
		private int mOffsetIdx;
		private bool mFirstDegenerate;
		private Color mColor;
		private Vector2 mPrevPoint;
		private float mWidth;
		private int mVertexCount;
		private int mPrimCount;

		public LineConnected(VertexPositionColor[] vertList, int offsetIdx, int nPoints, Color color, float width, bool firstDegenerate)
		{
			mVertList = vertList;
			mWidth = width;

			mVertexCount = 0;
			mPrimCount = 0;

			mInitialPoint = false;
			mOffsetIdx = offsetIdx;
			mFirstDegenerate = firstDegenerate;
			mColor = color;
		}

		/// <summary>
		/// For n points the first segment writes four vertices and each later one two, giving 2n,
		/// e.g. 6 for 3 points; the leading duplicate needs one more slot.
		/// </summary>
		public static int CalcLineVertexCount(int nPoints)
		{
			return nPoints * 2;
		}

		public int GetVertexCount()
		{
			return mVertexCount;
		}

		public void AddSegment( Vector2 newPoint )
		{
			if (mInitialPoint)
				AddVerts(mPrevPoint, newPoint);
			else
				mInitialPoint = true;

			mPrevPoint = newPoint;
		}

		private void AddVerts(Vector2 pointA, Vector2 pointB)
		{
			float offset = mWidth*0.5f;

			Vector2 pDif = pointB - pointA;

			Vector2 offP1, offP2;
			GetPointOffset( pointA, pointB, offset, out offP1, out offP2 );

			Vector2 bV1 = offP1 + pDif;
			Vector2 bV2 = offP2 + pDif;


			// A strip reuses the previous two vertices, so after the first segment only the pair
			// around the new end point is added.
			if (mVertexCount == 0)
			{
				// This is for GL_TRIANGLE_STRIP
				if (mFirstDegenerate)
				{
					AddVertUV(offP1);
				}

				// Add the first four verts...
				AddVertUV(offP1);
				AddVertUV(offP2);

				AddVertUV(bV1);
				AddVertUV(bV2);
			}
			else
			{
				// This is for GL_TRIANGLE_STRIP
				// Only two verts are needed.
				AddVertUV(bV1);
				AddVertUV(bV2);
			}

		}

		private void AddVertUV( Vector2 position)
		{
			VertexPositionColor v1;
			v1 = new VertexPositionColor();
			v1.Position.X = position.X;
			v1.Position.Y = position.Y;
			v1.Position.Z = 0;
			v1.Color = mColor;

			// Writes at offset plus count without a bounds check, so the caller must size the
			// array; mPrimCount rises with it, so mPrimCount-2 in DrawBatch is the triangle count.
			int infoIndex = mOffsetIdx + mVertexCount;
			mVertList[infoIndex] = v1;

			mVertexCount++;
			mPrimCount++;
		}


		private void GetPointOffset( Vector2 pointA, Vector2 pointB, float offset, out Vector2 p1, out Vector2 p2 )
		{
			Vector2 dirVec = pointB-pointA;

			// Rotate 90 degrees:
			// (x y) => (y -x)
			dirVec = new Vector2(dirVec.Y, -dirVec.X);
			// Two equal consecutive points give a zero direction, which has no unit length.
			dirVec.Normalize();

			p1 = (dirVec *  offset) + pointA;
			p2 = (dirVec *  -offset) + pointA;
		}

		public void DrawBatch( GfxMan gfxMan )
		{
			if (mVertexCount >= 4)
			{
				GraphicsDevice dev = gfxMan.GraphicsDeviceManager.GraphicsDevice;

				dev.RenderState.CullMode = CullMode.None;

				dev.DrawUserPrimitives<VertexPositionColor>( PrimitiveType.TriangleStrip, mVertList, mOffsetIdx, mPrimCount-2 );
				
			}
		}
	}


}
