/*
 * A small walking enemy whose health scales with difficulty, level and player count, and whose
 * physics step moves its collision geom directly. The constructor sets a starting life, and
 * Activate sets life again whenever the enemy is brought back into play. LoadContent builds the
 * animations and the collision geom, then hands control to a RunToTargetState. Each ApplyPhysics
 * call turns movement and gravity into velocity, applies drag and clamping, moves the geom and
 * resolves collisions. Afterwards, any axis that did not move has its velocity zeroed.
 */
namespace Game2
{
    using System;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    /// <summary>
    /// Represents a mini spider.
    /// </summary>
    internal class MiniSpider : WalkingEnemy
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MiniSpider"/> class.
        /// </summary>
        /// <param name="level">The level.</param>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        public MiniSpider(Level level, int x, int y)
        : base(level, x, y)
        {
            this.type = EnemyType.Minispider;
            this.life = 25.0f;
            // diff mixes the path difficulty with half the current level. For example, difficulty
            // 2 on level 3 gives 2 + 1.5 = 3.5, so life here becomes 25 + 14 = 39.
            float diff = PathFactory.GetDifficulty() + GameInfo.Instance.level / 2.0f;
            this.life += diff * 4.0f;
        }

        /// <summary>
        /// Activates this instance.
        /// </summary>
        public override void Activate()
        {
            // Always call base.Activate()
            base.Activate();

            // The state, alive flag and active geom are reset here because a deactivated spider is
            // reused for a new spawn.
            this.ChangeState(new RunToTargetState());
            this.alive = true;
            this.geom.Active = true;
            this.life = 5.0f;
            // Life uses the same diff but a different formula. For example, with diff 3.5 and two
            // players, life is 5 + 10 + 10.5 = 25.5.
            float diff = PathFactory.GetDifficulty() + GameInfo.Instance.level / 2.0f;
            this.life += GameInfo.Instance.numberOfPlayer * 5 + diff * 3.0f;
            // Clearing frozen ensures a reused spider does not keep a frozen state from its
            // previous life.
            this.frozen = false;
        }

