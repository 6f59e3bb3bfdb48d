/*
 * Runs the game's top-level state machine. Each Update call advances mGameState by one step:
 * building the main menu, routing menu choices through a sign-in screen, setting up and playing
 * levels, spawning enemy waves, ending levels and submitting scores. It then reads pad input and
 * passes the pause flag to World. Most screens are World entities: a state adds its entity when
 * none of that type exists, and moves on when the entity is gone or when outside code sets State.
 * Lives, shields, level and wave counters live here, while score and hit statistics live in World.
 * During play only the master pad steers the ship.
 */
using System;
using System.Text;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using System.Xml.Serialization;

namespace Jalletro
{
    class GameLogic
    {
        /// <summary>
        /// The states fall into menus (GameInit through Options, plus SignIn), pausing
        /// (PauseOptions, Paused), level flow (LevelPreInit through LevelOver) and tutorial
        /// (TutorialInit, Tutorial); IsInGame decides which of them count as play for the HUD.
        /// </summary>
        public enum GameState
        {
            GameInit,
            GameMainMenu,
            UnlockGame,
            UnlockGameExit,
            Leaderboard,
            LeaderboardGameOver,
            Options,
            PauseOptions,
            Paused,
            /// <summary>
            /// Entered only through TransitionSignIn; Update does nothing in this state, so leaving
            /// it needs a State or SetGameState call from outside this class.
            /// </summary>
            SignIn,
            /// <summary>
            /// Level flow runs LevelPreInit to LevelInit, then LevelIntro to LevelPlay to
            /// LevelOver, and back to LevelInit for the next level or on to LeaderboardGameOver;
            /// nothing in this class moves LevelInit on to LevelIntro.
            /// </summary>
            LevelPreInit,
            LevelInit,
            LevelIntro,
            LevelPlay,
            LevelOver,
            Tutorial,
            TutorialInit,

        }
        /// <summary>
        /// Duration handed to UserShip.EnableShields at level start, at each new wave, on respawn
        /// and on each shield use.
        /// </summary>
        public const float sShieldTime = 3f;

        private World mWorld;
        private UserShip mUserShip;

        /// <summary>
        /// Wave interval, compared with mWaveTimer, which accumulates the elapsedTime passed to
        /// Update.
        /// </summary>
        const float sWaveTime = 10f;
        private GameState mGameState;
        /// <summary>
        /// Stays null until LoadContent runs, and GameInit hands it to the main menu, so
        /// LoadContent must come before the first Update for the menu to get a title.
        /// </summary>
        private VectorObj mTitleObj = null;
        private int mLives;
        /// <summary>
        /// Index of the next wave within the current level; InitLevel zeroes it and SpawnEnemies
        /// increments it once per wave.
        /// </summary>
        private int mWave;
        private float mWaveTimer;
               
        /// <summary>
        /// Per-wave cap on the normal and circle enemy counts.
        /// </summary>
        private const int maxEnemy = 40;

        /// <summary>
        /// Kept after the menu entity leaves the world, so the GameMainMenu state can still read
        /// the transition it chose.
        /// </summary>
        private GameMainMenu mMainMenu;
        /// <summary>
        /// Non-null means tutorial mode (see IsTutorial); it is set in TutorialInit and cleared
        /// only when the tutorial ends through game over.
        /// </summary>
        private Tutorial mTutorial;

        Jalletro mBaseGame;

        /// <summary>
        /// Set by losing the last life outside the tutorial, by PauseQuitGame, or by the trial
        /// level limit; LevelPlay and Tutorial react to it, and InitGame clears it.
        /// </summary>
        private bool mGameOver;
        /// <summary>
        /// This pad steers the ship during play and its gamer receives the high score entry; it
        /// defaults to player one.
        /// </summary>
        private PlayerIndex mMasterPlayerIndex;

        /// <summary>
        /// Time accumulated while nobody is signed in; after 2 the sign-in guide is requested.
        /// </summary>
        private float mSignInDelay;

        private GameMainMenu.Transition mTransition;
        private int mLevel;
        /// <summary>
        /// Set by PauseGame, cleared only by UnPauseGame, and passed to World.PauseWorld at the end
        /// of every Update.
        /// </summary>
        private bool mPause;
        /// <summary>
        /// Spare shields spent by DoUseShield outside the tutorial; AddLives caps them at
        /// sLivesMax.
        /// </summary>
        private int mShields;

        internal Jalletro BaseGame
        {
            get { return mBaseGame; }
            set { mBaseGame = value; }
        }

        /// <summary>
        /// Multiplier applied to the level-end bonus in CalcBonus.
        /// </summary>
        int sBonusScale = 10;

        /// <summary>
        /// Cap for both lives and shields in AddLives; InitGameIG's starting values of 3 are below
        /// it.
        /// </summary>
        const int sLivesMax = 5;
        /// <summary>
        /// HUD icon layout. Because x advances before each draw, the first icon sits at sLifeX +
        /// sLifeGap = 60.
        /// </summary>
        float sLifeX = 20f;
        float sLifeY = 14f;
        float sLifeGap = 40f;
        float sLifeScale = 20f;

