/*
 * Draws a trail behind a moving tip: Update records the tip into a 15-slot ring buffer that
 * advances every 0.05 seconds, and Draw links the stored points newest first with bolts that fade
 * out.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using System;
using System.Linq;

namespace Jalletro
{
	class ShotObj : SmallShipObj
	{
		const float sPointHistoryDelay = 0.05f;
		const int sPointHistorySize = 15;

		float mPointHistoryTimer;
		int mCurPoint;
		int mTotalPoints;
		Vector2[] mPointHistory;

		Vector2 mTipPos;

		public ShotObj()
		{
			mSegmentSpacing = 15;
			mRandomRadius = 5;
			mLineWidth = 3;

			mPointHistoryTimer = sPointHistoryDelay;
			mPointHistory = new Vector2[sPointHistorySize];
		}

		public override void Update(float elapsedTime)
		{
			UpdateWiggle( elapsedTime );


			// History update...
			mPointHistoryTimer -= elapsedTime;
			if (mPointHistoryTimer < 0)
			{
				// Adding the period back keeps leftover time, e.g. a timer at -0.01 becomes 0.04.
				mPointHistoryTimer += sPointHistoryDelay;
				mCurPoint++;
				mTotalPoints++;
				if (mCurPoint >= sPointHistorySize)
					mCurPoint = 0;
			}

			// The current slot tracks the live tip until the buffer advances.
			mPointHistory[mCurPoint] = mTipPos;
		}

		public override void Draw( GfxMan gfxMan )
		{
			GfxEffects.DrawLineBoltBegin(mSeed);
			// Until three slots have been reached only a short bolt at the tip is drawn.
			if (mTotalPoints < 3)
			{
				GfxEffects.DrawLineBolt( gfxMan, mTipPos, mTipPos + new Vector2( 1, 1 ), mLineWidth, Color.Black, mSegmentSpacing, mRandomRadius );
			}
			else
			{
				int j;

				// Reversed draw, so user sees nice strip besides new additions
				int curIdx = mCurPoint;
				int numToDraw = Math.Min( mTotalPoints, sPointHistorySize );

				if (curIdx < 0)
					curIdx = sPointHistorySize-1;
				Vector2 prevPoint = mPointHistory[curIdx];

				if (--curIdx < 0)
					curIdx = sPointHistorySize-1;

				float alpha = 1;
				float alphaDim = 0.2f;

				for (j = 0; j < numToDraw - 1; j++)
				{
					Vector2 point = mPointHistory[curIdx];

					GfxEffects.DrawLineBolt( gfxMan, prevPoint, point, mLineWidth, new Color(0,0,0,alpha), mSegmentSpacing, mRandomRadius );

					prevPoint = point;
					curIdx--;
					if (curIdx < 0)
						curIdx = sPointHistorySize-1;
					// Alpha falls 1, 0.8, 0.6, 0.4, 0.2, so at most about six of the up to 14
					// links are drawn, the last near transparent, with float rounding deciding.
					alpha -= alphaDim;
					if (alpha < 0)
						break;
				}
			}
		}

		public Vector2 TipPos
		{
			get { return mTipPos; }
			set { mTipPos = value; }
		}

	}
}
