/*
 * An entity that wraps a TutorialBoxObj, keeps it at the entity's position and lets its colour be
 * set. It reports itself as a destructible enemy but ignores every collision.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Jalletro
{
    class TutorialBox : Entity
    {   
        const int sPoints = 100;
        const int sShieldPoints = 10;

        TutorialBoxObj mShip;
        
        public TutorialBox(World world):base(world)
        {
            mShip = new TutorialBoxObj();
        }
        public override void Update(float elaspedTime)
        {
            mShip.Update(elaspedTime);
            // The position is copied after the object's own update each frame.
            mShip.Position = this.Position;
        }
        public void SetColor(Color color)
        {
            mShip.Color = color;
        }
        public override void Draw(GfxMan gfxMan)
        {
            mShip.Draw(gfxMan);
        }

        public override BoundingBox GetBoundingBox()
        {
            return mShip.BoundingBox;
        }
        public override bool IsDestructableEnemy()
        {
            return true;
        }
        
        /// <summary>
        /// Returns false and changes nothing, whatever hits it.
        /// </summary>
        public override bool OnCollision(Entity entity, Vector2 position, CollisionType type)
        {
            return false;
        }

        public static string _GetEntityType()
        {
            return "tutorialBox";
        }
        public override string GetEntityType()
        {
            return _GetEntityType();
        }
    }
}