        /// <summary>
        /// Loads the content.
        /// </summary>
        public override void LoadContent()
        {
            // Load animations.
            this.idleAnimation = new Animation(
            GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Enemy/Spider/miniidle"), 8, 150, true, 4, 2);
            // The Animation constructor divides the sheet into a grid to get the frame size. Idle
            // uses 4 columns by 2 rows for 8 frames, and walk uses 2 columns by 8 rows for 16
            // frames.
            this.runAnimation = new Animation(
            GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Enemy/Spider/miniwalk"), 16, 110, true, 2, 8);
            // Fall and jump reuse the idle sheet with a frame count of 1, so they show a single
            // idle frame.
            this.fallAnimation = new Animation(
            GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Enemy/Spider/miniidle"), 1, 150, true, 4, 2);
            this.jumpAnimation = new Animation(
            GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Enemy/Spider/miniidle"), 1, 150, true, 4, 2);
            this.animationPlayer.PlayAnimation(this.idleAnimation);

            Texture2D GeomTexture;
            GeomTexture = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Enemy/Spider/geomtexmini");
            // The bounds are 40% of the idle frame width and centred horizontally. For a 200-pixel
            // frame this gives width 80 and left 60.
            int width = (int)(this.idleAnimation.FrameWidth * 0.40);
            int left = (this.idleAnimation.FrameWidth - width) / 2;
            int height = 132 - 12;
            int top = 22;
            this.localBounds = new Rectangle(left, top, width, height);
            this.geom = new Geom();
            this.geom.CreateRectangleGeom(GeomTexture, this.startPos, new Vector2(0, 13));
            // The tag points back to this enemy so collision handlers can reach the owner from the
            // geom.
            this.geom.tag = this;
            this.geom.collisionCategory = Category.Enemy;
            this.geom.name = GeomName.EnemyRunner;
            this.geom.OnCollision += this.OnCollision;
            this.geom.Active = true;
            this.active = true;
            this.ChangeState(new RunToTargetState());
            base.LoadContent();
        }

        /// <summary>
        /// Updates the specified game time.
        /// </summary>
        /// <param name="gameTime">The game time.</param>
        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            // Side 1 plays the run sheet reversed, and any other value plays it forward.
            if (this.side == 1)
            {
                this.runAnimation.reverse = true;
            }
            else
            {
                this.runAnimation.reverse = false;
            }
        }

        /// <summary>
        /// Applies a physic.
        /// </summary>
        /// <param name="gameTime">The game time.</param>
        public override void ApplyPhysics(GameTime gameTime)
        {
            float elapsedTime = (float)gameTime.ElapsedGameTime.TotalSeconds;

            Vector2 previousPosition = this.geom.position; // use for tile colision

            // Gravity is added to vertical velocity and clamped to plus or minus MaxFallSpeed
            // before the ground check cancels it.
            this.velocity.X += this.movement * MoveAcceleration * elapsedTime;
            this.velocity.Y = MathHelper.Clamp(
            this.velocity.Y + GravityAcceleration * elapsedTime, -MaxFallSpeed, MaxFallSpeed);

            if (this.IsOnGround)
            {
                this.velocity.Y = 0;
            }

            ////basic fight AI
            if (this.random.Next(500) > 496)
            {
                // Next(500) returns 0 to 499, so only 497, 498 and 499 pass. That is a 3 in 500
                // chance per physics step of starting a jump.
                this.isJumping = true;
            }

            if (this.alive)
            {
                // DoJump is only applied while alive, so a dead spider keeps the gravity-driven
                // vertical velocity.
                this.velocity.Y = this.DoJump(this.velocity.Y, gameTime);
            }

            if (this.IsOnGround)
            {
                this.velocity.X *= GroundDragFactor;
            }
            else
            {
                this.velocity.X *= AirDragFactor;
            }

            // Drag is applied before the horizontal clamp, so the clamp bounds the final per-step
            // speed.
            this.velocity.X = MathHelper.Clamp(this.velocity.X, -MaxMoveSpeed, MaxMoveSpeed);

            this.geom.position += this.velocity * elapsedTime;
            // The position is rounded to whole pixels. A step shorter than half a pixel therefore
            // leaves the position unchanged and zeroes the velocity in the checks below.
            this.geom.position = new Vector2((float)Math.Round(this.geom.position.X), (float)Math.Round(this.geom.position.Y));

            this.HandleCollisions();

            // The position is compared after HandleCollisions, so an axis blocked by collision
            // loses its velocity.
            if (this.geom.position.X == previousPosition.X)
            {
                this.velocity.X = 0;
            }

            if (this.geom.position.Y == previousPosition.Y)
            {
                this.velocity.Y = 0;
            }

            // Vertical motion without a jump means the spider is falling, so it is marked
            // airborne.
            if (!this.jump && this.velocity.Y != 0 && this.alive)
            {
                this.isOnGround = false;
                this.animationPlayer.PlayAnimation(this.fallAnimation);
            }

            // During a jump, the fall animation takes over once the current animation reaches its
            // last frame.
            if (this.jump && this.animationPlayer.FrameIndex == this.animationPlayer.Animation.FrameCount - 1
            && this.alive)
            {
                this.animationPlayer.PlayAnimation(this.fallAnimation);
            }
        }

        /// <summary>
        /// Draws the specified game time.
        /// </summary>
        /// <param name="gameTime">The game time.</param>
        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
        }

        /// <summary>
        /// Collides the events.
        /// </summary>
        /// <param name="geom1">The first geom.</param>
        /// <param name="geom2">The second geom</param>
        private void OnCollision(Geom geom1, Geom geom2)
        {
            this.VerifyGenericCollisions(geom1, geom2);
        }
    }
}
