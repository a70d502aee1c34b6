/*
 * Ground enemy with platformer physics. Each Update runs ApplyPhysics, sets facing from horizontal
 * velocity and picks the run or idle animation while grounded, then hands over to Enemy.Update.
 * ApplyPhysics adds movement and gravity, decides ledge and target jumps, applies drag, and moves
 * and rounds the position. It then resolves tile overlaps in HandleCollisions, which also sets
 * isOnGround. DoJump turns a held jump into a fading upward velocity lasting up to MaxJumpTime
 * seconds.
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
    public class WalkingEnemy : Enemy
    {
        /// <summary>
        /// Bottom edge of the bounds after the last collision pass. A tile whose top is at or below
        /// it counts as landed on.
        /// </summary>
        float previousBottom;

        protected bool isWalking;

        protected Vector2 velocity;
        public Vector2 Velocity { get { return velocity; } set{ velocity = value;} }

        protected bool isOnGround;
        public bool IsOnGround { get { return isOnGround; } }

        /// <summary>
        /// Horizontal input; ApplyPhysics scales it by MoveAcceleration and elapsed seconds and
        /// adds it to velocity.
        /// </summary>
        public float movement;

        protected float MoveAcceleration = 10000.0f;
        protected float MaxMoveSpeed = 1000.0f;
        protected float GroundDragFactor = 0.58f;
        protected float AirDragFactor = 0.65f;

        protected bool isJumping;
        public bool forceJumping;
        protected bool jump;
        private bool wasJumping;
        private float jumpTime;

        protected float MaxJumpTime = 0.5f;
        protected float JumpLaunchVelocity = -5000.0f;
        protected float GravityAcceleration = 3000.0f;
        protected float MaxFallSpeed = 400.0f;
        protected float JumpControlPower = 0.05f;

        protected Rectangle localBounds;

        /// <summary>
        /// Hit box in world pixels: the geom position minus the animation origin, rounded, then
        /// offset by localBounds.
        /// </summary>
        public Rectangle BoundingRectangle
        {
            get
            {
                int left = (int)System.Math.Round(geom.position.X - animationPlayer.Origin.X)
                    + localBounds.X;
                int top = (int)System.Math.Round(geom.position.Y - animationPlayer.Origin.Y)
                    + localBounds.Y;

                return new Rectangle(left, top, localBounds.Width, localBounds.Height);
            }
        }

        public WalkingEnemy(Level level, int x, int y) : base(level, x, y)
        {
        }

        public override void LoadContent()
        {
            base.LoadContent();
        }

        public override void Activate()
        {
            base.Activate();
        }

        public override void Deactivate()
        {
            base.Deactivate();
        }

        /// <summary>
        /// Zeroing movement stops new acceleration. ApplyPhysics still runs while frozen, so
        /// gravity, drag and collisions continue.
        /// </summary>
        public override void Freeze()
        {
            base.Freeze();
            movement = 0;
        }

        public override void Unfreeze()
        {
            base.Unfreeze();
        }

        public override void Update(GameTime gameTime)
        {
            if (map != null)
                ApplyPhysics(gameTime);

            // Zero horizontal velocity keeps the last facing.
            if (Velocity.X > 0)
                side = 1;
            else if (Velocity.X < 0)
                side = -1;

            if (alive && IsOnGround)
            {
                // Speeds of 0.02 or less count as standing.
                if (System.Math.Abs(velocity.X) - 0.02f > 0)
                {
                    isWalking = true;
                    animationPlayer.PlayAnimation(runAnimation);

                }
                else
                {
                    isWalking = false;
                    animationPlayer.PlayAnimation(idleAnimation);
                }
            }
            else if (System.Math.Abs(Velocity.Y) > 0)
            {
                isWalking = false;
            }

            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
        }

		/// <summary>
		/// Applies physics to the enemy
		/// </summary>
		public virtual void ApplyPhysics(GameTime gameTime)
		{
			float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

			Vector2 previousPosition = geom.position;

            // With movement 1 at 60 frames per second, this adds about 167 per frame, and ground
            // drag then cuts it to about 97.
            velocity.X += movement * MoveAcceleration * elapsed;

            // Gravity adds 3000 × 1/60 = 50 per frame at 60 frames per second, clamped to ±400.
            // Vertical speed is zeroed while grounded so the enemy does not sink.
            velocity.Y = MathHelper.Clamp(velocity.Y + GravityAcceleration * elapsed, -MaxFallSpeed, MaxFallSpeed);

            if (IsOnGround)
                velocity.Y = 0;

            // Probes the tile one row below the feet at the front edge. x lies half the bounds
            // width ahead in the facing direction, and the -side and +side on tileX cancel,
            // leaving floor(x / Tile.Width).
            float x = geom.position.X + (localBounds.Width/2 * side);
            int tileX = (int)Math.Floor(x / Tile.Width) - side;
            int tileY = (int)Math.Floor((geom.position.Y + geom.height/2) / Tile.Height);

            tileX += side;
            // Next(100) returns 0 to 99. With a gap ahead, the enemy jumps if the target is higher
            // (smaller Y) or on a 14% roll per frame. With a higher target it can also jump
            // anywhere on a 1% roll.
            if ((map.GetCollision(tileX, tileY + 1) == TileCollision.Passable
                && (target.Y < geom.position.Y || random.Next(100) > 85)) || (target.Y < geom.position.Y && random.Next(100) > 98))
            {
                isJumping = true;
            }

            // Dead enemies keep falling under gravity but never get jump velocity.
            if (alive)
                velocity.Y = DoJump(velocity.Y, gameTime);

            if (IsOnGround)
            {
                // Drag applies per call, not per second: the ground keeps 58% and the air 65% of
                // the horizontal speed each frame.
                velocity.X *= GroundDragFactor;
            }
            else
            {
                velocity.X *= AirDragFactor;
            }

            velocity.X = MathHelper.Clamp(velocity.X, -MaxMoveSpeed, MaxMoveSpeed);
            geom.position += velocity * elapsed;
            // Rounding to whole pixels loses any step under half a pixel from a whole position,
            // and the check after HandleCollisions then zeroes that velocity.
            geom.position = new Vector2((float)Math.Round(geom.position.X), (float)Math.Round(geom.position.Y));

            HandleCollisions();
            // No net movement on an axis, whether from blocking or rounding, zeroes the velocity
            // on that axis.
            if (geom.position.X == previousPosition.X)
                velocity.X = 0;

            if (geom.position.Y == previousPosition.Y)
                velocity.Y = 0;

            // Any vertical speed without an active jump means falling. isOnGround is cleared until
            // the next collision pass finds ground.
            if(!jump && velocity.Y != 0 && alive)
            {
                isOnGround = false;
                animationPlayer.PlayAnimation(fallAnimation);
            }

            // When the jump animation reaches its last frame, it gives way to the fall animation
            // even while still rising.
            if (jump && animationPlayer.FrameIndex == animationPlayer.Animation.FrameCount - 1 && alive)
            {
                animationPlayer.PlayAnimation(fallAnimation);
            }
        }

        protected void HandleCollisions()
        {
            Rectangle bounds = BoundingRectangle;
            // Finds the tiles the bounds touch. The Ceiling - 1 stops an edge that lies exactly on
            // a tile boundary from pulling in the next column or row: a Right of 2 tile widths
            // gives ceil(2) - 1 = 1.
            int leftTile = (int)Math.Floor((float)bounds.Left / Tile.Width);
            int rightTile = (int)Math.Ceiling(((float)bounds.Right / Tile.Width)) - 1;
            int topTile = (int)Math.Floor((float)bounds.Top / Tile.Height);
            int bottomTile = (int)Math.Ceiling(((float)bounds.Bottom / Tile.Height)) - 1;

            // Ground is recomputed on every pass and stays false unless a tile below is landed on.
            isOnGround = false;
            
            for (int y = topTile; y <= bottomTile; y++)
            {
                for (int x = leftTile; x <= rightTile; x++)
                {
                    TileCollision collision = map.GetCollision(x, y);
                    if (collision != TileCollision.Passable)
                    {
                        Rectangle tileBounds = map.GetBounds(x, y);
                        
                        Vector2 depth = RectangleExtensions.GetIntersectionDepth(bounds, tileBounds);
                        if (depth != Vector2.Zero)
                        {
                            float absDepthX = Math.Abs(depth.X);
                            float absDepthY = Math.Abs(depth.Y);

                            // Resolve the collision along the shallow axis.
                            if (absDepthY < absDepthX || collision == TileCollision.Platform)
                            {
                                // If we crossed the top of a tile, we are on the ground.
                                if (previousBottom <= tileBounds.Top)
                                    isOnGround = true;
                                // Ignore platforms, unless we are on the ground.
                                if (collision == TileCollision.Impassable || IsOnGround)
                                {
                                    // bounds is refreshed after each push, so the remaining tiles
                                    // test the moved rectangle.
                                    geom.position = new Vector2(geom.position.X,
                                        geom.position.Y + depth.Y);
                                    bounds = BoundingRectangle;
                                }
                                // Landing clears jump. Otherwise, hitting an impassable tile from
                                // below sets jumpTime to its maximum, which ends the jump on the
                                // next DoJump.
                                if (previousBottom <= tileBounds.Top)
                                {
                                    isOnGround = true;
                                    jump = false;
                                }
                                else if (collision == TileCollision.Impassable)
                                    jumpTime = MaxJumpTime;
                            }
                            else if (collision == TileCollision.Impassable)
                            {
                                this.geom.position = new Vector2(geom.position.X + depth.X, 
                                    geom.position.Y);
                                bounds = BoundingRectangle;
                            }
                        }
                    }
                }
            }

            // Saved for the next pass's landing test.
            previousBottom = bounds.Bottom;
        }

        /// <summary>
        /// Returns the vertical velocity to use, unchanged unless a jump is in progress. A jump
        /// starts only on the ground after a frame without jumping, and continues while jumpTime is
        /// positive; otherwise isJumping and jump are cleared.
        /// </summary>
        protected float DoJump(float velocityY, GameTime gameTime)
        {
            if (isJumping)
            {
                jump = true;
                if (!wasJumping && IsOnGround || jumpTime > 0.0f)
                {
                    jumpTime += (float)gameTime.ElapsedGameTime.TotalSeconds;
                    animationPlayer.PlayAnimation(jumpAnimation);
                }
                else
                {
                    isJumping = false;
                    jump = false;
                    jumpTime = 0;
                }
                if (0.0f < jumpTime && jumpTime <= MaxJumpTime)
                {
                    // Launch velocity is strongest at the start and reaches 0 at MaxJumpTime.
                    // After one 1/60 s frame it is about -782, and at 0.25 s, with (0.25 /
                    // 0.5)^0.05 ≈ 0.966, it is about -170.
                    velocityY = JumpLaunchVelocity * (1.0f - (float)Math.Pow(jumpTime / MaxJumpTime, JumpControlPower));
                }
                else
                    jumpTime = 0;
            }
            else
                jumpTime = 0;
            // Remembered so the start test above needs a frame with isJumping false before a new
            // jump can begin.
            wasJumping = isJumping;
            return velocityY;
        }
    }
}
