/*
 * Runs an enemy that never takes damage through a repeating cycle. It picks a random point, glides
 * there in a straight line, waits one second, fires a warning LineShot in a randomly chosen
 * direction, then swaps it for the real shot after sWarnTime. It stays put until no LineShot with
 * itself as source is left in the world. The ship object only mirrors Position and provides
 * drawing and the bounding box.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.GamerServices;

namespace Jalletro
{ 
    class LineEnemy : Entity
    {
		/// <summary>
		/// The states run in this order, and FireWait leads back to Search.
		/// </summary>
		enum State
		{
			Search,
			Move,
			Wait,
			FireWarn,
			Fire,
			FireWait
		}
		LineShipObj  mShip;
		float       mMoveSpeed;
		float       mMoveTimerSpeed;
		float       mMoveTime;
		float       mWaitTime;
		float       mWaitTimer;
		Vector2     mTargetPos;
		Vector2     mStartPos;
		State       mState;
		float       mShipSize;
		LineShot.Direction mShotDir;

		float       mWarnTimer;
		/// <summary>
		/// Sets the seconds between the warning shot appearing and the real shot replacing it.
		/// </summary>
		float       sWarnTime = 1.0f;

		public LineEnemy(World world) : base(world)
        {
            mShip = new LineShipObj();
			mState = State.Search;
			mShipSize = 30;
			mShip.Size = mShipSize;
			this.Position = mWorld.GetRandomBoundPosDet(mShipSize/2);

			mWaitTime = 1f;
			mMoveSpeed = 100;
			mWarnTimer = 0;
        }
        public override void Update(float elaspedTime)
        {
			switch (mState)
			{
				case State.Search:
					mStartPos = Position;
					mTargetPos = mWorld.GetRandomBoundPosDet(mShipSize*2);
					mState = State.Move;
					// mMoveTimerSpeed is the fraction of the path covered per second; 200 units
					// away at speed 100 gives 0.5, a two-second move. At zero distance the
					// division gives infinity, so the next Move update with positive elapsed time
					// arrives at once.
					mMoveTimerSpeed = mMoveSpeed/(mTargetPos - Position).Length();
					mMoveTime = 0;
					break;
				case State.Move:
					mMoveTime += (mMoveTimerSpeed * elaspedTime);
					// Clamping to 1 makes the Lerp land exactly on the target before waiting.
					if (mMoveTime > 1)
					{
						mMoveTime = 1;
						mWaitTimer = mWaitTime;
						mState = State.Wait;
					}
					Position = Vector2.Lerp(mStartPos, mTargetPos, mMoveTime);
					break;
				case State.Wait:
					mWaitTimer -= elaspedTime;
					if (mWaitTimer <= 0)
					{
						mWaitTimer = 0;
						mWarnTimer = sWarnTime;
						mState = State.FireWarn;

						mShotDir = LineShot.Direction.Vertical;
						if (GameSys.Instance.GetRandomDet(0, 100) > 50)
						{
							mShotDir = LineShot.Direction.Horizontal;						
						}
						FireWarningShot();
					}
					break;
				case State.FireWarn:
					mWarnTimer -= elaspedTime;
					if (mWarnTimer < 0)
					{
						mState = State.Fire;					
					}
					break;
				case State.Fire:
					FireShot();
					mState = State.FireWait;
					break;
				case State.FireWait:
					// This waits for both shots to be gone: the real shot, and the marked warning
					// shot until the world actually removes it.
					if (!ShotExist())
					{
						mState = State.Search;
					}
					break;
			}

			// The ship is synced after the state logic so drawing and the bounding box reflect
			// this frame's move.
			mShip.Position = Position;
			mShip.Update(elaspedTime);
        }
		private bool ShotExist()
		{
			for (int i = 0; i < mWorld.GetEntityCount(); i++)
			{
				Entity entity = mWorld.GetEntity(i);
				if (entity is LineShot)
				{
					if (((LineShot)entity).SrcEntity == this)
					{
						return true;
					}
				}
			}
			return false;
		}

		private void FireWarningShot()
		{
			mWorld.PlaySound(World.Sound.Laser);
			LineShot shot = new LineShot(this, Position, mShotDir, mWorld, LineShot.Type.Warning);
			mWorld.AddEntityBack(shot);
		}
		private void FireShot()
		{				
			// delete warning shot
			for (int i = 0; i < mWorld.GetEntityCount(); i++)
			{
				Entity entity = mWorld.GetEntity(i);
				if (entity is LineShot)
				{
					LineShot shot = (LineShot)entity;
					if (shot.SrcEntity == this)
					{
						// Every LineShot from this enemy is marked, but because FireWait clears
						// all of them before a new cycle, only the warning shot exists at this
						// point.
						shot.MarkForDelete = true;
					}
				}
			}

			mWorld.PlaySound(World.Sound.PlasmaShot);
			LineShot normalShot = new LineShot(this, Position, mShotDir, mWorld, LineShot.Type.Normal);
			mWorld.AddEntityBack(normalShot);
		}
        public override bool IsDestructableEnemy()
        {
            return false;
        }
        public override void Draw(GfxMan gfxMan)
        {
            mShip.Draw(gfxMan);
        }
		public override BoundingBox GetBoundingBox()
		{
			return mShip.BoundingBox;
		}
		public static string _GetEntityType()
		{
			return "LineEnemy";
		}
		override public string GetEntityType()
		{
			return _GetEntityType();
		}
    }
}
