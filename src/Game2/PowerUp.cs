using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace Game2
{
	/// <summary>
	/// A pickup that launches upward from a position, falls under gravity, and lands on tiles. It
	/// disappears when shot or after 15 seconds.
	/// </summary>
	public class PowerUp
	{
        #region Fields

        protected Vector2 velocity;
		float previousBottom;

		Geom geom;

		bool isOnGround;

        protected Rectangle localBounds;
		public Rectangle BoundingRectangle
		{
			get
			{
				// The geom position is the texture centre, so subtracting origin gives the
				// top-left corner.
				int left = (int)System.Math.Round(geom.position.X - origin.X) + localBounds.X;
				int top = (int)System.Math.Round(geom.position.Y - origin.Y) + localBounds.Y;

				return new Rectangle(left, top, localBounds.Width, localBounds.Height);
			}
		}


		// Texture
		Texture2D texture;
		Vector2 origin;

		//Level informations	
		protected Level map;

		//Active
		public bool active;

		//Random
		Random random;

		//ActiveTimer
		float activeTimer;

        // Forces stuffs
        protected float MoveAcceleration = 10000.0f;
        protected float MaxMoveSpeed = 1000.0f;
        protected float GroundDragFactor = 0.58f;
        protected float AirDragFactor = 0.65f;

        protected float MaxJumpTime = 0.5f;
        protected float JumpLaunchVelocity = -5000.0f;
        protected float GravityAcceleration = 3000.0f;
        protected float MaxFallSpeed = 400.0f;
        protected float JumpControlPower = 0.05f;

        #endregion

        #region Initialization

        public PowerUp(Level level)
		{
			//Level
			this.map = level;

			//Content
			texture = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/powerup");

			//Random
			random = new Random();

			// Calculate bounds within texture size.
			origin = new Vector2(texture.Width / 2, texture.Height / 2);

			//bounds
			int width = texture.Width;
			int x = 0;

			int height = texture.Height;
			int y = 0;

			localBounds = new Rectangle(x, y, width, height);

			//geom
			geom = new Geom();
			geom.CreateRectangleGeom(texture, Vector2.Zero);
			geom.OnCollision += new Geom.CollisionEventHandler(OnCollision);
			// The geom collides with player bullets, which is what lets OnCollision remove it
			// when shot; players list its category to pick it up.
			geom.collisionCategory = Category.PowerUp;
			geom.CollidesWith.Add(Category.PlayerBullet);
			geom.scale = 1.0f;
			geom.name = GeomName.PowerUp;
			geom.Active = false;		
		}

		#endregion

		public void Activate(Vector2 position)
		{
			// The power-up spawns 30 pixels above the given point with a random horizontal speed
			// between -500 and 499.
			geom.position = new Vector2(position.X, position.Y - 30);
			geom.Active = true;
			active = true;
			isOnGround = false;

			velocity = new Vector2(random.Next(-500, 500), -500);

			activeTimer = 0;
		}

		public void Deactivate()
		{
			geom.Active = false;
			active = false;


		}

		private void OnCollision(Geom geom1, Geom geom2)
		{
			if (geom2.collisionCategory == Category.PlayerBullet)
			{
				Deactivate();
			}
		}

		public void Update(GameTime gameTime)
		{
			if (geom.Active)
			{ 
				ApplyPhysics(gameTime);

				HandleCollisions();



				//Active timer
				activeTimer += (float)gameTime.ElapsedGameTime.TotalMilliseconds;

				// After 15000 ms the power-up expires on its own.
				if (activeTimer > 15000)
				{
					Deactivate();
				}
			}

		}

		public void Draw(GameTime gameTime)
		{
			if (geom.Active)
			{
				Matrix transform = Camera.Instance.CreateTransfoMatrix(1, 1);

				GameInfo.Instance.ScreenManager.SpriteBatch.Begin(SpriteSortMode.Texture, BlendState.AlphaBlend, null, null, null, null, transform);

				GameInfo.Instance.ScreenManager.SpriteBatch.Draw(texture, geom.position, null, Color.White, 0, origin, 1.0f, SpriteEffects.None, 0);

				GameInfo.Instance.ScreenManager.SpriteBatch.End();
			}
		}

        #region Physics

        public void ApplyPhysics(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

            Vector2 previousPosition = geom.position;

            // Acceleration downward due to gravity.
            velocity.Y = MathHelper.Clamp(velocity.Y + GravityAcceleration * elapsed, -MaxFallSpeed, MaxFallSpeed);

            if (isOnGround)
                velocity.Y = 0;

            // Apply pseudo-drag horizontally.
            if (isOnGround)
                velocity.X *= GroundDragFactor;
            else
                velocity.X *= AirDragFactor;

            // Prevent the player from running faster than his top speed.
            velocity.X = MathHelper.Clamp(velocity.X, -MaxMoveSpeed, MaxMoveSpeed);

            // Apply velocity.
            geom.position += velocity * elapsed;
            // Positions are rounded to whole pixels, so the equality tests below can detect that a
            // collision stopped movement.
            geom.position = new Vector2((float)Math.Round(geom.position.X), (float)Math.Round(geom.position.Y));

            // If the player is now colliding with the level, separate them.
            HandleCollisions();

            // If the collision stopped us from moving, reset the velocity to zero.
            if (geom.position.X == previousPosition.X)
                velocity.X = 0;

            if (geom.position.Y == previousPosition.Y)
                velocity.Y = 0;
        }

        protected void HandleCollisions()
        {
            // Get the player's bounding rectangle and find neighboring tiles.
            Rectangle bounds = BoundingRectangle;
            // Tiles are 64 pixels wide and 48 pixels high. These divisors must match the level's
            // tile size.
            int leftTile = (int)Math.Floor((double)bounds.Left / Tile.Width);
            int rightTile = (int)Math.Ceiling((double)bounds.Right / Tile.Width) - 1;
            int topTile = (int)Math.Floor((double)bounds.Top / Tile.Height);
            int bottomTile = (int)Math.Ceiling((double)bounds.Bottom / Tile.Height) - 1;

            // Reset flag to search for ground collision.
            isOnGround = false;

            // For each potentially colliding tile,
            for (int y = topTile; y <= bottomTile; ++y)
            {
                for (int x = leftTile; x <= rightTile; ++x)
                {
                    // If this tile is collidable,
                    TileCollision collision = map.GetCollision(x, y);
                    if (collision != TileCollision.Passable)
                    {
                        // Determine collision depth (with direction) and magnitude.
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
                                if (collision == TileCollision.Impassable || isOnGround)
                                {
                                    // Resolve the collision along the Y axis.
                                    geom.position = new Vector2(geom.position.X, geom.position.Y + depth.Y);

									// Perform further collisions with the new bounds.
									bounds = BoundingRectangle;
								}
							}
							else if (collision == TileCollision.Impassable) // Ignore platforms.
							{
								// Resolve the collision along the X axis.
								geom.position = new Vector2(geom.position.X + depth.X,geom.position.Y);

								// Perform further collisions with the new bounds.
								bounds = BoundingRectangle;
							}
						}
					}
				}
			}

			// Save the new bounds bottom.
			previousBottom = bounds.Bottom;

		}
		#endregion
	}
}
