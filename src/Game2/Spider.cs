/*
 * A boss that slides in from the right and patrols back and forth between fixed x targets. It
 * spawns mini spiders from a pool of five and fires grenades on random timers. It takes damage
 * only through the spawner geom, where each player bullet subtracts its damage. Update drives
 * three phases in order: arrival, combat, and an end sequence once life reaches zero. The end
 * sequence plays pooled explosions and sets levelCompleted after ten explosions or 7000 ms. The
 * collision geoms are repositioned from the body position every active update, and Draw keeps
 * rendering during the end sequence even though active is false.
 */
namespace Game2
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Audio;
    using Microsoft.Xna.Framework.Graphics;
    using System;

    /// <summary>
    /// Represents a spider monster.
    /// </summary>
    internal class Spider
    {
        /// <summary>
        /// The idle animation.
        /// </summary>
        private Animation idleAnimation;

        /// <summary>
        /// The walk animation.
        /// </summary>
        private Animation walkAnimation;

        /// <summary>
        /// The animation player.
        /// </summary>
        private AnimationPlayer animationPlayer;

        /// <summary>
        /// The position.
        /// </summary>
        private Vector2 position;

        /// <summary>
        /// The spawner.
        /// </summary>
        private Texture2D spawner;

        /// <summary>
        /// The mini spider spawner.
        /// </summary>
        private Geom miniSpiderSpawner;

        /// <summary>
        /// The spawner origin.
        /// </summary>
        private Vector2 spawnerOrigin;

        /// <summary>
        /// The left shield.
        /// </summary>
        private Geom shieldLeft;

        /// <summary>
        /// The right shield.
        /// </summary>
        private Geom shieldRight;

        /// <summary>
        /// The spider grenade.
        /// </summary>
        private SpiderGrenade spiderGrenade;

        /// <summary>
        /// The grenade timer.
        /// </summary>
        private float grenadeTimer;

        /// <summary>
        /// The grenade interval.
        /// </summary>
        private int grenadeInterval;

        /// <summary>
        /// Value indicating whether this instance is active.
        /// </summary>
        public bool active;

        /// <summary>
        /// The life.
        /// </summary>
        private float life = 200.0f;

        /// <summary>
        /// The color.
        /// </summary>
        private Color color = Color.White;

        /// <summary>
        /// The timer hit.
        /// </summary>
        private float timerHit;

        /// <summary>
        /// Value indicating a spider impact.
        /// </summary>
        private bool hit;

        /// <summary>
        /// The level.
        /// </summary>
        private Level level;

        /// <summary>
        /// The mini spider interval.
        /// </summary>
        private int miniSpiderInterval = 2000;

        /// <summary>
        /// Represents the mini spider.
        /// </summary>
        private MiniSpider[] miniSpiders;

        /// <summary>
        /// The mini spider timer.
        /// </summary>
        private float miniSpiderTimer;

        /// <summary>
        /// The random.
        /// </summary>
        private Random random;

        /// <summary>
        /// Value indicating if the spider is arriving.
        /// </summary>
        private bool arriveStep;

        /// <summary>
        /// Value indicating the end.
        /// </summary>
        private bool endStep;

        /// <summary>
        /// The explosion.
        /// </summary>
        private Explosion[] explosion;

        /// <summary>
        /// Number of explosions.
        /// </summary>
        private int nbOfExplosion;

        /// <summary>
        /// The endTimer.
        /// </summary>
        private float endTimer;

        /// <summary>
        /// The explosion timer
        /// </summary>
        private float explosionTimer;

        /// <summary>
        /// The explosion interval.
        /// </summary>
        private float explosionInterval;

        /// <summary>
        /// Value indicating that the spider is moving.
        /// </summary>
        private bool isMoving;

        /// <summary>
        /// The move timer
        /// </summary>
        private float moveTimer;

        /// <summary>
        /// The move interval.
        /// </summary>
        private float moveInterval;

        /// <summary>
        /// The move step.
        /// </summary>
        private int moveStep = 3;

        /// <summary>
        /// The velocity.
        /// </summary>
        private float velocity;

        /// <summary>
        /// The max speed.
        /// </summary>
        private float maxSpeed;

        /// <summary>
        /// The max life.
        /// </summary>
        private float maxLife;

        /// <summary>
        /// The difficulty ratio.
        /// </summary>
        private int diffRatio;

        /// <summary>
        /// The sound.
        /// </summary>
        private SoundEffect ambiance;

        /// <summary>
        /// The sound instance.
        /// </summary>
        private SoundEffectInstance ambianceInstance;

        /// <summary>
        /// Initializes a new instance of the <see cref="Spider"/> class.
        /// </summary>
        /// <param name="level">The level.</param>
        public Spider(Level level)
        {
            this.level = level;

            this.animationPlayer = new AnimationPlayer();

            // Idle uses a 4 by 2 grid for 8 frames, and walk uses a 2 by 8 grid for 16 frames.
            this.idleAnimation = new Animation(
            GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Enemy/Spider/idle"), 8, 150, true, 4, 2);
            this.walkAnimation = new Animation(
            GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Enemy/Spider/walk"), 16, 110, true, 2, 8);

            // The walk animation plays throughout arrival, because Move only switches animations
            // once arrival ends.
            this.animationPlayer.PlayAnimation(this.walkAnimation);

            this.ambiance = GameInfo.Instance.inGameContent.Load<SoundEffect>("Sound/InGame/enemy/spider");
            // The ambience loops at 40% of the music volume. It starts in Activate and stops when
            // life reaches zero.
            this.ambianceInstance = this.ambiance.CreateInstance();
            this.ambianceInstance.IsLooped = true;
            this.ambianceInstance.Volume = 0.4f * GameInfo.Instance.musicVolume;

            // The spider starts at x 18000, and arrival slides it left to x 16287.
            this.position = new Vector2(18000, 560);

            this.spawner = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Enemy/Spider/spawner");
            this.miniSpiderSpawner = new Geom();
            // The spawner geom is the only part wired to the damaging OnCollision. It stays
            // inactive until arrival finishes.
            this.miniSpiderSpawner.CreateRectangleGeom(this.spawner, Vector2.Zero);
            this.miniSpiderSpawner.tag = this;
            this.miniSpiderSpawner.collisionCategory = Category.Enemy;
            this.miniSpiderSpawner.CollidesWith.Add(Category.Player);
            this.miniSpiderSpawner.name = GeomName.Enemy;
            this.miniSpiderSpawner.OnCollision += this.OnCollision;
            this.miniSpiderSpawner.Active = false;
            this.miniSpiderSpawner.position = this.position;
            this.spawnerOrigin = new Vector2(this.spawner.Width / 2, this.spawner.Height / 2);

            Texture2D shield = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Enemy/Spider/shield");
            this.shieldLeft = new Geom();
            this.shieldLeft.CreateRectangleGeom(shield, Vector2.Zero);
            this.shieldLeft.tag = this;
            this.shieldLeft.collisionCategory = Category.Enemy;
            this.shieldLeft.CollidesWith.Add(Category.Player);
            this.shieldLeft.name = GeomName.Enemy;
            // Both shields use OnShieldCollision, which plays hit effects but never lowers life.
            this.shieldLeft.OnCollision += this.OnShieldCollision;
            this.shieldLeft.Active = false;
            this.shieldLeft.position = this.position;

            this.shieldRight = new Geom();
            this.shieldRight.CreateRectangleGeom(shield, Vector2.Zero);
            this.shieldRight.tag = this;
            this.shieldRight.collisionCategory = Category.Enemy;
            this.shieldRight.CollidesWith.Add(Category.Player);
            this.shieldRight.name = GeomName.Enemy;
            this.shieldRight.OnCollision += this.OnShieldCollision;
            this.shieldRight.Active = false;
            this.shieldRight.position = this.position;

            // Life starts at 200 and gains 100 per player plus 80 per difficulty step, with 80
            // more on difficulty 3. For example, two players at difficulty ratio 2 give 200 + 200
            // + 160 = 560.
            this.diffRatio = PathFactory.GetDifficulty();
            this.life += GameInfo.Instance.numberOfPlayer * 100 + this.diffRatio * 80;
            if (GameInfo.Instance.difficulty == 3)
            {
                this.life += 80;
            }

            // maxLife records the starting total, which Move uses to scale speed and pauses as
            // health drops.
            this.maxLife = this.life;

            // The pool is built up front and deactivated. Spawning later reuses the first inactive
            // entry instead of allocating.
            this.miniSpiders = new MiniSpider[5];
            for (int i = 0; i < 5; i++)
            {
                this.miniSpiders[i] = new MiniSpider(level, 0, 0);
                this.miniSpiders[i].Deactivate();
            }

            this.explosion = new Explosion[4];
            this.explosion[0] = new Explosion();
            this.explosion[1] = new Explosion();
            this.explosion[2] = new Explosion();
            this.explosion[3] = new Explosion();

            // A single grenade is reused, and each Activate call fires it again.
            this.spiderGrenade = new SpiderGrenade();
            this.spiderGrenade.Initialize();

            this.random = new Random();
        }

        /// <summary>
        /// Activates this instance.
        /// </summary>
        public void Activate()
        {
            this.active = true;
            this.arriveStep = true;
            // Activate only starts the arrival phase. The geoms are switched on later, when
            // arrival ends.
            this.ambianceInstance.Play();
        }

        /// <summary>
        /// Updates the specified game time.
        /// </summary>
        /// <param name="gameTime">The game time.</param>
        public void Update(GameTime gameTime)
        {
            if (this.active)
            {
                this.animationPlayer.Update(gameTime);

                ////animation

                if (this.arriveStep)
                {
                    // Arrival moves 1.5 units per update regardless of frame time. Once x is at or
                    // below 16287, the spawner and shields become hittable.
                    if (this.position.X > 16287)
                    {
                        this.position.X -= 1.5f;
                    }
                    else
                    {
                        this.arriveStep = false;
                        this.miniSpiderSpawner.Active = true;
                        this.shieldLeft.Active = true;
                        this.shieldRight.Active = true;
                    }
                }
                else
                {
                    // Movement, spawning, hit flashing and grenades only run after arrival.
                    this.Move(gameTime);
                    // mini spider activate
                    for (int i = 0; i < 5; i++)
                    {
                        this.miniSpiders[i].Update(gameTime);
                    }

                    // Elapsed milliseconds accumulate, and the first spawn comes after the initial
                    // 2000 ms interval.
                    this.miniSpiderTimer += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                    if (this.miniSpiderTimer > this.miniSpiderInterval)
                    {
                        this.miniSpiderTimer = 0;
                        // The next interval shrinks with difficulty. For example, diffRatio 2
                        // gives Next(4000, 5400), which is 4000 to 5399 ms.
                        this.miniSpiderInterval = this.random.Next(4000, 6000 - this.diffRatio * 300);

                        // At most one mini spider spawns per interval, placed 80 units below the
                        // body. If all five are active, none spawns but the timer still resets.
                        for (int i = 0; i < 5; i++)
                        {
                            if (!this.miniSpiders[i].active)
                            {
                                this.miniSpiders[i].geom.position = new Vector2(this.position.X, this.position.Y + 80);
                                this.miniSpiders[i].Activate();
                                break;
                            }
                        }
                    }

                    // A hit tints the spider red until more than 50 ms have accumulated, then it
                    // returns to white.
                    if (this.hit)
                    {
                        this.color = Color.Red;
                        this.timerHit += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                        if (this.timerHit > 50)
                        {
                            this.timerHit = 0;
                            this.hit = false;
                            this.color = Color.White;
                        }
                    }

                    // grenadeInterval starts at 0, so the first grenade fires on the first combat
                    // update that has elapsed time.
                    this.grenadeTimer += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                    if (this.grenadeTimer > this.grenadeInterval)
                    {
                        this.grenadeTimer = 0;
                        this.spiderGrenade.Activate();
                        this.grenadeInterval = this.random.Next(4000, 6000);

                        // On difficulty 3 the next grenade comes after 4000 to 5999 ms, and
                        // otherwise after 3000 to 4999 ms.
                        if (GameInfo.Instance.difficulty == 3)
                        {
                            this.grenadeInterval = this.random.Next(4000, 6000);
                        }
                        else
                        {
                            this.grenadeInterval = this.random.Next(3000, 5000);
                        }

                        SoundManagerInGame.Instance.PlaySound(SoundInGame.SpawnerPop);
                    }
                }

                // The grenade is updated every active frame, including during arrival, from a
                // point 37 units above the body.
                this.spiderGrenade.Update(gameTime, new Vector2(this.position.X, this.position.Y - 37), -1, new Vector2(0, 1));

                // The geoms follow the body. The spawner sits 10 below, and the shields sit 50 to
                // each side and 35 below.
                this.miniSpiderSpawner.position = new Vector2(this.position.X, this.position.Y + 10);
                this.shieldLeft.position = new Vector2(this.position.X - 50, this.position.Y + 35);
                this.shieldRight.position = new Vector2(this.position.X + 50, this.position.Y + 35);
            }

            // The endStep check makes this transition run only once. Clearing active stops combat
            // updates, but the end sequence below continues.
            if (this.life <= 0 && !this.endStep)
            {
                this.endStep = true;
                this.active = false;
                this.ambianceInstance.Stop();
            }

            ////End animation
            if (this.endStep)
            {
                this.color = Color.White;
                this.explosionTimer += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                // explosionInterval starts at 0, so the first explosion is immediate. Each later
                // one comes after 100 to 499 ms at a random offset of up to about 350 by 250
                // units, using the first of the four explosions that is idle.
                if (this.explosionTimer > this.explosionInterval)
                {
                    this.explosionTimer = 0;
                    this.explosionInterval = this.random.Next(100, 500);
                    for (int i = 0; i < 4; i++)
                    {
                        if (!this.explosion[i].active)
                        {
                            // Id 1 selects the first loaded explosion texture.
                            this.explosion[i].Explode(new Vector2(this.position.X + this.random.Next(-350, 350), this.position.Y + this.random.Next(-250, 250)), 1.5f, 1);

                            SoundManagerInGame.Instance.PlaySound(SoundInGame.BarelExplosion);
                            this.nbOfExplosion++;
                            break;
                        }
                    }

                    // The level completes once ten explosions have started.
                    if (this.nbOfExplosion >= 10)
                    {
                        GameInfo.Instance.levelCompleted = true;
                    }
                }

                this.explosion[0].Update(gameTime);
                this.explosion[1].Update(gameTime);
                this.explosion[2].Update(gameTime);
                this.explosion[3].Update(gameTime);
                this.endTimer += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                // After 7000 ms of end sequence the level completes even if fewer than ten
                // explosions ran.
                if (this.endTimer > 7000)
                {
                    GameInfo.Instance.levelCompleted = true;
                }
            }
        }

        /// <summary>
        /// Spider moves.
        /// </summary>
        /// <param name="gameTime">The game time.</param>
        private void Move(GameTime gameTime)
        {
            // Top speed grows as life falls: 2 at full life, 3.5 at half life, and 5 at zero.
            this.maxSpeed = (1 - (this.life / this.maxLife)) * 3.0f + 2.0f;
            if (!this.isMoving)
            {
                // Play the stop animation.
                this.animationPlayer.PlayAnimation(this.idleAnimation);
                this.velocity = 0;

                this.moveTimer += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                // moveInterval starts at 0 and moveStep at 3, so the first pause ends at once. The
                // step then wraps from 4 to 0, making the first leg a move left.
                if (this.moveTimer > this.moveInterval)
                {
                    this.isMoving = true;
                    this.moveStep++;
                    this.moveTimer = 0;
                    // The pause shortens by 20 ms per point of lost life. For example, losing 160
                    // life subtracts 3200, so the result can be zero or negative, which ends the
                    // next pause on its following update.
                    this.moveInterval = this.random.Next(3000, 6000) - (this.maxLife - (int)this.life) * 20.0f;
                    if (this.moveStep >= 4)
                    {
                        this.moveStep = 0;
                    }
                }
            }

            if (this.isMoving)
            {
                if (this.velocity != 0)
                {
                    if (Math.Abs(this.velocity) > 0.1f)
                    {
                        this.animationPlayer.PlayAnimation(this.walkAnimation);
                    }

                    // Frame time drops as speed approaches the maximum. At maxSpeed 2 and velocity
                    // 2 it is 120. At velocity 0.02 it is 1704, which is capped to 200.
                    this.walkAnimation.FrameTime = (this.maxSpeed * 800.0f) + 120 - (Math.Abs(this.velocity) * 800.0f);
                    if (this.walkAnimation.FrameTime > 200)
                    {
                        this.walkAnimation.FrameTime = 200;
                    }

                    // Steps 1 and 3 move right and play the walk sheet reversed.
                    if (this.moveStep == 1 || this.moveStep == 3)
                    {
                        this.walkAnimation.reverse = true;
                    }
                    else
                    {
                        this.walkAnimation.reverse = false;
                    }
                }

                // The four legs cycle left to 16000, right to 17500, left to 15800 and right to
                // 16700. Each is checked against the spawner x, which was set from the body
                // position in the previous update.
                if (this.moveStep == 0)
                {
                    // Velocity changes by 0.02 per update, so reaching top speed takes many
                    // frames.
                    this.velocity -= 0.02f;
                    if (this.miniSpiderSpawner.position.X <= 16000)
                    {
                        this.isMoving = false;
                    }
                }
                else if (this.moveStep == 1)
                {
                    this.velocity += 0.02f;
                    if (this.miniSpiderSpawner.position.X >= 17500)
                    {
                        this.isMoving = false;
                    }
                }
                else if (this.moveStep == 2)
                {
                    this.velocity -= 0.02f;
                    if (this.miniSpiderSpawner.position.X <= 15800)
                    {
                        this.isMoving = false;
                    }
                }
                else if (this.moveStep == 3)
                {
                    this.velocity += 0.02f;
                    if (this.miniSpiderSpawner.position.X >= 16700)
                    {
                        this.isMoving = false;
                    }
                }

                // The clamp keeps velocity within plus or minus maxSpeed after acceleration.
                if (this.velocity < -this.maxSpeed)
                {
                    this.velocity = -this.maxSpeed;
                }
                else if (this.velocity > this.maxSpeed)
                {
                    this.velocity = this.maxSpeed;
                }
            }

            // Velocity is applied every call. While paused it is 0, so the body stays put.
            this.position.X += this.velocity;
        }

        /// <summary>
        /// Draws the specified game time.
        /// </summary>
        /// <param name="gameTime">The game time.</param>
        public void Draw(GameTime gameTime)
        {
            // Drawing continues through the end step so the body and explosions stay visible after
            // active is cleared.
            if (this.active || this.endStep)
            {
                Matrix transfo = Camera.Instance.CreateTransfoMatrix(1.0f, 1.0f);
                GameInfo.Instance.ScreenManager.SpriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend, null, null, null, null, transfo);
                this.animationPlayer.Draw(this.position, this.color, 0, 1.0f, SpriteEffects.None);
                GameInfo.Instance.ScreenManager.SpriteBatch.End();

                for (int i = 0; i < 5; i++)
                {
                    this.miniSpiders[i].Draw(gameTime);
                }

                this.spiderGrenade.Draw(gameTime);
                this.explosion[0].Draw(gameTime);
                this.explosion[1].Draw(gameTime);
                this.explosion[2].Draw(gameTime);
                this.explosion[3].Draw(gameTime);
            }
        }

        /// <summary>
        /// Collides the events.
        /// </summary>
        /// <param name="geom1">The first geom.</param>
        /// <param name="geom2">The second geom</param>
        private void OnCollision(Geom geom1, Geom geom2)
        {
            // Only player bullets hurt the spider. Each subtracts the damage of the Bullet stored
            // in the geom tag, triggers the red flash and emits sparks.
            if (geom2.name == GeomName.PlayerBullet)
            {
                this.life -= ((Bullet)geom2.tag).damage;
                this.hit = true;

                ParticleManager.Instance.sparkEmitter.Reset(geom2.position, Vector2.Zero);
                ParticleManager.Instance.sparkEmitter.Start();
                SoundManagerInGame.Instance.PlaySound(SoundInGame.BulletImpactRobot);
            }
        }

        /// <summary>
        /// Collides the events.
        /// </summary>
        /// <param name="geom1">The first geom.</param>
        /// <param name="geom2">The second geom</param>
        private void OnShieldCollision(Geom geom1, Geom geom2)
        {
            // Shield hits play the metal impact sound instead of the robot impact used on the
            // spawner.
            if (geom2.name == GeomName.PlayerBullet)
            {
                ParticleManager.Instance.sparkEmitter.Reset(geom2.position, Vector2.Zero);
                ParticleManager.Instance.sparkEmitter.Start();
                SoundManagerInGame.Instance.PlaySound(SoundInGame.BulletImpactMetal);
            }
        }
    }
}
