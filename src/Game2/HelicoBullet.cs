/*
 * An enemy bullet fired by the helicopter, built on Bullet. Its constructor loads the
 * sniper-bullet sprite, builds a rectangle collision shape marked as an enemy bullet, and leaves
 * the bullet inactive until Reset fires it. Reset can play the helicopter shot sound, and any
 * collision deactivates the bullet.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Game2
{
    class HelicoBullet : Bullet
    {
        public HelicoBullet(Vector2 position, Vector2 direction, float damage, float speed, float angle, int side, float time, int id)
            : base(position, direction, damage, speed, angle, side, time, id)
        {
            texture = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Weapons/EnemySniperRifleBullet");
            origin = new Vector2(texture.Width / 2, texture.Height / 2);
            // The shape is sized from the texture. Its angle, team and position are set
            // afterwards, and tag points back to this bullet so collision handlers can reach it.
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
            // Starts inactive, so the object can be created ahead of time and brought into play
            // through Reset.
            Active = false;

        }

        public override void Reset(Vector2 position, Vector2 direction, float damage, float speed, float angle, int side, float time, int id, bool playSound)
        {
            base.Reset(position, direction, damage, speed, angle, side,time, id);

            if (playSound)
            {
                SoundManagerInGame.Instance.PlaySound(SoundInGame.HelicoShot);
            }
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

        void Explode()
        {
            Deactivate();
        }


        void OnCollision(Geom geom1, Geom geom2)
        {
                Explode();


            // Clears the other shape's Colliding flag after the bullet is gone.
            geom2.Colliding = false;      
        }



    }
}
