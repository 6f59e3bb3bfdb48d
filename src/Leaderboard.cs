/*
 * Highscore menu screen that finds the HighscoreComponent among the game's components and lists
 * its scores as numbered text rows. A state machine in Update drives mBuildTime, which Draw uses
 * both as text alpha and as the slide-in factor. Intro raises it to 1, Idle waits for an exit
 * button, and Outro lowers it to 0, then deletes the screen and returns the game to GameInit.
 * Input is only handled in Idle. X switches between the full list and the one filtered by the
 * master player, rebuilds the rows and replays the intro.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Highscores;
using Microsoft.Xna.Framework.GamerServices;

namespace Jalletro
{
    class Leaderboard : Menu, IDisposable
    {
        private List<String> mMenuList;
        private int mSelection;

        /// <summary>
        /// Animation progress from 0 to 1. It starts at 0 because it is never assigned in the
        /// constructor.
        /// </summary>
        private float mBuildTime;
        /// <summary>
        /// Progress gained per unit of elapsedTime, so a full intro or outro takes about 1/2.1 ≈
        /// 0.48 units.
        /// </summary>
        private float mBuildTimeSpeed;
        /// <summary>
        /// Even rows slide horizontally from X 828 to X 328 at Y 130.
        /// </summary>
        const float sDestY = (130.0f);
        const float sDestX = (328);
        const float sSrcY = (130.0f);
        const float sSrcX = (828);

        const float sTitleDestY = (210.0f);
        const float sTitleDestX = (428);
        const float sTitleSrcY = (210f);
        const float sTitleSrcX = (-428);

        /// <summary>
        /// Number of rows shown at once, starting from mSelection.
        /// </summary>
        const int sNumRows = 8;

        State mState;
        bool mExit;
        enum State
        {
            Intro,
            Idle,
            Outro
        }

        /// <summary>
        /// True shows scores filtered by the master player's index, labelled "Local". False shows
        /// the full list, labelled "Online".
        /// </summary>
        bool mFilter;
        HighscoreComponent mHSC;

        /// <summary>
        /// Picks which button leaves the screen: A when coming from game over, B otherwise.
        /// </summary>
        bool mFromGameOver;

        public Leaderboard(World world, bool fromGameOver) :base(world)
        {
            mBuildTimeSpeed = 2.1f;
            mState = State.Intro;
            mMenuList = new List<string>();
            mSelection = 0;
            mExit = false;
            mFilter = false;

            // Searches the game's component collection with FilterHighscore as the predicate. The
            // screen cannot work without the component, so a missing one throws.
            mHSC = HighscoreComponent.Find(
                mWorld.GameLogic.BaseGame.Game1.Components,
                FilterHighscore) as HighscoreComponent;
            if (mHSC == null)
            {
                throw new InvalidOperationException("You must have initialized the highscore component to use HighscoreScreen.");
            }
            UpdateScores(mFilter);
            mFromGameOver = fromGameOver;
        }

        #region Highscore methods

        /// <summary>
        /// Method that returns whether a game component is of type HighscoreComponent.
        /// </summary>
        protected static bool FilterHighscore(Microsoft.Xna.Framework.IGameComponent gc)
        {
            return (gc is HighscoreComponent);
        }

        public void Dispose()
        {
        }

        private void HighscoresChanged(HighscoreComponent sender, Highscore highestScore)
        {
        }

        private void UpdateScores(bool filter)
        {
            // Fixed buffer of 300 entries. GetHighscores fills it and returns how many entries are
            // valid.
            Highscore[] scores = new Highscore[300];

            int numScores = 0;
            if (filter)
            {
                // If reading the master index or running the filtered query throws, the unfiltered
                // list is shown instead.
                try
                {
                    PlayerIndex masterIndex= mWorld.GameLogic.GetMasterIndex();
                    numScores = mHSC.GetHighscores(scores, masterIndex);
                }
                catch
                {
                    numScores = mHSC.GetHighscores(scores);
                }
            }
            else
            {
                numScores = mHSC.GetHighscores(scores);
            }

            mMenuList = new List<string>();

            for (int q = 0; q < numScores; q++)
            {
                // Builds a row such as "1. Name  12,345". The n0 format adds group separators for
                // the current culture and drops decimals.
                mMenuList.Add( (q + 1).ToString() + ". " + scores[q].Gamer + "  " + String.Format("{0:n0}", scores[q].Score));
            }
        }
        #endregion
        public override void Update(float elapsedTime)
        {
            switch (mState)
            {
                case State.Intro:
                    // With elapsedTime 0.1, each frame adds 0.21, reaching 1.05 after five frames.
                    // The clamp to 1 and the switch to Idle happen on the following frame.
                    if (mBuildTime < 1.0f)
                    {
                        mBuildTime += (mBuildTimeSpeed * elapsedTime);
                    }
                    else
                    {
                        mBuildTime = 1.0f;
                        mState = State.Idle;
                    }
                    break;
            }


            // Placed between the two switches, so an exit request starts Outro within the same
            // frame.
            if (mState == State.Idle)
            {
                if( mExit )
                {
                    mState = State.Outro;
                }
            }

            switch (mState)
            {
                case State.Outro:
                    if (mBuildTime > 0.0f)
                    {
                        mBuildTime -= (mBuildTimeSpeed * elapsedTime);
                    }
                    else
                    {
                        mBuildTime = 0.0f;
                        mMarkForDelete = true;
                        // Runs whether or not the screen came from game over.
                        mWorld.GameLogic.SetGameState(GameLogic.GameState.GameInit);
                        mWorld.GameLogic.UnPauseGame();
                    }
                    break;
            }
        }
        public override void Draw(GfxMan gfxMan)
        {
            float insY = 0.0f;
            float deltaInsY = 30.0f;
            float scale = 0.8f;

            Color textColor = new Color(0.0f, 0.0f, 0.0f, mBuildTime);

            String OnlineString= "";
            textColor = new Color(0.0f, 0.0f, 0.0f, mBuildTime);
            // Without the filter, a grey note about where online scores come from is also drawn.
            if (mFilter)
            {
                OnlineString = "Local";
            }
            else
            {
                if (!Guide.IsTrialMode)
                {
                    OnlineString = "Online";
                }
                else
                {
                    OnlineString = "Online Scores Not Availible in Trial Mode";
                }

                textColor = new Color(0.5f, 0.5f, 0.5f, mBuildTime);
                gfxMan.DrawText("Scores are P2P and download from", new Vector2(72, 390.0f),  textColor, 0.5f, false);
                gfxMan.DrawText("currently online Graphspacer players.", new Vector2(72, 410.0f), textColor, 0.5f, false);
            }

            textColor = new Color(0.0f, 0.0f, 0.0f, mBuildTime);
            gfxMan.DrawText("Highscores", new Vector2(425.0f, 80.0f), textColor, 1.4f, true);
            Color valueColor = new Color(1.0f, 0.0f, 0.0f, mBuildTime);
            gfxMan.DrawText(OnlineString, new Vector2(425.0f, 110.0f), valueColor, 0.7f, true);


            // The visible window begins at mSelection. The index only advances when a row is
            // drawn, so once it passes the end of the list the remaining iterations draw nothing.
            int index = mSelection;
            for (int q = 0; q < sNumRows; q++)
            {
                if (index < mMenuList.Count && index >= 0)
                {
                    Vector2 pos = Vector2.Lerp(new Vector2(sSrcX, sSrcY), new Vector2(sDestX, sDestY), mBuildTime);

                    // Odd rows start at X 328 - 500 = -172, so alternate rows slide in from
                    // opposite sides. At mBuildTime 0.5, even rows sit at X 578 and odd rows at X
                    // 78.
                    if( (q % 2) == 1 )
                    {
                        float w= 500.0f;
                        float destX = sDestX - w;
                        pos = Vector2.Lerp(new Vector2(destX, sSrcY), new Vector2(sDestX, sDestY), mBuildTime);
                    }
                    gfxMan.DrawText(mMenuList[index], new Vector2(pos.X, insY + pos.Y), textColor, scale, false);
                    // Rows are spaced 30 apart from Y 130, and only drawn rows advance the offset.
                    insY += deltaInsY;
                    index++;
                }
            }

            scale = 0.6f;
            deltaInsY = 30.0f;
            insY = 400;

            {
                // The label names the mode that pressing X switches to, not the current one.
                String title = "(X) Local Scores";

                if (mFilter)
                {
                    title = "(X) Online Scores";
                }
                gfxMan.DrawText(title, new Vector2(425.0f, insY), textColor, scale, true);
                insY += deltaInsY;
            }

            if (mFromGameOver)
            {
                // This prompt matches the exit button that OnButton accepts for this case.
                gfxMan.DrawText("(A) Continue", new Vector2(425.0f, insY), textColor, scale, true);
            }
            else
            {
                gfxMan.DrawText("(B) Back", new Vector2(425.0f, insY), textColor, scale, true);
            }
            insY += deltaInsY;
        }

        //---------------------------------------------------
        //	IsDestructableEnemy
        //---------------------------------------------------
        public override bool IsDestructableEnemy()
        {
            return false;
        }

        public static String _GetEntityType()
        {
            return "LeaderBoard";
        }

        //---------------------------------------------------
        //	GetEntityType
        //---------------------------------------------------
        public override String GetEntityType()
        {
            return _GetEntityType();
        }

        //---------------------------------------------------
        //	GetBoundingBox
        //---------------------------------------------------
        public override BoundingBox GetBoundingBox()
        {
            // Returns an empty box, since the screen takes no part in collisions.
            return new BoundingBox();
        }

        //---------------------------------------------------
        //	IsExempt
        //---------------------------------------------------
        public override bool IsExempt()
        {
            return true;
        }

        /// <summary>
        /// All input is ignored outside Idle, so presses during the intro or outro animations do
        /// nothing. After an exit is requested, controls are locked and Update takes the screen
        /// through Outro.
        /// </summary>
        protected override void OnButton(PlayerIndex playerIndex, Button button)
        {
            if (mState == State.Idle)
            {
                if (mFromGameOver)
                {
                    if (button == Button.ButtonA)
                    {
                        mExit = true;
                        mWorld.PlaySound(World.Sound.Chime);
                        LockControls();
                    }
                }
                else if (button == Button.ButtonB)
                {
                    mExit = true;
                    mWorld.PlaySound(World.Sound.Chime);
                    LockControls();
                }
                // X is checked separately from the exit buttons, so it works in both modes.
                if (button == Button.ButtonX)
                {
                    mWorld.PlaySound(World.Sound.Select);
                    if (mFilter)
                    {
                        mFilter = false;
                    }
                    else
                    {
                        mFilter = true;
                    }
                    // After rebuilding, the window returns to the top and the intro replays from
                    // 0. This also blocks input until the rows have slid back in.
                    UpdateScores(mFilter);
                    mSelection = 0;
                    mState = State.Intro;
                    mBuildTime = 0.0f;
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
                        if (mSelection > 0)
                        {
                            mWorld.PlaySound(World.Sound.Select);
                            mSelection--;
                        }
                        break;
                    case Dir.Down:
                        // Keeps mSelection between 0 and Count - 1. With an empty list the bound
                        // is -1, so Down does nothing.
                        if (mSelection < (mMenuList.Count - 1))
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
