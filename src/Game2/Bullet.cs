/*
 * Moves a projectile along a normalized direction each update and ends it when its lifetime passes
 * a limit or when it is found off camera while drawn. Reset lets a caller restart the same
 * instance. The owner chooses what the geom reacts to with SetPlayerCategories or
 * SetEnemyCategories, and both need geom to exist first.
 */
using System;
using Game2;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
namespace Game2
{
    public class Bullet : DrawableComponent
    {
        /* instance variables */
        public Vector2 direction;
        protected float speed = 1;
        public float damage;
        protected int side;
        /// <summary>
        /// Lifetime limit in milliseconds, compared with timer, which Update grows by elapsed
        /// milliseconds.
        /// </summary>
        protected float time;
        public float timer;
        public bool powerUpActive;
        /// <summary>
        /// While true, Update skips movement and the lifetime check but still calls base.Update.
        /// </summary>
        protected bool exploded;

        public Bullet(Vector2 position, Vector2 direction, float damage, float speed, float angle, int side, float time, int id)
            : base(id)
        {
            this.damage = damage;
            this.speed = speed;
            this.side = side;
            this.time = time;
            this.id = id;
            this.direction = direction;
        }
        public void SetPlayerCategories()
        {
            geom.CollidesWith.Add(Category.Pic);
            geom.CollidesWith.Add(Category.Enemy);
            geom.CollidesWith.Add(Category.BridgeTrigger);
            geom.CollidesWith.Add(Category.Explosive);
            geom.CollidesWith.Add(Category.HelicoSpawner);
        }
        public void SetEnemyCategories()
        {
            geom.CollidesWith.Add(Category.Player);
        }
        public virtual void Reset(Vector2 position, Vector2 direction, float damage, float speed, float angle, int side,
            float time, int id)
        {
            // Clearing timer and setting Active lets a deactivated instance fly again with a full
            // lifetime.
            timer = 0;
            Active = true;
            this.side = side;
            this.time = time;
            this.direction = direction;

            this.damage = damage;
            this.speed = speed;
            geom.angle = angle;
            geom.position = position;

            // geom.Update runs after the new angle and position are written, so it works on the
            // reset values.
            geom.Colliding = false;
            geom.Update();
        }

        public virtual void Reset(Vector2 position, Vector2 direction, float damage, float speed, float angle, int side,
            float time, int id, bool isSpecial)
        {
            
        }

        public virtual void Deactivate()
        {
            Active = false;
        }

        public override void Update(GameTime gameTime)
        {
            if (Active && exploded == false)
            {
                double dt = gameTime.ElapsedGameTime.TotalSeconds;
                timer += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                if (timer > time)
                    Deactivate();
                // Normalizing makes the step length depend only on speed, whatever the stored
                // vector's length, so direction must be non-zero.
                direction = Vector2.Normalize(direction);
                // Scaling by seconds times 60 makes speed a distance per sixtieth of a second:
                // speed 6 moves 6 units at dt 1/60 and 12 units at dt 1/30.
                geom.position += direction * speed * (float)dt * 60;
            }
            
            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            if (texture != null && texture.IsDisposed == false && Active == true)
            {
                // A bullet outside the camera view is deactivated, so leaving the screen also ends
                // its life.
                if (Camera.Instance.IsObjectVisibleByCamera(geom.position, texture))
                    GameInfo.Instance.ScreenManager.SpriteBatch.Draw(texture, geom.position, null, Color.White, geom.angle, origin, scale, SpriteEffects.None, 0);
                else
                    Deactivate();
            }
        }
    }
}
