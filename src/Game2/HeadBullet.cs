/*
 * Pooled enemy projectile with its own sprite and rectangle collision shape, created inactive and
 * launched through Reset, which can also play a shot sound. Any collision deactivates it and
 * clears the other shape's Colliding flag.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Game2
{
    class HeadBullet : Bullet
    {
        public HeadBullet(Vector2 position, Vector2 direction, float damage, float speed, float angle, int side, float time, int id)
            : base(position, direction, damage, speed, angle, side, time, id)
		{
			texture = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Weapons/EnemyHeadBullet");
			origin = new Vector2(texture.Width / 2, texture.Height / 2);
						
			geom = new Geom();
			geom.CreateRectangleGeom(texture, geom.position);
			geom.OnCollision += new Geom.CollisionEventHandler(OnCollision);
            geom.angle = angle;
            // Team 0, the EnemyBullet category and SetEnemyCategories decide which shapes this one
            // collides with.
            geom.team = 0;
            geom.position = position;
            geom.name = GeomName.EnemyBullet;
            geom.collisionCategory = Category.EnemyBullet;
            SetEnemyCategories();
            // The tag lets collision code get from the shape back to this bullet.
            geom.tag = this;
            Active = false;
		}

        public override void Reset(Vector2 position, Vector2 direction, float damage, float speed, float angle, int side, float time, int id, bool playSound)
        {
            base.Reset(position, direction, damage, speed, angle, side, time, id);
            // playSound is chosen by the caller; base Reset receives only the eight launch values.
            if (playSound) SoundManagerInGame.Instance.PlaySound(SoundInGame.HeadShot);
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
        }

        public override void Deactivate()
        {
            base.Deactivate();
        }

        private void Explode()
        {
            Deactivate();
        }

        // Handle Collisions
        private void OnCollision(Geom geom1, Geom geom2)
        {
            Explode();
            geom2.Colliding = false;
        }

    }
}
