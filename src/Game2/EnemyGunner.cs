/*
 * Defines a walking enemy with a separately drawn arm that is aimed along its firing direction.
 * LoadContent loads the animations and two arm textures, sets the local bounds and a rectangle
 * geometry, and starts the enemy in a run-to-target state. While the enemy is active and alive,
 * Draw picks the arm texture by facing side and draws it rotated toward the firing direction in
 * its own sprite batch pass, then runs the base drawing. Collisions go to the shared enemy checks.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Game2
{
    class EnemyGunner : WalkingEnemy
    {
        Texture2D arm, arm2, theArm;
        Vector2 armOrigin;

        public EnemyGunner(Level level, int x, int y) : base(level, x, y)
        {
            type = EnemyType.Gunner;
            life = 20F;
            weapon = new EnemyGunnerRifle(6, random.Next(1000, 1400), 8F, 7, 8, 1, 9000);
            SetDifficultyValues();
        }

        /***********************************************************
        * LoadContent, loads the texture and creates the geometry...
        ***********************************************************/
        public override void LoadContent()
        {
            // Animations
            idleAnimation = new Animation(GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Enemy/Gunner/Idle"), 8, 150, true, 8, 1);
            runAnimation = new Animation(GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Enemy/Gunner/Run"), 16, 60, true, 8, 2);
            fallAnimation = new Animation(GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Enemy/Gunner/Idle"), 8, 150, true, 8, 1);
            jumpAnimation = new Animation(GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Enemy/Gunner/Idle"), 8, 150, true, 8, 1);

            // arm
            arm = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Enemy/Gunner/arm");
            arm2 = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Enemy/Gunner/arm2");
            theArm = arm;
            // The origin is the middle of the arm texture's right edge, so the rotation in Draw
            // pivots about that point, which is placed at armPos.
            armOrigin = new Vector2(arm.Width, arm.Height / 2);
            animationPlayer.PlayAnimation(idleAnimation);

            Texture2D texture = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Enemy/Gunner/GeomTex");

            // The bounds are 40% of the frame width and centred in it; for a 200-pixel frame,
            // width is 80 and left is 60, while top and height are fixed.
            int width = (int)(idleAnimation.FrameWidth * 0.4);
            int left = (idleAnimation.FrameWidth - width) / 2;
            int height = 133;
            int top = 27;

            // Localbounds of the enemy, useful to get the cover localisation for example.
            localBounds = new Rectangle(left, top, width, height);

            geom = new Geom();
            geom.CreateRectangleGeom(texture, startPos, new Vector2(0, 10));

            geom.tag = this;
            geom.collisionCategory = Category.Enemy;
            geom.name = GeomName.EnemyRunner;
            geom.OnCollision += OnCollision;
            geom.Active = true;

            active = true;

            ChangeState(new RunToTargetState());

            base.LoadContent();
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            if (active && alive == true)
            {
                // The arm's rotation is measured relative to the leftward vector (-1, 0).
                float angle = SignedAngle(new Vector2(-1, 0), firingDirection);

                // The arm position comes from geom.position, so this pass uses the camera's
                // transform to place it in the same space as the body.
                Matrix transfoMatrix = Camera.Instance.CreateTransfoMatrix(1, 1);

                Vector2 armPos = Vector2.Zero;

                // Side 1 uses arm2 and any other side uses arm; both positions sit 20 pixels above
                // the geometry, and the texture is always drawn flipped horizontally.
                if (side == 1)
                {
                    armPos = new Vector2(geom.position.X, geom.position.Y - 20);
                    theArm = arm2;
                }
                else
                {
                    armPos = new Vector2(geom.position.X - 0, geom.position.Y - 20);
                    theArm = arm;
                }

                // The batch is begun and ended here, so Draw must not be called while the shared
                // SpriteBatch already has an open Begin.
                GameInfo.Instance.ScreenManager.SpriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.AlphaBlend, null, null, null, null, transfoMatrix);
                GameInfo.Instance.ScreenManager.SpriteBatch.Draw(theArm, armPos, null, color, angle, armOrigin, 1F, SpriteEffects.FlipHorizontally, 0);                
                GameInfo.Instance.ScreenManager.SpriteBatch.End();
            }

            base.Draw(gameTime);
        }

        void OnCollision(Geom geom1, Geom geom2)
        {
            VerifyGenericCollisions(geom1, geom2);
        }
    }
}
