/*
 * Shows a brief level-start banner with the level number and a ready prompt, sliding in from both
 * sides while fading in. After 2 seconds Update switches the game logic to the LevelIntro state
 * and marks the banner for deletion.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Jalletro
{
    class LevelOverlay : Entity
    {
        float mTimer;
        const float sDisplayTime = 2.0f;

        /// <summary>
        /// Slide progress, reaching 1 after about 0.45 s at sMoveSpeed 2.2 and pinned there;
        /// doubles as the text alpha.
        /// </summary>
        float mMoveTime;
        const float sMoveSpeed = 2.2f;

        const float sDestX = 428;
        const float sDestY = 220;

        const float sStartX = 100;

        int mBonus;

        Vector2 mLeft;
        Vector2 mRight;

        public LevelOverlay(World world)
            : base(world)
        {
            mTimer = sDisplayTime;

            mBonus = CalcBonus();
        }

        int CalcBonus()
        {
            return 100;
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

            // The level line moves from 328 to 428 and the prompt from 528 to 428, meeting at the
            // centre from opposite sides.
            mLeft = Vector2.Lerp(new Vector2(sDestX - 100.0f, 0), new Vector2(sDestX, 0), mMoveTime);
            mRight = Vector2.Lerp(new Vector2(sDestX + 100.0f, 0), new Vector2(sDestX, 0), mMoveTime);

            mTimer -= elapsedTime;
            if (mTimer <= 0)
            {
                mWorld.GameLogic.SetGameState(GameLogic.GameState.LevelIntro);
                mMarkForDelete = true;
            }
        }

        public override void Draw(GfxMan gfxMan)
        {
            string levelIndicator = string.Format("Level  {0:N0}", mWorld.GameLogic.Level);
            string bonusStr = string.Format("Get Ready");

            float y = sDestY;
            const float lineSpacing = 40;

            // Black text whose alpha follows the slide progress.
            Color c = new Color(0, 0, 0, mMoveTime);

            gfxMan.DrawText(levelIndicator, new Vector2(mLeft.X, y), c, 1.3f, true);
            y += lineSpacing;

            gfxMan.DrawText(bonusStr, new Vector2(mRight.X, y), c, 1.0f, true);
            y += lineSpacing;
        }

        public override bool IsDestructableEnemy()
        {
            return false;
        }

        public static string _GetEntityType()
        {
            return "LevelOverlay";
        }

        public override string GetEntityType()
        {
            return _GetEntityType();
        }

        public override BoundingBox GetBoundingBox()
        {
            return new BoundingBox();
        }
    }
}
