/*
 * One-shot flame burst whose physics geom also serves as its on/off state. Fire starts the
 * animation and activates the geom. Update advances the animation only while the geom is active
 * and switches the geom off once the animation reports it has finished. Draw renders only during
 * that active window. The geom is created inactive and is set to collide with the Player category.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Game2
{
    public class FlameThrower
    {
        public FlameThrower()
        {
            animationPlayer = new AnimationPlayer();

            Texture2D textureFT = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Weapons/flamethrower");
            animation = new Animation(textureFT, 64, 30f, false, 4, 16);

            Texture2D tex = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Weapons/flamegeomtex");
            geom = new Geom();
            geom.CreateRectangleGeom(tex, geom.position, new Vector2(20, 0));
            geom.tag = this;
            geom.collisionCategory = Category.FlameThrower;
            geom.CollidesWith.Add(Category.Player);
            geom.name = GeomName.EnemyRunner;
            geom.OnCollision += new Geom.CollisionEventHandler(OnCollision);
            // Starting off means nothing is drawn or updated until Fire is called.
            geom.Active = false;

        }

        public void Fire()
        {
            animationPlayer.PlayAnimation(animation);

            geom.Active = true;
        }

        public void Update(GameTime gameTime)
        {
            if (geom.Active)
            {
                animationPlayer.Update(gameTime);
                // Ending the burst on the animation's finished flag ties the hit window exactly to
                // the visible flame.
                if (animation.isFinished)
                {
                    geom.Active = false;
                }
            }
        }

        public void Draw(GameTime gameTime)
        {
            if (geom.Active)
            {

                Matrix transfoMatrix = Camera.Instance.CreateTransfoMatrix(1, 1);
                GameInfo.Instance.ScreenManager.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.Additive, null, null, null, null, transfoMatrix);
                // The scale (2, 1.7) stretches the animation frames more horizontally than
                // vertically.
                animationPlayer.Draw(geom.position, Color.White, 0, new Vector2(2, 1.7f), SpriteEffects.None);
                GameInfo.Instance.ScreenManager.SpriteBatch.End();
            }
        }

        private void OnCollision(Geom geom1, Geom geom2)
        {
        }

        AnimationPlayer animationPlayer;
        Animation animation;

        public Geom geom;
    }

}
