/*
 * Pooled enemy grenade projectile with a rectangle collision shape, created inactive and launched
 * through Reset. On any collision it sets Active to false and clears the other shape's Colliding
 * flag.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Game2
{
    class TankGrenadeBullet : Bullet
    {
        public TankGrenadeBullet(Vector2 position, Vector2 direction, float damage, float speed, float angle, int side, float time, int id)
            : base(position, direction, damage, speed, angle, side, time, id)
		{
			texture = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Weapons/Grenade");
			origin = new Vector2(texture.Width / 2, texture.Height / 2);
						
			geom = new Geom();
			geom.CreateRectangleGeom(texture, geom.position);
			geom.OnCollision += new Geom.CollisionEventHandler(OnCollision);
            geom.angle = angle;
            geom.team = 0;
            geom.position = position;
            geom.name = GeomName.EnemyBullet;
            geom.collisionCategory = Category.EnemyBullet;
            SetEnemyCategories();
            // The tag links the shape back to this bullet for collision handlers.
            geom.tag = this;
            Active = false;
		}

        public override void Reset(Vector2 position, Vector2 direction, float damage, float speed, float angle, int side, float time, int id)
        {
            base.Reset(position, direction, damage, speed, angle, side, time, id);
        }

        private void Explode()
        {
            Active = false;
        }

        // Handle Collisions
        private void OnCollision(Geom geom1, Geom geom2)
        {
            Explode();
            geom2.Colliding = false;
        }

    }
}
