/*
 * Turns raw pad state into menu events for derived menus. OnButton fires once per press; OnDir
 * fires on a newly entered stick direction and then on auto-repeat while that direction is held.
 * Each of the four players has its own LockState, chosen by the pad's player index, holding button
 * and direction latches plus hold and repeat timers. LockControls stops events from being
 * generated, while the timers keep running.
 */
namespace Jalletro
{
    abstract class Menu : Entity
    {
        public enum Dir
        {
            Up,
            Down,
            Left,
            Right,
            Center,
            DirTotal,
        }
        public enum Button
        {
            ButtonA,
            ButtonB,
            ButtonX,
            ButtonStart,

            ButtonTotal,
        }

        /// <summary>
        /// Per-player latches: a locked button or direction does not fire again until released, and
        /// mPrevDir remembers the last fired direction for repeat timing.
        /// </summary>
        private class LockState
        {
            Dir mPrevDir;
            bool[] mLockDir;
            bool[] mLockButton;

            float mHoldTimer;
            float mRepeatTimer;

            public LockState()
            {
                mLockDir = new bool[(int)Dir.DirTotal];
                mLockButton = new bool[(int)Button.ButtonTotal];
                // ConvToDir never returns DirTotal, so the first real direction always counts as a
                // change.
                mPrevDir = Dir.DirTotal;
                mHoldTimer = 0;
                mRepeatTimer = 0;

                UnLockAll();
            }

            /// <summary>
            /// Both timers grow every frame, even while controls are locked; UpdateControl resets
            /// them.
            /// </summary>
            public void Update(float elapsedTime)
            {
                mHoldTimer += elapsedTime;
                mRepeatTimer += elapsedTime;
            }

            public void Lock(Dir dir)
            {
                // Remembering the last locked direction lets repeat detect an unchanged hold; the
                // others are released, so turning back to one fires it again.
                mPrevDir = dir;
                UnLockDir();
                mLockDir[(int)dir] = true;
            }

            public void UnLock(Dir dir)
            {
                mLockDir[(int)dir] = false;
            }

            public void Lock(Button button)
            {
                mLockButton[(int)button] = true;
            }

            public void UnLock(Button button)
            {
                mLockButton[(int)button] = false;
            }

            public void UnLockDir()
            {
                for (int i = 0; i < mLockDir.Length; i++)
                {
                    mLockDir[i] = false;
                }
            }

            public void UnLockAll()
            {
                UnLockDir();
                for (int i = 0; i < mLockButton.Length; i++)
                {
                    mLockButton[i] = false;
                }
            }

            public bool IsLocked(Dir dir)
            {
                return mLockDir[(int)dir];
            }

            public bool IsLocked(Button button)
            {
                return mLockButton[(int)button];
            }

            public Dir GetPrevDir()
            {
                return mPrevDir;
            }

            public float RepeatTimer
            {
                get { return mRepeatTimer; }
                set { mRepeatTimer = value; }
            }

            public float HoldTimer
            {
                get { return mHoldTimer; }
                set { mHoldTimer = value; }
            }
        };

        /// <summary>
        /// Repeat timing in seconds: repeats come every 0.2 s, and once a direction has been held
        /// longer than 0.8 s the wait drops to 0.01 s, which fires about every frame.
        /// </summary>
        float mFastRepeatStartTime;
        float mFastRepeatEnableTime;
        float mRepeatStartTime;

        bool mLockControls;
        bool mRepeatEnable;

        LockState[] mPlayerLockInfo;

        protected virtual void OnButton(Microsoft.Xna.Framework.PlayerIndex playerIndex, Button button) { }
        protected virtual void OnDir(Dir dir) { }

        public Menu(World world)
            : base(world)
        {
            mRepeatEnable = true;
            mRepeatStartTime = 0.200f;
            mFastRepeatStartTime = 0.010f;
            mFastRepeatEnableTime = 0.800f;

            // One LockState per player, indexed by casting the pad's player index to int.
            mPlayerLockInfo = new LockState[4];
            for (int i = 0; i < 4; i++)
            {
                mPlayerLockInfo[i] = new LockState();
            }
        }

        protected void EnableDirRepeat(bool enable)
        {
            mRepeatEnable = enable;
        }

        public void LockControls()
        {
            mLockControls = true;
        }

        public void UnlockControls()
        {
            mLockControls = false;
        }

