/*
 * Runs the title menu as a world entity: it slides the title and the option list in, keeps
 * background enemies spawning while the player chooses, then on a choice clears the field and
 * slides everything out before removing itself. Update moves through Intro, Idle and Outro, driven
 * by mBuildTime ramping from 0 to 1 and back, which Draw uses for every slide, fade and title
 * scale. OnButton records the chosen Transition in the public mTransition field, and Idle reacts
 * to it on the next Update. The constructor adds the user ship and puts it in main-menu mode, and
 * leaving Idle removes it again.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.GamerServices;
using System.Collections.Generic;

namespace Jalletro
{
    class GameMainMenu : Menu
    {
        /// <summary>
        /// Pairs a displayed label with the Transition that is recorded when it is picked.
        /// </summary>
        private class Option
        {
            public Transition mTransition;
            public string mName;

            public Option(string name, Transition transition)
            {
                mName = name;
                mTransition = transition;
            }
        }

        /// <summary>
        /// Option rows slide horizontally toward x 428; even rows start at sSrcX and odd rows start
        /// 400 units left of sDestX, so rows come in from alternating sides.
        /// </summary>
        const float sDestX = 428.0f;
        const float sSrcY = 260.0f;
        const float sSrcX = 828.0f;
        const float sTitleDestX = 428.0f;
        const float sTitleDestY = 210.0f;
        /// <summary>
        /// The title slides from x -428 to 428 at a fixed height.
        /// </summary>
        const float sTitleSrcX = -428.0f;
        const float sTitleSrcY = 210.0f;

        private List<Option> mMenuList;
        /// <summary>
        /// Index into mMenuList; OnDir keeps it between 0 and Count - 1 without wrapping.
        /// </summary>
        private int mSelection;
        /// <summary>
        /// Starts at 0 by field default; Intro raises it toward 1 and Outro lowers it toward 0.
        /// </summary>
        private float mBuildTime;
        private float mBuildTimeSpeed;
        private State mState;
        public Transition mTransition;
        private VectorObj mTitleObj;


        public enum Transition
        {
            None,
            Game,
            Leaderboard,
            Options,
            UnlockGame,
            UnlockGameExit,
            Tutorial,
            Exit
        }

        private enum State
        {
            Intro,
            Idle,
            Outro
        }

        public GameMainMenu(World world, VectorObj title)
            : base(world)
        {
            mTransition = Transition.None;
            mBuildTimeSpeed = 1.5f;
            mState = State.Intro;

            mMenuList = new List<Option>();
            mMenuList.Add(new Option("Start",Transition.Game));
            mMenuList.Add(new Option("Highscores",Transition.Leaderboard));
            mMenuList.Add(new Option("Tutorial",Transition.Tutorial));
            mMenuList.Add(new Option("Options",Transition.Options));
            mMenuList.Add(new Option("Exit",Transition.Exit));

            mSelection = 0;
            mTitleObj = title;
            // The ship shown behind the menu; it is removed when a choice starts the Outro.
            mWorld.GameLogic.AddUserShip();
            mWorld.GetUserShip().MainMenuMode = true;
        }

        public override void Update(float elapsedTime)
        {
            mTitleObj.Update(elapsedTime);

            // The three state blocks are separate ifs, so a state change takes effect in the same
            // call: the frame that ends Intro already spawns enemies, and the frame that sets
            // Outro already starts shrinking mBuildTime.
            if (mState == State.Intro)
            {
                if (mBuildTime < 1.0f)
                {
                    // At speed 1.5 the build takes about 0.67 s; the last step can overshoot 1 for
                    // one frame before the else branch clamps it.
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
                // At most one enemy of each kind is added per frame, topping up toward 2 line
                // enemies and 5 normal ones.
                if (mWorld.GetEntityCount(LineEnemy._GetEntityType()) < 2)
                {
                    Entity line = new LineEnemy(mWorld);
                    line.Position = mWorld.GetRandomBoundPosDet(40.0f);
                    mWorld.AddEntityDeferred(line);
                }

                if (mWorld.GetEntityCount(NormalEnemy._GetEntityType()) < 5)
                {
                    Entity normal = new NormalEnemy(mWorld);
                    normal.Position = mWorld.GetRandomEdgeBoundPosDet();
                    normal.Position = mWorld.MoveInsideBorder(normal.Position, 20.0f);
                    mWorld.AddEntityDeferred(normal);
                }

                if (mTransition != Transition.None)
                {
                    // Hitting every normal enemy with a shield collision and deleting lines and
                    // shots clears the field before the outro.
                    for (int i = 0; i < mWorld.GetEntityCount(); i++)
                    {
                        Entity entity = mWorld.GetEntity(i);
                        if (entity.GetEntityType() == NormalEnemy._GetEntityType())
                        {
                            entity.OnCollision(this, entity.Position, CollisionType.Shield);
                        }
                    }

                    mWorld.MarkAllDelete(LineEnemy._GetEntityType());
                    mWorld.MarkAllDelete(LineShot._GetEntityType());
                    mWorld.GameLogic.RemoveUserShip();

                    mState = State.Outro;
                }


                // While trial mode is on, the unlock option is appended at most once, at the end
                // of the list, which makes the list six long.
                if (Guide.IsTrialMode == true)
                {
                    bool hasUnlockOption = false;
                    foreach (Option op in mMenuList)
                    {
                        if (op.mTransition == Transition.UnlockGame)
                        {
                            hasUnlockOption = true;
                        }
                    }
                    if (hasUnlockOption == false)
                    {
                        mMenuList.Add(new Option("Unlock Fullgame", Transition.UnlockGame));
                    }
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
                    // After the slide-out the menu stays alive until no normal enemy remains,
                    // re-hitting any survivors with a shield collision each frame.
                    if (mWorld.GetEntityCount(NormalEnemy._GetEntityType()) == 0)
                    {
                        mMarkForDelete = true;
                        return;
                    }
                    else
                    {
                        for (int i = 0; i < mWorld.GetEntityCount(); i++)
                        {
                            Entity entity = mWorld.GetEntity(i);
                            if (entity.GetEntityType() == NormalEnemy._GetEntityType())
                            {
                                entity.OnCollision(this, entity.Position, CollisionType.Shield);
                            }
                        }
                    }
                }

            }

        }

        public override void Draw(GfxMan gfxMan)
        {
            float topy = 0.0f;
            float scale = 0.8f;
            float space = 40 * scale;

            // With the five base options the list starts one row (32 units) lower; once the unlock
            // option makes six, it starts at the top.
            if (mMenuList.Count == 5)
            {
                topy += space;
            }

            for (int i = 0; i < mMenuList.Count; i++)
            {
                float textScale = scale;
                Color textColor = Color.Black;
                if (i == mSelection)
                {
                    // The selected row pulses only once mBuildTime is exactly 1, which happens
                    // after the Intro clamp, so it stays still while sliding.
                    textScale = 1.2f + ((mBuildTime == 1.0f) ? mWorld.GetTextOscValue(0.2f) : 0.0f);
                }

                Vector2 buildPos = Vector2.Lerp(new Vector2(sSrcX, sSrcY),
                        new Vector2(sDestX, sSrcY), mBuildTime);

                if (i % 2 == 1)
                {
                    float outside = 400.0f;
                    float dx = sDestX - outside;                    
                    buildPos = Vector2.Lerp(new Vector2(dx, sSrcY),
                        new Vector2(sDestX, sSrcY), mBuildTime);
                }


                // Alpha follows mBuildTime, so rows fade in and out with the slide.
                textColor = new Color(0.0f, 0.0f, 0.0f, mBuildTime);
                gfxMan.DrawText(mMenuList[i].mName, new Vector2(buildPos.X, topy + buildPos.Y), textColor, textScale, true);

                topy += space;
            }

            // The title jitter radius is multiplied by 20 at build 0, falling to 1 at build 1.
            float scaleMul = MathHelper.Lerp(20.0f, 1.0f, mBuildTime);
            VisualizationData soundData;
            if (MediaPlayer.IsVisualizationEnabled)
            {
                soundData = new VisualizationData();
                MediaPlayer.GetVisualizationData(soundData);
            }
            float explodeScale = 1.0f;
            if (mState != State.Outro)
            {
                for (int i = 0; i < mWorld.GetEntityCount(); i++)
                {
                    Entity entity = mWorld.GetEntity(i);
                    if (entity is NormalEnemy)
                    {
                        NormalEnemy ne = (NormalEnemy)entity;
                        SmallShipObj sso = ne.GetShip();
                        if (sso.IsExploding())
                        {
                            // While a background enemy ship explodes, the title jitter grows; for
                            // example, ExplodeSize 75 gives 10 × (1 - 0.5) = 5. If several
                            // explode, the last one in entity order sets the value.
                            explodeScale = 10.0f * (1.0f - sso.ExplodeSize / 150.0f);
                        }
                    }
                }
            }

            mTitleObj.ScaleRadius(scaleMul * explodeScale); 

            mTitleObj.Position = Vector2.Lerp(new Vector2(sTitleSrcX, sTitleSrcY),
                new Vector2(sTitleDestX, sTitleDestY), mBuildTime);
            mTitleObj.Scale = 400.0f;
            mTitleObj.Draw(gfxMan);
        }

        public override bool IsDestructableEnemy()
        {
            return false;
        }

        public static string _GetEntityType()
        {
            return "GameMainMenu";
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
                // Both A and Start pick the highlighted option; Update acts on the choice while in
                // Idle.
                if (button == Button.ButtonA || button == Button.ButtonStart)
                {
                    mTransition = mMenuList[mSelection].mTransition;
                    if (mMenuList[mSelection].mTransition == Transition.Game || mMenuList[mSelection].mTransition == Transition.Tutorial ||
                        mMenuList[mSelection].mTransition == Transition.UnlockGame)
                    {
                        // The pressing controller becomes the master pad for play, tutorial and
                        // unlock.
                        mWorld.GameLogic.SetMasterIndex(playerIndex);
                    }
                    mWorld.PlaySound(World.Sound.Chime);

                    LockControls();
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
                        // The selection only moves inside the bounds, and the select sound plays
                        // only when the index actually changes.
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
