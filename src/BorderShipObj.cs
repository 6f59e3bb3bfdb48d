/*
 * Draws a jagged bolt between two endpoints P1 and P2 in a fixed colour. Each Update advances the
 * inherited wiggle. Each Draw passes the inherited seed, spacing, random radius and line width
 * that the constructor sets.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.GamerServices;

namespace Jalletro
{
	class BorderShipObj : SmallShipObj
	{
		Color mColor;
		Vector2 mP1;
		Vector2 mP2;
		public BorderShipObj(Vector2 p1, Vector2 p2, Color color)
		{
			mP1 = p1;
			mP2 = p2;
			this.Size = 100;
			mColor = color;
			mSegmentSpacing = 15;
			mRandomRadius = 5;
			mLineWidth = 5;
		}
		public override void Update(float elapsedTime)
		{
			UpdateWiggle(elapsedTime);
		}
		public override void Draw(GfxMan gfxMan)
		{
			// The seed goes to DrawLineBoltBegin before every DrawLineBolt call, ahead of drawing
			// the bolt itself.
			GfxEffects.DrawLineBoltBegin(mSeed);
			GfxEffects.DrawLineBolt(gfxMan, mP1, mP2, mLineWidth, mColor, mSegmentSpacing, mRandomRadius);
		}
		public Vector2 P1
		{
			get { return mP1; }
			set { mP1 = value; }
		}
		public Vector2 P2
		{
			get { return mP2; }
			set { mP2 = value; }
		}
	}
}
