/*
 * Defines an artillery enemy with a single canon weapon, a one-frame idle sprite and an 11-frame
 * shoot animation that starts whenever its weapon reports a shot. It builds its own collision
 * rectangle in LoadContent and enters an attack state straight away. It relies on the Enemy base
 * for updating, drawing and generic collision handling.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Game2
{
    class Artillery : Enemy
    {
        #region Constructor

        public Artillery(Level level, int x, int y)
            : base(level, x, y)
        {
            type = EnemyType.Artillery;
            weapon = new EnemyCanon(5, 1200, 6, 10, 12, 1, 9000);

            life = 30f;

            // Called last, once type, weapon and life have all been assigned.
            SetDifficultyValues();
        }

        #endregion

        #region Methods

        public override void LoadContent()
        {
            idleAnimation = new Animation(GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Enemy/Artillery"), 1, 1000, true, 1, 1);
            shootAnimation = new Animation(GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Enemy/AnimArtillery"), 11, 60, false, 11, 1);
            animationPlayer.PlayAnimation(idleAnimation);

            Texture2D texture = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Enemy/Artillery");
            geom = new Geom();
            // The collision rectangle sits 55 units above the start position and is then scaled by
            // 0.2 horizontally and 0.6 vertically.
            geom.CreateRectangleGeom(texture, new Vector2(startPos.X, startPos.Y - 55), new Vector2(20, 44));
            geom.Scale(0.2f, 0.6f);
            geom.tag = this;
            geom.collisionCategory = Category.Platform;
            geom.name = GeomName.Enemy;
            geom.OnCollision += new Geom.CollisionEventHandler(OnCollision);
            active = true;
            ChangeState(new AttackState());

            base.LoadContent();
        }

        public override void Update(GameTime gameTime)
        {
            // The shoot animation is started whenever the weapon reports a shot after the base
            // update; otherwise the animation already playing continues.
            base.Update(gameTime);

            if (weapon.hasShot)
                animationPlayer.PlayAnimation(shootAnimation);
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);

            explosion.Draw(gameTime);
        }

        #endregion

        #region Event
        void OnCollision(Geom geom1, Geom geom2)
        {
            if (geom2.name == GeomName.PlayerBullet)
            {
                SoundManagerInGame.Instance.PlaySound(SoundInGame.BulletImpactRobot);
            }

            // Every collision, bullet or not, goes on to the shared Enemy handling; the robot
            // impact sound is the only reaction specific to Artillery.
            VerifyGenericCollisions(geom1, geom2);
        }
        #endregion
    }
}
