/*
 * Base enemy that owns life, a weapon, a collision geom, an animation player and a current AI
 * State, and drives them each frame. Draw activates the enemy when its sprite comes into camera
 * view. Draw deactivates it once it is out of view and has no bullets in flight. Only active
 * enemies update their weapon, state and animation. VerifyGenericCollisions applies damage,
 * healing or a freeze from whatever geom touched the enemy and flashes the sprite. At zero life it
 * calls Die, which plays a type-specific explosion and switches to a DeadState. Freeze pauses the
 * AI for three seconds.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Game2
{
    public class Enemy
    {
        protected Animation idleAnimation;
        protected Animation shootAnimation;
        protected Animation runAnimation;
        protected Animation jumpAnimation;
        protected Animation fallAnimation;
        protected SpriteEffects flip;

        protected AnimationPlayer animationPlayer;

        /// <summary>
        /// The AI object. ManageState runs its Execute on each active, unfrozen frame, and
        /// ChangeState swaps it for another.
        /// </summary>
        protected State currentState;

        protected Vector2 startPos;
        public bool alive = true;

        protected Color color = Color.White;

        protected float life;
        public Weapon weapon;
        public Geom geom;
        /// <summary>
        /// Facing direction: 1 draws the sprite unflipped and any other value flips it
        /// horizontally. It is also passed to the weapon as the firing side.
        /// </summary>
        public int side = 1;
        public bool active;
        public Vector2 firingDirection;
        public Vector2 target;
        public bool attack;

        /// <summary>
        /// hit starts a 50 ms Navy flash timed by timerHit. hitSound stops RobotHurt from replaying
        /// for 2000 ms, timed by hitSoundTimer.
        /// </summary>
        protected bool hit;
        protected bool hitSound;
        protected float hitSoundTimer;
        protected float timerHit;

        protected Level map;
        public EnemyType type;

        protected Random random;
        protected Explosion explosion;

        protected bool frozen;
        /// <summary>
        /// Milliseconds spent frozen. It only advances while the enemy is active, and the enemy
        /// unfreezes once it passes 3000.
        /// </summary>
        private float freezeTimer;

        /// <summary>
        /// LoadContent runs before random and explosion are assigned, so an override must not use
        /// either of them. startPos converts tile coordinates to pixels: tile (3, 2) becomes (3 *
        /// Tile.Width, 2 * Tile.Height).
        /// </summary>
        public Enemy(Level level, int x, int y)
        {
            map = level;

            startPos = new Vector2(x * Tile.Width, y * Tile.Height);

            animationPlayer = new AnimationPlayer();

            LoadContent();
            random = new Random();
            explosion = new Explosion();
        }

        /// <summary>
        /// Adds to the life and weapon stats a subclass has already set, scaling them by
        /// difficulty, player count and level. With life 10, two players, diff 1 and level 3, life
        /// becomes 10 + 8 + 6 + 3 = 27, or 33 on difficulty 3. Bullet damage gains 0.5 + 2 + 3 =
        /// 5.5, bullet speed gains 0.25 unless the type is Artillery, and precision gains 1.
        /// </summary>
        protected void SetDifficultyValues()
        {
            float diff = PathFactory.GetDifficulty();
            life = life + GameInfo.Instance.numberOfPlayer * 4 + diff* 6 + GameInfo.Instance.level;
            if(GameInfo.Instance.difficulty == 3)
                life += GameInfo.Instance.numberOfPlayer * 3;
            if (weapon != null)
            {
                weapon.bulletDamage += diff / 2 + GameInfo.Instance.numberOfPlayer + GameInfo.Instance.level;
                if(type != EnemyType.Artillery)
                    weapon.bulletSpeed = weapon.bulletSpeed + (diff/4);
                weapon.precision = weapon.precision + diff;
            }
        }

        public virtual void LoadContent()
        {
            // Puts the geom on team 2 and adds the player, player-bullet and Pic categories to the
            // list it collides with.
            geom.team = 2;
            geom.CollidesWith.Add(Category.Player);
            geom.CollidesWith.Add(Category.PlayerBullet);
            geom.CollidesWith.Add(Category.Pic);
        }

        public virtual void Activate()
        {
            active = true;
            geom.Active = true;
            if (weapon != null)
                weapon.Activate();
        }

        public virtual void Freeze()
        {
            frozen = true;
            color = Color.CornflowerBlue;
        }

        public virtual void Unfreeze()
        {
            frozen = false;
            color = Color.White;
        }

        public virtual void Die()
        {
            // Random.Next(30) returns 0 to 29, and only 26 to 29 pass, so there is a 4 in 30
            // chance of a power-up at the death spot.
            if (random.Next(30) > 25)
            {
                map.CreateNewPowerUp(geom.position);
            }

            // Sound, explosion scale and explosion variant depend on type, and Artillery and
            // Monkey also shake the camera. Types not listed get none of these effects.
            switch (type)
            {
                case EnemyType.Artillery:
                    Camera.Instance.ActivateShake(10, 300);
                    SoundManagerInGame.Instance.PlaySound(SoundInGame.ArtilleryExplosion);
                    explosion.Explode(geom.position, 1.2f, 1);
                    break;
                case EnemyType.Flyer:
                    SoundManagerInGame.Instance.PlaySound(SoundInGame.ArtilleryExplosion);
                    explosion.Explode(geom.position, 1f, 2);
                    break;
                case EnemyType.Gunner:
                    SoundManagerInGame.Instance.PlaySound(SoundInGame.RobotExplosion1);
                    explosion.Explode(geom.position, 1f, 1);
                    break;
                case EnemyType.Runner:
                    SoundManagerInGame.Instance.PlaySound(SoundInGame.RobotExplosion2);
                    explosion.Explode(geom.position, 1f, 3);
                    break;
                case EnemyType.Minispider:
                    SoundManagerInGame.Instance.PlaySound(SoundInGame.RobotExplosion2);
                    explosion.Explode(geom.position, 1f, 3);
                    break;
                case EnemyType.Sniper:
                    SoundManagerInGame.Instance.PlaySound(SoundInGame.RobotExplosion3);
                    explosion.Explode(geom.position, 1f, 2);
                    break;
                case EnemyType.Monkey:
                    Camera.Instance.ActivateShake(10, 300);
                    SoundManagerInGame.Instance.PlaySound(SoundInGame.ArtilleryExplosion);
                    SoundManagerInGame.Instance.PlaySound(SoundInGame.MonkeyDie);
                    explosion.Explode(geom.position, 1.2f, 1);
                    break;
            }

            // Death steps shared by every type: the geom stops colliding and a small shake of 3
            // follows any type-specific shake. The old state's Exit runs before DeadState's Enter.
            alive = false;
            life = 0;
            geom.Active = false;
            Camera.Instance.ActivateShake(3, 300);
            ChangeState(new DeadState());
        }

        /// <summary>
        /// Turns off collisions and the weapon, and clears any running hit flash by resetting the
        /// timer, the flag and the color to White.
        /// </summary>
        public virtual void Deactivate()
        {
            active = false;
            geom.Active = false;
            timerHit = 0;
            hit = false;
            color = Color.White;
            if (weapon != null)
            {
                weapon.Deactivate();
            }
        }

        public virtual void Update(GameTime gameTime)
        {
            // Once the geom is inactive and the current animation has stopped, the enemy counts as
            // dead even if Die was never called.
            if (!geom.Active && !animationPlayer.isPlaying)
                alive = false;

            // The death explosion keeps updating after alive turns false, even when the enemy is
            // no longer active.
            if (!alive && explosion.active)
                explosion.Update(gameTime);

            if (active)
            {
                // While frozen, the weapon, the AI state and the animation all pause, and only the
                // freeze timer runs.
                if (!frozen)
                {
                    if (weapon != null)
                    {
                        weapon.Update(gameTime, geom.position, firingDirection, Vector2.Zero, side);
                    }

                    ManageState(gameTime);

                    animationPlayer.Update(gameTime);
                }
                else
                {
                    freezeTimer += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                    if (freezeTimer > 3000)
                    {
                        Unfreeze();
                        freezeTimer = 0;
                    }
                }
                
                // The flash color is reapplied every frame until 50 ms have passed. It then
                // returns to CornflowerBlue if the enemy is still frozen, otherwise to White.
                if (hit)
                {
                    color = Color.Navy;
                    timerHit += (float)gameTime.ElapsedGameTime.TotalMilliseconds;

                    if (timerHit > 50)
                    {
                        timerHit = 0;
                        hit = false;
                        if (frozen)
                        {
                            color = Color.CornflowerBlue;
                        }
                        else
                        {
                            color = Color.White;
                        }
                    }
                }

                if (hitSound)
                {
                    hitSoundTimer += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                    if (hitSoundTimer > 2000)
                    {
                        hitSound = false;
                        hitSoundTimer = 0;
                    }
                }
            }
        }

        public void ManageState(GameTime gameTime)
        {
            if (currentState != null)
            {
                currentState.Execute(gameTime, this);
            }
        }

        /// <summary>
        /// Calls Exit on the outgoing state, then Enter on the new one. A null current state is
        /// allowed on the first change, but the new state must not be null because Enter is called
        /// on it.
        /// </summary>
        public void ChangeState(State state)
        {
            if (currentState != null)
            {
                currentState.Exit(this);
            }
            currentState = state;
            currentState.Enter(this);
        }

        public virtual void Draw(GameTime gameTime)
        {
            if (side == 1)
                flip = SpriteEffects.None;
            else
                flip = SpriteEffects.FlipHorizontally;

            if (!alive && explosion.active)
                explosion.Draw(gameTime);

            // A visible, living enemy is activated lazily here, so its AI and weapon only start
            // once the sprite is on camera.
            if (Camera.Instance.IsAnimVisible(geom.position,
                animationPlayer.Animation.FrameWidth, animationPlayer.Animation.FrameHeight)
                && alive)
            {
                if (!active)
                    Activate();
                Matrix transfo = Camera.Instance.CreateTransfoMatrix(1, 1);

                 // Draw Sprite
                GameInfo.Instance.ScreenManager.SpriteBatch.Begin(SpriteSortMode.BackToFront,
                    BlendState.AlphaBlend, null, null, null, null, transfo);
                animationPlayer.Draw(geom.position, color, 0, 1, flip);

                GameInfo.Instance.ScreenManager.SpriteBatch.End();
            }
            else if ((weapon == null && active)  ||( active && weapon.activeBulletList.Count ==0))
            {
                // Reached when the enemy is off camera or dead. An active enemy deactivates only
                // if it has no weapon or its weapon has no bullets in flight, so shots already
                // fired play out first. The && ordering keeps weapon from being read when it is
                // null.
                Deactivate();
            }

            // Bullets are drawn even when the enemy itself is off camera or dead.
            if (weapon != null)
            {
                weapon.Draw(gameTime);
            }
        }

        /// <summary>
        /// Signed angle in radians from v1 to v2, in the range -π to π. The 2D cross product gives
        /// the sine part and the dot product the cosine part. For v1 = (1, 0) and v2 = (0, 1), the
        /// cross is 1 and the dot is 0, giving π/2; swapping the vectors gives -π/2.
        /// </summary>
        public float SignedAngle(Vector2 v1, Vector2 v2)
        {
            float sign = v1.X * v2.Y - v1.Y * v2.X; // Some naive determinant
            return (float)Math.Atan2(sign, Vector2.Dot(v1, v2));
        }

        /// <summary>
        /// Applies the effect of geom2 touching this enemy. Branches are tested in order and only
        /// the first match runs. A geom named PlayerBullet must carry a Bullet tag, because its
        /// damage is read.
        /// </summary>
        public void VerifyGenericCollisions(Geom geom1, Geom geom2)
        {
            if (geom2.name == GeomName.PlayerBullet)
            {
                if (geom2.tag is SniperRifleBullet)
                {
                    ParticleManager.Instance.sparkLaserEmitter.Reset(
                        geom2.position, Vector2.Zero);
                    ParticleManager.Instance.sparkLaserEmitter.Start();
                    SoundManagerInGame.Instance.PlaySound(SoundInGame.BulletImpactLaser);
                }
                else if (geom2.tag is SubmachineGunBullet)
                {
                    // A freeze bullet still deals its damage further down.
                    if ((geom2.tag as SubmachineGunBullet).freeze) Freeze();

                    ParticleManager.Instance.sparkEmitter.Reset(
                        geom2.position, Vector2.Zero);
                    ParticleManager.Instance.sparkEmitter.Start();
                    SoundManagerInGame.Instance.PlaySound(SoundInGame.BulletImpactRobot);
                }
                else if (type == EnemyType.Artillery)
                {
                    ParticleManager.Instance.sparkEmitter.Reset(
                    geom2.position, Vector2.Zero);
                    ParticleManager.Instance.sparkEmitter.Start();
                    SoundManagerInGame.Instance.PlaySound(SoundInGame.BulletImpactMetal);
                }
                else
                {
                    ParticleManager.Instance.sparkEmitter.Reset(
                    geom2.position, Vector2.Zero);
                    ParticleManager.Instance.sparkEmitter.Start();
                    SoundManagerInGame.Instance.PlaySound(SoundInGame.BulletImpactRobot);
                }
                life -= (geom2.tag as Bullet).damage;
                hit = true;
                // RobotHurt plays at most once per 2000 ms window and never for Monkey, but
                // hitSound is set either way.
                if (!hitSound && type != EnemyType.Monkey)
                {
                    SoundManagerInGame.Instance.PlaySound(SoundInGame.RobotHurt);
                }
                hitSound = true;
            }
            else if (geom2.name == GeomName.Barrel)
            {
                // Damage is 70 divided by the distance between centers: 35 units away costs 2 life
                // and 7 away costs 10. At distance 0 the float division gives infinity, and life
                // drops to negative infinity.
                Vector2 distanceVector = geom2.position - geom1.position;
                float distance = distanceVector.Length();
                life -= 1 * (1 / distance) * 70;
            }
            else if (geom2.name == GeomName.HealingGunBullet)
            {
                life += 1;
            }
            else if (geom2.collisionCategory == Category.PlayerBullet
                || geom2.collisionCategory == Category.Explosive)
            {
                    // Flat damage for other player-bullet or explosive geoms whose name matched
                    // none of the branches above.
                    life -= 0.7f;
            }
            else if (geom2.collisionCategory == Category.Pic)
            {
                // Touching a Pic-category geom kills outright.
                life = 0;
            }

            // alive is cleared before Die is called, so any later collision while life is at or
            // below zero skips this block and Die runs only once.
            if (life <= 0 && alive)
            {
                alive = false;
                Die();
            }
        }
    }
}
