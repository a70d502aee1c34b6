/*
 * Builds a bullet whose collision shape is sized from its sprite. On a hit it plays a hit sound,
 * starts the shared heal particle emitter at the hit point, credits 33 points to the shooter's
 * player slot and deactivates itself. Reset reruns the base setup with new values and then plays
 * the fire sound each time.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Game2
{
    class HealingGunBullet : Bullet 
    {
        public HealingGunBullet(Vector2 position, Vector2 direction, float damage, float speed,
            float angle, int side, float time, int id)
            : base(position, direction, damage, speed, angle, side, time, id)
        {
            texture = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Weapons/HealingGunBullet");
            // Centre of the sprite, taken as integer halves before conversion to float: a
            // 15-pixel-wide texture gives an origin x of 7.
            origin = new Vector2(texture.Width / 2, texture.Height / 2);

            geom = new Geom();
            // The rectangle is built while geom.position still holds its default value; the
            // bullet's position is assigned a few lines below.
            geom.CreateRectangleGeom(texture, geom.position);
           
            geom.OnCollision += OnCollision;
            
            geom.angle = angle;
            geom.team = 0;
            geom.position = position;
            geom.name = GeomName.HealingGunBullet;
            SetEnemyCategories();
            // The tag points the geom back at this bullet, so code holding only the geom can reach
            // the bullet.
            geom.tag = this;
            // The bullet is created inactive; Explode returns it to this same state after a hit.
            Active = false;
        }

        public override void Reset(Vector2 position, Vector2 direction, float damage, float speed, 
            float angle, int side, float time, int id)
        {
            base.Reset(position, direction, damage, speed, angle, side, time, id);
            SoundManagerInGame.Instance.PlaySound(SoundInGame.HealingGunFire);
        }

        private void Explode()
        {
            SoundManagerInGame.Instance.PlaySound(SoundInGame.HealingBulletHit);
            // The emitter is a single shared instance on ParticleManager, so it is first moved to
            // this hit point with zero velocity and then started.
            ParticleManager.Instance.healEmitter.Reset(geom.position, Vector2.Zero);
            ParticleManager.Instance.healEmitter.Start();
            Active = false;
        }

        private void OnCollision(Geom geom1, Geom geom2)
        {
            Explode();
            // id is the shooter's slot in playerInfo, passed in through the constructor and Reset,
            // and it must be a valid index there.
            GameInfo.Instance.playerInfo[id].points += 33;
            // The struck geom's Colliding flag is cleared once the hit has been handled.
            geom2.Colliding = false;
        }

    }
}
