/*
 * Boss helicopter that descends into the level, carries two shooters and two spawners, then drifts
 * above the players. LoadContent must run before Activate and Update, since it creates the sounds,
 * geom, explosions and random source they use. Its own hit geom stays inactive until all four
 * attachments are dead, so player bullets damage it only after that, through OnCollision. Once
 * life reaches zero it falls, sets off random explosions and, after 10000 ms, marks the level
 * completed.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Game2
{
    class Helico
    {
        Animation idleAnimation;
        AnimationPlayer animationPlayer;

        /// <summary>
        /// Start point of the arrival. The craft moves 0.6 down per update until Y passes -400,
        /// which takes about 700 updates.
        /// </summary>
        Vector2 position = new Vector2(3304, -820);
        /// <summary>
        /// Base life. LoadContent adds 30 per player and 50 per unit of difficulty, so two players
        /// at difficulty 1 give 170.
        /// </summary>
        float life = 60;

        Color color = Color.White;

        SoundEffect helicoSound;
        SoundEffect vibrationSound;
        SoundEffectInstance helicoSoundInstance;
        SoundEffectInstance vibrationSoundInstance;

        Geom geom;
        float timerHit;
        bool hit;
        HelicoShooter shooterLeft;
        HelicoShooter shooterRight;
        HelicoSpawner spawnerLeft;
        HelicoSpawner spawnerRight;

        Explosion[] explosion;

        Random random;

        public bool active;
        /// <summary>
        /// True from Activate until the arrival depth is reached. While it is set, the craft
        /// descends and the rotor sound fades in.
        /// </summary>
        bool arriveStep;
        /// <summary>
        /// Horizontal speed per update. It moves by 0.04 toward the target and is held within -2 to
        /// 2.
        /// </summary>
        float acceleration;
        float accelerationY = 0.3f;
        /// <summary>
        /// Milliseconds since life first reached zero. At 8000 new explosions stop, and at 10000
        /// victory is set.
        /// </summary>
        float victoryTimer;

        float explosionTimer;
        float explosionInterval;

        bool dead;
        /// <summary>
        /// Set once all four attachments are dead, so the geom is switched on only one time.
        /// </summary>
        bool addonDead;
        bool end;
        bool victory;

        float moveTimer;
        /// <summary>
        /// Starts at 0, so the first update picks a movement at once. Later picks come every 5000
        /// to 9999 ms.
        /// </summary>
        int moveInterval;
        int moveState;
        /// <summary>
        /// 1 follows the first living player in slot order, 2 follows the last.
        /// </summary>
        int playerToFollow = 1;

        public Helico(Level level)
        {
            animationPlayer = new AnimationPlayer();
            // Only the left gun starts with playSound set. Update hands the flag to the right gun
            // once the left shooter is dead.
            shooterLeft = new HelicoShooter(-1);
            shooterRight = new HelicoShooter(1);
            spawnerLeft = new HelicoSpawner(-1);
            spawnerRight = new HelicoSpawner(1);

            (shooterLeft.weapon as HelicoGun).playSound = true;
        }
        public void LoadContent()
        {
            idleAnimation = new Animation(GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Enemy/Helico/helico"), 8, 15, true, 4, 2);
            animationPlayer.PlayAnimation(idleAnimation);

            helicoSound = GameInfo.Instance.inGameContent.Load<SoundEffect>("Sound/InGame/helico");
            helicoSoundInstance = helicoSound.CreateInstance();
            helicoSoundInstance.IsLooped = true;
            // The rotor loop starts silent and is raised during arrival. The vibration loop plays
            // at full level until arrival ends.
            helicoSoundInstance.Volume = 0;
            vibrationSound = GameInfo.Instance.inGameContent.Load<SoundEffect>("Sound/InGame/helicovibration");
            vibrationSoundInstance = vibrationSound.CreateInstance();
            vibrationSoundInstance.IsLooped = true;
            vibrationSoundInstance.Volume = 0.8f * GameInfo.Instance.soundVolume;

            explosion = new Explosion[4];
            explosion[0] = new Explosion();
            explosion[1] = new Explosion();
            explosion[2] = new Explosion();
            explosion[3] = new Explosion();
            random = new Random();
            // Gives 100 to 499 ms between explosions.
            explosionInterval = random.Next(100, 500);


            Texture2D geomTexture = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Enemy/Helico/geomtex");
            geom = new Geom();
            geom.CreateRectangleGeom(geomTexture, Vector2.Zero, new Vector2(0, 50));
            geom.tag = this;
            geom.collisionCategory = Category.Enemy;
            geom.CollidesWith.Add(Category.PlayerBullet);
            geom.name = GeomName.Enemy;
            geom.OnCollision += OnCollision;
            geom.Active = false;

            float difficulty = PathFactory.GetDifficulty();
            life += GameInfo.Instance.numberOfPlayer * 30 + (difficulty * 50);
        }
        public void Activate()
        {
            active = true;
            arriveStep = true;
            Camera.Instance.ActivateShake(5, 12000);

            helicoSoundInstance.Play();
            vibrationSoundInstance.Play();

            ParticleManager.Instance.helicoSmokeEmitter1.Start();
            ParticleManager.Instance.helicoSmokeEmitter2.Start();
        }
        public void Update(GameTime gameTime)
        {
            if (active)
            {
                //our shooter
                if (shooterLeft.dead && !shooterRight.dead)
                {
                    (shooterRight.weapon as HelicoGun).playSound = true;
                }


                if (!victory && !addonDead && spawnerLeft.dead && spawnerRight.dead && shooterLeft.dead && shooterRight.dead)
                {
                    addonDead = true;
                    geom.Active = true;
                }

                if (victory)
                {
                    GameInfo.Instance.levelCompleted = true;
                }

                //our death
                if (life <= 0)
                {
                    if (!dead)
                    {
                        // The !dead check makes this strong shake fire only on the first update
                        // with life at or below zero.
                        Camera.Instance.ActivateShake(13, 8000);
                    }
                    dead = true;
                    victoryTimer += (float)gameTime.ElapsedGameTime.TotalMilliseconds;

                    // The fall speeds up by 0.01 per update from 0.3 and reaches the cap of 10
                    // after 970 updates.
                    accelerationY += 0.01f;
                    if (accelerationY > 10)
                    {
                        accelerationY = 10;
                    }

                    position.Y += accelerationY;
                    if (victoryTimer > 8000)
                    {
                        end = true;
                    }

                    if (victoryTimer > 10000)
                    {
                        victory = true;
                    }
                }

                if (dead)
                {
                    explosionTimer += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                    // Each time the interval passes, the first idle explosion of the four starts.
                    // If all four are busy none starts, but the timer and the interval still
                    // reset.
                    if (!end && explosionTimer > explosionInterval)
                    {
                        explosionTimer = 0;
                        explosionInterval = random.Next(100, 500);
                        for (int i = 0; i < 4; i++)
                        {
                            if (!explosion[i].active)
                            {
                                // Bursts land between -350 and 349 on X and between -100 and 99 on
                                // Y from position, following the fall.
                                explosion[i].Explode(new Vector2(position.X + random.Next(-350, 350), position.Y + random.Next(-100, 100)), 1.5f, 1);
                                SoundManagerInGame.Instance.PlaySound(SoundInGame.BarelExplosion);
                                break;
                            }
                        }
                    }

                    // New blasts stop at the end, but those still running play out.
                    explosion[0].Update(gameTime);
                    explosion[1].Update(gameTime);
                    explosion[2].Update(gameTime);
                    explosion[3].Update(gameTime);
                }

                //color for hit
                if (hit)
                {
                    color = Color.Red;
                    timerHit += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                    // The red tint lasts just over 50 ms. A new hit during the tint only keeps hit
                    // true and does not restart timerHit.
                    if (timerHit > 50)
                    {
                        timerHit = 0;
                        hit = false;
                        color = Color.White;
                    }
                }

                // The target stays at the origin while the craft is dead, so the falling wreck
                // accelerates toward X = 0.
                Vector2 targetPosition = Vector2.Zero;
                int nbOfPlayer = 0;

                //our movement
                if (!dead)
                {
                    moveTimer += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                    if (moveTimer > moveInterval)
                    {
                        moveTimer = 0;
                        moveInterval = random.Next(5000, 10000);
                        moveState = random.Next(100);
                        // Next(100) gives 0 to 99, so 71 to 99 (29 chances in 100) choose the
                        // middle, and the rest follow one player.
                        if (moveState > 70)
                        {
                            moveState = 0;
                        }
                        else
                        {
                            moveState = 1;
                        }
                        // Drawn with the behaviour, so the player followed stays the same until
                        // the next pick.
                        playerToFollow = 1;
                        // Values 51 to 99 pick the last living player (49 chances in 100), while 0
                        // to 50 keep the first.
                        if (random.Next(100) > 50)
                        {
                            playerToFollow = 2;
                        }
                    }

                    if (moveState == 0)
                    {
                        //move in the middle
                        for (int i = 0; i < 4; i++)
                        {
                            if (GameInfo.Instance.playingPlayers[i] != null && GameInfo.Instance.playerInfo[i].alive)
                            {
                                targetPosition += GameInfo.Instance.playerInfo[i].position;
                                nbOfPlayer++;
                            }
                        }
                        // Average of the living players' positions, divided by the number counted
                        // in the loop.
                        targetPosition/=nbOfPlayer;
                    }
                    else
                    {
                        //move like a spy
                        // Half the time it tracks the first living player; otherwise the loop
                        // keeps overwriting, so it ends on the last living player.
                        for (int i = 0; i < 4; i++)
                        {
                            if (GameInfo.Instance.playingPlayers[i] != null && GameInfo.Instance.playerInfo[i].alive)
                            {
                                targetPosition = GameInfo.Instance.playerInfo[i].position;
                                if (playerToFollow == 1)
                                {
                                    break;
                                }
                            }
                        }
                    }
                }

                //movement
                if (position.X < targetPosition.X)
                {
                    // Acceleration always changes, so the craft never settles on the target but
                    // swings back and forth across it. From rest it takes 50 updates to reach full
                    // speed.
                    acceleration += 0.04f;
                }
                else
                {
                    acceleration -= 0.04f;
                }

                if (acceleration > 2)
                {
                    acceleration = 2;
                }

                if (acceleration < -2)
                {
                    acceleration = -2;
                }
                position.X += acceleration;


                animationPlayer.Update(gameTime);

                if (arriveStep)
                {
                    position.Y += 0.6f;

                    // The ramp runs only during arrival, so with soundVolume 1 the rotor reaches
                    // about 0.63 (700 × 0.0009) rather than 0.8.
                    if (helicoSoundInstance.Volume < 0.8f * GameInfo.Instance.soundVolume)
                    {
                        helicoSoundInstance.Volume += 0.0009f; ;
                    }

                    // Arrival ends here: the vibration loop stops and the four attachments are
                    // activated.
                    if (position.Y > -400)
                    {
                        arriveStep = false;
                        vibrationSoundInstance.Stop();

                        shooterLeft.Activate();
                        shooterRight.Activate();
                        spawnerLeft.Activate();
                        spawnerRight.Activate();
                    }
                }

                // Attachments follow the body on every update, even before they are activated.
                // Shooters sit 80 to each side and 90 below, and spawners 230 to each side and 120
                // below.
                shooterLeft.Update(gameTime, new Vector2(position.X - 80, position.Y + 90));
                shooterRight.Update(gameTime, new Vector2(position.X + 80, position.Y + 90));
                spawnerLeft.Update(gameTime, new Vector2(position.X - 230, position.Y + 120));
                spawnerRight.Update(gameTime, new Vector2(position.X + 230, position.Y + 120));

                geom.position = position;

                // The smoke emitters sit 150 to either side of the body and 50 below, pointing
                // along -Y.
                ParticleManager.Instance.helicoSmokeEmitter1.Reset(new Vector2(position.X+150,position.Y+50),new Vector2(0,-1));
                ParticleManager.Instance.helicoSmokeEmitter2.Reset(new Vector2(position.X - 150, position.Y + 50), new Vector2(0, -1));
            }
        }
        public void Draw(GameTime gameTime)
        {
            if (active)
            {
                Matrix transfoMatrix = Camera.Instance.CreateTransfoMatrix(1f, 1f);
                GameInfo.Instance.ScreenManager.SpriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend,
                         null, null, null, null, transfoMatrix);
                animationPlayer.Draw(position, color, 0, 1, SpriteEffects.None);
                GameInfo.Instance.ScreenManager.SpriteBatch.End();

                shooterLeft.Draw(gameTime);
                shooterRight.Draw(gameTime);
                spawnerLeft.Draw(gameTime);
                spawnerRight.Draw(gameTime);

                // Explosions are updated only while the craft is dead, and they are drawn only
                // then as well.
                if (dead)
                {
                    explosion[0].Draw(gameTime);
                    explosion[1].Draw(gameTime);
                    explosion[2].Draw(gameTime);
                    explosion[3].Draw(gameTime);
                }
            }
        }

        void OnCollision(Geom geom1, Geom geom2)
        {
            if (geom2.name == GeomName.PlayerBullet)
            {
                // geom2.tag is cast to Bullet, so every geom named PlayerBullet must carry a
                // Bullet as its tag.
                life -= ((Bullet)geom2.tag).damage;
                hit = true;

                // Sparks start at the bullet's position with no direction.
                ParticleManager.Instance.sparkEmitter.Reset(geom2.position, Vector2.Zero);
                ParticleManager.Instance.sparkEmitter.Start();
                SoundManagerInGame.Instance.PlaySound(SoundInGame.BulletImpactMetal);
            }
        }
    }
}
