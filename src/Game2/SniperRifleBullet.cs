/*
 * Defines a player sniper bullet with an ordinary mode and a special mode, chosen by the Reset
 * overload that fires it. The special mode draws at 1.5 scale, drives the shared sniper special
 * emitter from Start, through per-frame Reset, to Stop on deactivation, and is worth more points
 * on a hit. A counted hit ends the bullet through Explode and clears the other geometry's
 * Colliding flag.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Game2
{
    /// <summary>
    /// A player sniper bullet that awards points to its shooter when it hits anything except
    /// Category.Explosive.
    /// </summary>
    class SniperRifleBullet : Bullet
    {
        private bool isSpecial;

        public SniperRifleBullet(Vector2 position, Vector2 direction, float damage, float speed, float angle, int side, float time, int id)
            : base(position, direction, damage, speed, angle, side, time, id)
        {
            texture = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Weapons/SniperRifleBullet");
            origin = new Vector2(texture.Width / 2, texture.Height / 2);

            geom = new Geom();
            // The rectangle is created at the new geometry's current position; the real position
            // is assigned a few lines below.
            geom.CreateRectangleGeom(texture, geom.position);

            geom.OnCollision += OnCollision;
            geom.angle = angle;
            geom.team = 0;
            geom.position = position;
            geom.name = GeomName.PlayerBullet;
            geom.collisionCategory = Category.PlayerBullet;
            SetPlayerCategories();
            geom.tag = this;
            this.Active = false;
        }

        public override void Reset(Vector2 position, Vector2 direction, float damage, float speed, float angle, int side, float time, int id)
        {
            // The plain overload clears isSpecial, so a bullet last fired as special no longer
            // feeds or stops the emitter when reused this way.
            scale = 1;
            isSpecial = false;
            base.Reset(position, direction, damage, speed, angle, side, time, id);
            SoundManagerInGame.Instance.PlaySound(SoundInGame.SniperRifleFire);
        }

        public override void Reset(Vector2 position, Vector2 direction, float damage, float speed, float angle, int side, float time, int id, bool isSpecial)
        {
            // The 1.5 scale, the emitter Start and the special sound do not depend on the
            // isSpecial argument; only the per-frame emitter feed, the Stop in Deactivate and the
            // points do.
            scale = 1.5F;
            this.isSpecial = isSpecial;
            base.Reset(position, direction, damage, speed, angle, side, time, id);
            ParticleManager.Instance.sniperSpecialEmitter.Start();
            SoundManagerInGame.Instance.PlaySound(SoundInGame.SniperRifleFireSpecial);
        }

        public override void Update(GameTime gameTime)
        {
            // Each frame the shared emitter gets new particles at the special bullet's position.
            if (isSpecial)
                ParticleManager.Instance.sniperSpecialEmitter.Reset(geom.position, direction);
            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
        }

        public override void Deactivate()
        {
            // Only a special bullet stops the shared emitter, so an ordinary bullet ending leaves
            // a special bullet's trail running.
            if (isSpecial)
                ParticleManager.Instance.sniperSpecialEmitter.Stop();
            base.Deactivate();
        }

        private void Explode()
        {
            Deactivate();
            this.Active = false;
        }

        private void OnCollision(Geom geom1, Geom geom2)
        {
            if (geom2.collisionCategory != Category.Explosive)
            {
                if(isSpecial)
                {
                    // A special shot is worth 101 points and an ordinary one 53, credited to
                    // playerInfo[id], the shooter's slot.
                    GameInfo.Instance.playerInfo[id].points += 101;
                }
                else
                {
                    GameInfo.Instance.playerInfo[id].points += 53;
                }
                Explode();
                geom2.Colliding = false;
            }
        }
    }
}
