/*
 * Implements a destructible eye enemy whose position is supplied by the caller every frame. Its
 * health starts at 80 plus 40 per player and 40 per difficulty step. Player bullets subtract their
 * damage and flash it red briefly, and at zero health it explodes once and disables its collision.
 * While alive it periodically activates one of five pooled gunners just below itself; after death,
 * live gunners are deactivated but the explosion keeps updating and drawing. Activate must be
 * called before it can be hit, because the collision shape starts inactive.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Game2
{
    class Eye
    {        
        Texture2D texture;
        Geom geom;
        /// <summary>
        /// Set by a player-bullet hit; Update clears it about 50 ms later and keeps the sprite
        /// tinted red meanwhile.
        /// </summary>
        bool hit;

        Explosion explosion;

        float timerHit;

        /// <summary>
        /// Base health; the constructor adds to it, e.g. 2 players at difficulty 1 give 80 + 80 +
        /// 40 = 200.
        /// </summary>
        float life = 80;

        Vector2 origin;

        Random random;

        int interval;

        public bool dead;

        EnemyGunner2[] gunners;

        /// <summary>
        /// Difficulty step from PathFactory; it raises health and shortens the upper bound of each
        /// gunner wait by 300 ms per step.
        /// </summary>
        int diffRatio;

        int side;
        /// <summary>
        /// Milliseconds accumulated since the last gunner spawn, compared against gunnersInterval.
        /// </summary>
        float gunnersTimer;
        int gunnersInterval;

        Color color = Color.White;

        public Eye(Level level, int side)
        {
            this.side = side;
            // A side of -1 picks the left-eye texture; any other value picks the right one.
            if (side == -1)
                texture = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Enemy/Head/EyeLeft");
            else
                texture = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Enemy/Head/EyeRight");

            // The collision rectangle and the draw origin both come from this shared eye texture,
            // not from the side texture that is drawn.
            Texture2D eyeTexture = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Enemy/Head/eye");

            origin = new Vector2(eyeTexture.Width / 2, eyeTexture.Height / 2);

            geom = new Geom();

            geom.CreateRectangleGeom(eyeTexture, Vector2.Zero, new Vector2(0,120));
            geom.Scale(0.7f, 0.8f);

            geom.tag = this;
            geom.collisionCategory = Category.Enemy;
            geom.CollidesWith.Add(Category.Player);
            geom.name = GeomName.Enemy;
            geom.OnCollision += OnCollision;

            // Kept out of collisions until Activate is called.
            geom.Active = false;
            random = new Random();

            explosion = new Explosion();

            diffRatio = PathFactory.GetDifficulty();

            life += (GameInfo.Instance.numberOfPlayer * 40) + (diffRatio * 40);

            gunners = new EnemyGunner2[5];

            for (int i = 0; i < 5; i++)
            {
                gunners[i] = new EnemyGunner2(level, 0, 0);
                gunners[i].Deactivate();
            }

            // First spawn waits 2000 to 6000 - 300 * diffRatio ms, e.g. difficulty 2 gives 2000 to
            // 5399; Random.Next throws once the upper bound falls below 2000, so diffRatio must
            // stay at or below 13.
            gunnersInterval = random.Next(2000, 6000 - diffRatio * 300);
        }

        public void Activate()
        {
            geom.Active = true;

            interval = random.Next(3000, 8000);
        }

        public void Update(GameTime gameTime, Vector2 position)
        {
            if (!dead)
            {
                if (hit)
                {
                    color = Color.Red;
                    timerHit += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                    // The red tint lasts just over 50 ms of game time after the latest hit.
                    if (timerHit > 50)
                    {
                        timerHit = 0;
                        hit = false;
                        color = Color.White;
                    }
                }

                gunnersTimer += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                // When the wait elapses, a new wait of 6000 to 12000 - 300 * diffRatio ms is drawn
                // and the first inactive gunner is placed 80 units below the eye; if all five are
                // active, this spawn is skipped.
                if (gunnersTimer > gunnersInterval)
                {
                    gunnersTimer = 0;

                    gunnersInterval = random.Next(6000 , 12000 - diffRatio*300);

                    for (int i = 0; i < 5; i++)
                    {
                        if (!gunners[i].active)
                        {
                            gunners[i].geom.position = new Vector2(position.X, position.Y + 80);
                            gunners[i].Activate();
                            break;
                        }
                    }
                }
            }

            // Gunners keep updating after the eye dies, and any still alive are deactivated here
            // on each frame.
            for (int i = 0; i < 5; i++)
            {
                gunners[i].Update(gameTime);

                if(dead && gunners[i].alive)
                    gunners[i].Deactivate();

            }


            // The geom.Active check makes the death sequence run only once, and an eye never
            // activated cannot die here.
            if (life <= 0 && geom.Active)
            {
                dead = true;
                color = Color.White;

                geom.Active = false;

                explosion.Explode(position, 1, 1);

                SoundManagerInGame.Instance.PlaySound(SoundInGame.ArtilleryExplosion);
            }

            explosion.Update(gameTime);

            // The shape follows the caller's position; Draw uses it as the sprite position, so a
            // sprite drawn before the first Update sits at the origin.
            geom.position = position;
        }

        public void Draw(GameTime gameTime)
        {
            // Gunners are drawn only while the eye lives; after death only the explosion is drawn.
            if (!dead)
            {
                for (int i = 0; i < 5; i++)
                {
                    gunners[i].Draw(gameTime);
                }

                Matrix viewMatrix = Camera.Instance.CreateTransfoMatrix(1, 1);

                GameInfo.Instance.ScreenManager.SpriteBatch.Begin(SpriteSortMode.Texture, BlendState.AlphaBlend, null, null, null, null, viewMatrix);

                GameInfo.Instance.ScreenManager.SpriteBatch.Draw(texture, geom.position, null, color, 0, origin, 1, SpriteEffects.None, 0);

                GameInfo.Instance.ScreenManager.SpriteBatch.End();
            }

            explosion.Draw(gameTime);
        }

        private void OnCollision(Geom geom1, Geom geom2)
        {
            if (geom2.name == GeomName.PlayerBullet)
            {
                // Casts the tag to Bullet, so every player bullet must store its Bullet object in
                // geom.tag, as AssaultRifleBullet does.
                life -= ((Bullet)geom2.tag).damage;

                hit = true;

                ParticleManager.Instance.sparkEmitter.Reset(geom2.position, Vector2.Zero);
                ParticleManager.Instance.sparkEmitter.Start();

                SoundManagerInGame.Instance.PlaySound(SoundInGame.BulletImpactRobot);
            }
        }
    }
}