        public GameState State
        {
            get { return mGameState; }
            set { mGameState = value; }
        }
        public GameState GetGameState()
        {
            return mGameState;
        }

        public void SetGameState(GameState state)
        {
            mGameState = state;
        }

        /// <summary>
        /// Starts in GameInit so the first Update resets the world and opens the main menu.
        /// </summary>
        public GameLogic(Jalletro baseGame, World world)
        {
            mWorld = world;
            
            mGameState = GameState.GameInit;
            mPause = false;
            mUserShip = null;
            mBaseGame = baseGame;
            mGameOver = false;
            mTransition = GameMainMenu.Transition.Game;
            mMasterPlayerIndex = PlayerIndex.One;

            mTutorial = null;
        }

        public void SetMasterIndex(PlayerIndex playerIndex)
        {
            mMasterPlayerIndex = playerIndex;
        }

        public PlayerIndex GetMasterIndex()
        {
            return mMasterPlayerIndex;
        }

        // initializes all the stuff needed for a new game.
        private void InitGame()
        {
            mWorld.Reset();
                   
            mWorld.ClearAllEntity();
            

            // The tutorial returns to GameInit on game over, so clearing the flag here keeps the
            // next session from ending at once.
            mGameOver = false;
        }
        
        /// <summary>
        /// Per-game values, set once in LevelPreInit rather than per level: level 1, three lives,
        /// three shields and zero score.
        /// </summary>
        private void InitGameIG()
        {
            mLevel = 1;
            mLives = 3;
            mShields = 3;
            mWorld.Score = 0;
        }

        public void AddUserShip()
        {
            // A ship is created only when World holds none, so a ship that survived the previous
            // level is reused and mUserShip keeps pointing at it.
            if (mWorld.GetEntityCount(UserShip._GetEntityType()) == 0)
            {
                mUserShip = new UserShip(mWorld);
                mWorld.AddEntityDeferredFront(mUserShip);

                mWorld.SetUserShip(mUserShip);

                // Places the ship at half the world bounds; for example, bounds of 1280 by 720
                // give 640, 360.
                mUserShip.Position.X = mWorld.GetBounds().X / 2;
                mUserShip.Position.Y = mWorld.GetBounds().Y / 2;
            }
        }

        public void RemoveUserShip()
        {
            // mUserShip is null until AddUserShip has created a ship, so this needs that to have
            // happened first.
            mUserShip.MarkForDelete = true;
        }

        public bool IsTutorial()
        {
            bool ret = false;

            if (mTutorial != null)
                ret = true;

            return ret;
        }
        
        /// <summary>
        /// Runs once per level from LevelIntro. It ensures a ship exists, zeroes the wave index and
        /// timer so SpawnEnemies starts a fresh schedule, resets World's stats and gives the ship
        /// starting shields.
        /// </summary>
        private void InitLevel()
        {
            AddUserShip();
                       
            mWave = 0;
            mWaveTimer = 0;
            mWorld.StatsReset();
            mUserShip.EnableShields(sShieldTime);
      
        }

        public void LoadContent(ContentManager content)
        {
            mTitleObj = new VectorObj(mWorld);
            // The title outline is read from Content/Title.asc and scaled up by five.
            mTitleObj.LoadFromAsc(System.IO.Path.Combine("Content", "Title.asc"));
            mTitleObj.Scale = 5.0f;

            
        }

