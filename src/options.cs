/*
 * Runs the options menu as a world entity with three rows: a way back, the music level and the
 * sound effects level. Update moves through Intro, Idle and Outro: mBuildTime rises from 0 to 1,
 * holds while mTransition is None, then falls back to 0. After that the options are saved if a
 * storage device is available, and the game returns to the pause menu or to GameInit depending on
 * fromPause. Draw fades and slides everything by mBuildTime and adds a scrolling strip of random
 * lines and a bar graph of the music spectrum. OnButton and OnDir act only while Idle.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;

namespace Jalletro
{
    class Options : Menu
    {
        public Options(World world, bool fromPause)
            : base(world)
        {
            mTransition = Transition.None;
            mBuildTimeSpeed = 1.5f;
            mState = State.Intro;
            mMenuList = new List<string>();
            // The row 0 label depends on where the menu was opened; rows 1 and 2 are placeholders
            // that Draw overwrites every frame with the current levels.
            if (fromPause)
                mMenuList.Add("Return To Pause");
            else
                mMenuList.Add("Return To MainMenu");
            mMenuList.Add("Default");
            mMenuList.Add("Default");
            mSelection = 0;
            mFromPause = fromPause;

            // Turned on so Draw can read spectrum data; the Outro turns it off again.
            MediaPlayer.IsVisualizationEnabled = true;

            mCodeTimer = 0.0f;
            // Holds twelve line lengths for the background strip, with index 0 drawn first at the
            // lowest y.
            mCodeLines = new float[12];
            for (int i = 0; i < mCodeLines.Length - 1; ++i)
                mCodeLines[i] = 0.0f;
        }

        public override void Update(float elapsedTime)
        {
            // The three state checks run one after another in a single call, so Idle can switch to
            // Outro in the same frame the Intro ends. mBuildTime can pass 1 by one step and is
            // clamped to exactly 1 only on the next frame; at 1.5 per second the intro lasts about
            // 0.67 s.
            if (mState == State.Intro)
            {
                if (mBuildTime < 1.0f)
                    mBuildTime += mBuildTimeSpeed * elapsedTime;
                else
                {
                    mBuildTime = 1.0f;
                    mState = State.Idle;
                }
            }

            if (mState == State.Idle)
            {
                if (mTransition != Transition.None)
                    mState = State.Outro;
            }

            if (mState == State.Outro)
            {
                // In the same way, mBuildTime can drop below 0 for one frame before the clamp and
                // the exit steps run.
                if (mBuildTime > 0.0f)
                    mBuildTime -= mBuildTimeSpeed * elapsedTime;
                else
                {
                    mBuildTime = 0.0f;
                    mMarkForDelete = true;

                    // Finds the highscore component among the game's components through
                    // FilterHighscore to get its storage device; saving is skipped when that
                    // device is null.
                    Highscores.HighscoreComponent hc = Highscores.HighscoreComponent.Find<Microsoft.Xna.Framework.IGameComponent>(mWorld.GameLogic.BaseGame.Game1.Components, FilterHighscore) as Highscores.HighscoreComponent;
                    Microsoft.Xna.Framework.Storage.StorageDevice device = hc.GetStorageDevice();

                    if (device != null)
                        mWorld.SaveOptions(device);

                    MediaPlayer.IsVisualizationEnabled = false;

                    if (mFromPause)
                    {
                        // A Pause entity is added only when the world counts none, so returning
                        // does not stack a second one.
                        if (mWorld.GetEntityCount(new Pause(mWorld)) == 0)
                        {
                            Pause pause = new Pause(mWorld);
                            mWorld.AddEntity(pause);
                        }
                        mWorld.GameLogic.SetGameState(GameLogic.GameState.Paused);
                    }
                    else
                        mWorld.GameLogic.SetGameState(GameLogic.GameState.GameInit);
                }
            }

            //background code
            mCodeTimer += elapsedTime;
            if (mCodeTimer > 0.1f)
            {
                mCodeTimer = 0.0f;
                for (int i = 0; i < mCodeLines.Length - 1; ++i)
                    mCodeLines[i] = mCodeLines[i + 1];

                // Reseeds the shared generator from the clock's millisecond before taking the
                // value, which replaces whatever seed a drawing call last set.
                GameSys.Instance.SeedRandom(System.DateTime.Now.Millisecond);
                mCodeLines[mCodeLines.Length - 1] = GameSys.Instance.GetRandomF();
            }
        }

        protected static bool FilterHighscore(IGameComponent gc)
        {
            return gc is Highscores.HighscoreComponent;
        }

        public override void Draw(GfxMan gfxMan)
        {
            float y = 0.0f;
            float inc = 40;
            Color c = Color.Black;

            //last color should be the "Build" alpha

            c = new Color(0.0f, 0.0f, 0.0f, mBuildTime);

            // When opened from pause, a white quad at half the build alpha is drawn first to fade
            // the paused game behind the menu.
            if (mFromPause)
            {
                //knock out background
                gfxMan.DrawQuad(new Vector2(-50.0f, -50.0f), new Vector2(900.0f, 550.0f), new Color(1.0f, 1.0f, 1.0f, mBuildTime / 2.0f));
            }

            // Labels are rebuilt every frame, so a level change shows at once, and level 0 reads
            // as Off.
            mMenuList[1] = "Music Level " + mWorld.MusicLevel;
            if (mWorld.MusicLevel == 0)
                mMenuList[1] = "Music Off";

            mMenuList[2] = "Sound Effects Level " + mWorld.SoundLevel;
            if (mWorld.SoundLevel == 0)
                mMenuList[2] = "Sound Effects Off";

            gfxMan.DrawText("Options", new Vector2(425.0f, 80.0f), c, 1.4f);

            for (int i = 0; i < mMenuList.Count; ++i)
            {
                float scale = 1.0f;
                // The selected row is scaled to 1.2 and oscillates only once mBuildTime is exactly
                // 1, which happens after the Intro clamp.
                if (i == mSelection)
                    scale = 1.2f + (mBuildTime == 1.0f ? mWorld.GetTextOscValue(0.17f) : 0.0f);

                // Even rows slide from x 828 to 428 and odd rows from 28 to 428; all rows share
                // base y 210, and y adds 40 per row, giving 210, 250 and 290. With mBuildTime 0.5,
                // row 0 sits at x 628 and row 1 at x 228.
                Vector2 offset = Vector2.Lerp(new Vector2(sSrcX, sSrcY), new Vector2(sDestX, sDestY), mBuildTime);

                if ((i % 2) == 1)
                {
                    float outside = 400.0f;
                    float dest = sDestX - outside;

                    offset = Vector2.Lerp(new Vector2(dest, sDestY), new Vector2(sDestX, sDestY), mBuildTime);
                }

                gfxMan.DrawText(mMenuList[i], new Vector2(offset.X, y + offset.Y), c, scale);
                y += inc;
            }

            float xp = 50.0f;
            float wp = 10.0f;
            float yp = 235.0f + 200.0f;

            c = new Color(0.5f, 0.5f, 0.5f, mBuildTime);
            gfxMan.DrawText("by Sample Artist", new Vector2(130.0f, 400.0f), c, 0.6f, false);
            gfxMan.DrawText("by Sample Crew", new Vector2(370.0f, 400.0f), c, 0.6f, false);

            // The background strip is 12 horizontal lines starting at (300, 410), 2 apart, each 50
            // times its stored value long, drawn in the fading gray color.
            float xpos = 300.0f;
            float ypos = 600.0f - 190.0f;
            float ysep = 2.0f;
            float yscale = 0.0f;
            for (int i = 0; i < mCodeLines.Length; ++i)
            {
                List<Vector2> l = new List<Vector2>();
                Vector2 p1 = new Vector2(0.0f, 0.0f);
                Vector2 p2 = new Vector2(mCodeLines[i] * 50.0f, 0.0f);

                p1.X += xpos;
                p1.Y += (ypos + yscale);

                p2.X += xpos;
                p2.Y += (ypos + yscale);
                l.Add(p1);
                l.Add(p2);

                gfxMan.DrawLineConnected(l, 1.0f, c);
                yscale += ysep;
            }

            if (MediaPlayer.IsVisualizationEnabled == true)
            {
                VisualizationData vd = new VisualizationData();

                MediaPlayer.GetVisualizationData(vd);

                // The frequencies are split into seven equal groups of Count / 7 entries, and any
                // remainder is left out; if Count were 256, each group would hold 36 entries and 4
                // would fall outside every group.
                int group = vd.Frequencies.Count / 7;
                float[] groupaverage = new float[7];

                for (int g = 0; g < 7; ++g)
                {
                    float total = 0.0f;

                    for (int i = 0; i < group; ++i)
                        total += vd.Frequencies[i + group * g];

                    float average = total / group;
                    groupaverage[g] = average;
                }

                float px = xp;
                // The first five group averages are drawn as 10-wide bars side by side from x 50,
                // standing on a baseline at y 435, each 50 times its average tall.
                for (int x = 0; x < 5; ++x)
                {
                    Vector2 p1 = new Vector2(0.0f, -50.0f * groupaverage[x]);
                    Vector2 p2 = new Vector2(wp, 0.0f);

                    p1.X += px;
                    p1.Y += yp;

                    p2.X += px;
                    p2.Y += yp;

                    gfxMan.DrawQuad(p1, p2, c);
                    px += wp;
                }
            }
        }

        public override bool IsDestructableEnemy()
        {
            return false;
        }

        public static string _GetEntityType()
        {
            return "OptionsMenu";
        }

        public override string GetEntityType()
        {
            return _GetEntityType();
        }

        public override BoundingBox GetBoundingBox()
        {
            return new BoundingBox();
        }

        private enum State
        {
            Intro,
            Idle,
            Outro
        };

        public enum Transition
        {
            None,
            Game,
            Leaderboard,
            UnlockGame,
            Exit
        };

        protected override void OnButton(PlayerIndex playerIndex, Button button)
        {
            // Works only while Idle: B at any time, or A on the first row, chooses Exit and calls
            // LockControls; any transition other than None starts the Outro on the next Update.
            if (mState == State.Idle)
                if (button == Button.ButtonB || (button == Button.ButtonA && mSelection == 0))
                {
                    mWorld.PlaySound(World.Sound.Chime);
                    mTransition = Transition.Exit;
                    LockControls();
                }
        }

        protected override void OnDir(Dir dir)
        {
            if (mState == State.Idle)
            {
                switch (dir)
                {
                    case (Dir.Up):
                        // Up and Down keep mSelection between 0 and Count - 1 and play a sound
                        // only when the selection actually moves.
                        if (mSelection > 0)
                        {
                            mWorld.PlaySound(World.Sound.Select);
                            --mSelection;
                        }
                        break;
                    case (Dir.Down):
                        if (mSelection < (mMenuList.Count - 1))
                        {
                            mWorld.PlaySound(World.Sound.Select);
                            ++mSelection;
                        }
                        break;
                    case (Dir.Left):
                        // Left and Right change only rows 1 and 2, by 10 per press, and play a
                        // sound only when AdjVolume reports that the level changed.
                        if (mSelection > 0 && mSelection < mMenuList.Count)
                            if (AdjVolume(mSelection, -10))
                                mWorld.PlaySound(World.Sound.Select);
                        break;
                    case (Dir.Right):
                        if (mSelection > 0 && mSelection < mMenuList.Count)
                            if (AdjVolume(mSelection, 10))
                                mWorld.PlaySound(World.Sound.Select);
                        break;
                }
            }
        }

        /// <summary>
        /// Rows 1 and 2 map to the music and sound levels; the new level is clamped to 0–100 and
        /// compared with the old one. For example, music at 100 with adj 10 gives 110, which is
        /// clamped back to 100, so the method returns false. Other selections change nothing but
        /// still refresh the sound levels.
        /// </summary>
        private bool AdjVolume(int selection, int adj)
        {
            float lastlvl = 0;
            bool adjusted = false;
            switch (selection)
            {
                case 1:
                    lastlvl = mWorld.MusicLevel;
                    mWorld.MusicLevel += adj;
                    mWorld.MusicLevel = Math.Max(Math.Min(mWorld.MusicLevel, 100), 0);
                    adjusted = !(mWorld.MusicLevel == lastlvl);
                    break;
                case 2:
                    lastlvl = mWorld.SoundLevel;
                    mWorld.SoundLevel += adj;
                    mWorld.SoundLevel = Math.Max(Math.Min(mWorld.SoundLevel, 100), 0);
                    adjusted = !(mWorld.SoundLevel == lastlvl);
                    break;
            }

            mWorld.UpdateSoundLevels();

            return adjusted;
        }

        public override bool IsExempt()
        {
            return true;
        }

        //lines of menu text
        private List<string> mMenuList;
        //current selected menu option
        private int mSelection;
        //time for when we build the menu, similar to start screen
        private float mBuildTime;
        //speed we build the menus
        private float mBuildTimeSpeed;
        //state of our options
        private State mState;
        //the transition we'll be making, defaults to none
        public Transition mTransition;

        //background bit
        private float mCodeTimer;
        private float[] mCodeLines;

        private bool mFromPause;

        const float sDestY = 210.0f;
        const float sDestX = 428.0f;
        const float sSrcY = 210.0f;
        const float sSrcX = 828.0f;
        const float sTitleDestX = 428.0f;
        const float sTitleDestY = 210.0f;
        const float sTitleSrcX = -428.0f;
        const float sTitleSrcY = 210.0f;
    }
}
