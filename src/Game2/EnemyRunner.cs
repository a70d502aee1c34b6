/*
 * Defines a walking enemy with 15 life. Once its content is loaded, it owns a rectangle collision
 * geom tagged with itself and starts in a run-toward-target state. Update and Draw defer to
 * WalkingEnemy, and collisions go to the shared VerifyGenericCollisions check.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
namespace Game2
{
    class EnemyRunner : WalkingEnemy
    {
        public EnemyRunner(Level level, int x, int y)
            : base(level, x, y)
        {
            type = EnemyType.Runner;
            life = 15.0f;

            // Runs after life is set, so it sees the 15.0 value.
            SetDifficultyValues();
        }

        public override void LoadContent()
        {
            idleAnimation = new Animation(GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Enemy/Runner/Idle"),
                                            1, 100, true, 1, 1);

            runAnimation = new Animation(GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Enemy/Runner/Run"),
                16, 50, true, 8, 2);

            // Falling and jumping reuse the single-frame idle sprite.
            fallAnimation = new Animation(GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Enemy/Runner/Idle"),
                                       1, 100, true, 1, 1);
            jumpAnimation = new Animation(GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Enemy/Runner/Idle"),
                           1, 100, true, 1, 1); 

            animationPlayer.PlayAnimation(idleAnimation);

            Texture2D geomTex = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Enemy/Runner/GeomTex");

            // Bounds take 40% of the frame width and are centred: a 200-pixel frame gives width 80
            // and left (200 - 80) / 2 = 60, with a fixed top of 13 and height of 131.
            int width = (int)(idleAnimation.FrameWidth * 0.4);
            int left = (idleAnimation.FrameWidth - width) / 2;
            int height = 131;
            int top = 13;
            localBounds = new Rectangle(left, top, width, height);

            geom = new Geom();
            geom.CreateRectangleGeom(geomTex, startPos, new Vector2(0, 13));
            geom.tag = this;
            geom.collisionCategory = Category.Enemy;
            geom.name = GeomName.EnemyRunner;
            geom.OnCollision += new Geom.CollisionEventHandler(OnCollision);
            geom.Active = true;
            active = true;

            ChangeState(new RunToTargetState());

            // Called last, after the geom, the state and the animations exist.
            base.LoadContent();
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
        }


        private void OnCollision(Geom geom1, Geom geom2)
        {
            VerifyGenericCollisions(geom1, geom2);
        }
    }
}
