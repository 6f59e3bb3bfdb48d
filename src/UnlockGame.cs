/*
 * Shows the trial-mode offer to unlock the full game. The first option returns to the main menu or
 * exits the game; the second opens the marketplace or a Live sign-in. Update slides the screen in,
 * waits in Idle until mTransition is set, slides out, and then forces the game back to the
 * main-menu state. Idle also polls Guide.IsTrialMode, and leaving trial mode starts the slide-out
 * by itself. While a SignIn entity exists in the world, button and direction input is ignored.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using System.Collections.Generic;

namespace Jalletro
{
    class UnlockGame : Menu
    {
        private enum State
        {
            Intro,
            Idle,
            Outro
        }


        const float sDestY = 310.0f;
        const float sDestX = 428.0f;
        const float sSrcY = 310.0f;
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
        public Transition mTransition;
        /// <summary>
        /// Chooses the first option's meaning: true returns to the main menu, false exits the game
        /// outright.
        /// </summary>
        private bool mReturnToMain;

        public enum Transition
        {
            None,
            MainMenu,
            Exit,
        }

        public UnlockGame(World world, bool returnToMain)
            : base(world)
        {
            mTransition = Transition.None;
            mBuildTimeSpeed = 1.5f;
            mState = State.Intro;

            mMenuList = new List<string>();
            // The first row's label follows the constructor flag, so index 0 is always the leave
            // option and index 1 is unlock.
            if (returnToMain)
            {
                mMenuList.Add("Return to Menu");
            }
            else
            {
                mMenuList.Add("Exit");
            }
            mMenuList.Add("Unlock Full Game");

            mSelection = 0;
            mReturnToMain = returnToMain;

        }

        public override void Update(float elapsedTime)
        {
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
                // Leaving trial mode sets a MainMenu transition, so the screen closes itself
                // without input.
                if (Guide.IsTrialMode == false)
                {
                    mTransition = Transition.MainMenu;
                }
                if (mTransition != Transition.None)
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
                    // Every finished outro forces the main-menu state, whatever mTransition holds.
                    mBuildTime = 0.0f;
                    mMarkForDelete = true;
                    mWorld.GameLogic.ForceMainMenuState();
                }

            }

        }

        public override void Draw(GfxMan gfxMan)
        {
            float topy = 0.0f;
            float space = 40;
            float textscale = 1.0f;
            Color textColor = new Color(0.0f, 0.0f, 0.0f, mBuildTime);

            // The two explanation lines sit at y 190 and 230; the option rows use a fresh topy
            // from 0 on top of sDestY, so they land at y 310 and 350.
            topy = 370.0f - 180.0f;
            gfxMan.DrawText("The full game unlocks all levels.", new Vector2(428.0f, topy), textColor, textscale, true);
            topy += space;
            gfxMan.DrawText("Would you like to unlock the full game?", new Vector2(428.0f, topy), textColor, textscale, true);
            topy += space;

            topy = 0.0f;

            for (int i = 0; i < mMenuList.Count; i++)
            {
                textscale = 1.0f;
                if (i == mSelection)
                {
                    // The selected row is enlarged to 1.3 without pulsing.
                    textscale = 1.3f;
                }

                Vector2 buildPos = Vector2.Lerp(new Vector2(sSrcX, sDestY),
                        new Vector2(sDestX, sDestY), mBuildTime);

                // Row 1 (unlock) slides in from x 28 and row 0 from x 828, both ending at x 428.
                if (i % 2 == 1)
                {
                    float outside = 400.0f;
                    float dx = sDestX - outside;
                    buildPos = Vector2.Lerp(new Vector2(dx, sDestY),
                        new Vector2(sDestX, sDestY), mBuildTime);
                }


                gfxMan.DrawText(mMenuList[i], new Vector2(buildPos.X, topy + buildPos.Y), textColor, textscale, true);

                topy += space;
            }
        }

        public override bool IsDestructableEnemy()
        {
            return false;
        }

        public static string _GetEntityType()
        {
            return "UnLockMenu";
        }

        public override string GetEntityType()
        {
            return _GetEntityType();
        }

        public override BoundingBox GetBoundingBox()
        {
            return new BoundingBox();
        }


        protected override void OnButton(PlayerIndex playerIndex, Button button)
        {
            if (mState == State.Idle)
            {
                // A is ignored while a sign-in entity is active, and Start does nothing here.
                if ((!IsSignInActive()) && (button == Button.ButtonA))
                {
                    if (mSelection == 0)
                    {
                        if (mReturnToMain)
                        {
                            mTransition = Transition.MainMenu;
                        }
                        else
                        {
                            // Exit quits the game at once, without going through the Outro.
                            mWorld.GameLogic.BaseGame.Game1.Exit();
                        }
                    }
                    else if (mSelection == 1)
                    {
                        // If the gamer on this pad is signed in to Live, the marketplace opens;
                        // otherwise, or if the lookup or property access throws, a sign-in entity
                        // is queued instead.
                        try
                        {
                            if (mWorld.GameLogic.GetSignedInGamer(playerIndex).IsSignedInToLive)
                            {
                                Guide.ShowMarketplace(playerIndex);
                            }
                            else
                            {
                                DoLiveSignIn(playerIndex);
                            }
                        }
                        catch
                        {
                            DoLiveSignIn(playerIndex);
                        }
                    }
                    // The chime plays for either option.
                    mWorld.PlaySound(World.Sound.Chime);
                }
            }
        }

        /// <summary>
        /// True while any SignIn entity exists in the world; used to suspend this menu's input.
        /// </summary>
        private bool IsSignInActive()
        {
            return (mWorld.GetEntityCount(SignIn._GetEntityType()) != 0);
        }

        private void DoLiveSignIn(PlayerIndex playerIndex)
        {
            // Skips creating another SignIn when one is already counted in the world; a new one is
            // built with the current game state.
            if (!IsSignInActive())
            {
                SignIn sign = new SignIn(mWorld, playerIndex, mWorld.GameLogic.GetGameState(), true);
                mWorld.AddEntityDeferred(sign);
            }
        }

        protected override void OnDir(Dir dir)
        {
            if (mState == State.Idle)
            {
                if (!IsSignInActive())
                {
                    switch (dir)
                    {
                        case Dir.Up:
                            // The selection is clamped to the two rows and only moves while no
                            // sign-in is active.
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
}