        private void SpawnEnemies(float elapsedTime)
        {
            // Waves keep coming while mWave < 2 * mLevel: level 1 gets waves 0 and 1, and level 3
            // gets six waves.
            if (mWave - mLevel < mLevel)
            {
                // A wave starts when the timer passes sWaveTime or when fewer than three
                // destructible enemies remain. Clearing the field therefore brings the next wave
                // at once, including the first wave of a level.
                mWaveTimer += elapsedTime;
           

                //Start Random Wave
                if (mWaveTimer > sWaveTime || mWorld.GetDestructableEnemyCount() < 3)
                {
                    mWaveTimer = 0;

                    //Normal Enemies
                    int count = mLevel * 4;
                    // Level 3 gives 12 normal enemies; level 10 and above give the cap of 40.
                    count = Math.Min(count, maxEnemy);

                    for (int i = 0; i < count; i++)
                    {
                        Entity e = new NormalEnemy(mWorld);
                        e.Position = mWorld.GetRandomEdgeBoundPosDet();
                        mWorld.AddEntity(e);
                    }

                    // Black holes come on waves 4, 9, 14 and so on, only after level 5. Count is
                    // already at least 24 by then, so exactly five arrive.
                    if (mWave % 5 == 4 && mLevel > 5)
                    {
                        //Black Holes
                        count = Math.Min(count, 5);

                        for (int i = 0; i < count; i++)
                        {
                            Entity e = new BlackHoleEnemy(mWorld);
                            e.Position = mWorld.GetRandomEdgeBoundPosDet();
                            // Unlike the other enemies, black holes are pulled 10 units inside the
                            // border after being placed on the edge.
                            e.Position = mWorld.MoveInsideBorder(e.Position, 10.0f);
                            mWorld.AddEntity(e);
                        }
                    }
                    if (mWave > 1)
                    {
                        //Circles
                        count = mLevel * 2;
                        // Circles start with the third wave (index 2), at two per level, so level
                        // 4 adds 8 of them.
                        count = Math.Min(count, maxEnemy);
                        for (int i = 0; i < count; i++)
                        {
                            Entity e = new CircleEnemy(mWorld);
                            e.Position = mWorld.GetRandomEdgeBoundPosDet();
                            mWorld.AddEntity(e);
                        }
                    }
                    
                    if (mWave > 2)
                    {
                        // Line enemies follow a top-up rule checked only when a wave starts. From
                        // wave index 3, 7, 11 and 16 the target rises to 1, 2, 3 and 4, and one is
                        // added when exactly the previous number exist.
                        if (mWorld.GetEntityCount(new LineEnemy(mWorld)) == 0)
                        {
                            //Line (5)
                            Entity e = new LineEnemy(mWorld);
                            mWorld.AddEntity(e);
                        }
                    }

                    if (mWave > 6)
                    {
                        if (mWorld.GetEntityCount(new LineEnemy(mWorld)) == 1)
                        {
                            //Line (5)
                            Entity e = new LineEnemy(mWorld);
                            mWorld.AddEntity(e);
                        }
                    }
                    if (mWave > 10)
                    {
                        if (mWorld.GetEntityCount(new LineEnemy(mWorld)) == 2)
                        {
                            //Line (5)
                            Entity e = new LineEnemy(mWorld);
                            mWorld.AddEntity(e);
                        }
                    }
                    if (mWave > 15)
                    {
                        if (mWorld.GetEntityCount(new LineEnemy(mWorld)) == 3)
                        {
                            //Line (5)
                            Entity e = new LineEnemy(mWorld);
                            mWorld.AddEntity(e);
                        }
                    }
                    
                    // Each new wave refreshes the shields, then advances the index that the
                    // thresholds above compared against before this increment.
                    mUserShip.EnableShields(sShieldTime);
                    mWave++;
                }
            }


           
            
            // Big boxes are topped up every frame, not per wave, so a destroyed one returns at
            // once. Each threshold adds one when exactly the previous number exist, so up to 3
            // exist at a time past wave 12.
            if (mWave > 1)
            {
                if (mWorld.GetEntityCount(new BigBoxEnemy(mWorld)) == 0)
                {
                    BigBoxEnemy bigBox;
                    bigBox = new BigBoxEnemy(mWorld);
                    mWorld.AddEntity(bigBox);
                }
            }
            if (mWave > 4)
            {
                if (mWorld.GetEntityCount(new BigBoxEnemy(mWorld)) == 1)
                {
                    BigBoxEnemy bigBox;
                    bigBox = new BigBoxEnemy(mWorld);
                    mWorld.AddEntity(bigBox);
                }
            }
            if (mWave > 12)
            {
                if (mWorld.GetEntityCount(new BigBoxEnemy(mWorld)) == 2)
                {
                    BigBoxEnemy bigBox;
                    bigBox = new BigBoxEnemy(mWorld);
                    mWorld.AddEntity(bigBox);
                }
            }

        }

        /// <summary>
        /// Only drawn in play outside the tutorial. n0 groups digits, so 1234567 shows as "Score
        /// 1,234,567" under a comma-grouping culture.
        /// </summary>
        public void Draw()
        {
            if (IsInGame())
            {
                if (!IsTutorial())
                {
                    String str = string.Format("Score {0:n0}", mWorld.Score);

                    mWorld.GfxMan.DrawText (str, new Vector2(620.0f, 5), Color.Black, 0.8f, false);

                    DrawLives(mWorld.GfxMan);
                }
            }
        }

        /// <summary>
        /// Accuracy is a whole percentage, truncated, times hits times sBonusScale. For example, 50
        /// hits from 100 shots give 50 * 50 * 10 = 25000.
        /// </summary>
        public int CalcBonus()
        {
            int accuracy = (int)(((float)mWorld.EnemyHit / (float)mWorld.ShotsFired)*100.0f);
            return accuracy*mWorld.EnemyHit*sBonusScale;
        }
        
        /// <summary>
        /// Each extra life also grants two shields, and both are capped at 5. From 4 lives and 4
        /// shields, AddLives(1) gives 5 and 5 and plays the sound. At 5 and 5 nothing changes, so
        /// no sound plays.
        /// </summary>
        public void AddLives(int lives)
        {
            int oldLives = mLives;
            int oldShields = mShields;

            mLives += lives;
            mShields += lives * 2;
            mLives = Math.Min(mLives, sLivesMax);
            mShields = Math.Min(mShields, sLivesMax);

            if (oldLives != mLives || oldShields != mShields)
            {
                mWorld.PlaySound(World.Sound.ExtraMan);
            }
        }

