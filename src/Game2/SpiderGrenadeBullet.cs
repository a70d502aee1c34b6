/*
 * An enemy projectile that drops in an arc. After the base movement, each Update pushes it down by
 * a gravity value that grows by 0.1 per call and restarts at 3.5 on every Reset. Any collision
 * deactivates it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Game2
{
    class SpiderGrenadeBullet : Bullet
    {
        float gravity;
        public SpiderGrenadeBullet(Vector2 position, Vector2 direction, float damage, float speed, float angle, int side, float time, int id)
            :
            base(position, direction, damage, speed, angle, side, time, id)
        {
            texture = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Weapons/EnemyCanonBullet");
            origin = new Vector2(texture.Width / 2, texture.Height / 2);

            geom = new Geom();
            geom.CreateRectangleGeom(texture, geom.position);

            geom.OnCollision += OnCollision;

            geom.angle = angle;
            geom.team = 0;
            geom.position = position;
            geom.name = GeomName.EnemyBullet;
            geom.collisionCategory = Category.EnemyBullet;
            SetEnemyCategories();

            geom.tag = this;

            // Starts inactive and stays idle until Reset launches it.
            Active = false;
        }

        public override void Reset(Vector2 position, Vector2 direction, float damage, float speed, float angle, int side, float time, int id)
        {
            gravity = 3.5f;
            base.Reset(position, direction, damage, speed, angle, side, time, id);
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            // The drop is per call, not scaled by elapsed time: ten updates after a Reset add 3.6
            // + 3.7 + ... + 4.5 = 40.5 units.
            gravity += 0.1f;

            geom.position += new Vector2(0, gravity);
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
        }

        public override void Deactivate()
        {
            base.Deactivate();
        }

        void Explode()
        {
            Deactivate();
        }

        private void OnCollision(Geom geom1, Geom geom2)
        {
            // Any collision ends the grenade, whatever it hit.
            Explode();
            geom2.Colliding = false;
        }
    }
}
