/*
 * Base for world sprites that own a physics geom. The constructors register the instance in
 * GameInfo's DrawableComponentList and load a texture from the Sprites folder. Update forwards to
 * the geom while the component is active, and Draw renders the sprite at the geom's position and
 * angle through the camera matrix. Drawing also decides physics activity: a visible, active object
 * switches its geom on, and anything else switches it off. The Active property keeps the component
 * flag and the geom flag in step, and Delete takes the geom out of PhysicManager.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Game2
{
    /// <summary>
    /// Responsible for the global behavior of an object
    /// </summary>
    public class DrawableComponent
    {
        public DrawableComponent()
        {
            GameInfo.Instance.DrawableComponentList.Add(this);

            random = new Random();

        }

        /// <summary>
        /// Unlike the other constructors, this one does not add the instance to
        /// DrawableComponentList; it only creates the random source.
        /// </summary>
        public DrawableComponent(int id)
        {
            random = new Random();
        }

        public DrawableComponent(string path, Vector2 position, float rotation, float scale)
        {
            this.scale = scale;
            startPosition = position;
            texture = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/" + path);
            // The origin is the texture centre, so position and rotation refer to the middle of
            // the sprite; integer division drops the half pixel on odd sizes, e.g. a 65-wide
            // texture gives 32.
            origin = new Vector2(texture.Width / 2, texture.Height / 2);
            GameInfo.Instance.DrawableComponentList.Add(this);
            random = new Random();
        }

        public virtual void Update(GameTime gameTime)
        {
            if (active && geom != null)
            {
                geom.Update(gameTime);
            }
        }

        public virtual void Draw(GameTime gameTime)
        {
            // Drawing is skipped and the geom switched off when there is no texture, the component
            // is inactive, or the camera says the sprite is off screen.
            if (texture != null && active && Camera.Instance.IsObjectVisibleByCamera(geom.position, texture))
            {
                    geom.Active = true;
                    //Begin du draw
                    transfoMatrix = Camera.Instance.CreateTransfoMatrix(1f, 1f);
                    GameInfo.Instance.ScreenManager.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, null, null, null, null, transfoMatrix);

                    GameInfo.Instance.ScreenManager.SpriteBatch.Draw(
                        texture,
                        geom.position,
                        null,
                        Color.White,
                        geom.angle,
                        origin,
                        scale,
                        SpriteEffects.None,
                        0);

                    GameInfo.Instance.ScreenManager.SpriteBatch.End();

            }
            else
            {
                geom.Active = false;
            }
        }

        /// <summary>
        /// Make the object appear at its starting position
        /// </summary>
        public virtual void Reset()
        {
            // Going through the property re-enables the geom as well, not just the flag.
            Active = true;
            geom.position = startPosition;
        }

        public bool Active
        {
            get { return active; }
            set
            {
                active = value;
                if (geom != null)
                {
                    geom.Active = value;
                }
            }
        }

        public void Delete()
        {
            Active = false;
            if (geom != null)
            {
                // The geom is deactivated by id first and then removed from the manager.
                PhysicManager.Instance.Deactivate(geom.id);
                PhysicManager.Instance.RemoveGeom(geom);
            }
        }

        protected Matrix transfoMatrix;
        /// <summary>
        /// Field initializers run before any constructor body, so the title-safe area is read from
        /// the viewport once, at creation, and is not refreshed later.
        /// </summary>
        public Rectangle safeArea = GameInfo.Instance.ScreenManager.GraphicsDevice.Viewport.TitleSafeArea;

        public Texture2D texture;
        public Vector2 origin;
        public Geom geom;

        public int id;

        protected bool active = true;
        protected float scale = 1f;

        protected SpriteEffects spriteEffect;
        protected Vector2 startPosition;

        //For random position
        protected Random random;
    }
}
