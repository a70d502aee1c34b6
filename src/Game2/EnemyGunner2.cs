/*
 * A walking gunner enemy that draws a separate arm sprite, rotated toward its firing direction,
 * over its body animation. The constructor sets the type, a starting life of 20 and a six-round
 * rifle. LoadContent loads the animations and arm textures, builds the collision geom and starts
 * the enemy in RunToTargetState. Activate revives it with life scaled by player count and
 * difficulty. Collisions are handed to the shared VerifyGenericCollisions.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Game2{
	class EnemyGunner2 : WalkingEnemy {
		Texture2D arm;
		Texture2D arm2;
		Texture2D theArm;
		Vector2 armOrigin;

		public EnemyGunner2 (Level level, int x, int y)
			: base (level, x, y) {

			type = EnemyType.Gunner;
			life = 20;
			// Six rounds, a random 1000 to 1399 ms between shots, precision 8, bullet speed 7,
			// damage 8, reload time 1 and bullet time 9000.
			weapon = new EnemyGunnerRifle (6, random.Next (1000, 1400), 8, 7, 8, 1, 9000);

			SetDifficultyValues ();
		}

		public override void LoadContent () {
			idleAnimation = new Animation (GameInfo.Instance.inGameContent.Load<Texture2D> ("Sprites/Enemy/Gunner2/Idle"),
				8, 150, true, 8, 1);
			runAnimation = new Animation (GameInfo.Instance.inGameContent.Load<Texture2D> ("Sprites/Enemy/Gunner2/Run"),
				16, 60, true, 8, 2);
			// Falling and jumping reuse the idle sheet.
			fallAnimation = new Animation (GameInfo.Instance.inGameContent.Load<Texture2D> ("Sprites/Enemy/Gunner2/Idle"),
				8, 150, true, 8, 1);
			jumpAnimation = new Animation (GameInfo.Instance.inGameContent.Load<Texture2D> ("Sprites/Enemy/Gunner2/Idle"),
				8, 150, true, 8, 1);

			arm = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Enemy/Gunner2/arm");
			arm2 = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Enemy/Gunner2/arm2");
			theArm = arm;

			// The origin is the arm's right-edge midpoint, so rotation pivots around that end.
			armOrigin = new Vector2 (arm.Width, arm.Height/2);

			animationPlayer.PlayAnimation (idleAnimation);

			Texture2D geomTexture = GameInfo.Instance.inGameContent.Load<Texture2D> ("Sprites/Enemy/Gunner2/GeomTex");

			//Calc bounds within texture size.            
			int width = (int)(idleAnimation.FrameWidth * 0.4);
			// Centers the box horizontally: a 200-pixel frame would give width 80 and left 60.
			int left = (idleAnimation.FrameWidth - width) / 2;
			int height = 133;
			int top = 27;
			localBounds = new Rectangle (left, top, width, height);

			geom = new Geom ();
			geom.CreateRectangleGeom (geomTexture, startPos, new Vector2 (0, 10));
			geom.tag = this;
			geom.collisionCategory = Category.Enemy;
			geom.name = GeomName.EnemyRunner;
			geom.OnCollision += OnCollision;
			geom.Active = true;
			active = true;

			ChangeState (new RunToTargetState ());
			base.LoadContent ();
		}

		public override void Activate () {
			base.Activate ();
			ChangeState (new RunToTargetState ());
			alive = true;
			geom.Active = true;
			active = true;

			// Activate replaces the constructor's life with 5 per player plus 4 times difficulty,
			// where difficulty adds half the level number; 2 players, path difficulty 1 and level
			// 2 give difficulty 2 and life 10 + 8 = 18.
			life = 5;
			float difficulty = PathFactory.GetDifficulty () + GameInfo.Instance.level / 2f;
			life = life * GameInfo.Instance.numberOfPlayer + difficulty * 4;

			frozen = false;
		}

		public override void Update (GameTime gameTime) {
			base.Update (gameTime);
		}

		public override void Draw (GameTime gameTime) {
			if (active && alive) {
				// The angle is measured from the left-pointing vector to match the arm drawn
				// flipped horizontally.
				float angle = SignedAngle (new Vector2 (-1, 0), firingDirection);
				Matrix transfoMatrix = Camera.Instance.CreateTransfoMatrix (1, 1);

				Vector2 armPos = new Vector2 ();
				// Side 1 swaps to arm2 and the other side uses arm; both sit 20 units above the
				// geom position.
				if (side == 1) {
					armPos = new Vector2 (geom.position.X, (geom.position.Y - 20));
					theArm = arm2;
				} else {
					armPos = new Vector2 (geom.position.X - 0, (geom.position.Y - 20));
					theArm = arm;
				}

				GameInfo.Instance.ScreenManager.SpriteBatch.Begin (SpriteSortMode.Immediate, BlendState.AlphaBlend, null, null, null, null, transfoMatrix);
				GameInfo.Instance.ScreenManager.SpriteBatch.Draw (theArm, armPos, null, color, angle, armOrigin, 1, SpriteEffects.FlipHorizontally,  0);
				GameInfo.Instance.ScreenManager.SpriteBatch.End ();

			}
			base.Draw (gameTime);
		}

		private void OnCollision (Geom geom1, Geom geom2) {

			VerifyGenericCollisions(geom1, geom2);

		}
	}
}