        /// <summary>
        /// Draws max(lives, shields) icons, each showing a ship if its index is below the lives and
        /// a shield if it is below the shields. For example, 2 lives and 4 shields give icons at x
        /// 60, 100, 140 and 180, with ships on the first two and shields on all four.
        /// </summary>
        public void DrawLives(GfxMan gfxMan)
        {
            float x = sLifeX;
            BigShipObj vecObj = new BigShipObj();

            for (int i = 0; i < Math.Max(mShields, mLives); i++)
            {
                 
                
                x+=sLifeGap;
                vecObj.Size = sLifeScale;
                vecObj.Position =  new Vector2(x, sLifeY);
                if (i < mLives)
                {
                    vecObj.DrawShip = true;
                }
                else
                {
                    vecObj.DrawShip = false;
                }

                if (i < mShields)
                {
                    vecObj.DrawShields = true;
                }
                else
                {
                    vecObj.DrawShields = false;
                }
                vecObj.ShieldSize = sLifeScale;
                vecObj.Draw(gfxMan);
            }
        }

        public void UnPauseGame()
        {
            mPause = false;
        }

        /// <summary>
        /// Pause requests outside LevelPlay and Tutorial are ignored, so Start in menus does
        /// nothing here.
        /// </summary>
        public void PauseGame()
        {
            if (mGameState == GameState.LevelPlay || mGameState == GameState.Tutorial)
            {
                mPause = true;
            }
        }

        public bool IsPaused()
        {
            return mPause;
        }

        /// <summary>
        /// Builds one JoyPadState per pad and frame, and forwards it to World.UpdateControl unless
        /// the system guide is showing.
        /// </summary>
        private void DoJoyControl(PlayerIndex playerIndex, float elapsedTime, bool preferRightStick)
        {
            JoyPadState joyPadState = new JoyPadState();

            // Players who move with the right stick get it copied into LeftStickPos, so World
            // always reads movement from that one field.
            if (preferRightStick)
            {
                joyPadState.LeftStickPos = GamePad.GetState(playerIndex).ThumbSticks.Right;
            }
            else
            {
                joyPadState.LeftStickPos = GamePad.GetState(playerIndex).ThumbSticks.Left;                
            }

            Vector2 newPos;
            bool dPad = false;
            // A pressed D-pad direction overrides the matching stick axis.
            if (GamePad.GetState(playerIndex).DPad.Left == ButtonState.Pressed)
            {
                joyPadState.LeftStickPos.X = -1;
                dPad = true;
            }
            if (GamePad.GetState(playerIndex).DPad.Right == ButtonState.Pressed)
            {
                joyPadState.LeftStickPos.X = 1;
                dPad = true;
            }
            if (GamePad.GetState(playerIndex).DPad.Up == ButtonState.Pressed)
            {
                joyPadState.LeftStickPos.Y = 1;
                dPad = true;
            }
            if (GamePad.GetState(playerIndex).DPad.Down == ButtonState.Pressed)
            {
                joyPadState.LeftStickPos.Y = -1;
                dPad = true;
            }
            // Normalizing keeps D-pad diagonals at unit length: (1, 1) becomes about (0.707,
            // 0.707). Stick input alone is not normalized.
            if (dPad)
            {
                newPos = new Vector2(joyPadState.LeftStickPos.X, joyPadState.LeftStickPos.Y);
                newPos.Normalize();
                joyPadState.LeftStickPos.X = newPos.X;
                joyPadState.LeftStickPos.Y = newPos.Y;
            }

            // Flips Y so that pushing up on the pad gives a negative Y.
            joyPadState.LeftStickPos.Y = -joyPadState.LeftStickPos.Y;
            joyPadState.ButtonA = GamePad.GetState(playerIndex).Buttons.A;
            joyPadState.ButtonB = GamePad.GetState(playerIndex).Buttons.B;
            joyPadState.ButtonX = GamePad.GetState(playerIndex).Buttons.X;
            joyPadState.ButtonStart = GamePad.GetState(playerIndex).Buttons.Start;
            joyPadState.mPlayerIndex = playerIndex;
                       

            // While the guide is visible, neither Start nor movement is passed on.
            if (!Guide.IsVisible)
            {
                if (joyPadState.ButtonStart == ButtonState.Pressed)
                    PauseGame();

                mWorld.UpdateControl(joyPadState, elapsedTime);
            }
        }
        



        /// <summary>
        /// Any value outside One to Four maps to 0.
        /// </summary>
        private int PlayerIndexToInt(PlayerIndex playerIndex)
        {
            switch (playerIndex)
            {
                case PlayerIndex.One: return 0;
                case PlayerIndex.Two: return 1;
                case PlayerIndex.Three: return 2;
                case PlayerIndex.Four: return 3;
            }
            return 0;
        }

