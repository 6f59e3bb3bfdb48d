/*
 * Shows a short-lived black line along one of the world's borders. The constructor fetches that
 * border's two endpoints from the world and wraps them in a BorderShipObj, and Update counts down
 * a two-second life before flagging the entity for deletion. Drawing and collision bounds are
 * handed to that ship object.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Jalletro
{
    class BorderBank : Entity
    {
        public BorderBank(World.Border border, World world): base(world)
        {
            Vector2 p0, p1;
            mWorld.GetBorderCoords(border, out p0, out p1);

            mShip = new BorderShipObj(p0, p1, Color.Black);

            // Seconds left to live; the value drops below zero after two seconds of Update time.
            mLifeTimer = 2.0f;
        }

        public override void Update(float elaspedTime)
        {
            mLifeTimer -= elaspedTime;

            if (mLifeTimer < 0.0f)
                mMarkForDelete = true;

            // The ship is still updated in the same frame that deletion is flagged.
            mShip.Update(elaspedTime);
        }

        public override void Draw(GfxMan gfxMan)
        {
            mShip.Draw(gfxMan);
        }

        public override bool IsDestructableEnemy()
        {
            return false;
        }

        public override string GetEntityType()
        {
            return "BorderBankObj";
        }

        public override BoundingBox GetBoundingBox()
        {
            return mShip.BoundingBox;
        }

        private ShipObj mShip;
        private float mLifeTimer;
    }
}
