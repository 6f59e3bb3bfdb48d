/*
 * A menu screen that asks the player on one controller to sign in, or says Xbox LIVE is required,
 * then hands control back to the game logic. If that controller already qualifies when the screen
 * is built, it sets the continue state and marks itself for deletion at once. Otherwise Update
 * runs an Intro, Idle, Outro sequence driven by mBuildTime, which fades and slides the drawing. In
 * Idle, buttons pick Exit or open the sign-in guide, and polling CheckSignedIn turns a finished
 * sign-in into OK. At the end of Outro the game state is set from the chosen transition.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Graphics;

namespace Jalletro
{
    class SignIn:Menu
    {
        /// <summary>
        /// Outcome read at the end of Outro: OK resumes mContinueGameState, Exit goes to GameInit,
        /// and None keeps the screen in Idle.
        /// </summary>
        public enum Transition
        {
            None,
            OK,
            Exit
        }

        enum State
        {
            Intro,
            Idle,
            Outro
        }
        private List<string> mMenuList;
        private int mSelection;
        private const float sDestY = 210;
        private const float sDestX = 428;

        private const float sSrcY = 210;
        private const float sSrcX = 828;
        private const float sTitleDestX = sDestX;
        private const float sTitleDestY = sDestY;
        private const float sTitleSrcX = -sDestX;
        private const float sTitleSrcY = sDestY;
        /// <summary>
        /// 0 when hidden and 1 when fully shown; it drives the alpha of the quad and text and the
        /// slide of the menu items. At 1.5 per second a full fade takes about 0.67 seconds.
        /// </summary>
        float mBuildTime;
        float mBuildTimeSpeed = 1.5f;
        State mState = State.Intro;
        public Transition mTransition = Transition.None;
        /// <summary>
        /// Game state to resume once the controller counts as signed in.
        /// </summary>
        GameLogic.GameState mContinueGameState;
        /// <summary>
        /// When true a LIVE sign-in is needed, the Cancel entry is left out and the message text
        /// changes.
        /// </summary>
        bool mOnlineReq;
        PlayerIndex mPlayerIndex;


        public SignIn(World world, PlayerIndex playerIndex, GameLogic.GameState gameState, bool onlineReq):base(world)
        {
            MediaPlayer.IsVisualizationEnabled = true;
            mContinueGameState = gameState;
            mPlayerIndex = playerIndex;
            mOnlineReq = onlineReq;

            mMenuList = new List<string>();
            mSelection = 0;
            
            mMenuList.Add("Ok");
            // Without LIVE required there are two entries, so index 1 is Cancel; with it there is
            // only Ok.
            if (!mOnlineReq)
            {
                mMenuList.Add("Cancel");
            }

            if (CheckSignedIn())
            {
                mWorld.GameLogic.SetGameState(mContinueGameState);
                mMarkForDelete = true;
            }
        }
        /// <summary>
        /// True when a signed-in gamer uses mPlayerIndex and, if mOnlineReq is set, is also signed
        /// into LIVE. A match that fails the LIVE check keeps the loop searching.
        /// </summary>
        bool CheckSignedIn()
        {
            for (int i = 0; i < SignedInGamer.SignedInGamers.Count; i++)
            {
                PlayerIndex player = SignedInGamer.SignedInGamers[i].PlayerIndex;
                if (player == mPlayerIndex)
                {
                    if (mOnlineReq)
                    {
                        if (SignedInGamer.SignedInGamers[i].IsSignedInToLive)
                        {
                            return true;
                        }
                    }
                    else
                    {
                        return true;
                    }
                    
                }
            }
            return false;
        }

        public override void Update(float elapsedTime)
        {
            if (mState == State.Intro)
            {
                if (mBuildTime < 1.0f)
                {
                    // Can overshoot 1 by one step; the next frame clamps it to 1 and enters Idle.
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
                // Polled every Idle frame, so a sign-in made through the guide ends the screen
                // with OK without any button press.
                if (CheckSignedIn())
                {
                    mTransition = Transition.OK;
                }

                if (mTransition != Transition.None)
                {
                    mState = State.Outro;
                }
            }

            if (mState == State.Outro)
            {
                if (mBuildTime > 0.0f)
                {
                    mBuildTime -= mBuildTimeSpeed * elapsedTime;
                }
                else
                {
                    // Deletion and the state change happen together, once, on the first frame the
                    // fade reaches zero.
                    mBuildTime = 0.0f;
                    mMarkForDelete = true;
                    if (mTransition == Transition.OK)
                    {
                        mWorld.GameLogic.SetGameState(mContinueGameState);
                    }
                    else
                    {
                        mWorld.GameLogic.SetGameState(GameLogic.GameState.GameInit);
                    }
                }
            }



        }
        /// <summary>
        /// Any index outside One to Four gives "invalid".
        /// </summary>
        static string PlayerIndexToString(PlayerIndex playerIndex)
        {
            string playerString = "invalid";
            
            switch (playerIndex)
            {
                case PlayerIndex.One:
                    playerString = "one";
                    break;
                case PlayerIndex.Two:
                    playerString = "two";
                    break;
                case PlayerIndex.Three:
                    playerString = "three";
                    break;
                case PlayerIndex.Four:
                    playerString = "four";
                    break;
            }


            return playerString;
        }
        public override void Draw(GfxMan gfxMan)
        {

            // Draws nothing once deletion has been requested.
            if (mMarkForDelete)
            {
                return;
            }
            float posY = 0;
            float sizeY = 40.0f;
            Color boxColor = new Color(0.0f, 0.0f, 0.0f, mBuildTime);


            if (mOnlineReq)
            {
                // The white backdrop reaches about 0.91 alpha when LIVE is required and 0.5
                // otherwise, scaled by mBuildTime.
                gfxMan.DrawQuad(new Vector2(-50, -50), new Vector2(900, 550), new Color(1f, 1f, 1f, mBuildTime / 1.1f));
            }
            else
            {
                gfxMan.DrawQuad(new Vector2(-50, -50), new Vector2(900, 550), new Color(1f, 1f, 1f, mBuildTime / 2.0f));
            }

            boxColor = Color.Black;
            boxColor = new Color(0.0f, 0.0f, 0.0f, mBuildTime);
            if (mOnlineReq)
            {
                posY = 100;
                gfxMan.DrawText("Controller " + PlayerIndexToString(mPlayerIndex) + " is not signed into Xbox LIVE", new Vector2(425, posY), boxColor, .8f, true);
                posY += sizeY;
                gfxMan.DrawText("Only Xbox LIVE players can access the Marketplace", new Vector2(425, posY), boxColor, .8f, true);
            }
            else
            {
                posY = 100;
                gfxMan.DrawText("Controller " + PlayerIndexToString(mPlayerIndex) + " is not signed in", new Vector2(425, posY), boxColor, 1.0f, true);
                posY += sizeY;
                gfxMan.DrawText("Would you like to sign in?", new Vector2(425, posY), boxColor, 1.0f, true);
            }

            posY = 0.0f;



            for (int i = 0; i < mMenuList.Count; ++i)
            {
                float scale = 1.0f;

                if (i == mSelection)
                {
                    // The exact comparison works because Intro stores exactly 1.0 on reaching
                    // Idle. During fades the selected entry stays at a fixed 1.2.
                    if (mBuildTime == 1.0f)
                    {
                        scale = 1.2f + mWorld.GetTextOscValue(0.17f);
                    }
                    else
                    {
                        scale = 1.2f;
                    }
                }

                // Even rows slide in from x 828 and odd rows from x 28 toward x 428, with row i at
                // y 210 + 40i. Example: at mBuildTime 0.5, Ok sits at x 628 and Cancel at x 228, y
                // 250.
                Vector2 initPos = (Vector2.Lerp(new Vector2(sSrcX, sSrcY), new Vector2(sDestX, sDestY), mBuildTime));

                if (i % 2 == 1)
                {
                    float offset = 400.0f;
                    float xSrc = sDestX - offset;
                    initPos = (Vector2.Lerp(new Vector2(xSrc, sDestY), new Vector2(sDestX, sDestY), mBuildTime));
                }

                gfxMan.DrawText(mMenuList.ElementAt(i), new Vector2(initPos.X, posY + initPos.Y), boxColor, scale, true);

                posY = posY + sizeY;
            }
        }
        public override bool IsDestructableEnemy()
        {
            return false;
        }

        public static string _GetEntityType()
        {
            return "SignIn";
        }
        public override string GetEntityType()
        {
            return _GetEntityType();
        }

        public override BoundingBox GetBoundingBox()
        {
            return new BoundingBox();
        }
        public override bool IsExempt()
        {
            return true;
        }

        /// <summary>
        /// Ignored outside Idle. B, or A on Cancel, picks Exit and then calls LockControls.
        /// </summary>
        protected override void OnButton(PlayerIndex playerIndex, Button button)
        { 
            if (mState == State.Idle)
            {
                if (button == Button.ButtonB ||
                    (button  == Button.ButtonA && mSelection == 1))
                {
                    mWorld.PlaySound(World.Sound.Chime);
                    mTransition = Transition.Exit;
                    LockControls();

                    return;
                }

                if (button == Button.ButtonA && mSelection == 0)
                {

                    // Without LIVE required, Ok opens the sign-in guide unless it is already
                    // showing, and the screen stays in Idle until polling sees the sign-in. With
                    // LIVE required, Ok only acknowledges the message and leaves via Exit, which
                    // sends the game to GameInit.
                    if (!mOnlineReq)
                    {
                        if (!Guide.IsVisible)
                        {
                            Guide.ShowSignIn(1, false);
                        }
                    }
                    else
                    {
                        mWorld.PlaySound(World.Sound.Chime);
                        mTransition = Transition.Exit;
                        LockControls();
                    }
               }
            }
        }
        
        /// <summary>
        /// Moves the selection only within the list and plays the select sound only when it
        /// actually moves; with a single entry it never moves.
        /// </summary>
        protected override void OnDir(Dir dir)
        {
            if (mState == State.Idle)
            {
                switch (dir)
                {
                    case Dir.Up:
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
