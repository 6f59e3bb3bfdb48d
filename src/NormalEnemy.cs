/*
 * A small enemy that moves diagonally, re-choosing its direction every 0.2 seconds, changes
 * palette color every 3 seconds, and is destroyed by any collision. Direction, movement and color
 * run off countdown timers in Update; deletion is flagged only once the ship's explosion finishes.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Jalletro
{
	class NormalEnemy : Entity
	{
		const int sPoints = 100;
		const int sShieldPoints = 10;

		SmallShipObj mShip;
		Vector2 mMoveDir;
		float mColorTimer;
		float mColorStartTime;
		float mDirTimer;
		float mMoveSpeed;
		float mDirStartTimer;

		public NormalEnemy( World world ) : base( world )
		{
			mShip = new SmallShipObj();
			mColorTimer = 0;
			mColorStartTime = 3;
			mDirStartTimer = 0.2f;
			mMoveSpeed = 40;
			mMoveDir = new Vector2();
		}

		void SetDirRand()
		{
			mMoveDir.X = 1;
			mMoveDir.Y = 1;

			if (GameSys.Instance.GetRandomDet(0,100) > 50)
				mMoveDir.X = -mMoveDir.X;

			if (GameSys.Instance.GetRandomDet(0, 100) > 50)
				mMoveDir.Y = -mMoveDir.Y;
		}

		/// <summary>
		/// A coordinate equal to the target's leaves that axis unchanged, which on a fresh enemy is
		/// 0.
		/// </summary>
		void SetDirTowardsTarget( Vector2 targetPos )
		{
			if (targetPos.X < Position.X)
				mMoveDir.X = -1;

			if (targetPos.X > Position.X)
				mMoveDir.X = 1;

			if (targetPos.Y < Position.Y)
				mMoveDir.Y = -1;

			if (targetPos.Y > Position.Y)
				mMoveDir.Y = 1;
		}

		public override void Update( float elaspedTime )
		{
			// mDirTimer starts at 0, so the first Update already picks a direction.
			mDirTimer -= elaspedTime;
			if (mDirTimer < 0)
			{
				mDirTimer = mDirStartTimer;
				
				// 60% chance of heading towards the user, otherwise random direction
				if (GameSys.Instance.GetRandomDet( 1, 100 ) > 40)
				{
					SetDirTowardsTarget( mWorld.GetUserShip().Position );
				}
				else
				{
					SetDirRand();
				}
			}

			// Move position
			if (!mShip.IsExploding())
			{
				// Both components are 1 or -1, so the actual diagonal speed is about 56.6 per
				// second, not 40.
				Position = Position + mMoveDir * mMoveSpeed * elaspedTime;
			}

			mShip.Update( elaspedTime );
			mShip.Position = Position;

			mColorTimer -= elaspedTime;
			// mColorTimer also starts at 0, so a color is picked on the first Update.
			if (mColorTimer < 0)
			{
				// Indices past GfxSys's 16 table entries get its default value.
				mShip.PalColor = GfxSys.GetColorFromPal( (uint)GameSys.Instance.GetRandomDet( 1, GfxSys.TotalColors - 1 ) );
				mColorTimer = mColorStartTime;
			}

			if (mShip.ExplodeDone)
				MarkForDelete = true;

			// Only do collisions if NOT exploding...
			if(!mShip.IsExploding() )
			{
				if(mWorld.CheckUserCollision( this ))
				{
					mWorld.GetUserShip().OnCollision( this, Position, CollisionType.Enemy );
				}
			}
		}

		public override void Draw( GfxMan gfxMan )
		{
			mShip.Draw( gfxMan );
		}

		public override BoundingBox GetBoundingBox()
		{
			return mShip.BoundingBox;
		}

		void SetColorCycleSpeed( float seconds )
		{
			// Also resets the running timer so the new period starts at once.
			mColorStartTime = seconds;
			mColorTimer = mColorStartTime;
		}

		public override bool IsDestructableEnemy( )
		{
			return true;
		}

		public override bool OnCollision( Entity entity, Vector2 position, CollisionType type )
		{
			// No shield check: every collision while not exploding destroys it, scoring only for
			// Shield and UserShot.
			if (!mShip.IsExploding())
			{
				// Shooting an enemy will 100% hit it...

				if (type == CollisionType.Shield)
					mWorld.StatsAddPoints( sShieldPoints );

				if (type == CollisionType.UserShot)
				{
					mWorld.StatsAddPoints( sPoints );
					mWorld.StatsAddHit();
				}

				mWorld.PlaySound( World.Sound.Explosion );
				mShip.Explode();
			}

			return true;
		}

		public static string _GetEntityType()
		{
			return "NormalEnemy";
		}

		public override string GetEntityType()
		{
			return _GetEntityType();
		}

		public SmallShipObj GetShip()
		{
			return mShip;
		}
	}


}
