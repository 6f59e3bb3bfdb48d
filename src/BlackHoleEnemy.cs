/*
 * An enemy that chases a target by accelerating toward it, bounces off the world borders, and
 * explodes on its own after ten seconds. Each Update picks a target through GetSimilarEntity, adds
 * acceleration toward it to mSpeed, and reverses and halves speed at the borders. It then moves,
 * syncs mShip and runs the life, shield and deletion timers. OnCollision first tries
 * EnableShields, which spends one of a few shield charges per attempt; a raised shield turns away
 * every hit except Shield-type ones.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using System;

namespace Jalletro
{
	class BlackHoleEnemy : Entity
	{
		const int sPoints = 2000;
		const int sShieldPoints = 10;
		const float sAcceleration = 200.0f;

		BlackHoleShip mShip;

		int totalShields;
		float mShieldTimer;
		float mLifeTimer;

		const float sBounceDampening = 0.5f;

		const float sShieldTime = 1;

		Vector2 mSpeed;

		public BlackHoleEnemy( World world ) : base( world )
		{
			mShip = new BlackHoleShip();
			mLifeTimer = 10;
			mShieldTimer = 0;
			totalShields = 4;
		}

		/// <summary>
		/// Returns the first entity in world order whose type string matches; if that first match
		/// is this instance, the user ship is returned instead. So with two of these enemies the
		/// earlier one chases the user and the later one chases the earlier. Returns null when no
		/// entity of this type is found.
		/// </summary>
		Entity GetSimilarEntity()
		{
			Entity ret = null;
			for (int i = 0; i < mWorld.GetEntityCount(); i++)
			{
				Entity e = mWorld.GetEntity(i);
				if (e.GetEntityType() == GetEntityType())
				{
					if (e == this)
					{
						ret = mWorld.GetUserShip();
						break;
					}
					else
					{
						ret = e;
						break;
					}
				}
			}
			return ret;
		}

		public override void Update( float elaspedTime )
		{
			// Fallback target, kept only when GetSimilarEntity returns null.
			Vector2 newTarget = mWorld.GetRandomBoundPosDet(10);
			Entity similarEntity = GetSimilarEntity();
			if (similarEntity != null)
			{
				newTarget = similarEntity.Position;
			}

			Vector2 moveDir = newTarget - Position;
			// Normalizing a zero-length vector would divide by zero, so when already on the target
			// moveDir stays zero and no acceleration is added.
			if(Position != newTarget)
				moveDir.Normalize();
			moveDir *= sAcceleration;

			// Compute acceleration
			mSpeed += moveDir * elaspedTime;

			// Compute extrapolated position
			Vector2 nextPos = Position + mSpeed * elaspedTime;

			// Check right border
			float diff = mShip.BoundingBox.Max.X + nextPos.X - mWorld.GetBorderInfo( World.Border.Right );
			if (diff > 0)
			{
				nextPos.X = mWorld.GetBorderInfo( World.Border.Right ) - diff;
				// Reverses and halves speed on this axis, e.g. an X speed of 80 becomes -40; the
				// final move below advances Position from mSpeed.
				mSpeed.X = -mSpeed.X*sBounceDampening;
			}

			// Check bottom border
			diff = mShip.BoundingBox.Max.Y + nextPos.Y - mWorld.GetBorderInfo( World.Border.Bottom );
			if (diff > 0)
			{
				nextPos.Y = mWorld.GetBorderInfo( World.Border.Bottom ) - diff;
				mSpeed.Y = -mSpeed.Y * sBounceDampening;
			}

			// Check left border
			diff = mShip.BoundingBox.Min.X + nextPos.X - mWorld.GetBorderInfo( World.Border.Left );
			if (diff < 0)
			{
				nextPos.X = mWorld.GetBorderInfo( World.Border.Left ) - diff;
				mSpeed.X = -mSpeed.X * sBounceDampening;
			}

			// Check top border
			diff = mShip.BoundingBox.Min.Y + nextPos.Y - mWorld.GetBorderInfo( World.Border.Top );
			if (diff < 0)
			{
				nextPos.Y = mWorld.GetBorderInfo( World.Border.Top ) - diff;
				mSpeed.Y = -mSpeed.Y * sBounceDampening;
			}

			Position += mSpeed * elaspedTime;

			mShip.Update( elaspedTime );
			mShip.Position = Position;

			mLifeTimer -= elaspedTime;
			// The IsExploding check makes the explosion and its sound start only once after the
			// timer runs out.
			if (mLifeTimer < 0 && !mShip.IsExploding())
			{
				mWorld.PlaySound( World.Sound.Explosion );
				mShip.Explode();
			}

			if (mShieldTimer > 0)
				mShieldTimer -= elaspedTime;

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
			if (mShieldTimer > 0)
			{
				mShip.DrawShields = true;
			}
			else
			{
				mShip.DrawShields = false;
			}

			mShip.Draw( gfxMan );
		}

		public override bool OnCollision( Entity entity, Vector2 position, CollisionType type )
		{
			if (!mShip.IsExploding())
			{
				// Runs before the check below, so a shield raised by this very hit already blocks
				// it.
				EnableShields( sShieldTime );

				// Enemy player will 100% hit us, if we don't have shields
				if(mShieldTimer <= 0 || type == CollisionType.Shield)
				{
					if(type == CollisionType.Shield)
						mWorld.StatsAddPoints( sShieldPoints );

					if(type == CollisionType.UserShot)
					{
						mWorld.StatsAddPoints( sPoints );
						mWorld.StatsAddHit();
					}

					mWorld.PlaySound( World.Sound.Explosion );
					mShip.Explode();
				}
			}

			return true;
		}

		public void EnableShields( float time )
		{
			// Each attempt made while not exploding and with the shield down spends a charge;
			// starting from 4, only the first three attempts can raise a shield, each only when
			// GetRandomDetF returns more than 0.3.
			if (!mShip.IsExploding() && mShieldTimer <= 0)
			{
				totalShields--;
				if(totalShields > 0 && GameSys.Instance.GetRandomDetF() > 0.3f)
				{
					mWorld.PlaySound( World.Sound.Dodge );
					mShieldTimer = time;
					mShip.ShieldLowPower = false;
				}
			}
		}

		public override bool IsDestructableEnemy( )
		{
			return true;
		}

		public override BoundingBox GetBoundingBox()
		{
			return mShip.BoundingBox;
		}

		public override string GetEntityType()
		{
			return "BlackHoleEnemy";
		}
	}
}