        /// <summary>
        /// Vertical wins over horizontal, so a diagonal of (0.7, -0.7) maps to Up, and negative Y
        /// means Up here. Values within ±0.5 on both axes give Center.
        /// </summary>
        Dir ConvToDir(JoyPadState padState)
        {
            if (padState.LeftStickPos.Y < -0.5f)
            {
                return Dir.Up;
            }

            if (padState.LeftStickPos.Y > 0.5f)
            {
                return Dir.Down;
            }

            if (padState.LeftStickPos.X < -0.5f)
            {
                return Dir.Left;
            }

            if (padState.LeftStickPos.X > 0.5f)
            {
                return Dir.Right;
            }

            return Dir.Center;
        }

        public override void UpdateControl(JoyPadState padState, float elaspedTime)
        {
            LockState lockState = mPlayerLockInfo[(int)padState.mPlayerIndex];
            lockState.Update(elaspedTime);

            if (!mLockControls)
            {
                // A press fires only if the button is not latched, and the latch clears on the
                // first frame the button reads Released, so holding a button fires once.
                if (padState.ButtonA == Microsoft.Xna.Framework.Input.ButtonState.Pressed &&
                    !lockState.IsLocked(Button.ButtonA))
                {
                    lockState.Lock(Button.ButtonA);
                    OnButton(padState.mPlayerIndex, Button.ButtonA);
                }
                if (padState.ButtonB == Microsoft.Xna.Framework.Input.ButtonState.Pressed &&
                    !lockState.IsLocked(Button.ButtonB))
                {
                    lockState.Lock(Button.ButtonB);
                    OnButton(padState.mPlayerIndex, Button.ButtonB);
                }
                if (padState.ButtonX == Microsoft.Xna.Framework.Input.ButtonState.Pressed &&
                    !lockState.IsLocked(Button.ButtonX))
                {
                    lockState.Lock(Button.ButtonX);
                    OnButton(padState.mPlayerIndex, Button.ButtonX);
                }
                if (padState.ButtonStart == Microsoft.Xna.Framework.Input.ButtonState.Pressed &&
                    !lockState.IsLocked(Button.ButtonStart))
                {
                    lockState.Lock(Button.ButtonStart);
                    OnButton(padState.mPlayerIndex, Button.ButtonStart);
                }
                if (padState.ButtonA == Microsoft.Xna.Framework.Input.ButtonState.Released)
                {
                    lockState.UnLock(Button.ButtonA);
                }
                if (padState.ButtonB == Microsoft.Xna.Framework.Input.ButtonState.Released)
                {
                    lockState.UnLock(Button.ButtonB);
                }
                if (padState.ButtonX == Microsoft.Xna.Framework.Input.ButtonState.Released)
                {
                    lockState.UnLock(Button.ButtonX);
                }
                if (padState.ButtonStart == Microsoft.Xna.Framework.Input.ButtonState.Released)
                {
                    lockState.UnLock(Button.ButtonStart);
                }

                bool doRepeatDir = false;

                // While the same direction is held, the timers run and a repeat fires each time
                // RepeatTimer passes the wait: held Up fires on entry, again after just over 0.2
                // s, 0.4 s and 0.6 s, then nearly every frame past 0.8 s. A change of direction,
                // including to Center, resets both timers, and so does disabled repeat.
                Dir newDir = ConvToDir(padState);

                if (mRepeatEnable && lockState.GetPrevDir() == newDir)
                {
                    float repeatWait = mRepeatStartTime;
                    if (lockState.HoldTimer > mFastRepeatEnableTime)
                    {
                        repeatWait = mFastRepeatStartTime;
                    }

                    if (lockState.RepeatTimer > repeatWait)
                    {
                        lockState.RepeatTimer = 0;
                        doRepeatDir = true;
                    }
                }
                else
                {
                    lockState.RepeatTimer = 0;
                    lockState.HoldTimer = 0;
                }

                // Center releases every direction latch but keeps mPrevDir, so pushing the same
                // direction again finds it unlatched and fires at once.
                if (newDir == Dir.Center)
                {
                    lockState.UnLockDir();
                }
                else
                {
                    // A direction fires when newly entered or on a repeat tick; Lock then makes it
                    // the remembered direction.
                    if (!(lockState.IsLocked(newDir)) || doRepeatDir)
                    {
                        lockState.Lock(newDir);
                        OnDir(newDir);
                    }
                }
            }
        }
    }
}
