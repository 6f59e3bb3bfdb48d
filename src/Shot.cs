/*
 * Moves a projectile for up to 3 seconds, bouncing it off the world borders and deleting it when
 * it hits something. Each Update tests the segment from the current tip to the next position
 * against the world's collision check and against every LineShot entity. It then advances the tip
 * and hands it to the ShotObj visual. The tip lives in mShotPos; this class sets the inherited
 * Position only in the constructor.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Jalletro
{
    class Shot : Entity
    {
        ShotObj mShip;
        float mLifeTimer;
        Vector2 mSpeed;

        Vector2 mShotPos;

        public Shot(Vector2 pos, Vector2 speed, World world)
            : base(world)
        {
            mSpeed = speed;
            mShotPos = pos;
            Position = pos;
            // Lifetime in seconds; once it drops below zero the shot is flagged for deletion but
            // still runs the rest of that update.
            mLifeTimer = 3.0f;
            mShip = new ShotObj();
            mShip.Position = pos;
        }

        public override void Update(float elaspedTime)
        {
            mLifeTimer -= elaspedTime;
            if (mLifeTimer < 0)
            {
                mMarkForDelete = true;
            }

            // A border bounce mirrors the overshoot and flips that speed axis with no loss: with a
            // right border at 800, pos.X 806 and speed 300 become pos.X 794 and speed -300.
            Vector2 pos = mShotPos + (mSpeed * elaspedTime);

            // bounce the shots off walls!
            const float sBounceModifier = 1.0f;
            float delta;
            delta = pos.X - mWorld.GetBorderInfo(World.Border.Right);
            if (delta > 0)
            {
                pos.X = mWorld.GetBorderInfo(World.Border.Right) - delta;
                mSpeed.X = -mSpeed.X * sBounceModifier;
            }
            delta = pos.Y - mWorld.GetBorderInfo(World.Border.Bottom);
            if (delta > 0)
            {
                pos.Y = mWorld.GetBorderInfo(World.Border.Bottom) - delta;
                mSpeed.Y = -mSpeed.Y * sBounceModifier;
            }
            delta = pos.X - mWorld.GetBorderInfo(World.Border.Left);
            if (delta < 0)
            {
                pos.X = mWorld.GetBorderInfo(World.Border.Left) - delta;
                mSpeed.X = -mSpeed.X * sBounceModifier;
            }
            delta = pos.Y - mWorld.GetBorderInfo(World.Border.Top);
            if (delta < 0)
            {
                pos.Y = mWorld.GetBorderInfo(World.Border.Top) - delta;
                mSpeed.Y = -mSpeed.Y * sBounceModifier;
            }

            // Both tests sweep the segment from mShotPos to the corrected pos, so a target lying
            // between the two positions is caught even when neither endpoint touches it.
            if (mWorld.DoShotCollision(this, mShotPos, pos))
            {
                mMarkForDelete = true;
            }

            // see if we hit our line entity.
            for (int i = 0; i < mWorld.GetEntityCount(); i++)
            {
                Entity e = mWorld.GetEntity(i);

                if (e is LineShot)
                {
                    LineShot l = e as LineShot;

                    Vector2 intersection;

                    if (GameMath.LineLineCollision(l.P1, l.P2, mShotPos, pos, out intersection))
                    {
                        MarkForDelete = true;
                    }
                }
            }
            
            // The stored tip advances by the speed as it stands after any flip, rather than being
            // set to pos.
            mShotPos += mSpeed * elaspedTime;

            mShip.TipPos = mShotPos;

            mShip.Update(elaspedTime);
        }

        public override void Draw(GfxMan gfxMan)
        {
            mShip.Draw(gfxMan);
        }

        public override bool IsDestructableEnemy()
        {
            return false;
        }

        public static string _GetEntityType()
        {
            return "ShotObj";
        }

        public override string GetEntityType()
        {
            return _GetEntityType();
        }

        public override BoundingBox GetBoundingBox()
        {
            return mShip.BoundingBox;
        }

        public Vector2 ShotPos
        {
            get { return mShotPos; }
            set { mShotPos = value; }
        }
    }
}
