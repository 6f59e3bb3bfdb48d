/*
 * Shows the in-game pause overlay as a menu entity with Resume, Options and Exit. It pauses music
 * on creation, fades and slides in, and waits in Idle until OnButton sets mActionLock. It then
 * slides out, removes itself and hands the game state back: to pause options for the Options row,
 * otherwise to tutorial or level play with the game and music unpaused. When the game logic
 * reports the controller disconnected, Draw shows a reconnect prompt naming the master
 * controller's port instead of the title.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Media;
using System;
using System.Collections.Generic;

namespace Jalletro
{
    class Pause : Menu
    {
        private enum State
        {
            Intro,
            Idle,
            Outro
        }

        const float sDestY = 210.0f;
        const float sDestX = 428.0f;
        const float sSrcY = 210.0f;
        const float sSrcX = 828.0f;
        const float sTitleDestX = 428.0f;
        const float sTitleDestY = 210.0f;
        const float sTitleSrcX = -428.0f;
        const float sTitleSrcY = 210.0f;



        private List<string> mMenuList;
        private int mSelection;
        private float mBuildTime;
        private float mBuildTimeSpeed;
        private State mState;
        private float mInputDelay;
        /// <summary>
        /// Set by OnButton once a choice is made; Idle turns it into the Outro on the next Update.
        /// </summary>
        private bool mActionLock;

        public Pause(World world)
            : base(world)
        {
            // At 2.1 per second the build takes about 0.48 s each way.
            mBuildTimeSpeed = 2.1f;
            mState = State.Intro;

            mMenuList = new List<string>();
            mMenuList.Add("Resume");
            mMenuList.Add("Options");
            mMenuList.Add("Exit");

            mSelection = 0;
            mActionLock = false;
            mInputDelay = 1.0f;
            

            // Music stays paused until the Outro finishes, which calls UnPauseMusic on both exit
            // paths.
            mWorld.PauseMusic();
        }

        public override void Update(float elapsedTime)
        {
            mInputDelay -= elapsedTime;
            // State blocks run in order within one call, so switching state lets the next block
            // act in the same frame.
            if (mState == State.Intro)
            {
                if (mBuildTime < 1.0f)
                {
                    mBuildTime += mBuildTimeSpeed * elapsedTime;
                }
                else
                {
                    mBuildTime = 1.0f;
                    mState = State.Idle;
                }
            }

            if (mState == State.Idle)
            {
                if (mActionLock)
                {
                    mState = State.Outro;
                }
            }

  
            if (mState == State.Outro)
            {
                if (mBuildTime > 0)
                {
                    mBuildTime -= mBuildTimeSpeed * elapsedTime;
                    return;
                }
                else
                {
                    mBuildTime = 0.0f;
                    mMarkForDelete = true;
                    // For Options, UnPauseGame is not called; the state switches to PauseOptions
                    // and the music resumes.
                    if (mSelection == 1)
                    {
                        mWorld.GameLogic.SetGameState(GameLogic.GameState.PauseOptions);
                        mWorld.UnPauseMusic();
                    }
                    else
                    {
                        // Resume and Exit both come here; for Exit, PauseQuitGame was already
                        // called in OnButton before this runs.
                        if (mWorld.GameLogic.IsTutorial())
                        {
                            mWorld.GameLogic.SetGameState(GameLogic.GameState.Tutorial);
                        }
                        else
                        {
                            mWorld.GameLogic.SetGameState(GameLogic.GameState.LevelPlay);
                           
                        }
                        mWorld.GameLogic.UnPauseGame();
                        mWorld.UnPauseMusic();
                    }
                }

            }


        }

        public override void Draw(GfxMan gfxMan)
        {
            float topy = 0.0f;
            float space = 40;
            Color textColor = new Color(0.0f, 0.0f, 0.0f, mBuildTime);

            // The background wash fades in to half opacity as mBuildTime reaches 1.
            gfxMan.DrawQuad(new Vector2(-50.0f,-50.0f), new Vector2(900.0f, 550.0f),
                new Color(1.0f, 1.0f, 1.0f, mBuildTime/2.0f));

            if (mWorld.GameLogic.IsControllerDisconnected())
            {
                string index = "";
                // Maps the master index to a word for the prompt; for example, PlayerIndex.Two
                // gives "port two.".
                switch (mWorld.GameLogic.GetMasterIndex())
                {
                    case PlayerIndex.One:
                        index = "one";
                        break;
                    case PlayerIndex.Two:
                        index = "two";
                        break;
                    case PlayerIndex.Three:
                        index = "three";
                        break;
                    case PlayerIndex.Four:
                        index = "four";
                        break;
                }

                String plug = "Please reconnect controller in port " + index+".";
                gfxMan.DrawText(plug, new Vector2(425.0f, 80.0f), textColor, 1.0f, true);
            }
            else
            {
                gfxMan.DrawText("Paused", new Vector2(425.0f, 80.0f), textColor, 1.4f, true);
            }
            for (int i = 0; i < mMenuList.Count; i++)
            {
                float textScale = 1.0f;
                if (i == mSelection)
                {
                    // The selected row pulses only after the Intro clamps mBuildTime to exactly 1.
                    textScale = 1.2f + ((mBuildTime == 1.0f) ? mWorld.GetTextOscValue(0.2f) : 0.0f);
                }

                Vector2 buildPos = Vector2.Lerp(new Vector2(sSrcX, sDestY),
                        new Vector2(sDestX, sDestY), mBuildTime);

                // Odd rows come from the left (x 28) and even rows from the right (x 828), both
                // ending at x 428.
                if (i % 2 == 1)
                {
                    float outside = 400.0f;
                    float dx = sDestX - outside;
                    buildPos = Vector2.Lerp(new Vector2(dx, sDestY),
                        new Vector2(sDestX, sDestY), mBuildTime);
                }


                gfxMan.DrawText(mMenuList[i], new Vector2(buildPos.X, topy + buildPos.Y), textColor, textScale, true);

                // Rows are spaced 40 units apart, so the three items sit at y 210, 250 and 290.
                topy += space;
            }
        }

        public override bool IsDestructableEnemy()
        {
            return false;
        }

        public override string GetEntityType()
        {
            return "Pause";
        }

        public override BoundingBox GetBoundingBox()
        {
            return new BoundingBox();
        }
    

        public override bool IsExempt()
        {
            return true;
        }

        protected override void OnButton(PlayerIndex playerIndex, Button button)
        {
            if (mState == State.Idle)
            {
                // Start always resumes: it resets the selection to Resume before locking, so the
                // Outro takes the resume path whatever row was highlighted.
                if (button == Button.ButtonStart)
                {
                    mWorld.PlaySound(World.Sound.Chime);
                    mSelection = 0;
                    mActionLock = true;
                    LockControls();
                }
                if (button == Button.ButtonA)
                {
                    // Every row sets mActionLock; the Outro reads mSelection to decide where to
                    // go.
                    switch (mSelection)
                    {
                        case 0:
                            mWorld.PlaySound(World.Sound.Chime);
                            mActionLock = true;
                            break;
                        case 1:
                            mWorld.PlaySound(World.Sound.Chime);
                            mActionLock = true;
                            break;
                        case 2:
                            mWorld.PlaySound(World.Sound.Chime);
                            mActionLock = true;
                            mWorld.GameLogic.PauseQuitGame();
                            break;
                    }
                }
            }
        }

        protected override void OnDir(Dir dir)
        {
            if (mState == State.Idle)
            {
                switch (dir)
                {
                    case Dir.Up:
                        // The selection stops at the ends without wrapping and makes a sound only
                        // when it moves.
                        if (mSelection > 0)
                        {
                            mWorld.PlaySound(World.Sound.Select);
                            mSelection--;
                        }
                        break;
                    case Dir.Down:
                        if (mSelection < mMenuList.Count - 1)
                        {
                            mWorld.PlaySound(World.Sound.Select);
                            mSelection++;
                        }
                        break;

                }
            }
        }
    }
}