        /// <summary>
        /// Indexes outside 0 to 3 map to PlayerIndex.Four.
        /// </summary>
        private PlayerIndex IntToPlayerIndex(int index)
        {
            switch (index)
            {
                case 0: return PlayerIndex.One;
                case 1: return PlayerIndex.Two;
                case 2: return PlayerIndex.Three;
                case 3: return PlayerIndex.Four;
            }
            return PlayerIndex.Four;
        }

        private void UpdateControls(float elapsedTime)
        {
            // With nobody signed in and the guide hidden, time accumulates and the sign-in guide
            // is requested once it passes 2. The counter resets only when someone signs in.
            if (Gamer.SignedInGamers.Count == 0)
            {
                if (!Guide.IsVisible)
                {
                    mSignInDelay += elapsedTime;
                    if (mSignInDelay > 2.0f)
                    {
                        Guide.ShowSignIn(1, false);
                    }
                }
            }
            else
            {
                mSignInDelay = 0.0f;
            }
            
            // Marks which of the four pads belong to signed-in gamers, so the loop below can read
            // the rest separately.
            bool[] playerIndexUse = new bool[4];

            for (int i = 0; i < 4; i++)
            {
                playerIndexUse[i] = false;
            }

            for (int i = 0; i < Gamer.SignedInGamers.Count; i++)
            {
                playerIndexUse[PlayerIndexToInt(Gamer.SignedInGamers[i].PlayerIndex)] = true;
            }



            // On the sign-in screen only the master pad is read, with the left stick, even when
            // nobody is signed in.
            if (mGameState == GameState.SignIn)
            {
                DoJoyControl(GetMasterIndex(), elapsedTime, false);
            }
            else
            {
                // Outside SignIn, when nobody is signed in, no pad input reaches the world this
                // frame.
                if (Gamer.SignedInGamers.Count > 0)
                {
                    // In play, only the master pad drives the ship. GetSignedInGamer throws if the
                    // master is not signed in, and the game pauses until the master signs in again.
                    if (IsInGame() || IsTutorial())
                    {
                        // The disconnect check runs before reading the gamer's stick preference,
                        // so a pulled pad pauses play even when the lookup succeeds.
                        try
                        {
                            CheckJoyConnect(mMasterPlayerIndex);

                            bool preferRightStick;

                            preferRightStick = GetSignedInGamer(mMasterPlayerIndex).GameDefaults.MoveWithRightThumbStick;
                            DoJoyControl(mMasterPlayerIndex, elapsedTime,preferRightStick);
                        }
                        catch
                        {
                            PauseGame();
                        }
                    }
                    else
                    {
                        // In menus, each signed-in gamer's pad is read with that gamer's stick
                        // preference.
                        for (int i = 0; i < Gamer.SignedInGamers.Count; i++)
                        {
                            PlayerIndex playerIndex = Gamer.SignedInGamers[i].PlayerIndex;
                            bool preferRightStick = false;
                            if (Gamer.SignedInGamers[i].GameDefaults.MoveWithRightThumbStick == true)
                            {

                                preferRightStick = true;
                            }

                            DoJoyControl(playerIndex, elapsedTime, preferRightStick);
                        }
                        //Do remaining controllers
                        for (int i = 0; i < 4; i++)
                        {
                            // Pads with no signed-in gamer are still read with the left stick, so
                            // they can also work the menus.
                            if (playerIndexUse[i] == false)
                            {
                                DoJoyControl(IntToPlayerIndex(i), elapsedTime, false);
                            }
                        }
                    }
                }
            }
        }

        private void CheckJoyConnect(PlayerIndex playerIndex)
        {
            // IsControllerDisconnected reads mMasterPlayerIndex, so the result is always about the
            // master pad.
            if (IsControllerDisconnected())
            {
                PauseGame();
            }
        }

