/*
 * Thrown grenade. After Activate, it flies from the position passed to the next Update along the
 * aim direction under growing gravity, and explodes after 1200 ms. The explosion turns on a
 * neutral geom named Barrel, scaled six times, for 500 ms, and fires ten bullets evenly around the
 * blast. The bullets come from a pool that Initialize must fill before the first explosion. Update
 * must run every frame to move the grenade, advance the bullets and time both phases. Draw renders
 * the grenade, the live bullets and the explosion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Game2
{
    class SpiderGrenade
    {
        Texture2D texture;
        /// <summary>
        /// bulletList is the pool filled by Initialize. activeBulletList holds the current burst's
        /// bullets until each one turns inactive.
        /// </summary>
        List<Bullet> bulletList, activeBulletList;
        Vector2 position, direction, origin;
        bool isGrenadeLaunched, launch;
        int side, nbOfBullet;
        float gravity;
        float timer;
        Geom geom;
        float explosionTimer;
        bool isExploded;
        Explosion explosion;
        
        public SpiderGrenade() 
        {
            activeBulletList = new List<Bullet>();
            bulletList = new List<Bullet>();
            explosion = new Explosion();

            texture = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Weapons/Grenade");

            origin = new Vector2(texture.Width / 2, texture.Height / 2);

            nbOfBullet = 10;

            geom = new Geom();
            geom.CreateRectangleGeom(texture, Vector2.Zero);
            geom.collisionCategory = Category.EnemyBullet;
            geom.team = Team.Neutral;
            geom.scale = 6;
            geom.name = GeomName.Barrel;
            geom.Active = false;
        }

        public void Initialize()
        {
            // Creates nbOfBullet + 2 bullets, indices 0 to 11, though Explode only uses indices 1
            // to 10.
            for (int i = 0; i <= nbOfBullet + 1; ++i)
                bulletList.Add(new SpiderGrenadeBullet(Vector2.Zero,
                        Vector2.Zero, 5, 7, 0, 0, 4000, i));
        }

        public void Activate()
        {
            ParticleManager.Instance.grenadeSmokeEmitter.Start();

            // Removed from the end, so every bullet of the last burst is cleared.
            for (int i = activeBulletList.Count - 1; i >= 0; i--)
            {
                activeBulletList[i].Active = false;
                activeBulletList.RemoveAt(i);
            }
            // launch makes the next Update capture the start position, side and direction.
            isGrenadeLaunched = true;
            launch = true;
            isExploded = false;
        }

        /// <summary>
        /// Ends the flight and explodes at the current position. timer is reset only on the timed
        /// path in Update, not here.
        /// </summary>
        public void Deactivate()
        {
            isGrenadeLaunched = false;
            
            Explode();
        }

        private void Explode()
        {
            // Because it is named Barrel, the enlarged geom damages enemies by distance in
            // Enemy.VerifyGenericCollisions.
            geom.Scale(6);
            geom.position = position;
            geom.Active = true;
            isExploded = true;
            explosionTimer = 0;
            ParticleManager.Instance.grenadeSmokeEmitter.Stop();
            gravity = 0;
            explosion.Explode(position, 1, 1);
            Camera.Instance.ActivateShake(10, 300);            
            SoundManagerInGame.Instance.PlaySound(SoundInGame.Grenade);

            // Creation des balles
            for (int i = 1; i <= nbOfBullet; ++i)
            {
                // Steps of 2π / 10 (36°) for i from 1 to 10 cover the circle once, from 36° to
                // 360°, each time rotating the unit X vector.
                float angleStep = MathHelper.TwoPi / nbOfBullet;

                direction = new Vector2(1, 0);

                Matrix rotation;
                rotation = Matrix.CreateRotationZ(angleStep * i);
                direction = Vector2.Transform(direction, rotation);

                direction.Normalize();

                // Each bullet is reset with its position in the burst, 1 to 10, as the last
                // argument.
                activeBulletList.Add(bulletList[i]);
                bulletList[i].Reset(new Vector2(position.X, position.Y),
                    direction, 4.0f, 7, 0, side, 4000, activeBulletList.Count);
            }
        }

        public void Update(GameTime gameTime, Vector2 position, int side,
            Vector2 direction)
        {
            if (launch)
            {
                this.position = position;
                this.side = side;
                // Y is negated before use, so an aim with positive Y moves the grenade toward
                // smaller Y, the opposite way to the gravity added below.
                direction.Y *= -1;
                this.direction = Vector2.Normalize(direction);

                // Normalizing a zero aim gives NaN. The check tests the untouched parameter and
                // falls back to a horizontal throw toward side.
                if (direction == Vector2.Zero)
                    this.direction = new Vector2(side, 0);

                this.direction *= 15;
                launch = false;
            }

            if (isGrenadeLaunched)
            {
                timer += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                if (timer > 1200)
                {
                    Deactivate();
                    timer = 0;
                    return;
                }
                // The grenade moves 7.5 units per frame along the aim, plus a fall that grows by
                // 0.05 each frame. The arc therefore depends on frame rate rather than elapsed
                // time.
                this.position += this.direction / 2;
                this.position.Y += gravity;
                ParticleManager.Instance.grenadeSmokeEmitter.Reset(this.position,
                    Vector2.UnitX);
                gravity += 0.05f;
            }
            
            // Stepping i back after RemoveAt keeps the next bullet from being skipped.
            for (int i = 0; i < activeBulletList.Count; i++)
            {
                activeBulletList[i].Update(gameTime);
                if (!activeBulletList[i].Active)
                    activeBulletList.RemoveAt(i--);
            }

            if (isExploded)
            {
                explosionTimer += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                // The blast geom can hit for 500 ms before it turns off.
                if (explosionTimer > 500)
                {
                    geom.Active = false;
                    // Back to the sprite's size, so the next blast is again 6 times it.
                    geom.Scale(1 / 6f);
                    isExploded = false;
                }
            }

            // The explosion updates every frame, whether or not the grenade is in flight.
            explosion.Update(gameTime);
            
        }

        public void Draw(GameTime gameTime)
        {
            Matrix transfo = Camera.Instance.CreateTransfoMatrix(1, 1);

            // The grenade and bullets use additive blending. The explosion is drawn after End,
            // outside this batch.
            GameInfo.Instance.ScreenManager.SpriteBatch.Begin(SpriteSortMode.BackToFront,
                                          BlendState.Additive, null, null, null, null, transfo);
            if(isGrenadeLaunched)
                GameInfo.Instance.ScreenManager.SpriteBatch.Draw(texture, position,
                    null, Color.White, 0.0f, origin, 1, SpriteEffects.None, 0.0f);

            for (int i = 0; i < activeBulletList.Count; i++)
                activeBulletList[i].Draw(gameTime);

            GameInfo.Instance.ScreenManager.SpriteBatch.End();
            explosion.Draw(gameTime);
        }
    }
}
