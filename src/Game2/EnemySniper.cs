/*
 * Defines an enemy with a sniper rifle that starts in an attack state. Besides the base drawing,
 * it renders an arm rotated toward firingDirection. The arm image switches between two textures by
 * side and is drawn in its own camera-transformed sprite batch before base.Draw runs. Collisions
 * go to the shared VerifyGenericCollisions check.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
namespace Game2
{
    class EnemySniper : Enemy
    {
        /* instance variables */
        private Texture2D arm;
        private Texture2D arm2;
        private Texture2D theArm;
        private Vector2 armOrigin;

        /* constructors */
        public EnemySniper(Level level, int x, int y)
            : base(level, x, y)
        {
            type = EnemyType.Sniper;
            // random.Next(1000, 1400) gives each sniper a value from 1000 to 1399, so instances
            // differ in that rifle argument.
            weapon = new EnemySniperRifle(8, random.Next(1000, 1400), 6f, 6f, 8f, 1, 9000f);
            life = 10;
            
            SetDifficultyValues();
        }

        public override void LoadContent()
        {
            idleAnimation = new Animation(GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Enemy/Sniper/Idle"),
                    8, 150, true, 8, 1);

            animationPlayer.PlayAnimation(idleAnimation);

            Texture2D geomTex = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Enemy/Sniper/GeomTex");

            arm = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Enemy/Sniper/arm");
            arm2 = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Enemy/Sniper/arm2"); 
            theArm = arm;
            // The origin is the midpoint of the arm's right edge, so the arm rotates around that
            // point; the same origin is also used when arm2 is drawn.
            armOrigin = new Vector2(arm.Width, arm.Height / 2);
            geom = new Geom();
            // The geom is placed 18 units above the spawn point.
            geom.CreateRectangleGeom(geomTex, new Vector2(startPos.X, startPos.Y - 18), new Vector2(0, 10));
            
            geom.tag = this;
            geom.collisionCategory = Category.Enemy;
            geom.name = GeomName.Enemy;
            geom.OnCollision += new Geom.CollisionEventHandler(OnCollision);
            active = true;

            ChangeState(new AttackState());

            base.LoadContent();
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            if (active && alive)
            {
                // The angle from the leftward unit vector to firingDirection becomes the arm's
                // rotation.
                float angle = SignedAngle(Vector2.UnitX * -1, firingDirection);

                Matrix transfoMatrix = Camera.Instance.CreateTransfoMatrix(1, 1);
                Vector2 armPos = Vector2.Zero;
                if (side == 1)
                {
                    armPos = new Vector2(geom.position.X, geom.position.Y - 10);
                    theArm = arm2; 
                }
                else
                {
                    armPos = new Vector2(geom.position.X - 0, geom.position.Y - 10);
                    theArm = arm; 
                }
                

                // Draw opens and closes its own batch with the camera matrix around the arm, so no
                // batch may already be open when it is called.
                GameInfo.Instance.ScreenManager.SpriteBatch.Begin(SpriteSortMode.Immediate,
                    BlendState.AlphaBlend, null, null, null, null, transfoMatrix);

                GameInfo.Instance.ScreenManager.SpriteBatch.Draw(theArm, armPos, null, color, angle, armOrigin, 1, SpriteEffects.FlipVertically, 0);

                GameInfo.Instance.ScreenManager.SpriteBatch.End();
            }


            base.Draw(gameTime);
        }
       
        private void OnCollision(Geom geom1, Geom geom2)
        {
            VerifyGenericCollisions(geom1, geom2);
        }
    }
}
