/*
 * Runs a boss tank that rolls in from the right during a scripted intro. It then shuttles between
 * fixed X positions while firing three canons, a rifle, a grenade launcher and a flame thrower.
 * LoadContent must run first, because the constructor creates nothing. StartIntro then sets the
 * tank active, and each Update moves the hull, whose geom position anchors every weapon, wheel and
 * sprite. Player bullets lower life through OnCollision. Once life reaches zero the weapons stop
 * and a chain of random explosions plays, and after ten of them the level is flagged complete.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;


namespace Game2
{
    class Tank
    {
        #region Field
        /// <summary>
        /// Gates Update and Draw, so the tank does nothing and shows nothing until StartIntro sets
        /// this true.
        /// </summary>
        public bool active = false;


        Texture2D tank;

        Texture2D wheelBase;
        Texture2D wheel1;
        Texture2D wheel2;
        Texture2D wheel3;
        Texture2D wheel4;
        float wheelRot1 = 0f;
        /// <summary>
        /// Each wheel starts a quarter turn further round than the one before, so four copies of
        /// the same texture show at different angles; all four then turn by the same amount each
        /// update.
        /// </summary>
        float wheelRot2 = 0f + MathHelper.PiOver2;
        float wheelRot3 = 0f + MathHelper.Pi;
        float wheelRot4 = 0f + MathHelper.Pi + MathHelper.PiOver2;
        /// <summary>
        /// Divisor that turns hull velocity into wheel rotation: at the top speed of 0.7 units per
        /// update, each wheel turns about 0.0078 radians per update.
        /// </summary>
        int wheelSpeed = 90;

        Vector2 tankOrigin;
        Vector2 wheelBaseOrigin;
        Vector2 wheelOrigin;

        Explosion[] explosion;
        /// <summary>
        /// Counts explosions actually started after death; reaching 10 marks the level complete.
        /// </summary>
        int nbOfExplosion;

        Random random;

        EnemyCanon canon1;
        EnemyCanon canon2;
        EnemyCanon canon3;
        TankRifle gun;
        TankGrenade grenade;
        FlameThrower flameThrower;

        float flameThrowerTimer = 0;
        int flamethrowerInterval;

        float grenadeTimer = 0;
        int grenadeInterval;

        Color color = Color.White;
        bool dead = false;
        /// <summary>
        /// Set by every player bullet hit and cleared once the red flash has lasted over 50 ms.
        /// </summary>
        bool hit = false;

        float timerHit = 0f;

        float explosionTimer = 0;
        /// <summary>
        /// Random delay in ms between death explosions, redrawn from 100 to 499 after each one.
        /// </summary>
        float explosionInterval;

        /// <summary>
        /// Base health before LoadContent adds the difficulty and player-count bonuses.
        /// </summary>
        float life = 700;

        Geom geom;

        /// <summary>
        /// Horizontal speed in world units per update, not per second; it changes by 0.002 each
        /// update and is kept between -0.7 and 0.7.
        /// </summary>
        float velocity;

        /// <summary>
        /// True from StartIntro until the hull reaches X 19050, when normal movement and firing
        /// begin.
        /// </summary>
        bool intro = false;

        //Sound
        SoundEffect startSound;
        SoundEffect idleSound;

        SoundEffectInstance idleSoundInstance;

        bool idleSoundPlaying = false;

        /// <summary>
        /// Milliseconds since the intro began, counted only during the intro; the looped idle sound
        /// starts once this covers the start sound's duration.
        /// </summary>
        float startsoundTimer = 0;

        TimeSpan startSoundDuration;

        //AI
        bool isMoving = false;
        float moveTimer = 0;
        float moveInterval;
        /// <summary>
        /// Starts at 3 so the first increment wraps to 0, making the first move after the intro the
        /// leftward run to 18800.
        /// </summary>
        int moveStep = 3;
        #endregion

        #region Constructor

        /// <summary>
        /// The level argument is not kept. Every texture, sound, weapon and the collision geom are
        /// created in LoadContent, so calling any other method first would hit null fields.
        /// </summary>
        public Tank(Level level)
        {
        }

        #endregion

        #region Methods
        public void LoadContent()
        {
            tank = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Enemy/Tank/frame");
            wheelBase = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Enemy/Tank/dessous");
            wheel1 = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Enemy/Tank/roue");
            wheel2 = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Enemy/Tank/roue");
            wheel3 = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Enemy/Tank/roue");
            wheel4 = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Enemy/Tank/roue");

            // Centred origins make the positions passed to Draw the centre of each sprite and let
            // the wheels spin about their hubs.
            tankOrigin = new Vector2(tank.Width / 2, tank.Height / 2);
            wheelBaseOrigin = new Vector2(wheelBase.Width / 2, wheelBase.Height / 2);
            wheelOrigin = new Vector2(wheel1.Width / 2, wheel1.Height / 2);

            // Four reusable explosion slots; the death sequence starts at most one per tick, in
            // the first inactive slot.
            explosion = new Explosion[4];
            explosion[0] = new Explosion();
            explosion[1] = new Explosion();
            explosion[2] = new Explosion();
            explosion[3] = new Explosion();

            //Sound
            startSound = GameInfo.Instance.inGameContent.Load<SoundEffect>("Sound/InGame/tankstart");

            startSoundDuration = startSound.Duration;

            idleSound = GameInfo.Instance.inGameContent.Load<SoundEffect>("Sound/InGame/tankidle");

            // One looped instance lets the idle sound run continuously once started; its volume is
            // read from soundVolume here, once, and does not follow later changes to that setting.
            idleSoundInstance = idleSound.CreateInstance();
            idleSoundInstance.IsLooped = true;
            idleSoundInstance.Volume = 0.3f * GameInfo.Instance.soundVolume;

            Texture2D texture = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Enemy/Tank/geomtex");
            geom = new Geom();
            // The hull begins at X 19800, to the right of its fighting range of 18600 to 19050,
            // and is left inactive until Activate runs at the end of the intro.
            geom.CreateRectangleGeom(texture, new Vector2(19800, 642), new Vector2(20, 60));
            geom.tag = this;
            geom.collisionCategory = Category.Enemy;
            geom.CollidesWith.Add(Category.PlayerBullet);
            geom.name = GeomName.Enemy;
            geom.OnCollision += new Geom.CollisionEventHandler(OnCollision);
            geom.Active = false;
            random = new Random();
            // Random.Next excludes its upper bound, so the first flame burst comes after 7000 to
            // 14999 ms; later bursts wait 9000 to 17999 ms.
            flamethrowerInterval = random.Next(7000, 15000);
            explosionInterval = random.Next(100, 500);
            grenadeInterval = random.Next(8000, 18000);

            moveInterval = random.Next(5000, 15000);

            flameThrower = new FlameThrower();
            canon1 = new EnemyCanon(3, 800, 6, 10, 4, 1500, 9000);
            canon2 = new EnemyCanon(3, 1500, 6, 10, 4, 2000, 9000);
            canon3 = new EnemyCanon(3, 350, 6, 11, 4, 1000, 9000);
            gun = new TankRifle(5, 100, 6f, 6, 3, 4000, 9000);
            

            grenade = new TankGrenade();
            grenade.Initialize();

            //Set difficulty
            float difficulty = PathFactory.GetDifficulty();
            // Each weapon's damage grows by a quarter of the path difficulty plus the player
            // count: with difficulty 2 and two players, every bullet deals 2.5 more.
            canon1.bulletDamage += difficulty / 4f + GameInfo.Instance.numberOfPlayer;
            canon1.precision += difficulty;

            canon2.bulletDamage += difficulty / 4f + GameInfo.Instance.numberOfPlayer;
            canon2.precision += difficulty ;

            canon3.bulletDamage += difficulty/ 4f + GameInfo.Instance.numberOfPlayer;
            canon3.precision += difficulty;

            gun.bulletDamage += difficulty / 4f + GameInfo.Instance.numberOfPlayer;
            gun.bulletSpeed += difficulty / 8f;
            gun.precision += difficulty;

            // With two players and difficulty 1 this gives 700 + 600 + 200 = 1500 health, or 1700
            // when the check below also applies.
            life += GameInfo.Instance.numberOfPlayer*300 + difficulty*200f;

            // This reads GameInfo's own difficulty setting, a separate value from the PathFactory
            // difficulty used above, and stacks extra health and damage on top.
            if (GameInfo.Instance.difficulty == 3)
            {
                life += 200;
                canon1.bulletDamage += 1;
                canon2.bulletDamage += 1;
                canon3.bulletDamage += 1;
                gun.bulletDamage += 0.5f;
            }
        }

        /// <summary>
        /// Called once, when the intro ends: it enables the collision geom and starts the three
        /// canons and the rifle firing. The flame thrower and grenade are timed separately in
        /// UpdateWeapons.
        /// </summary>
        public void Activate()
        {
            geom.Active = true;
            canon1.Fire();
            canon2.Fire();
            canon3.Fire();
            gun.Fire();
        }

        /// <summary>
        /// Must follow LoadContent. It plays the start sound once and shakes the camera; Update
        /// turns the shake off when the intro drive ends.
        /// </summary>
        public void StartIntro()
        {
            active = true;
            intro = true;
            startSound.Play(0.3f * GameInfo.Instance.soundVolume, 0, 0);

            Camera.Instance.ActivateShake(3);
        }

        /// <summary>
        /// Runs on every update after the intro, even after death. The dead flag only blocks new
        /// flame and grenade launches; the timers keep counting and every weapon keeps updating.
        /// </summary>
        void UpdateWeapons(GameTime gameTime)
        {
            //Flame Thrower
            flameThrowerTimer += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
            if (flameThrowerTimer > flamethrowerInterval && !dead)
            {
                flameThrowerTimer = 0;
                flameThrower.Fire();
                flamethrowerInterval = random.Next(9000, 18000);
                SoundManagerInGame.Instance.PlaySound(SoundInGame.FlameThrower);
            }
            // The flame thrower geom is moved to a fixed offset from the hull every frame, whether
            // or not it is firing, so it follows the tank.
            flameThrower.geom.position = new Vector2(geom.position.X-690, geom.position.Y + 155);
            flameThrower.Update(gameTime);


            //Grenade
            grenadeTimer += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
            if (grenadeTimer > grenadeInterval && !dead)
            {
                grenadeTimer = 0;
                grenade.Activate();
                grenadeInterval = random.Next(9000, 18000);
                SoundManagerInGame.Instance.PlaySound(SoundInGame.SpawnerPop);
            }

            // Muzzle positions are fixed offsets from the hull centre, recomputed each update so
            // the weapons travel with the tank.
            canon1.Update(gameTime, new Vector2(geom.position.X-80, geom.position.Y - 220), new Vector2(1, 0), Vector2.Zero, -1);
            canon2.Update(gameTime, new Vector2(geom.position.X+54, geom.position.Y - 220), new Vector2(1, 0), Vector2.Zero, -1);
            canon3.Update(gameTime, new Vector2(geom.position.X+212, geom.position.Y - 172), new Vector2(1, 0), Vector2.Zero, -1);
            gun.Update(gameTime, new Vector2(geom.position.X-212, geom.position.Y+34), new Vector2(-1,0), Vector2.Zero, 1);
            
            grenade.Update(gameTime, new Vector2(geom.position.X - 205, geom.position.Y - 37), -1, new Vector2(-1, 0));
        }

        public void Update(GameTime gameTime)
        {
            if (!active)
                return;

            if (intro)
            {
                startsoundTimer += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                // idleSoundPlaying makes sure the looped idle sound is started only once.
                if (startsoundTimer >= startSoundDuration.TotalMilliseconds && !idleSoundPlaying)
                {
                    idleSoundInstance.Play();
                    idleSoundPlaying = true;
                }

                // Acceleration is applied per update, not per elapsed time. From rest the hull
                // reaches -0.7 after 350 updates, having covered about 123 units, then needs
                // roughly 900 more updates to finish the 750-unit drive from 19800 to 19050.
                velocity -= 0.002f;
                if (velocity < -0.7f) velocity = -0.7f;


                geom.position.X += velocity;
                wheelRot1 += velocity / wheelSpeed;
                wheelRot2 += velocity / wheelSpeed;
                wheelRot3 += velocity / wheelSpeed;
                wheelRot4 += velocity / wheelSpeed;

                // The intro ends at X 19050. Velocity is left at -0.7 for this update, and the
                // idle branch zeroes it on the next one because isMoving is still false.
                if (geom.position.X <= 19050)
                {
                    intro = false;
                    Camera.Instance.DeactivateShake();
                    Activate();
                }
            }

            else
            {

                // Idle phase: the hull stands still and waits a random 5000 to 14999 ms before
                // starting the next leg.
                if (!isMoving)
                {
                    velocity = 0;
                    moveTimer += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                    if (moveTimer > moveInterval)
                    {
                        isMoving = true;
                        moveStep++;
                        moveTimer = 0;
                        moveInterval = random.Next(5000, 15000);
                        // moveStep cycles 0, 1, 2, 3, which means left to 18800, left to 18600,
                        // right to 18800 and right to 19050, so the tank sweeps out and back
                        // across the same range.
                        if (moveStep >= 4)
                            moveStep = 0;
                    }
                }

                if (isMoving)
                {
                    // Each leg accelerates from rest and ends once its target X is passed. The
                    // hull still moves on the update that crosses the target, and velocity is
                    // reset to zero on the next one.
                    if (moveStep == 0)
                    {
                        velocity -= 0.002f;
                        if (geom.position.X <= 18800)
                            isMoving = false;
                    }

                    else if (moveStep == 1)
                    {
                        velocity -= 0.002f;
                        if (geom.position.X <= 18600)
                            isMoving = false;
                    }

                    else if (moveStep == 2)
                    {
                        velocity += 0.002f;
                        if (geom.position.X >= 18800)
                            isMoving = false;
                    }

                    else if (moveStep == 3)
                    {
                        velocity += 0.002f;
                        if (geom.position.X >= 19050)
                            isMoving = false;
                    }
                    // Speed is limited to 0.7 units per update in either direction.
                    if (velocity < -0.7f) velocity = -0.7f;
                    else if (velocity > 0.7f) velocity = 0.7f;
                }

                geom.position.X += velocity;
                wheelRot1 += velocity / wheelSpeed;
                wheelRot2 += velocity / wheelSpeed;
                wheelRot3 += velocity / wheelSpeed;
                wheelRot4 += velocity / wheelSpeed;

                // The hull flashes red for just over 50 ms after a hit; further hits during the
                // flash do not restart the timer.
                if (hit)
                {
                    color = Color.Red;
                    timerHit += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                    if (timerHit > 50)
                    {
                        timerHit = 0;
                        hit = false;
                        color = Color.White;
                    }
                }

                UpdateWeapons(gameTime);

                // Death sequence: every 100 to 499 ms, one explosion is placed at a random point
                // within 250 units horizontally and 150 units vertically of the hull centre. If
                // all four slots are busy, that tick produces nothing and is not counted.
                if (dead)
                {
                    explosionTimer += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                    if (explosionTimer > explosionInterval)
                    {
                        explosionTimer = 0;
                        explosionInterval = random.Next(100, 500);
                        for (int i = 0; i < 4; i++)
                        {
                            if (!explosion[i].active)
                            {
                                explosion[i].Explode(new Vector2(geom.position.X + random.Next(-250, 250), geom.position.Y + random.Next(-150, 150)), 1.5f, 1);
                                SoundManagerInGame.Instance.PlaySound(SoundInGame.BarelExplosion);
                                nbOfExplosion++;
                                break;
                            }
                        }
                        // After ten counted explosions the level is flagged complete. The flag is
                        // set again on every later tick, and the explosions keep going.
                        if (nbOfExplosion >= 10)
                        {
                            GameInfo.Instance.levelCompleted = true;
                        }
                    }

                    explosion[0].Update(gameTime);
                    explosion[1].Update(gameTime);
                    explosion[2].Update(gameTime);
                    explosion[3].Update(gameTime);
                }

                // The geom.Active check makes this block run only once, because the block itself
                // clears geom.Active.
                if (life <= 0)
                {
                    if (geom.Active)
                    {
                        dead = true;
                        color = Color.White;
                        geom.Active = false;
                        canon1.StopFire();
                        canon2.StopFire();
                        canon3.StopFire();
                        gun.StopFire();
                    }
                }
            }
        }

        public void Draw(GameTime gameTime)
        {
            if (!active)
                return;

            // All hull parts share one camera-transformed batch, which is ended before the flame
            // thrower and weapons are drawn.
            Matrix transfoMatrix = Camera.Instance.CreateTransfoMatrix(1f, 1f);

            GameInfo.Instance.ScreenManager.SpriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.AlphaBlend, null, null, null, null, transfoMatrix);

            // The wheel base, wheels and body are drawn at fixed offsets from the geom position
            // and tinted with color, so a hit flash reddens the whole hull.
            GameInfo.Instance.ScreenManager.SpriteBatch.Draw(wheelBase, new Vector2(geom.position.X, geom.position.Y + 120), null, color, 0, wheelBaseOrigin, 1.0f, SpriteEffects.None, 0);

            GameInfo.Instance.ScreenManager.SpriteBatch.Draw(wheel1, new Vector2(geom.position.X - 175, geom.position.Y + 155), null, color, wheelRot1, wheelOrigin, 1.0f, SpriteEffects.None, 0);
            GameInfo.Instance.ScreenManager.SpriteBatch.Draw(wheel2, new Vector2(geom.position.X - 30, geom.position.Y + 155), null, color, wheelRot2, wheelOrigin, 1.0f, SpriteEffects.None, 0);
            GameInfo.Instance.ScreenManager.SpriteBatch.Draw(wheel3, new Vector2(geom.position.X + 115, geom.position.Y + 155), null, color, wheelRot3, wheelOrigin, 1.0f, SpriteEffects.None, 0);
            GameInfo.Instance.ScreenManager.SpriteBatch.Draw(wheel4, new Vector2(geom.position.X + 260, geom.position.Y + 155), null, color, wheelRot4, wheelOrigin, 1.0f, SpriteEffects.None, 0);

            GameInfo.Instance.ScreenManager.SpriteBatch.Draw(tank, geom.position, null, color, 0, tankOrigin, 1.0f, SpriteEffects.None, 0);//Tank body

            GameInfo.Instance.ScreenManager.SpriteBatch.End();

            DrawOnTopOfPlayer(gameTime);

            canon1.Draw(gameTime);
            canon2.Draw(gameTime);
            canon3.Draw(gameTime);
            gun.Draw(gameTime);

            grenade.Draw(gameTime);

            // Explosions are drawn only once the tank is dead, matching Update, which only
            // advances them then.
            if (dead)
            {
                explosion[0].Draw(gameTime);
                explosion[1].Draw(gameTime);
                explosion[2].Draw(gameTime);
                explosion[3].Draw(gameTime);
            }
        }

        /// <summary>
        /// Draws the flame thrower; Draw calls this after closing its own sprite batch.
        /// </summary>
        public void DrawOnTopOfPlayer(GameTime gameTime)
        {
            flameThrower.Draw(gameTime);
        }

        #endregion

        #region Event
        void OnCollision(Geom geom1, Geom geom2)
        {
            if (geom2.name == GeomName.PlayerBullet)
            {

                // Assumes every geom named PlayerBullet carries a Bullet in its tag; any other tag
                // would make this cast throw. Life may drop below zero here, and Update handles
                // death on its next call.
                life -= ((Bullet)geom2.tag).damage;
                hit = true;

                // The shared spark emitter is moved to the impact point and restarted, so each new
                // hit restarts the sparks at the latest impact.
                ParticleManager.Instance.sparkEmitter.Reset(geom2.position, Vector2.Zero);
                ParticleManager.Instance.sparkEmitter.Start();

                SoundManagerInGame.Instance.PlaySound(SoundInGame.BulletImpactMetal);
            }
        }
        #endregion
    }
}
