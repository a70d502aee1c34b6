/*
 * A tile-placed object that blows up when a player bullet touches its collision shape. The
 * constructor calls the virtual Init first, so a subclass can load the texture from which
 * position, origin and shape are all taken. Explode enlarges the shape by explosionScale and
 * switches it from hitting players to hitting enemies and their bullets. It also vibrates pads,
 * shakes the camera and starts the blast. Update waits for the blast to finish, then stops
 * vibration and deactivates; Reset undoes these changes.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Game2
{
    public class Explosive
    {
        public Texture2D texture;
        public Vector2 origin;
        public Geom geom;
        protected Vector2 startPosition;

        Explosion explosion;
        bool isExploded;

        float explosionScale;
        float visualScale;

        public Rectangle safeArea = GameInfo.Instance.ScreenManager.GraphicsDevice.Viewport.TitleSafeArea;

        protected bool active = true;
        protected float scale = 1.0f;

        public Explosive(int x, int y, float explosionScale, float visualScale)
        {
            // Must run before the lines below, which read texture.
            Init();

            // The Y puts the sprite's center so its bottom edge meets the bottom of tile row y:
            // with 32-high tiles and a 96-high texture, row 4 gives 128 - 16 = 112, and 112 + 48 =
            // 160 = 5 * 32.
            startPosition = new Vector2(x * Tile.Width, y * Tile.Height - (texture.Height/2 - Tile.Height));

            this.explosionScale = explosionScale;
            this.visualScale = visualScale;
            explosion = new Explosion();

            origin = new Vector2(texture.Width / 2, texture.Height / 2);

            geom = new Geom();
            geom.CreateRectangleGeom(texture, startPosition);
            geom.OnCollision += OnCollision;

            geom.collisionCategory = Category.Explosive;
            geom.CollidesWith.Add(Category.Player);
            geom.team = Team.Neutral;

            geom.scale = 1;

            geom.name = GeomName.Barrel;

            scale = 1.0f;
            geom.Active = true;
        }

        public virtual void Init() { }

        public void Reset()
        {
            // Undoes the collision changes and the blast size made in Explode, so the barrel is
            // whole again.
            geom.CollidesWith.Add(Category.Player);
            geom.CollidesWith.Remove(Category.Enemy);
            geom.CollidesWith.Remove(Category.EnemyBullet);
            // The shape was enlarged only if Explode ran, so only then is it shrunk back; a scale
            // of 6 is undone by 1/6.
            if (isExploded)
                geom.Scale(1 / explosionScale);
            isExploded = false;

            Active = true;
            geom.position = startPosition;
        }

        public virtual void Explode()
        {
            geom.CollidesWith.Remove(Category.Player);
            geom.CollidesWith.Add(Category.Enemy);
            geom.CollidesWith.Add(Category.EnemyBullet);

            // jouer la vibration de manette pour tous les joueurs
            for (int i = 0; i < 4; ++i)
            {
                // Only occupied player slots get vibration.
                if (GameInfo.Instance.playingPlayers[i] != null)
                    GamePad.SetVibration((PlayerIndex)GameInfo.Instance.playingPlayers[i], 1.0f, 1.0f);
            }

            Camera.Instance.ActivateShake(15, 400);
            geom.Scale(explosionScale);
            // The blast is placed at the start position, not at the shape's current one.
            explosion.Explode(startPosition, visualScale, 1);
        }

        public void Update(GameTime gameTime)
        {
            if (active && geom != null)
            {
                geom.Update(gameTime);
            }

            if (!Active)
                return;

            if (isExploded)
            {
                // A true result is taken as the blast being over; only then is the object switched
                // off, which through Active also disables the shape.
                if (explosion.Update(gameTime))
                {
                    // arreter la vibration de manette pour tous les joueurs
                    for (int i = 0; i < 4; ++i)
                        if (GameInfo.Instance.playingPlayers[i] != null)
                            GamePad.SetVibration((PlayerIndex)GameInfo.Instance.playingPlayers[i], 0.0f, 0.0f);

                    Active = false;
                }
            }
        }

        public void Draw(GameTime gameTime)
        {
            if (!isExploded)
            {
                // Collision is tied to drawing: each frame the shape is enabled here when the
                // sprite is on camera and disabled otherwise.
                if (texture != null && active && Camera.Instance.IsObjectVisibleByCamera(geom.position, texture))
                {
                    geom.Active = true;
                    Matrix transfoMatrix = Camera.Instance.CreateTransfoMatrix();

                    GameInfo.Instance.ScreenManager.SpriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.AlphaBlend, null, null, null, null, transfoMatrix);

                    GameInfo.Instance.ScreenManager.SpriteBatch.Draw(texture, geom.position, null, Color.White, geom.angle, origin, scale, SpriteEffects.None, 0f);

                    GameInfo.Instance.ScreenManager.SpriteBatch.End();
                }
                else
                    geom.Active = false;
            }

            // The blast is drawn regardless, so it still shows once the sprite is gone.
            explosion.Draw(gameTime);
        }

        private void OnCollision(Geom geom1, Geom geom2)
        {
            if (isExploded == false && geom2.name == GeomName.PlayerBullet)
            {
                // The flag is set before Explode, so later hits do nothing.
                isExploded = true;
                Explode();
            }
        }

        #region Accesseurs
        public bool Active
        {
            get {return active; }
            // Keeps the shape's Active in step whenever a shape exists.
            set 
            {
                active = value;
                if (geom != null)
                {
                    geom.Active = value; 
                }
            }
        }
        #endregion
    }
}
