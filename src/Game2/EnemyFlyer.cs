/*
 * Defines a flying enemy that drifts leftward each active, unfrozen frame with a speed that ramps
 * up to a cap, and passes its collisions to the shared enemy checks. LoadContent builds the
 * animations and a rectangle geometry tagged with this enemy, then starts it in an attack state;
 * Update moves it before handing over to the base update.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Game2
{
    class EnemyFlyer : Enemy
    {
        float speed = 0.5f;

        public EnemyFlyer(Level level, int x, int y) : base(level, x, y)
        {
            type = EnemyType.Flyer;
            // Random.Next excludes its upper bound, so the fire interval argument falls between
            // 1000 and 1399, and each flyer gets its own value.
            weapon = new EnemyFlyerRifle(8, random.Next(1000, 1400), 6, 6, 8, 1, 9000);
            life = 3;
            SetDifficultyValues();
        }

        public override void LoadContent()
        {
            idleAnimation = new Animation(GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Enemy/Flyer/Idle"), 8, 100, true, 8, 1);
            runAnimation = new Animation(GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Enemy/Flyer/Idle"), 8, 100, true, 8, 1);

            animationPlayer.PlayAnimation(idleAnimation);

            Texture2D texture = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Enemy/Flyer/geomtex");

            geom = new Geom();
            geom.CreateRectangleGeom(texture, startPos, new Vector2(0, -17));

            geom.tag = this;
            geom.collisionCategory = Category.Enemy;
            geom.name = GeomName.Enemy;
            geom.OnCollision += OnCollision;

            active = true;

            ChangeState(new AttackState());

            base.LoadContent();
        }

        public override void Update(GameTime gameTime)
        {
            if (active && !frozen)
            {
                // Speed starts at 0.5 and grows by 0.05 after each move, so it reaches the cap of
                // 5 after about 90 active frames; frozen or inactive frames neither move the flyer
                // nor add speed.
                geom.position.X -= speed;
                speed += 0.05f;
                if (speed > 5)
                {
                    speed = 5;
                }
            }

            base.Update(gameTime);
        }

        void OnCollision(Geom geom1, Geom geom2)
        {
            VerifyGenericCollisions(geom1, geom2);
        }
    }
}
