/*
 * A copy of LineShot's field-spanning line and collision tests under its own type string. Normal
 * shots are red and each Update tests the line against the box edges of every destructible enemy,
 * reporting Shield-type hits, and then the user ship, reporting an Enemy-type hit. Warning shots
 * are gray and test nothing. Update counts mDestroyTimer down but never sets the delete flag, so
 * the shot does not remove itself.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using System;

namespace Jalletro
{
	class TutorialLineShot : Entity
	{
		public enum Direction
		{
			Vertical,
			Horizontal
		};

		public enum Type
		{
			Warning,
			Normal
		};

		Type mShotType;
		Vector2 mP1;
		Vector2 mP2;
		BorderShipObj mShip;
		Entity mSrcEntity;
		float mDestroyTimer;

		internal Type ShotType
		{
			get { return mShotType; }
			set { mShotType = value; }
		}

		public TutorialLineShot( Entity srcEntity, Vector2 position, Direction dir, World world, Type shotType ) : base( world )
		{
			mSrcEntity = srcEntity;
			mShotType = shotType;

			// Must run after the base constructor sets mWorld; the endpoints found here are passed
			// to BorderShipObj.
			GetBoundsDir( position, dir, out mP1, out mP2 );

			mShip = new BorderShipObj( mP1, mP2, (mShotType==Type.Normal)?Color.Red:Color.Gray );
			mDestroyTimer = 2.5f;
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

		/// <summary>
		/// Vertical yields a line of constant Y across the top border's X span; Horizontal a line
		/// of constant X down the left border's Y span.
		/// </summary>
		public void GetBoundsDir( Vector2 pos, Direction dir, out Vector2 p1, out Vector2 p2 )
		{
			if (dir == Direction.Vertical)
			{
				Vector2 tp1;
				Vector2 tp2;
				mWorld.GetBorderCoords( World.Border.Top, out tp1, out tp2 );

				p1 = new Vector2(tp1.X, pos.Y);
				p2 = new Vector2(tp2.X, pos.Y);
			}
			else // Horizontal
			{
				Vector2 tp1;
				Vector2 tp2;
				mWorld.GetBorderCoords( World.Border.Left, out tp1, out tp2 );


				p1 = new Vector2(pos.X, tp1.Y);
				p2 = new Vector2(pos.X, tp2.Y);
			}

		}

		public override void Update( float elaspedTime )
		{
			mDestroyTimer -= elaspedTime;

			mShip.Update( elaspedTime );
			mShip.Position = Position;

			// If normal shot, check enemy bounding box collision.
			if (mShotType == Type.Normal)
			{
				// Check all 4 bounding corners to convert this into an oriented box...
                int i;

				Vector2 hitPoint;
                for (i = 0; i < mWorld.GetEntityCount(); i++)
				{
					Entity checkEnemy = mWorld.GetEntity(i);
					// Excludes this shot, though it reports itself as not destructible anyway.
					if(checkEnemy.IsDestructableEnemy() && checkEnemy != this)
					{
						BoundingBox boundingBox = new BoundingBox(checkEnemy.GetBoundingBox());
						// Boxes are moved from entity-local space to world space before testing.
						boundingBox.Offset(checkEnemy.Position);

						// Only top left and bottom right given
						if (	GameMath.LineLineCollision( mShip.P1, mShip.P2, new Vector2(boundingBox.Min.X, boundingBox.Min.Y), new Vector2(boundingBox.Max.X, boundingBox.Min.Y), out hitPoint ) ||
							GameMath.LineLineCollision( mShip.P1, mShip.P2, new Vector2(boundingBox.Min.X, boundingBox.Min.Y), new Vector2(boundingBox.Min.X, boundingBox.Max.Y), out hitPoint ) ||
							GameMath.LineLineCollision( mShip.P1, mShip.P2, new Vector2(boundingBox.Max.X, boundingBox.Min.Y), new Vector2(boundingBox.Max.X, boundingBox.Max.Y), out hitPoint ) ||
							GameMath.LineLineCollision( mShip.P1, mShip.P2, new Vector2(boundingBox.Min.X, boundingBox.Max.Y), new Vector2(boundingBox.Max.X, boundingBox.Max.Y), out hitPoint ))
						{
							// The edge tests short-circuit in the order top, left, right, bottom,
							// so hitPoint lies on the first edge crossed; an enemy that stays
							// crossed is called each frame.
							checkEnemy.OnCollision( this, hitPoint, CollisionType.Shield );
						}
					}

				}

				// Check user, but only if this is NOT a warning shot...
					UserShip user = mWorld.GetUserShip();
					// Same offset and edge tests for the user ship, reached only for Normal shots.
					BoundingBox userBoundingBox = new BoundingBox(user.GetBoundingBox());
					userBoundingBox.Offset(user.Position);

					// Only top left and bottom right given
					if (	GameMath.LineLineCollision( mShip.P1, mShip.P2, new Vector2(userBoundingBox.Min.X, userBoundingBox.Min.Y), new Vector2(userBoundingBox.Max.X, userBoundingBox.Min.Y), out hitPoint ) ||
							GameMath.LineLineCollision( mShip.P1, mShip.P2, new Vector2(userBoundingBox.Min.X, userBoundingBox.Min.Y), new Vector2(userBoundingBox.Min.X, userBoundingBox.Max.Y), out hitPoint ) ||
							GameMath.LineLineCollision( mShip.P1, mShip.P2, new Vector2(userBoundingBox.Max.X, userBoundingBox.Min.Y), new Vector2(userBoundingBox.Max.X, userBoundingBox.Max.Y), out hitPoint ) ||
							GameMath.LineLineCollision( mShip.P1, mShip.P2, new Vector2(userBoundingBox.Min.X, userBoundingBox.Max.Y), new Vector2(userBoundingBox.Max.X, userBoundingBox.Max.Y), out hitPoint ))
					{
						user.OnCollision( this, hitPoint, CollisionType.Enemy );
					}
			}

		}

		public override void Draw( GfxMan gfxMan )
		{
			mShip.Draw( gfxMan );
		}

		public override bool IsDestructableEnemy( )
		{
			return false;
		}

		public override BoundingBox GetBoundingBox()
		{
			return mShip.BoundingBox;
		}

		/// <summary>
		/// Static, so the type string is available without an instance; GetEntityType returns the
		/// same value.
		/// </summary>
		public static string _GetEntityType()
		{
			return "TutorialLineShot";
		}

		public override string GetEntityType()
		{
			return _GetEntityType();
		}

		public Entity SrcEntity
		{
			get { return mSrcEntity; }
			set { mSrcEntity = value; }
		}
	}


}
