/*
 * Shows the end-of-level or game-over statistics panel and waits for the player to dismiss it.
 * Update slides two anchor X values toward the centre and counts down a 2 second timer. Draw lays
 * out the lines alternately on those anchors, with alpha tied to the slide progress. Once the
 * timer runs out, Draw adds a continue prompt and UpdateControl accepts button A, setting mExit so
 * the next Update marks the panel for deletion.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Jalletro
{
    class GameStats : Entity
    {
        /// <summary>
        /// Counts down from sDisplayTime; both the continue prompt and the A button wait for it to
        /// reach zero.
        /// </summary>
        float mTimer;
        const float sDisplayTime = 2.0f;

        /// <summary>
        /// Slide progress from 0 to 1, reached after about 0.67 s at sMoveSpeed 1.5, and pinned at
        /// 1 after that; also used as the text alpha.
        /// </summary>
        float mMoveTime;
        const float sMoveSpeed = 1.5f;

        const float sDestX = 428;
        const float sDestY = 160;

        const float sStartX = 100;

        int mBonus;

        Vector2 mLeft;
        Vector2 mRight;

        bool mExit;
        bool mTrialQuit;
        bool mGameOver;
        bool mActionLock;

        public GameStats(World world, bool isGameOver, bool trialQuit)
            : base(world)
        {
            mTimer = sDisplayTime;

            if (!isGameOver)
            {
                // The bonus is only computed for a finished level; on game over it stays 0 and is
                // not drawn.
                mBonus = mWorld.GameLogic.CalcBonus();
            }

            mTrialQuit = trialQuit;
            mGameOver = isGameOver;
            mExit = false;
            mActionLock = false;
        }

        public override void Update(float elapsedTime)
        {
            if (mMoveTime < 1.0f)
            {
                mMoveTime += sMoveSpeed * elapsedTime;
            }
            else
            {
                mMoveTime = 1.0f;
            }

            // mLeft slides from 328 to 428 and mRight from 528 to 428, so alternate lines converge
            // from opposite sides.
            mLeft = Vector2.Lerp(new Vector2(sDestX - 100.0f, 0), new Vector2(sDestX, 0), mMoveTime);
            mRight = Vector2.Lerp(new Vector2(sDestX + 100.0f, 0), new Vector2(sDestX, 0), mMoveTime);

            mTimer -= elapsedTime;


            // Deletion needs both the expired timer and a confirmed A press.
            if (mTimer <= 0 && mExit)
            {
                mMarkForDelete = true;
            }

        }

        public override void Draw(GfxMan gfxMan)
        {
            int accuracy = 0;
            if (mWorld.EnemyHit != 0)
            {
                // The percentage is truncated by the int cast: 7 hits from 20 shots gives 35. With
                // no hits the panel shows 0 without dividing.
                accuracy = (int)((float)mWorld.EnemyHit / (float)mWorld.ShotsFired * 100.0f);
            }

            Color c = new Color(0, 0, 0, mMoveTime);

            string shotsFiredStr = string.Format("Shots Fired    {0:n0}", mWorld.ShotsFired);
            string enemyHitStr = string.Format("Enemy Hit    {0:n0}", mWorld.EnemyHit);
            string accuracyStr = string.Format("Accuracy    {0:n0}%", accuracy);
            string bonusStr = string.Format("Bonus    {0:N0}", mBonus);
            string scoreStr = string.Format("Final Score    {0:N0}", mWorld.Score);

            float y = sDestY;
            const float lineSpacing = 40;

            // Game over replaces the four stat lines with a heading, plus a trial notice when quit
            // from trial mode; the final score is drawn in both cases.
            if (mGameOver)
            {
                y += 50;
                gfxMan.DrawText("GameOver", new Vector2(mRight.X, y), c, 1.5f, true);
                y += lineSpacing * 1.2f;

                if (mTrialQuit)
                {
                    gfxMan.DrawText("TrialMode", new Vector2(mRight.X, y), Color.DarkBlue, 1.4f, true);
                    y += lineSpacing;
                }
            }
            if (!mGameOver)
            {
                gfxMan.DrawText(shotsFiredStr, new Vector2(mLeft.X, y), c, 1.0f, true);
                y += lineSpacing;

                gfxMan.DrawText(enemyHitStr, new Vector2(mRight.X, y), c, 1.0f, true);
                y += lineSpacing;

                gfxMan.DrawText(accuracyStr, new Vector2(mLeft.X, y), c, 1.0f, true);
                y += lineSpacing;

                gfxMan.DrawText(bonusStr, new Vector2(mRight.X, y), c, 1.0f, true);
                y += lineSpacing;
            }

            gfxMan.DrawText(scoreStr, new Vector2(mRight.X, y), c, 1.0f, true);
            y += lineSpacing;

            if (mTimer <= 0)
            {
                y = 400;
                gfxMan.DrawText("(A) Continue", new Vector2(425, y), c, 0.6f, true);
                y += lineSpacing;
            }
        }

        public override bool IsDestructableEnemy()
        {
            return false;
        }

        public override string GetEntityType()
        {
            return "GameStats";
        }

        public override BoundingBox GetBoundingBox()
        {
            return new BoundingBox();
        }

        public override void UpdateControl(JoyPadState padState, float elaspedTime)
        {
            // mActionLock makes the first accepted press the only one, so the chime plays once.
            if (!mActionLock)
            {
                if (mTimer <= 0 && padState.ButtonA == ButtonState.Pressed)
                {
                    mActionLock = true;
                    mExit = true;
                    mWorld.PlaySound(World.Sound.Chime);
                }
            }
        }
    }
}
