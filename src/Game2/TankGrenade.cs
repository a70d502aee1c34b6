/*
 * Runs a thrown grenade that flies under growing gravity for one second, then bursts into a ring
 * of bullets plus a short-lived blast collision box. Activate clears any bullets still flying and
 * flags a launch. The next Update reads the launch position, side and direction, and later Updates
 * move the grenade until the 1000 ms timer calls Deactivate, which calls Explode. Bullets come
 * from a list that Initialize fills, so Initialize must run before the first explosion. Update and
 * Draw keep handling bullets and the explosion after the grenade itself is gone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Game2
{
    class TankGrenade
    {
        Texture2D texture;
        Explosion explosion;

        /// <summary>
        /// Filled by Initialize. Explode fires entries 1 to nbOfBullet.
        /// </summary>
        List<Bullet> bulletList;
        /// <summary>
        /// Bullets currently in flight. Update drops each one once it reports inactive.
        /// </summary>
        List<Bullet> activeBulletList;

        Vector2 position;
        Vector2 direction;
        Vector2 origin;

        /// <summary>
        /// True while the grenade itself flies. launch is a one-shot flag that tells the next
        /// Update to read the launch parameters.
        /// </summary>
        bool isGrenadeLaunched;
        bool launch;
        int side;
        int nbOfBullet;

        /// <summary>
        /// Downward step added to Y on each Update. It grows by 0.05 per update and is reset to 0
        /// in Explode.
        /// </summary>
        float gravity;
        float timer;

        Geom geom;
        float explosionTimer;
        bool isExploded;

        public TankGrenade()
        {
            activeBulletList = new List<Bullet>();
            bulletList = new List<Bullet>();
            explosion = new Explosion();

            texture = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Weapons/Grenade");
            origin = new Vector2(texture.Width / 2, texture.Height / 2);

            nbOfBullet = 10;

            geom = new Geom();
            // The blast box is sized from the grenade sprite and stays inactive until Explode.
            // GrenadeBullet's collision handler ignores its Explosive category.
            geom.CreateRectangleGeom(texture, Vector2.Zero);
            geom.collisionCategory = Category.Explosive;
            geom.team = Team.Neutral;
            geom.scale = 6;
            geom.name = GeomName.Barrel;
            geom.Active = false;
        }

        public void Initialize()
        {
            // Adds nbOfBullet + 2 bullets, which is 12 with the default of 10, with ids 0 to 11.
            for (int i = 0; i <= nbOfBullet + 1; i++)
                bulletList.Add(new TankGrenadeBullet(Vector2.Zero, Vector2.Zero, 5, 7, 0, 0, 3000, i));
        }

        public void Activate()
        {
            ParticleManager.Instance.grenadeSmokeEmitter.Start();
            // Switches off and drops bullets from a previous grenade. Iterating backwards means
            // RemoveAt never shifts an item not yet visited.
            for (int i = activeBulletList.Count - 1; i >= 0; i--)
            {
                activeBulletList[i].Active = false;
                activeBulletList.RemoveAt(i);
            }

            isGrenadeLaunched = true;
            launch = true;
            isExploded = false;
        }

        public void Deactivate()
        {
            isGrenadeLaunched = false;
            Explode();
        }

        private void Explode()
        {
            geom.Scale(6);
            geom.position = position;
            geom.Active = true;

            isExploded = true;
            // The blast box lasts 500 ms from this reset, measured in Update.
            explosionTimer = 0;

            ParticleManager.Instance.grenadeSmokeEmitter.Stop();
            gravity = 0;
            explosion.Explode(position, 1, 1);
            Camera.Instance.ActivateShake(10, 300);
            SoundManagerInGame.Instance.PlaySound(SoundInGame.Grenade);

            // Fires a ring at equal angles; with 10 bullets each step is 36 degrees, so i from 1
            // to 10 gives 36, 72 and so on up to 360 degrees. Each bullet's id is its 1-based
            // place in the active list.
            for (int i = 1; i <= nbOfBullet; i++)
            {
                float angleStep = MathHelper.TwoPi / nbOfBullet;
                direction = new Vector2(1, 0);
                Matrix transfo = Matrix.CreateRotationZ(angleStep * i);
                direction = Vector2.Transform(direction, transfo);
                direction.Normalize();
                activeBulletList.Add(bulletList[i]);
                // Reset with damage 4, speed 7 and time 2000, using the side recorded at launch.
                bulletList[i].Reset(new Vector2(position.X, position.Y), direction, 4, 7, 0, side, 2000, activeBulletList.Count);
            }
        }

        public void Update(GameTime gameTime, Vector2 position, int side, Vector2 direction)
        {
            if (launch)
            {
                this.position = position;
                this.side = side;
                // The input Y is negated before normalizing, so a positive input Y moves the
                // grenade toward smaller Y.
                direction.Y *= -1;
                this.direction = Vector2.Normalize(direction);
                // Tests the input rather than the normalized vector. A zero input falls back to a
                // horizontal throw toward side; for example, side -1 gives (-1, 0).
                if(direction == Vector2.Zero)
                    this.direction = new Vector2(side, 0);
                // Speed 15. Update moves by half of it, 7.5 units per update, plus gravity.
                this.direction *= 15;

                launch = false;
            }
            if (isGrenadeLaunched)
            {
                timer += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                // timer grows only while the grenade flies and is reset here, so each throw
                // explodes 1000 ms after launch.
                if (timer > 1000)
                {
                    Deactivate();
                    timer = 0;
                    // Returns before updating bullets, the blast timer and the explosion this
                    // frame. The newly fired bullets start moving on the next call.
                    return;
                }
                this.position += this.direction / 2;
                this.position.Y += gravity;

                // Keeps the smoke emitter on the grenade's current position.
                ParticleManager.Instance.grenadeSmokeEmitter.Reset(this.position, Vector2.UnitX);

                gravity += 0.05f;
            }
            // RemoveAt(i--) keeps the index pointing at the next item after a removal.
            for (int i = 0; i < activeBulletList.Count; i++)
            {
                activeBulletList[i].Update(gameTime);
                if(!activeBulletList[i].Active)
                    activeBulletList.RemoveAt(i--);
            }
            if(isExploded)
            {
                explosionTimer += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                if (explosionTimer > 500)
                {
                    geom.Active = false;
                    // Back to the sprite's size, so the next blast is again 6 times it.
                    geom.Scale(1 / 6f);
                    isExploded = false;
                }
            }

            explosion.Update(gameTime);
        }

        public void Draw(GameTime gameTime)
        {
            Matrix transform = Camera.Instance.CreateTransfoMatrix(1, 1);
            // Additive blending, so the grenade and bullets brighten what lies beneath them. The
            // explosion is drawn after End.
            GameInfo.Instance.ScreenManager.SpriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.Additive, null, null, null, null, transform);

            if (isGrenadeLaunched)
            {
                GameInfo.Instance.ScreenManager.SpriteBatch.Draw(texture, position, null, Color.White, 0, origin, 1, SpriteEffects.None, 0);
            }
            for (int i = 0; i < activeBulletList.Count; i++)
            {
                activeBulletList[i].Draw(gameTime);
            }

            GameInfo.Instance.ScreenManager.SpriteBatch.End();
            explosion.Draw(gameTime);
        }
    }
}
