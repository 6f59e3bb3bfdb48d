/*
 * Runs the guided tutorial as a state machine that teaches movement, firing and shields, then
 * leaves the player in open play against spawned enemies. Each Update drains a task timer and
 * calls the handler for the current state. Each handler sets the two help lines and the shoot,
 * shield and autopilot flags exposed through CanShoot, CanShield and AutoPilot, then returns the
 * state to use next. Handlers track progress in mTaskStep and pace themselves with mStateTimer,
 * the task timer and a two-second "Great Job" banner. When the returned state differs, Update
 * clears the per-state fields so the next handler starts from step zero.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
namespace Jalletro
{
    class Tutorial : Entity
    {
        /// <summary>
        /// Handlers advance with state + 1, so the declared order is the sequence: ShieldsIntro is
        /// followed by Done, and Done never advances.
        /// </summary>
        enum State
        {
            MovementIntro,
            Movement,
            FiringIntro,
            FiringAuto,
            ShieldsIntro,
            Done,
            Shields,
            EnemyIntro,
            Enemy
        }

        bool mIsDone;
        /// <summary>
        /// Seconds spent in the current state; Update sets it back to zero whenever the state
        /// changes.
        /// </summary>
        float mStateTimer;
        State mState;
        string mHelpLine;
        string mHelpLine2;
        /// <summary>
        /// Sub-step within the current state's task; its meaning is set by each handler, and it
        /// returns to zero on each state change.
        /// </summary>
        int mTaskStep;
        bool mGreatJob;
        float mGreatJobTimer;
        /// <summary>
        /// Fraction of the current task's time left, from 1 down to 0, drawn as the bar at the top
        /// of the screen.
        /// </summary>
        float mTaskTimer;
        float mTaskTimerSpeed;
        int mDemoItr;

        TutorialBox mBoxA;
        TutorialBox mBoxB;

        bool mCanShoot;
        bool mCanShield;

        bool mAutoPilot;

        public Tutorial(World world):base(world)
        {
            mIsDone = false;
            mWorld.GameLogic.AddUserShip();
            mState = State.MovementIntro;
            mStateTimer = 0;
            mHelpLine = "";
            mHelpLine2 = "";
            mTaskTimer = 0;
            mGreatJobTimer = 0;
            mGreatJob = false;            
            mTaskTimerSpeed = 1.0f;
            mTaskStep = 0;
            mCanShoot = false;
            mCanShield = false;
            mAutoPilot = false;
            mDemoItr = 0;
        }

        /// <summary>
        /// Shows the banner for two seconds; handlers wait on IsGreatJobDone before moving on,
        /// giving a pause after each success.
        /// </summary>
        void DoGreatJob()
        {
            if (!mGreatJob)
            {
                mGreatJobTimer = 2.0f;
            }
        }

        void ResetGreatJob()
        {
            mGreatJob = false;
            mGreatJobTimer = 0;
        }

        bool IsGreatJobDone()
        {
            return mGreatJobTimer <= 0;
        }

        State Shields(float elapsedTime)
        {
            State state = mState;

            return state;
        }

        State Done(float elapsedTime)
        {
            State state = mState;

            mCanShoot = true;
            mHelpLine = "Tutorial is complete. Press (start) to exit.";
            mHelpLine2 = "Tip. Bouncing the ship off walls slows it down.";

            // The enemy cap rises with time in this state: integer division gives 1 for the first
            // three seconds and 2 from then on, and Math.Min holds it at 2 after that.
            int maxEnemyCount = (int)(mStateTimer)/3 + 1;
            maxEnemyCount = Math.Min(maxEnemyCount, 2);

            // At most one LineEnemy and one NormalEnemy are added per call, so their numbers climb
            // to the caps over successive frames.
            if (mWorld.GetEntityCount(LineEnemy._GetEntityType()) < maxEnemyCount)
            {
                Entity enemy = new LineEnemy(mWorld);
                enemy.Position = mWorld.GetRandomBoundPosDet(40);
                mWorld.AddEntityDeferred(enemy);
            }

            if (mWorld.GetEntityCount(NormalEnemy._GetEntityType()) < 5)
            {
                Entity enemy = new NormalEnemy(mWorld);
                enemy.Position = mWorld.GetRandomEdgeBoundPosDet();
                enemy.Position = mWorld.MoveInsideBorder(enemy.Position, 10);
                mWorld.AddEntityDeferred(enemy);
            }
            return state;
        }

        State ShieldsIntro(float elapsedTime)
        {
            State state = mState;
            UserShip ship = mWorld.GetUserShip();
            // Shooting is turned off for this task, matching the help line that asks for shields
            // only.
            mCanShield = true;
            mHelpLine = "(X) button activates time limited shields.";
            mHelpLine2 = "Try protecting the ship using only shields.";
            mCanShoot = false;

            if (mTaskStep == 0)
            {
                // The shield task lasts ten seconds.
                ResetTaskTimer(10);
                mTaskStep = 1;
            }

            // If the ship explodes mid-task the step returns to 0, so the next call restarts the
            // full ten-second timer.
            if (ship.IsExploding())
                if (mTaskStep == 1)
                {
                    mTaskStep = 0;
                }

            // While the task runs, CircleEnemies are topped up to 30, one per call.
            if (mTaskStep == 1 && mWorld.GetEntityCount(CircleEnemy._GetEntityType())<30)
            {
                Entity enemy = new CircleEnemy(mWorld);
                enemy.Position = mWorld.GetRandomEdgeBoundPosDet();
                mWorld.AddEntityDeferred(enemy);
            }

            if(TaskTimerComplete() && mTaskStep==1)
            {
                // On success every CircleEnemy is given a shield-type collision with the tutorial
                // as the other entity.
                for(int i=0;i<mWorld.GetEntityCount();i++)
                {
                    Entity entity = mWorld.GetEntity(i);
                    if (entity.GetEntityType() == CircleEnemy._GetEntityType())
                    {
                        entity.OnCollision(this, entity.Position,CollisionType.Shield);
                    }
                }

                DoGreatJob();
                mTaskStep = 2;
                
            }

            if(mTaskStep==2 && IsGreatJobDone())
            {
                // Here state + 1 leads to Done.
                mStateTimer = 0;
                state = state + 1;
            }


            return state;

        }

        State FiringIntro(float elapsedTime)
        {
            State state = mState;
            mCanShoot = true;
            mHelpLine = "(A)Button fires in the direction and speed the ship moves.";
            mHelpLine2 = "Try to bounce shots off of walls to attack enemies.";
            // Forcing step 0 on every call means FiringAuto begins its demonstration from the
            // start.
            mTaskStep = 0;
            if (mStateTimer > 20)
            {
                mStateTimer = 0;
                state = state + 1;
            }
            return state;
        }

        State FiringAuto(float elapsedTime)
        {
            UserShip ship = mWorld.GetUserShip();
            State state = mState;        
            mCanShoot = true;
            
            // Steps 0 to 3 run a scripted demonstration with autopilot on, and step 4 hands
            // control back. The step checks are separate ifs, so a step that finishes can fall
            // straight into the next block in the same call.
            if (mTaskStep != 4)
            {
                mHelpLine = "Demonstration. While firing move the thumbstick down.";
                mHelpLine2 = "Just before hitting the wall move it to the right.";

                // A fresh pad state each call, so only the inputs set below are active for the
                // scripted ship.
                JoyPadState padState = new JoyPadState();

                if (mTaskStep == 0)
                {
                    mAutoPilot = true;
                    ship.Reset();
                    ship.Position = new Vector2(100, 60);
                    // The ship is held at its start point until every shot from the previous run
                    // has gone.
                    if (mWorld.GetEntityCount(Shot._GetEntityType()) == 0)
                    {
                        mTaskStep = 1;                    
                    }
                }
                if (mTaskStep == 1)
                {
                    padState.LeftStickPos.Y = 1;
                    ship.UpdateControl(padState, 30);

                    if (ship.Position.Y > 200)
                        mTaskStep = 2;
                }

                if (mTaskStep == 2)
                {
                    padState.LeftStickPos.X = 1;
                    padState.ButtonA = ButtonState.Pressed;
                    ship.UpdateControl(padState,30);

                    // Firing continues while moving right until ten shots exist at once.
                    if(mWorld.GetEntityCount(Shot._GetEntityType())>=10)
                    mTaskStep = 3;
                }

                if (mTaskStep == 3)
                {
                    ship.UpdateControlStop();

                    // Once all shots are gone the run counts as finished. After three runs the
                    // player gets control, and mStateTimer restarts so the 20-second practice
                    // counts from the end of the demonstration.
                    if (mWorld.GetEntityCount(Shot._GetEntityType()) == 0)
                    {
                        mDemoItr++;
                        if (mDemoItr >= 3)
                        {
                            mTaskStep = 4;
                            mStateTimer = 0;
                        }
                        else
                        {
                            mTaskStep = 0;
                        }
                    }

                }


            }
            else if (mStateTimer > 20)
            {
                mStateTimer = 0;
                state = state + 1;
            }
            else
            {
                mAutoPilot = false;
                mHelpLine = "Try It. While firing move the thumbstick down.";
                mHelpLine2 = "Just before hitting the wall move it to the right.";
            }
            return state;
        }

        State MovementIntro(float elapsedTime)
        {
            State state = mState;       
            mHelpLine = "Move using the left thumbstick.";
            mHelpLine2 = "Move stick in opposite direction to slow down.";

            // The intro text stays for 15 seconds before the movement task begins.
            if (mStateTimer > 15)
            {                
                state = state + 1;
            }

            return state;
        }

        State Movement(float elapsedTime)
        {
            State state = mState;            
            UserShip ship = mWorld.GetUserShip();
            mHelpLine = "Try moving from the left box to the right box quickly.";
            mHelpLine2 = "Avoid the laser wall.";

            // Boxes and the laser line are created on the first call only: box A at (100, 230),
            // box B 600 units to its right at (700, 230), and a horizontal TutorialLineShot
            // starting at (755, 100).
            if(mBoxA == null)
            {
                mBoxA = new TutorialBox(mWorld);
                mBoxB = new TutorialBox(mWorld);
                mBoxA.Position = new Vector2(100, 230);
                mBoxB.Position = mBoxA.Position;
                mBoxB.Position.X =mBoxB.Position.X + 600;
                mBoxA.SetColor(Color.Gray);
                mBoxB.SetColor(Color.Gray);
                mWorld.AddEntityDeferred(mBoxA);
                mWorld.AddEntityDeferred(mBoxB);
                TutorialLineShot tutorialShot = new TutorialLineShot(this,new Vector2(755,100),TutorialLineShot.Direction.Horizontal,mWorld, TutorialLineShot.Type.Normal);
                mWorld.AddEntityDeferred(tutorialShot);
            }

            if (mTaskStep==2 && IsGreatJobDone())
            {                
                state = state + 1;
            }

            // The outcome is judged only when the 1.5-second timer started in box A runs out. If
            // the ship, unexploded, is inside box B at that moment, the task succeeds and the
            // boxes and laser are marked for deletion by type; otherwise the task falls back to
            // step 0 for another try.
            if (TaskTimerComplete() && mTaskStep==1)
            {
                if (mTaskStep == 1 && IsBBCollision(ship, mBoxB) && !(ship.IsExploding()))
                {
                    DoGreatJob();
                    mTaskStep = 2;
                    mWorld.MarkAllDelete(TutorialLineShot._GetEntityType());
                    mWorld.MarkAllDelete(mBoxA.GetEntityType());
                    mWorld.MarkAllDelete(mBoxB.GetEntityType());
                }
                else
                {

                    mTaskStep = 0;
                }
            }

            if (mTaskStep == 0 || mTaskStep == 1)
            {
                // Touching box A restarts the 1.5-second timer on every call, so the countdown in
                // effect begins when the ship leaves A; shields are switched off for the attempt.
                if (IsBBCollision(ship, mBoxA))
                {
                    mBoxA.SetColor(Color.Gray);
                    ResetTaskTimer(1.5f);
                    mTaskStep = 1;
                    ship.DisableShields();

                }
                else
                {

                    // Box A is highlighted only in step 0 while the ship is outside it, marking
                    // where a run starts.
                    if (mTaskStep == 0)
                    {
                        mBoxA.SetColor(Color.Chartreuse);
                    }
                    else
                    {
                        mBoxA.SetColor(Color.Gray);
                    }

                }

                // Box B stays highlighted throughout a run (step 1) and turns red if the ship
                // enters it at step 0 without first starting from A.
                if (IsBBCollision(ship, mBoxB) && !(ship.IsExploding()))
                {
                    if (mTaskStep == 1)
                    {
                        mBoxB.SetColor(Color.Chartreuse);
                    }
                    else
                    {
                        mBoxB.SetColor(Color.Red);
                    }
                }
                else
                {

                    if (mTaskStep == 1)
                    {
                        mBoxB.SetColor(Color.Chartreuse);
                    }
                    else
                    {
                        mBoxB.SetColor(Color.Gray);
                    }
                }
            }

            // Fallback that advances after 2000 seconds even if the task is never completed.
            if (mStateTimer > 2000)
            {
                mHelpLine = "";
                mHelpLine2 = "";
                state = state + 1;
            }

            return state;
        }


        /// <summary>
        /// Each entity's bounding box is relative to its origin, so both are shifted by the
        /// entity's position before the overlap test.
        /// </summary>
        bool IsBBCollision(Entity a, Entity b)
        {
            BoundingBox bb1 = new BoundingBox(a.GetBoundingBox());
            BoundingBox bb2 = new BoundingBox(b.GetBoundingBox());

            bb1.Offset(a.Position);
            bb2.Offset(b.Position);

            if (GameMath.IsBBCollision(bb1,bb2))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// ResetTaskTimer(1.5f), for example, sets a speed of about 0.667 per second, and
        /// ResetTaskTimer(10) sets 0.1.
        /// </summary>
        void ResetTaskTimer(float seconds)
        {
            mTaskTimer = 1.0f;
            // The timer drains from 1 to 0 in the given number of seconds.
            mTaskTimerSpeed = 1 / seconds;
        }

        bool TaskTimerComplete()
        {
            return mTaskTimer <= 0;
        }

        public override void Update(float elapsedTime)
        {
            // The timer drains before the handler runs, so the handler tests the updated value;
            // the clamp keeps it at zero for TaskTimerComplete and the drawn bar.
            mTaskTimer = mTaskTimer - mTaskTimerSpeed * elapsedTime;
            if (mTaskTimer < 0)
                mTaskTimer = 0;

            State initialState = mState;

            switch (mState)
            {
                case State.MovementIntro: mState = MovementIntro(elapsedTime); break;
                case State.Movement: mState = Movement(elapsedTime);break;
                case State.FiringIntro: mState = FiringIntro(elapsedTime);break;
                case State.FiringAuto: mState = FiringAuto(elapsedTime); break;
                case State.ShieldsIntro: mState = ShieldsIntro(elapsedTime); break;
                case State.Shields: mState = Shields(elapsedTime); break;
                case State.Done: mState = Done(elapsedTime); break;
            }

            // The reset runs after the old handler has returned, so its help text is cleared and
            // the new handler fills in its own lines on the next call.
            if (initialState != mState)
            {
                mStateTimer = 0;
                mHelpLine2 = "";
                mHelpLine = "";
                mTaskStep = 0;
            }

            mStateTimer+=elapsedTime;
            mGreatJobTimer = mGreatJobTimer - elapsedTime;

            // Clamped so the banner timer never goes negative.
            mGreatJobTimer = Math.Max(mGreatJobTimer, 0);
        }

        public bool IsDone()
        {
            return mIsDone;
        }
        public override bool IsDestructableEnemy()
        {
            return false;
        }

        public override void Draw(GfxMan gfxMan)
        {
            Color color = Color.Black;
            gfxMan.DrawText("Tutorial", new Vector2(425, 80), Color.Gray, 1.4f,true);

            float ypos = 380;
            float ydelta = 30;
           
            gfxMan.DrawText(mHelpLine, new Vector2(425, ypos), color, 0.7f, true);
            ypos = ypos + ydelta;
            gfxMan.DrawText(mHelpLine2, new Vector2(425, ypos), color, 0.7f, true);

            // The banner's scale pulses around 1.2 by an oscillating amount taken from the world.
            float size = 1.2f + mWorld.GetTextOscValue(0.2f);
           
            ypos = 250;

            if (mGreatJobTimer > 0)
            {
                gfxMan.DrawText("Great Job", new Vector2(425, ypos), color, size, true);
            }

            float lineBoltChunkSize = 15;
            float lineBoltVariance = 2;

            float timerFullSize = 720;
            float timerBorderSize = 5;

            // The bar's length is the remaining fraction of 720 units, so with half the task time
            // left it is 360; the Time label is drawn only while some of the bar remains.
            float timerSize = timerFullSize * mTaskTimer;

            Vector2 topLeft = new Vector2(100,15);
            Vector2 topRight = topLeft + new Vector2(timerSize,0);

            color = Color.Black;

            GfxEffects.DrawLineBoltFixed(gfxMan, topLeft, topRight, timerBorderSize, color, lineBoltChunkSize, lineBoltVariance);
            if (timerSize > 0)
            {
                mWorld.GfxMan.DrawText("Time", new Vector2(42, 5), Color.Black, 0.8f, false);
            }
        }


        public bool CanShoot()
        {
            return mCanShoot;
        }

        public bool CanShield()
        {
            return mCanShield;
        }

        public bool AutoPilot()
        {
            return mAutoPilot;
        }


        public static string _GetEntityType()
        {
            return "Tutorial";
        }
        public override string GetEntityType()
        {
            return _GetEntityType();
        }

        /// <summary>
        /// The tutorial occupies no space, so it returns an empty box.
        /// </summary>
        public override BoundingBox GetBoundingBox()
        {
            return new BoundingBox();
        }
    }
}
