/*
 * Controls the player ship. UpdateControl turns pad input into acceleration, rate-limited shots
 * and shield requests. Update adds that acceleration to the velocity, clamps each axis, and moves
 * the ship. When it hits one of the four world borders it reverses and damps the velocity, adds a
 * BorderBank and plays a clank. It also counts down the shield and applies shield collisions while
 * it lasts, and asks GameLogic to remove a life once the explosion has finished. Menu mode hides
 * the ship, ignores input and relocates it on collision.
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
    class UserShip : Entity
    {
		/// <summary>
		/// Sets the minimum seconds between shots, allowing at most 20 per second.
		/// </summary>
		private const float sShotDelay = 0.05f;
		/// <summary>
		/// After a shield request, further requests are ignored for this long.
		/// </summary>
		private const float sShieldButtonDelay = 0.3f;
		/// <summary>
		/// When the remaining shield time drops below this, the warning sound and low-power look
		/// trigger once.
		/// </summary>
		private const float sShieldWarningTime = 0.6f;

		float mShieldButtonTimer;

		// shield dying warning
		bool mShieldWarning;

		bool mMainMenuMode;

        float           mShotTimer;	
        float           mShieldTimer;
        /// <summary>
        /// Holds the acceleration from the stick times 860, set in UpdateControl and applied in
        /// Update.
        /// </summary>
        Vector2         mJoySpeed;        
		Vector2         mSpeed;
        BigShipObj      mShip;
        float           mMaxSpeed;
		/// <summary>
		/// Sets the fraction of speed kept, reversed, after a border hit; for example, 400 becomes
		/// -200.
		/// </summary>
		float           mBounceDampening;
        
        public UserShip(World world) : base(world)
        {
			mShip = new BigShipObj();
            mJoySpeed = new Vector2();
            mSpeed = new Vector2();
            mMaxSpeed = 500;
			mBounceDampening = 0.5f;
			mShieldTimer = 0;
			mShotTimer = 0;
			mShieldButtonTimer = 0;
			mShieldWarning = false;
			mMainMenuMode = false;
        }
		public bool MainMenuMode
		{
			get { return mMainMenuMode; }
			set { mMainMenuMode = value; }
		}
		/// <summary>
		/// Reset swaps in a fresh ship object and stops motion, but it leaves Position,
		/// mShieldTimer, mShotTimer and mShieldWarning unchanged.
		/// </summary>
		public void Reset()
		{
			mShip = new BigShipObj();			
            mSpeed = new Vector2(0, 0);
            mJoySpeed = new Vector2(0, 0);
			mShieldButtonTimer = 0;
		}
		private void PlayClankSound()
		{
			mWorld.PlaySound(World.Sound.MetalClank);
		}
		public override void Update(float elaspedTime)
        {
			// During game over nothing moves and no timer counts down.
			if (mWorld.GameLogic.IsGameOver())
			{
                return;
			}

			// The border tests below add the bounding box to the candidate position, treating it
			// as offsets around the ship's position.
			mShip.Position = Position;
			mShip.Update(elaspedTime);

            mSpeed += (mJoySpeed * elaspedTime);
            // Each axis is clamped on its own, so diagonal speed can reach 500*1.414, about 707.
            if (mSpeed.X > mMaxSpeed)
            {
                mSpeed.X = mMaxSpeed;
            }
            if (mSpeed.Y > mMaxSpeed)
            {
                mSpeed.Y = mMaxSpeed;
            }
            
            if (mSpeed.X < -mMaxSpeed)
            {
                mSpeed.X = -mMaxSpeed;
            }
            if (mSpeed.Y < -mMaxSpeed)
            {
                mSpeed.Y = -mMaxSpeed;
            }

			Vector2 newPosition = Position + (mSpeed * elaspedTime);

			// right
			float colAmount = ((mShip.BoundingBox.Max.X + newPosition.X) - 
				mWorld.GetBorderInfo(World.Border.Right));
			// A positive value means the box's right edge passes the border. The method then
			// reverses and damps X speed, adds a BorderBank for that side and plays the clank,
			// once per side crossed in this update.
			if (colAmount > 0)
			{
				newPosition.X = mWorld.GetBorderInfo(World.Border.Right) - colAmount;
				mSpeed.X = -mSpeed.X * mBounceDampening;
				BorderBank border = new BorderBank(World.Border.Right, mWorld);
				mWorld.AddEntity(border);
				PlayClankSound();				
			}

			// bottom
			colAmount = ((mShip.BoundingBox.Max.Y + newPosition.Y) -
				mWorld.GetBorderInfo(World.Border.Bottom));
			if (colAmount > 0)
			{
				newPosition.Y = mWorld.GetBorderInfo(World.Border.Bottom) - colAmount;
				mSpeed.Y = -mSpeed.Y * mBounceDampening;
				BorderBank border = new BorderBank(World.Border.Bottom, mWorld);
				mWorld.AddEntity(border);
				PlayClankSound();			
			}

			// left
			colAmount = ((mShip.BoundingBox.Min.X + newPosition.X) - 
				mWorld.GetBorderInfo(World.Border.Left));
			// The left and top tests use the box minimum, and a negative overlap means crossing.
			if (colAmount < 0)
			{
				newPosition.X = mWorld.GetBorderInfo(World.Border.Left) - colAmount;
				mSpeed.X = -mSpeed.X * mBounceDampening;
				BorderBank border = new BorderBank(World.Border.Left, mWorld);
				mWorld.AddEntity(border);
				PlayClankSound();			
			}

			// top
			colAmount = ((mShip.BoundingBox.Min.Y + newPosition.Y) -
				mWorld.GetBorderInfo(World.Border.Top));
			if (colAmount < 0)
			{
				newPosition.Y = mWorld.GetBorderInfo(World.Border.Top) - colAmount;
				mSpeed.Y = -mSpeed.Y * mBounceDampening;
				BorderBank border = new BorderBank(World.Border.Top, mWorld);
				mWorld.AddEntity(border);
				PlayClankSound();
			}

			// The ship moves by the velocity after any reversal, so a border hit sends it back
			// inward within the same update.
			this.Position += (mSpeed * elaspedTime);

			// With no shield the timer is 0, so this also fires once on the first update and after
			// DisableShields. After EnableShields it waits until under 0.6 s remain.
			if (mShieldTimer < sShieldWarningTime && !mShieldWarning)
			{
				mWorld.PlaySound(World.Sound.ShieldDone);
				mShip.ShieldLowPower = true;
				mShieldWarning = true;
			}

			// check shields
			if (mShieldTimer > 0)
			{
                // The timer can end slightly below zero; every check treats 0 or less as shields
                // off.
                mShieldTimer -= elaspedTime;
                mWorld.DoShieldCollision(this, this.Position, mShip.ShieldSize);
			}
            
            // update shot
            mShotTimer -= elaspedTime;

            if (mShotTimer <= 0)
            {
                mShotTimer = 0;
            }

            // should the game end
			if (mShip.ExplodeDone)
            {
                mWorld.GameLogic.DoUserLoseLife();
            }
        }
        public override void Draw(GfxMan gfxMan)
        {
            if (!mWorld.GameLogic.IsGameOver() && !mMainMenuMode)
            {
				// DrawShields is set after Draw, so a shield change shows from the next frame's
				// draw.
				mShip.PalColor = GfxSys.GetColorFromPal(2);
				mShip.Draw(gfxMan);

                if (mShieldTimer > 0)
                {
                    mShip.DrawShields = true;
                }
                else
                {
                    mShip.DrawShields = false;
                }
            }
        }
        public static string _GetEntityType()
		{
			return "UserShip";
		}
		override public string GetEntityType()
		{
			return _GetEntityType();
		}
        /// <summary>
        /// This steers the stick against each nonzero velocity component to brake. It passes 30 as
        /// elapsed time, which gets through the tutorial autopilot gate in UpdateControl, where
        /// smaller times are rejected.
        /// </summary>
        public void UpdateControlStop()
        {
            JoyPadState padState = new JoyPadState();
            if (mSpeed.X > 0)
            {
                padState.LeftStickPos.X = -1;
            }
            if (mSpeed.X < 0)
            {
                padState.LeftStickPos.X = 1;
            }
            if (mSpeed.Y > 0)
            {
                padState.LeftStickPos.Y = -1;
            }
            if (mSpeed.Y < 0)
            {
                padState.LeftStickPos.Y = 1;
            }
            UpdateControl(padState, 30.0f);
        }
        public override void UpdateControl(JoyPadState padState, float elaspedTime)
        {
            if (mWorld.GameLogic.IsPaused() || this.IsExploding() || mMainMenuMode)
            {
                return;
            }
			// if autopilot then only do an update after we are sure they are ready
			if (mWorld.GameLogic.State == GameLogic.GameState.Tutorial)
			{
				Entity entity = mWorld.FindEntity(Tutorial._GetEntityType());
				if (entity != null)
				{
					Tutorial tut = (Tutorial)entity;
					if (tut.AutoPilot() && elaspedTime < 10)
					{
						return;
					}
				}
			}

			mShieldButtonTimer -= elaspedTime;

			if (!mShip.IsExploding())
			{
				// Each call overwrites the acceleration, so a half-tilted stick at 0.5 gives 430.
				mJoySpeed = padState.LeftStickPos;
				float speed = 860;
				mJoySpeed *= speed;

				if (padState.ButtonA == ButtonState.Pressed)
				{
					// The ship's current velocity is passed to the new Shot.
					FireShot(mSpeed);
				}
				// A request goes to GameLogic only when the cooldown has expired and no shield is
				// running.
				if (padState.ButtonX == ButtonState.Pressed &&
					mShieldButtonTimer <= 0 && mShieldTimer <= 0)
				{
					mShieldButtonTimer = sShieldButtonDelay;

					mWorld.GameLogic.DoUseShield();
				}
			}
        }
		private void FireShot(Vector2 speed)
        {
            // check shot timer
            if (mShotTimer <= 0)
            {
                // The cooldown starts before the state and tutorial checks, so a blocked press
                // still delays the next shot.
                mShotTimer = sShotDelay;

                // fire shot
                if (mWorld.GameLogic.State == GameLogic.GameState.LevelPlay ||
                    mWorld.GameLogic.State == GameLogic.GameState.Tutorial)
                {
					if (mWorld.GameLogic.State == GameLogic.GameState.Tutorial)
					{
						Entity entity = mWorld.FindEntity(Tutorial._GetEntityType());
						if (entity != null)
						{
							Tutorial tut = (Tutorial)entity;
							if (!tut.CanShoot())
							{
								return;
							}
						}
					}

					Shot shot = new Shot(this.Position, speed, mWorld);
					mWorld.AddEntityDeferred(shot);
					mWorld.StatsAddShot();
					mWorld.PlaySound(World.Sound.Shot);
                }
            }
        }    
        public override bool OnCollision(Entity entity, Vector2 position, Entity.CollisionType type)
        {
            if (mMainMenuMode)
            {
                // In menu mode any collision moves the ship to a random in-bounds spot, with 50
                // passed as the margin.
                this.Position = mWorld.GetRandomBoundPosDet(50);
            }
            else if (!mShip.IsExploding())
			{
                // Only Enemy-type collisions while unshielded and not already exploding blow the
                // ship up. The method returns true in every case.
                if (mShieldTimer <= 0 && type == Entity.CollisionType.Enemy)
				{
					mWorld.PlaySound(World.Sound.BigExplosion);
					mShip.Explode();
				}
			}
            return true;
        }
        public override BoundingBox GetBoundingBox()
        {
            return mShip.BoundingBox;
        }
        public bool IsExploding()
        {
            return mShip.IsExploding();
        }
        public void DisableShields()
        {
            // mShieldWarning is left unchanged, so if the warning has not yet fired, the next
            // Update plays ShieldDone.
            mShieldTimer = 0;
			mShip.ShieldLowPower = true;
        }
		public void EnableShields(float time)
		{
			// Requests are ignored while exploding. Otherwise the method restarts the timer and
			// re-arms the low-shield warning.
			if (!mShip.IsExploding())
			{
				mWorld.PlaySound(World.Sound.Shield);
				mShieldWarning = false;
				mShieldTimer = time;
				mShip.ShieldLowPower = false;
			}
		}		
        public override bool IsDestructableEnemy()
        {
            return false;
        }    
    }
}
