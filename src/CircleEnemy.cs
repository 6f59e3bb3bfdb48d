/*
 * Steers an enemy toward a waypoint with per-axis acceleration, keeps it inside the world borders,
 * and makes it explode on any collision. Each Update works in order: pick a new waypoint when near
 * the old one, steer mMoveDir toward it, move to a position mirrored back inside the borders, sync
 * the CircleShip visual, then test contact with the user ship. OnCollision awards points by
 * collision type and starts the explosion. Once the ship reports ExplodeDone, the entity marks
 * itself for deletion.
 */
using System.Linq;
using Microsoft.Xna.Framework;

namespace Jalletro
{
    class CircleEnemy : Entity
    {
        SmallShipObj mShip;

        const int sPoints = 200;
        const int sShieldPoints = 20;

        const float sNewTargetDist = 100.0f;

        Vector2 mTarget;
        Vector2 mMoveDir;
        const float sMaxSpeed = 200.0f;
        const float sAcceleration = 220.0f;

        public CircleEnemy(World world)
            : base(world)
        {
            mShip = new CircleShip();
            mMoveDir = new Vector2();
            mTarget = mWorld.GetRandomBoundPosDet(mShip.BoundingBox.Radius);
        }

        /// <summary>
        /// Adds sAcceleration*elapsedTime to each axis toward the target, then clamps each axis to
        /// ±sMaxSpeed; from rest an axis reaches 200 after about 0.91 s (200/220). The pull only
        /// flips after the enemy passes the target, so it overshoots and swings back rather than
        /// braking.
        /// </summary>
        void MoveTowardPos(Vector2 targetPos, float elapsedTime)
        {
            if (Position.X < targetPos.X)
            {
                mMoveDir.X += sAcceleration * elapsedTime;
            }
            if (Position.X > targetPos.X)
            {
                mMoveDir.X -= sAcceleration * elapsedTime;
            }
            if (Position.Y < targetPos.Y)
            {
                mMoveDir.Y += sAcceleration * elapsedTime;
            }
            if (Position.Y > targetPos.Y)
            {
                mMoveDir.Y -= sAcceleration * elapsedTime;
            }
            mMoveDir.X = System.Math.Max(System.Math.Min(mMoveDir.X, sMaxSpeed), -sMaxSpeed);
            mMoveDir.Y = System.Math.Max(System.Math.Min(mMoveDir.Y, sMaxSpeed), -sMaxSpeed);
        }

        public override void Update(float elaspedTime)
        {
            // The choice is made only once the old waypoint is within 100 units: a random value
            // above 0.8 picks a new random waypoint, otherwise the user ship's current position
            // becomes the target.
            if ((Position - mTarget).Length() < sNewTargetDist)
            {
                if (GameSys.Instance.GetRandomDetF() > 0.8f)
                {
                    // set new target
                    mTarget = mWorld.GetRandomBoundPosDet(mShip.BoundingBox.Radius);
                }
                else
                {
                    // go for user
                    mTarget = mWorld.GetUserShip().Position;
                }
            }

            MoveTowardPos(mTarget, elaspedTime);
            float delta;

            // A step past a border is mirrored back inside: with a right border at 800 and pos.X
            // at 810, delta is 10 and pos.X becomes 790. mMoveDir is not reversed here, so
            // acceleration alone turns the enemy around.
            Vector2 pos = Position + (mMoveDir * elaspedTime);
            delta = pos.X - mWorld.GetBorderInfo(World.Border.Right);
            if (delta > 0)
            {
                pos.X = mWorld.GetBorderInfo(World.Border.Right) - delta;
            }
            delta = pos.Y - mWorld.GetBorderInfo(World.Border.Bottom);
            if (delta > 0)
            {
                pos.Y = mWorld.GetBorderInfo(World.Border.Bottom) - delta;
            }
            delta = pos.X - mWorld.GetBorderInfo(World.Border.Left);
            if (delta < 0)
            {
                pos.X = mWorld.GetBorderInfo(World.Border.Left) - delta;
            }
            delta = pos.Y - mWorld.GetBorderInfo(World.Border.Top);
            if (delta < 0)
            {
                pos.Y = mWorld.GetBorderInfo(World.Border.Top) - delta;
            }

            // While exploding the enemy stays in place, but the ship keeps updating so its
            // explosion can finish.
            if (!mShip.IsExploding())
            {
                Position = pos;
            }

            mShip.Update(elaspedTime);
            mShip.Position = Position;

            if (mShip.ExplodeDone)
            {
                MarkForDelete = true;
            }

            // Only a live enemy can hurt the user ship.
            if (!(mShip.IsExploding()))
            {
                if (mWorld.CheckUserCollision(this))
                {
                    mWorld.GetUserShip().OnCollision(this, Position, CollisionType.Enemy);
                }
            }
        }

        public override void Draw(GfxMan gfxMan)
        {
            mShip.Draw(gfxMan);
        }

        public override BoundingBox GetBoundingBox()
        {
            return mShip.BoundingBox;
        }

        public override bool IsDestructableEnemy()
        {
            return true;
        }

        public override bool OnCollision(Entity entity, Vector2 position, CollisionType type)
        {
            // Every collision type explodes a live enemy: Shield gives 20 points, UserShot gives
            // 200 points plus a hit, and Enemy gives none. Returning true in all cases tells the
            // caller to stop processing the shot, even when already exploding.
            if (!mShip.IsExploding())
            {
                if (type == CollisionType.Shield)
                {
                    mWorld.StatsAddPoints(sShieldPoints);
                }

                if (type == CollisionType.UserShot)
                {
                    mWorld.StatsAddPoints(sPoints);
                    mWorld.StatsAddHit();
                }

                mWorld.PlaySound(World.Sound.Explosion);
                mShip.Explode();
            }

            return true;
        }

        public static string _GetEntityType()
        {
            return "CircleEnemy";
        }

        public override string GetEntityType()
        {
            return _GetEntityType();
        }

    }
}
