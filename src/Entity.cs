/*
 * Defines the base every world object derives from: a shared world reference, a public Position
 * and a delete flag, plus the Update, Draw, bounding-box and type-name hooks each subclass must
 * supply. Collision and pad input are optional overrides that do nothing by default.
 */
using Microsoft.Xna.Framework;

namespace Jalletro
{
    abstract class Entity
    {
        public Vector2 Position;
        protected World mWorld;
        /// <summary>
        /// Set by subclasses when they are finished; this class never clears it.
        /// </summary>
        protected bool mMarkForDelete;

        public enum CollisionType
        {
            UserShot,
            Shield,
            Enemy,
        }

        public Entity(World world)
        {
            mWorld = world;
            Position = new Vector2();
        }

        public bool MarkForDelete
        {
            get { return mMarkForDelete; }
            set { mMarkForDelete = value; }
        }

        public virtual bool IsExempt() { return false; }
        public abstract bool IsDestructableEnemy();

        public virtual bool OnCollision(Entity entity, Vector2 position, CollisionType type)
        {
            // return true if we should stop processing this shot!
            // I am treating this as shield/hit that block a shot.
            return false;
        }

        public abstract void Update(float elapsedTime);
        public abstract void Draw(GfxMan gfxMan);

        public abstract string GetEntityType();

        public abstract BoundingBox GetBoundingBox();

        public virtual void UpdateControl(JoyPadState padState, float elaspedTime)
        {
            // nothing
        }
    }
}
