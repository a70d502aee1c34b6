/*
 * Drives a walking enemy with scaled hit points, a looping walk sound and its own movement and
 * jump physics. The constructor sets life and movement tuning. LoadContent must run before Update,
 * Die or ApplyPhysics, because it creates the sound instance, the animations and the collision
 * geom that those methods use, and then starts a RunToTargetState. Each frame, Update stops or
 * starts the looped walk sound from isWalking. ApplyPhysics moves the geom and decides on jumps
 * from the tiles at the enemy's leading edge and from the target's height. Activate is overridden
 * to do nothing, so ActivateBoss is the only shown way to turn the enemy on.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Game2
{
    class EnemyMonkey : WalkingEnemy
    {
        #region Constructors

        public EnemyMonkey(Level level, int x, int y)
            : base(level, x, y)
        {
            type = EnemyType.Monkey;

            life = 350;
            // Hit points grow with the path difficulty and the player count. For example, a
            // GetDifficulty of 2 with 2 players gives 350 + 80 + 120 = 550. If
            // GameInfo.Instance.difficulty is 3, that becomes 650 through the extra 50 per player
            // below.
            life += ((PathFactory.GetDifficulty())*40 + GameInfo.Instance.numberOfPlayer * 60);

            if (GameInfo.Instance.difficulty == 3)
            {
                life += 50*GameInfo.Instance.numberOfPlayer;
            }

            MaxJumpTime = 1;
            // The launch velocity is negative because ApplyPhysics adds GravityAcceleration to
            // velocity.Y, so positive Y points down and negative Y points up.
            JumpLaunchVelocity = -5900.0f;
            MaxMoveSpeed = 2000.0f;
            GroundDragFactor = 0.62f;
        }

        #endregion

        private Microsoft.Xna.Framework.Audio.SoundEffect walkSound;
        private Microsoft.Xna.Framework.Audio.SoundEffectInstance walkSoundInstance;

        #region Methods

        /// <summary>
        /// Loads the particular animations
        /// Creates geom
        /// Load the state machine
        /// </summary>
        public override void LoadContent()
        {
            walkSound = GameInfo.Instance.inGameContent.Load<Microsoft.Xna.Framework.Audio.SoundEffect>("Sound/InGame/enemy/monkeyWalk");
            walkSoundInstance = walkSound.CreateInstance();
            // The sound is looped, so Update only has to start it once when walking begins and
            // stop it when walking ends.
            walkSoundInstance.IsLooped = true;
            // Scaled by the global sound volume; a soundVolume of 1 gives 0.5.
            walkSoundInstance.Volume = 0.5f * GameInfo.Instance.soundVolume;

            idleAnimation = new Animation(GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Enemy/Robot/Idle"),8, 100.0f, true,8,1);
            runAnimation = new Animation(GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Enemy/Robot/Run"), 16, 50.0f, true,8,2);
           // The fall and jump animations reuse the Idle sheet, so only running looks different.
           fallAnimation = new Animation(GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Enemy/Robot/Idle"),8, 100.0f, true,8,1);
            jumpAnimation = new Animation(GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Enemy/Robot/Idle"), 8, 100.0f, true, 8,1);


            animationPlayer.PlayAnimation(idleAnimation);
            Texture2D texture = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Enemy/Robot/GeomTex");

            // The hit box is 40% of the frame width and centred horizontally; for a 200-pixel
            // frame, width = 80 and left = 60. Its height and top are fixed pixel values.
            int width = (int)(idleAnimation.FrameWidth * 0.4);
            int left = (idleAnimation.FrameWidth - width) / 2;
            int height = 190;
            int top = 11;
            // ApplyPhysics uses localBounds.Width to find the leading edge for its tile probes.
            localBounds = new Rectangle(left, top, width, height);

            geom = new Geom();
            geom.CreateRectangleGeom(texture, startPos);
            // The tag lets collision code get from the geom back to this enemy.
            geom.tag = this;
            geom.collisionCategory = Category.Enemy;
            geom.name = GeomName.EnemyRunner;
            geom.OnCollision += OnCollision;
            geom.Active = true;
            active = true;

            //load the state machine
            ChangeState(new RunToTargetState());
            // The base LoadContent is called only after the geom, animations and state exist.
            base.LoadContent();
        }

        /// <summary>
        /// This override does nothing, so only ActivateBoss turns the enemy on and starts the boss
        /// music.
        /// </summary>
        public override void Activate()
        {
            return;
        }
        public void ActivateBoss()
        {
            // Draw only renders while geom.Active is true, so the enemy stays invisible until this
            // runs.
            active = true;
            geom.Active = true;
            SoundManagerInGame.Instance.PlayMusic(MusicInGame.Level1Boss);
        }

        public override void Die()
        {
            base.Die();
            isWalking = false;
            // isWalking is cleared first so that Update won't restart the looped sound after it is
            // stopped here.
            walkSoundInstance.Stop();
        }

        public override void Deactivate()
        {
            base.Deactivate();
        }
        

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            // This runs after base.Update so that isWalking reflects this frame. The State checks
            // keep Play and Stop from being called again on every frame.
            if (isWalking && walkSoundInstance.State != Microsoft.Xna.Framework.Audio.SoundState.Playing)
            {
                walkSoundInstance.Play();
            }
            else if (!isWalking && walkSoundInstance.State == Microsoft.Xna.Framework.Audio.SoundState.Playing)
            {
                walkSoundInstance.Stop();
            }
        }

        /// <summary>
        /// Applies physics for enemy moves
        /// </summary>
        /// <param name="gameTime">game time</param>
        public override void ApplyPhysics(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

            Vector2 previousPosition = geom.position;

            velocity.X += movement * MoveAcceleration * elapsed;
            velocity.Y = MathHelper.Clamp(velocity.Y + GravityAcceleration * elapsed, -MaxFallSpeed, MaxFallSpeed);

            // On the ground, vertical speed is reset before the jump logic, so DoJump starts from
            // rest.
            if (IsOnGround)
                velocity.Y = 0;


            // borderX is the hit box's leading edge in the facing direction. With X = 500, width
            // 80 and side 1, it is 500 + 40 = 540.
            float borderX = (geom.position.X + localBounds.Width / 2 * side);
            int tileX = (int)Math.Floor(borderX / Tile.Width) - side;
            int tileY = (int)Math.Floor((geom.position.Y + geom.height/2) / Tile.Height);
            // Subtracting and then adding side cancel out, so tileX is simply the tile column
            // containing borderX.
            tileX += side;

            // random.Next(100) yields 0–99. A jump is considered when the tile under the leading
            // edge is passable and the target is higher (or on a 9% roll). Otherwise it can also
            // happen on a 3% roll while the target is higher, or on a 1% roll at any time.
            if (((map.GetCollision(tileX, tileY + 1) == TileCollision.Passable) && (target.Y < geom.position.Y || random.Next(100) > 90))
                || ((target.Y < geom.position.Y && random.Next(100) > 96)|| random.Next(100) > 98))
            {

                // The jump is taken only if the tile three rows above is passable, leaving
                // headroom.
                if (map.GetCollision(tileX, tileY - 3) == TileCollision.Passable)
                {
                    isJumping = true;
                }
            }

            if (alive)
            {
                velocity.Y = DoJump(velocity.Y, gameTime);
            }

            if (IsOnGround)
                velocity.X *= GroundDragFactor;
            else
                velocity.X *= AirDragFactor;

            velocity.X = MathHelper.Clamp(velocity.X, -MaxMoveSpeed, MaxMoveSpeed);
            geom.position += velocity * elapsed;
            // Rounding to whole pixels lets the exact equality checks below detect a blocked move.
            geom.position = new Vector2((float)Math.Round(geom.position.X), (float)Math.Round(geom.position.Y));

            HandleCollisions();

            // If the position didn't change after moving and HandleCollisions, the axis was
            // blocked, so its speed is cleared.
            if (geom.position.X == previousPosition.X)
                velocity.X = 0;

            if (geom.position.Y == previousPosition.Y)
                velocity.Y = 0;

            if (!jump && velocity.Y != 0 && alive)
            {
                isOnGround = false;
                animationPlayer.PlayAnimation(fallAnimation);
            }

            // When the jump animation reaches its last frame, it hands over to the fall animation.
            if (jump && animationPlayer.FrameIndex == animationPlayer.Animation.FrameCount - 1 && alive)
            {
                animationPlayer.PlayAnimation(fallAnimation);
            }
        }

        

        /// <summary>
        /// Draw the enemy
        /// </summary>
        /// <param name="gameTime"></param>
        public override void Draw(GameTime gameTime)
        {
            if (side == 1)
            {
                flip = SpriteEffects.None;
            }
            else
            {
                flip = SpriteEffects.FlipHorizontally;
            }
            // The explosion is drawn regardless of geom.Active, so it still shows after death.
            if(!alive && explosion.active)
                explosion.Draw(gameTime);

            if (geom.Active)
            {
                Matrix viewMatrix = Camera.Instance.CreateTransfoMatrix(1f,1f);

                // Each enemy opens its own Immediate batch with the camera transform and closes it
                // after one draw.
                GameInfo.Instance.ScreenManager.SpriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend, null, null, null, null, viewMatrix);
                animationPlayer.Draw(geom.position, color, 0, 1, flip);
                GameInfo.Instance.ScreenManager.SpriteBatch.End();
            }
        }

        private void OnCollision(Geom geom1, Geom geom2)
        {
            // The hurt sound is skipped while hitSound is set, but generic collision handling
            // always runs.
            if (geom2.name == GeomName.PlayerBullet && !hitSound)
            {
                SoundManagerInGame.Instance.PlaySound(SoundInGame.MonkeyHurt);
            }
            VerifyGenericCollisions(geom1, geom2);
        }

        #endregion
    }
}
