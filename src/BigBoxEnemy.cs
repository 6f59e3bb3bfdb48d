/*
 * An enemy that appears on the player's position, counts down four seconds and shows an explosion
 * warning in its final second. It then explodes once and hits the player if their boxes overlap.
 * Each Update drives the countdown, the one-time explosion and a random colour cycle on the
 * BigBoxObj it owns. The entity marks itself for deletion once that object reports its explosion
 * done.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Jalletro
{
    class BigBoxEnemy : Entity
    {
        BigBoxObj mShip;
        /// <summary>
        /// False until the first Update, which copies the user ship's position once; the enemy
        /// stays at that spot afterwards.
        /// </summary>
        bool mTargeted;

        float mColorTimer;
        float mColorStartTime;
        float mDestroyTimer;
        public BigBoxEnemy(World world):base(world)
        {
            mShip = new BigBoxObj();
            mColorTimer = 0;
            mColorStartTime = 0.05f;
            // Seconds left: the warning starts after 3 seconds, when the timer drops below 1, and
            // the explosion at 0.
            mDestroyTimer = 4; 
            mTargeted = false;
        }
        public override void Update(float elaspedTime)
        {
            mDestroyTimer -= elaspedTime;
            if (!mTargeted)
            {
                Position = mWorld.GetUserShip().Position;
                mTargeted = true;
            }
            if (mDestroyTimer < 1.0f)
            {
                if (!mShip.IsExploding())
                {
                    mShip.ExplodeWarning = true;
                }
                
            }
            if (mDestroyTimer <= 0)
            {
                // This guard limits the sound, the explosion and the player hit to one frame, not
                // every frame while the timer stays at or below zero.
                if (!mShip.IsExploding())
                {
                    mWorld.PlaySound(World.Sound.Explosion);
                    mShip.Explode();
                    //collision detection
                    UserShip pPlayer = mWorld.GetUserShip();
                    
                    // Both boxes are local to their owners, so each is copied and shifted by its
                    // owner's position before the test.
                    BoundingBox myBB = new BoundingBox(GetBoundingBox());
                    myBB.Offset(Position);
                    BoundingBox playerBB = new BoundingBox(pPlayer.GetBoundingBox());
                    playerBB.Offset(pPlayer.Position);
                    if (GameMath.IsBBCollision(myBB, playerBB))
                    {
                        pPlayer.OnCollision(this, pPlayer.Position, CollisionType.Enemy);
                    }
                }
                if (mShip.ExplodeDone)
                {
                    mMarkForDelete = true;
                }
                
            }
            mShip.Update(elaspedTime);
            mShip.Position = this.Position;

            // Every mColorStartTime seconds (0.05 by default) the object's colour is replaced by a
            // random palette colour.
            mColorTimer -= elaspedTime;
            if (mColorTimer < 0)
            {
                mShip.PalColor = GfxSys.GetColorFromPal((uint)GameSys.Instance.GetRandomDet(1, GfxSys.TotalColors - 1));
                mColorTimer = mColorStartTime;
            }
        }
        public override void Draw(GfxMan gfxMan)
        {
            mShip.Draw(gfxMan);
        }

        void SetColorCycleSpeed(float seconds)
        {
            mColorStartTime = seconds;
            mColorTimer = mColorStartTime;
        }

        public override bool IsDestructableEnemy()
        {
            return false;
        }

        public override BoundingBox GetBoundingBox()
        {
            return mShip.BoundingBox;
        }

        public override string GetEntityType()
        {
            return "BigBoxEnemy";
        }
        
    }
}
