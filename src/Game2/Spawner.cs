/*
 * After Activate, drives a flying enemy through three movement phases. First it speeds up
 * horizontally toward side, then it slows horizontally while moving along positive Y, then it
 * moves back the other way until it deactivates itself. Player bullets lower its life, flash it
 * red and fire sparks. At zero life it plays a sound and starts an explosion, which keeps updating
 * and drawing while the geom is inactive.
 */
using System;
using Game2;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
namespace Game2
{
    class Spawner
    {
        public Geom geom;

        private Animation idleAnimation;
        private AnimationPlayer animationPlayer;

        /// <summary>
        /// Starting value only; Activate replaces it with 25 times the game difficulty.
        /// </summary>
        private float life = 50.0f;
        private int maxSpeed = 10;
        private bool hit;
        /// <summary>
        /// Current phase: 0 is the horizontal approach, 1 the vertical move and 2 the departure; it
        /// becomes 3 when the spawner deactivates.
        /// </summary>
        private int step;
        /// <summary>
        /// Distance covered in the current phase, compared with that phase's limit and cleared when
        /// the phase changes.
        /// </summary>
        private Vector2 distance;
        /// <summary>
        /// Holds a per-update velocity: Update adds it to the position on each call.
        /// </summary>
        private Vector2 acceleration;
        /// <summary>
        /// Used as a sign for horizontal motion: 1 starts the spawner toward positive X at 2 units
        /// per update, and -1 toward negative X.
        /// </summary>
        private int side;
        private float timerHit = 0.0f;
        private Color color = Color.White;

        protected Explosion explosion;
        /* constructors */
        public Spawner(int side)
        {
            this.side = side;
            animationPlayer = new AnimationPlayer();

            idleAnimation = new Animation(GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Enemy/spawner"),
                                            1, 1000, true, 1, 1);

            animationPlayer.PlayAnimation(idleAnimation);

            Texture2D geomTex = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Enemy/spawner");

            explosion = new Explosion();

            geom = new Geom();
            geom.CreateRectangleGeom(geomTex, Vector2.Zero);
            geom.tag = this;
            geom.collisionCategory = Category.Enemy;
            geom.CollidesWith.Add(Category.Player);
            geom.CollidesWith.Add(Category.Shield);
            geom.name = GeomName.Enemy;
            geom.OnCollision += new Geom.CollisionEventHandler(OnCollision);
            // Update and Draw skip the spawner until Activate turns the geom on.
            geom.Active = false;
        }
        ///<summary>
        ///Active l'enemi
        ///</summary>
        public void Activate(Vector2 position)
        {
            life = 25 * GameInfo.Instance.difficulty;
            geom.position = position;
            geom.Active = true;
            step = 0;
            distance = Vector2.Zero;
            acceleration = new Vector2(2 * side, 0);
        }
        public void Deactivate()
        {
            geom.Active = false;
        }
        public void Update(GameTime gameTime)
        {
            explosion.Update(gameTime);
            if (geom.Active == false)
                return;
            if(hit)
            {
                color = Color.Red;
                timerHit += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                // The flash lasts just over 50 ms from the first hit; further hits during that
                // time set hit again but don't restart timerHit.
                if(timerHit > 50.0f)
                {
                    timerHit = 0.0f;
                    hit = false;
                    color = Color.White;
                }
            }

            // Death turns the geom off, but the rest of this update still runs and moves the
            // spawner once more.
            if (life <= 0 && geom.Active)
            {
                geom.Active = false;
                SoundManagerInGame.Instance.PlaySound(SoundInGame.ArtilleryExplosion);
                explosion.Explode(geom.position, 1.0f, 1);
                
            }

            //Wait step
            if (step == 0)
            {
                acceleration.X += 0.01f * side; //Acceleration in x (vel)
                distance.X += 0.01f;
                //Wait
                if (Math.Abs(distance.X) > 700)
                {
                    step++;
                    distance = Vector2.Zero;
                }

            }
            //raiseStep
            else if (step == 1)
            {
                if (acceleration.X > 0)
                    acceleration.X -= 0.02f;
                else if (acceleration.X < 0)
                    acceleration.X += 0.02f;
                acceleration.Y += 0.01f; //Acceleration in y
                distance.Y += 0.01f;
                //streched
                if(distance.Y > 305f)
                {
                    step++;
                    distance.Y = 0.0f;
                }
            }
            //departStep
            else if (step == 2)
            {
                if (acceleration.Y > 0)
                    acceleration.Y -= 0.02f;
                else if (acceleration.Y < 0)
                    acceleration.Y += 0.02f;

                acceleration.X += 0.01f * -side;
                distance.X += 0.01f;
                //gone
                if (Math.Abs(distance.X) > 3000)
                {
                    step++;
                    distance = Vector2.Zero;
                    this.Deactivate();
                }
            }

            geom.position.X += acceleration.X;
            distance.X += acceleration.X;

            geom.position.Y += acceleration.Y;
            distance.Y += acceleration.Y;

            // Each axis is clamped to ±maxSpeed after the move, so the clamp takes effect from the
            // next update.
            if (acceleration.X > maxSpeed)
                acceleration.X = maxSpeed;
            else if (acceleration.X < -maxSpeed)
                acceleration.X = -maxSpeed;

            if (acceleration.Y > maxSpeed)
                acceleration.Y = maxSpeed;
            else if (acceleration.Y < -maxSpeed)
                acceleration.Y = -maxSpeed;
            
            animationPlayer.Update(gameTime);
        }

        public void Draw(GameTime gameTime)
        {
            if (geom.Active)
            {
                SpriteEffects spriteEffect;
                // Moving toward positive X draws the sprite unflipped; zero or negative X velocity
                // flips it.
                if (acceleration.X > 0)
                    spriteEffect = SpriteEffects.None;
                else
                    spriteEffect = SpriteEffects.FlipHorizontally;

                Matrix transfoMatrix = Camera.Instance.CreateTransfoMatrix(1, 1);
                GameInfo.Instance.ScreenManager.SpriteBatch.Begin(SpriteSortMode.Immediate,
                    BlendState.AlphaBlend, null, null, null, null, transfoMatrix);

                animationPlayer.Draw(geom.position, color, 0, 1, spriteEffect);
                GameInfo.Instance.ScreenManager.SpriteBatch.End();
            }

            explosion.Draw(gameTime);
        }

        private void OnCollision(Geom geom1, Geom geom2)
        {
            if (geom2.name == GeomName.PlayerBullet)
            {
                // A geom named PlayerBullet must carry a Bullet as its tag; that bullet's damage
                // is subtracted from life.
                life -= (geom2.tag as Bullet).damage;
                hit = true;
                // Requires ParticleManager.CreateEmitters to have run, so that sparkEmitter
                // exists.
                ParticleManager.Instance.sparkEmitter.Reset(geom2.position, Vector2.Zero);
                ParticleManager.Instance.sparkEmitter.Start();
            }  
        }
    }
}
