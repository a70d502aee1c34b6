/*
 * A reusable enemy bullet that carries a rectangle collision shape built from its own sprite. The
 * constructor builds the shape in the enemy-bullet category and leaves the bullet inactive. Each
 * Reset overload re-arms the bullet through the base Reset and plays a firing sound; the overload
 * that takes isSpecial plays a different sound. On any collision reported by its shape, the bullet
 * deactivates itself and clears the other shape's Colliding flag.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Game2
{
    class EnemyGunnerBullet : Bullet
    {
        bool isSpecial;

        public EnemyGunnerBullet(Vector2 position, Vector2 direction, float damage, float speed, float angle, int side, float time, int id)
            : base(position, direction, damage, speed, angle, side, time, id)
        {
            texture = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Weapons/EnemyGunnerRifleBullet");
            // Rotation and drawing pivot around the sprite's centre, found with integer halves of
            // its width and height.
            origin = new Vector2(texture.Width / 2, texture.Height / 2);
            geom = new Geom();
            // The rectangle is sized from the texture; its real position is assigned a few lines
            // later.
            geom.CreateRectangleGeom(texture, this.geom.position);
            geom.OnCollision += OnCollision;
            geom.angle = angle;
            geom.team = 0;
            geom.position = position;
            geom.name = GeomName.EnemyBullet;
            geom.collisionCategory = Category.EnemyBullet;
            SetEnemyCategories();
            // Keeps a reference from the shape back to this bullet, so code that holds only the
            // Geom can reach the bullet.
            geom.tag = this;

            Active = false;
        }

        public override void Reset(Vector2 position, Vector2 direction, float damage, float speed, float angle, int side, float time, int id)
        {
            base.Reset(position, direction, damage, speed, angle, side, time, id);
            SoundManagerInGame.Instance.PlaySound(SoundInGame.EnemySniperRifleFire);
        }

        public override void Reset(Vector2 position, Vector2 direction, float damage, float speed, float angle, int side, float time, int id, bool isSpecial)
        {
            // Stored before the base Reset runs, so the flag is already set for anything that
            // Reset triggers.
            this.isSpecial = isSpecial;
            
            base.Reset(position, direction, damage, speed, angle, side, time, id);

            SoundManagerInGame.Instance.PlaySound(SoundInGame.SniperRifleFireSpecial);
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

        private void OnCollision(Geom geom1, Geom geom2)
        {
            Explode();
            geom2.Colliding = false;
        }
    }
}