        public bool IsControllerDisconnected()
        {
            if (GamePad.GetState(mMasterPlayerIndex).IsConnected == false)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the first signed-in gamer on the given pad. If none matches, a plain Exception
        /// is thrown, which UpdateControls turns into a pause.
        /// </summary>
        public SignedInGamer GetSignedInGamer(PlayerIndex playerIndex)
        {
            if (Gamer.SignedInGamers.Count > 0)
            {
                for (int i = 0; i < Gamer.SignedInGamers.Count; i++)
                {
                    if (Gamer.SignedInGamers[i].PlayerIndex == playerIndex)
                    {
                        return Gamer.SignedInGamers[i];
                    }
                }
            }
            throw new Exception();
        }

        /// <summary>
        /// Switches to SignIn and adds a SignIn entity for the master pad, carrying the state to
        /// enter afterwards.
        /// </summary>
        void TransitionSignIn(GameState gameState)
        {
            mGameState = GameState.SignIn;
            SignIn signIn = new SignIn(mWorld, GetMasterIndex(), gameState, false);
            mWorld.AddEntity(signIn);
        }


        public bool IsInGame()
        {
            // Menus, the sign-in screen and both tutorial states count as out of game. Paused,
            // PauseOptions, LevelOver and LeaderboardGameOver count as in game, so the HUD stays
            // visible on those screens.
            if (mGameState == GameState.GameInit ||
                mGameState == GameState.GameMainMenu ||
                mGameState == GameState.LevelPreInit ||
                mGameState == GameState.Leaderboard ||
                mGameState == GameState.UnlockGame ||
                mGameState == GameState.UnlockGameExit ||
                mGameState == GameState.Options ||
                mGameState == GameState.Tutorial ||
                mGameState == GameState.TutorialInit ||

                mGameState == GameState.SignIn)
            {
                return false;
            }
            return true;
        }

        public void ForceMainMenuState()
        {
            // Only the UnlockGame screen is sent back to GameInit; other states are left alone.
            if (mGameState == GameState.UnlockGame)
            {
                mGameState = GameState.GameInit;
            }
        }

        /// <summary>
        /// Each call performs one state step first, then reads input, then applies the pause flag.
        /// A Start press read in this call reaches World at once, but the switch to Paused waits
        /// for the next call.
        /// </summary>
        public void Update(float elapsedtime)
        {
            if (mGameState == GameState.GameInit)
            {
                InitGame();
                mGameState = GameState.GameMainMenu;
                // The menu is created only if none is already in the world, so re-entering
                // GameInit does not stack a second menu.
                if (mWorld.GetEntityCount(GameMainMenu._GetEntityType()) == 0)
                {
                    mWorld.PlayTitleMusic();
                    mMainMenu = new GameMainMenu(mWorld, mTitleObj);
                    mWorld.AddEntity(mMainMenu);
                }
            }
            else if (mGameState == GameState.SignIn)
            {
            }
            else if (mGameState == GameState.GameMainMenu)
            {
                // The choice is copied every frame but acted on only after the menu entity has
                // left the world.
                mTransition = mMainMenu.mTransition;
                if (mWorld.GetEntityCount(GameMainMenu._GetEntityType()) == 0)
                {
                    if (mTransition == GameMainMenu.Transition.Game)
                    {
                        TransitionSignIn(GameState.LevelPreInit);
                    }
                    else if (mTransition == GameMainMenu.Transition.Leaderboard)
                    {
                        mGameState = GameState.Leaderboard;
                    }
                    else if (mTransition == GameMainMenu.Transition.Options)
                    {
                        mGameState = GameState.Options;
                    }
                    else if (mTransition == GameMainMenu.Transition.Tutorial)
                    {
                        TransitionSignIn(GameState.TutorialInit);
                    }
                    else if (mTransition == GameMainMenu.Transition.UnlockGame)
                    {
                        TransitionSignIn(GameState.UnlockGame);
                    }
                    else if (mTransition == GameMainMenu.Transition.Exit)
                    {
                        // In trial mode, exiting goes through sign-in to the unlock offer instead
                        // of closing the game.
                        if (Guide.IsTrialMode)
                        {
                            TransitionSignIn(GameState.UnlockGameExit);
                        }
                        else
                        {
                            BaseGame.Game1.Exit();
                        }
                    }
                }
            }
            else if (mGameState == GameState.UnlockGameExit)
            {
                // The screen states below re-add their entity whenever none of its type exists.
                // They stay put until outside code changes State, so a screen that removes itself
                // without doing so is recreated on the next frame.
                if (mWorld.GetEntityCount(UnlockGame._GetEntityType()) == 0)
                {
                    UnlockGame unlockGame = new UnlockGame(mWorld,false);
                    mWorld.AddEntity(unlockGame);
                }
            }
            else if (mGameState == GameState.UnlockGame)
            {
                if (mWorld.GetEntityCount(UnlockGame._GetEntityType()) == 0)
                {
                    UnlockGame unlockGame = new UnlockGame(mWorld, true);
                    mWorld.AddEntity(unlockGame);
                }
            }
            else if (mGameState == GameState.Leaderboard)
            {
                if (mWorld.GetEntityCount(Leaderboard._GetEntityType()) == 0)
                {
                    Leaderboard leaderboard = new Leaderboard(mWorld, false);
                    mWorld.AddEntity(leaderboard);
                }
            }
            else if (mGameState == GameState.LeaderboardGameOver)
            {
                if (mWorld.GetEntityCount(Leaderboard._GetEntityType()) == 0)
                {
                    Leaderboard leaderboard = new Leaderboard(mWorld, true);
                    mWorld.AddEntity(leaderboard);
                }
            }
            else if (mGameState == GameState.Options)
            {
                if (mWorld.GetEntityCount(Options._GetEntityType()) == 0)
                {
                    Options options = new Options(mWorld, false);
                    mWorld.AddEntity(options);
                }
            }
            else if (mGameState == GameState.PauseOptions)
            {
                if (mWorld.GetEntityCount(Options._GetEntityType()) == 0)
                {
                    Options options = new Options(mWorld, true);
                    mWorld.AddEntity(options);
                }
            }
            else if (mGameState == GameState.LevelPreInit)
            {
                // Game-wide reset happens only here, so later levels keep their score, lives and
                // shields.
                InitGameIG();

                mWorld.PlayIGMusic();
                mGameState = GameState.LevelInit;
            }
            else if (mGameState == GameState.LevelInit)
            {
                // Waits here with the level overlay shown; Update itself never leaves this state.
                if (mWorld.GetEntityCount(LevelOverlay._GetEntityType()) == 0)
                {
                    LevelOverlay levelOverlay = new LevelOverlay(mWorld);
                    mWorld.AddEntity(levelOverlay);
                }
            }
            else if (mGameState == GameState.LevelIntro)
            {
                InitLevel();
                mGameState = GameState.LevelPlay;
            }
            else if (mGameState == GameState.Paused)
            {
            }
            else if (mGameState == GameState.TutorialInit)
            {
                // Creating mTutorial is what makes IsTutorial true, which changes how losing a
                // life and using shields behave.
                mTutorial = new Tutorial(mWorld);
                mWorld.AddEntity(mTutorial);
                mGameState = GameState.Tutorial;
            }
            else if (mGameState == GameState.Tutorial)
            {
                if (mPause)
                {
                    // A pause screen is added only if none exists, then the state parks in Paused,
                    // where Update does nothing.
                    if (mWorld.GetEntityCount(new Pause(mWorld)) == 0)
                    {
                        Pause P = new Pause(mWorld);
                        mWorld.AddEntity(P);
                    }
                    mGameState = GameState.Paused;
                }

                // Game over in the tutorial returns to the main menu and leaves tutorial mode.
                if (mGameOver)
                {
                    mGameState = GameState.GameInit;
                    mTutorial = null;
                }
            }
            
            else if (mGameState == GameState.LevelPlay)
            {
                // Opening the system guide pauses play.
                if (Guide.IsVisible)
                {
                    PauseGame();
                }
                SpawnEnemies(elapsedtime);

                // Slow motion runs while the ship is exploding and is turned off again in
                // LevelOver.
                mBaseGame.EnableSlowMotion(mUserShip.IsExploding());
                if (mPause)
                {
                    if (mWorld.GetEntityCount(new Pause(mWorld)) == 0)
                    {
                        Pause P = new Pause(mWorld);
                        mWorld.AddEntity(P);
                    }
                    mGameState = GameState.Paused;
                }
                else
                {
                    // The level ends when no destructible enemies are left or the game is over; a
                    // pause requested in the same frame takes priority.
                    if (mWorld.GetDestructableEnemyCount() == 0 || mGameOver)
                    {
                        bool trialLevelOver = false;

                        // Trial mode stops at level 4 by turning the level's end into a game over.
                        if (Guide.IsTrialMode && mLevel == 4)
                        {
                            mGameOver = true;
                            trialLevelOver = true;
                        }

                        // Clears every enemy type and shot so nothing carries into the next level
                        // or the stats screen.
                        mWorld.RemoveAllEntityType(LineEnemy._GetEntityType());                        
                        mWorld.RemoveAllEntityType(new BigBoxEnemy(mWorld));
                        mWorld.RemoveAllEntityType(NormalEnemy._GetEntityType());
                        mWorld.RemoveAllEntityType(CircleEnemy._GetEntityType());
                        mWorld.RemoveAllEntityType(new BlackHoleEnemy(mWorld));
                        mWorld.RemoveAllEntityType(Shot._GetEntityType());
                        mWorld.RemoveAllEntityType(LineShot._GetEntityType());

                        mGameState = GameState.LevelOver;

                        // The accuracy bonus is awarded only when the level was cleared. On game
                        // over the score goes to the high score component instead, and any
                        // exception from that call is swallowed.
                        if (mGameOver == false)
                        {
                            mWorld.StatsAddPoints(CalcBonus());
                        }
                        else
                        {

                            Highscores.HighscoreComponent component = Highscores.HighscoreComponent.Find<IGameComponent>(
                            mWorld.GameLogic.BaseGame.Game1.Components,
                            FilterHighscore) as Highscores.HighscoreComponent;

                            try
                            {
                                component.SetNewScore(mMasterPlayerIndex, mWorld.Score, "");
                                
                             }
                             catch (Exception)
                             {
                             }
                        }

                        // The stats screen gets both flags, so it can show either the level end or
                        // the game over, including the trial case.
                        GameStats gameMsg = new GameStats(mWorld,mGameOver, trialLevelOver);
                        mWorld.AddEntity(gameMsg);
                    }
                }
            }
            else if (mGameState == GameState.LevelOver)
            {
                mBaseGame.EnableSlowMotion(false);
                // Advances only once the stats screen has left the world.
                if (mWorld.GetEntityCount(new GameStats(mWorld, false, false)) == 0)
                {
                    if (mGameOver)
                    {
                        mGameState = GameState.LeaderboardGameOver;
                    }
                    else
                    {
                        // The next level goes straight to LevelInit; lives, shields and score
                        // carry over.
                        mLevel++;
                        mGameState = GameState.LevelInit;
                    }
                }
            }
            // Input and pause handling run in every state, after the state step.
            UpdateControls(elapsedtime);
            mWorld.PauseWorld(mPause);
        }

        /// <summary>
        /// Produces the decimal text of GetHashSum("ham") minus the sum of the player's name hash
        /// and the score.
        /// </summary>
        string GenScoreComment(PlayerIndex playerIndex, int score)
        {
            String name = Highscores.HighscoreComponent.NameFromPlayer(playerIndex);
            int nameSum = GetHashSum(name);
            int scoreSum = score;

            int hashSum = GetHashSum("ham");
            int hash = hashSum - (nameSum + scoreSum);
            return hash.ToString();
        }

        /// <summary>
        /// Convert.ToInt32 throws on non-numeric text and returns 0 for null. The expected value
        /// subtracts nameSum plus scoreSum, where scoreSum already includes the name's sum once
        /// more.
        /// </summary>
        public bool ValidateScoreComment(String name, int score, String comment)
        {
            int commentHashSum = Convert.ToInt32(comment);

            int nameSum = GetHashSum(name);
            int scoreSum = score + GetHashSum(name);
            int newHash = GetHashSum("ham") - (nameSum+scoreSum);
            if (newHash == commentHashSum)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Sums the bytes of the string's UTF-16 little-endian encoding. For example, "A" encodes
        /// as 0x41, 0x00 and sums to 65, and an empty string gives 0.
        /// </summary>
        public int GetHashSum(String str)
        {
                    
            Encoder encoder = System.Text.Encoding.Unicode.GetEncoder();
            // Four bytes per character leaves room for the two-byte UTF-16 units, including
            // surrogate pairs.
            int total = str.Length * 4;
            Byte[] bytesArr = new Byte[total];
           
            Char[] charArr = str.ToCharArray();
            int hash = 0;

            try
            {
                // If encoding throws, the bytes summed so far, possibly none, are returned.
                int length = encoder.GetBytes(charArr, 0, str.Length, bytesArr, 0, true);

                for (int i = 0; i < length; i++)
                {
                    hash += bytesArr[i];
                }
            }
            catch { }
                return hash;
        }

        private string CryptScore(int score)
        {
            // Computes 3 * score - 749; for example, 100 becomes "-449".
            String ret = ((score*3 - 757 + 8)).ToString();
            return ret;
        }

        private int UnCryptScore(String str)
        {
            Int32 val = Convert.ToInt32(str);
            // Integer division truncates toward zero; for example, "1000" gives (500 + 757) / 3 =
            // 419.
            int ret = (val / 2 + 757) / 3;
            return ret;
        }

        /// <summary>
        /// Predicate passed to HighscoreComponent.Find to pick the high score component out of the
        /// game's components.
        /// </summary>
        protected static bool FilterHighscore(IGameComponent gc)
        {
            return gc is Highscores.HighscoreComponent;
        }       

        public bool IsGameOver()
        {
            return mGameOver;
        }

        public void PauseQuitGame()
        {
            // Only flags the game as over; the LevelPlay or Tutorial step acts on it once that
            // state is running again.
            mGameOver = true;
        }

        public void DoUserLoseLife()
        {
            // Lives run down to zero, and only the loss after that ends the game. With 3 lives the
            // fourth loss is the last, and in the tutorial the ship always respawns.
            mLives--;
            if (mLives < 0)
            {
                mLives = 0;
                if (IsTutorial() == false)
                    mGameOver = true;
            }

            //Reset ship
            if (!mGameOver)
            {
                // The respawned ship is reset, shielded and centred, and updated with zero time so
                // the new state applies before the next frame.
                mUserShip.Reset();
                mUserShip.EnableShields(sShieldTime);
                mUserShip.Position.X = mWorld.GetBounds().X / 2;
                mUserShip.Position.Y = mWorld.GetBounds().Y / 2;
                mUserShip.Update(0);


                //Clear all existing shots
                for (int i =0; i < mWorld.GetEntityCount(); i++)
                {
                    // Marks every Shot, including any subclass of Shot, for deletion so the
                    // respawned ship does not meet old shots.
                    Entity e = mWorld.GetEntity(i);
                    if (e is Shot)
                    {
                        e.MarkForDelete = true;
                    }
                }
            }
        }

        public int Level
        {
            set { mLevel = value; }
            get { return mLevel; }
        }

        public void DoUseShield()
        {
            
            // In the tutorial shields are free, unless the tutorial entity reports that shielding
            // is not allowed yet. If no tutorial entity is found, the shield is granted.
            if (mGameState == GameState.Tutorial)
            {
                Entity entTutorial = mWorld.FindEntity(Tutorial._GetEntityType());

                if (entTutorial != null)
                {
                    Tutorial tutorial = (Tutorial)entTutorial;

                    if (tutorial.CanShield() == false)
                    {
                        return;
                    }
                }

                mUserShip.EnableShields(sShieldTime);
            }
            else
            {
                // Outside the tutorial, each use spends one spare shield, and none is granted at
                // zero.
                if (mShields > 0)
                {
                    mShields--;
                    mUserShip.EnableShields(sShieldTime);
                }
            }
        }

    }
}
