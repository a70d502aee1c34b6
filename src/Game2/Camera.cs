/*
 * Keeps one shared camera whose position eases toward a target each frame, and builds the
 * world-to-screen matrices that sprite batches use. Update smooths the position, applies any
 * random shake and caches a matrix. CreateTransfoMatrix builds a variant on demand, with a
 * position factor for parallax layers and an extra scale. The visibility checks cull by comparing
 * distance from the camera centre with half the viewport divided by zoom.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Game2
{
    public class Camera
    {
        public GraphicsDevice graphics;
        /// <summary>
        /// The static initializer runs on first use of Camera, so the screen manager's graphics
        /// device must already exist by then.
        /// </summary>
        private static readonly Camera instance = new Camera(GameInfo.Instance.ScreenManager.GraphicsDevice, Vector2.Zero);
        private Vector2 position = new Vector2(0, 0);
        private float viewportWidth;
        private float viewportHeight;
        /// <summary>
        /// Set once in the constructor with integer division. Update refreshes the full sizes but
        /// not these halves, and all centring and culling use the halves.
        /// </summary>
        private float viewportWidthOver2;
        private float viewportHeightOver2;
        private float moveSpeed = 55f;
        private float rotation = 0;
        private float zoom;
        private Matrix transfoMatrix;

        //Forme de gestion de shake
        private int shakeduration = 1000;
        private int shakeIntensity = 1;
        private float shakeTimer = 0f;
        private bool isShaking = false;
        private Random random;

        public Camera(GraphicsDevice graphics, Vector2 position)
        {
            random = new Random();
            this.zoom = 1;
            this.graphics = graphics;
            this.viewportWidth = this.graphics.Viewport.Width;
            this.viewportHeight = this.graphics.Viewport.Height;
            this.viewportWidthOver2 = this.graphics.Viewport.Width / 2;
            this.viewportHeightOver2 = this.graphics.Viewport.Height / 2;
            this.position = position;
        }

        public static Camera Instance { get { return instance; } }
        public Vector2 Position { get { return this.position; } set { this.position = value; } }
        public float Zoom { get { return this.zoom; } set { this.zoom = value; } }
        public Matrix TransfoMatrix { get { return transfoMatrix; } set { transfoMatrix = value; } }

        public void Update(GameTime gameTime, Vector2 pos)
        {
            viewportWidth = this.graphics.Viewport.Width;
            viewportHeight = this.graphics.Viewport.Height;

            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

            // The Lerp weight is moveSpeed·elapsed; at 60 fps that is about 0.92, so the camera
            // keeps 92% of its old position and moves 8% toward pos each frame.
            position = Vector2.Lerp(pos, position, moveSpeed * elapsed);

            if (isShaking)
            {
                // Shake moves the stored position itself, so the offset carries into the next
                // frame's smoothing.
                this.Shake();
                // A duration of -1 means shake until DeactivateShake, so the timer is skipped.
                if (shakeduration != -1)
                {
                    shakeTimer += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                    if (shakeTimer > shakeduration)
                    {
                        isShaking = false;
                        shakeTimer = 0;
                    }
                }
            }

            Vector3 screenScalingFactor;
            screenScalingFactor = new Vector3(viewportWidthOver2 / zoom, viewportHeightOver2 / zoom, 0);

            // Moves the camera position to the origin, rotates, shifts by half the viewport over
            // zoom, then scales by zoom, so the camera position lands at the screen centre.
            transfoMatrix =
                Matrix.Identity *
                Matrix.CreateTranslation(-position.X, -position.Y, 0.0f) *
                Matrix.CreateRotationZ(rotation) *
                Matrix.CreateTranslation(screenScalingFactor) *
                Matrix.CreateScale(new Vector3(zoom, zoom, zoom));
        }

        /// <summary>
        /// moveSpeed scales how far the view follows the camera: 0.8 makes a layer scroll at 80% of
        /// world speed. Dividing the centring offset by scale while multiplying zoom by it keeps
        /// the screen centre fixed.
        /// </summary>
        public Matrix CreateTransfoMatrix(float moveSpeed = 1f, float scale = 1f)
        {
            Vector3 screenScalingFactor;
            screenScalingFactor = new Vector3(viewportWidthOver2 / zoom, viewportHeightOver2 / zoom, 0);

            return
                Matrix.Identity *
                Matrix.CreateTranslation(-position.X*moveSpeed, -position.Y*moveSpeed, 0.0f) *
                Matrix.CreateRotationZ(rotation) *
                Matrix.CreateTranslation(screenScalingFactor/scale) *
                Matrix.CreateScale(new Vector3(zoom*scale, zoom*scale, zoom*scale));
        }

        public float scale(float scale)
        {
            return scale * zoom;
        }

        private void Shake()
        {
            // Random.Next excludes its upper bound, so intensity 1 gives offsets of only -1 or 0.
            position.X += random.Next(-shakeIntensity, shakeIntensity);
            position.Y += random.Next(-shakeIntensity, shakeIntensity);
        }

        public void ActivateShake(int intensity, int duration)
        {
            shakeduration = duration;
            shakeIntensity = intensity;
            isShaking = true;
        }

        public void ActivateShake(int intensity)
        {
            shakeduration = -1;
            shakeIntensity = intensity;
            isShaking = true;
        }

        public void DeactivateShake()
        {
            isShaking = false;
        }

        public bool IsTileVisibleByCamera(Vector2 pos, Texture2D tex)
        {
            // Shifts pos right and up by half the texture, treating it as the bottom-left corner
            // and turning it into the centre.
            pos.X += tex.Width / 2;
            pos.Y -= tex.Height / 2;

            // The tile is visible while the centre distance minus half the texture stays within
            // half the viewport plus 20 px (40 px vertically), over zoom. Example: 1280-px
            // viewport, zoom 1, 32-px tile 670 px away gives 670 − 16 = 654 ≤ 660, so it is
            // visible.
            if ((Math.Abs(pos.X - position.X) - (tex.Width / 2)) > ((viewportWidthOver2+20)) / zoom) return false;
            if ((Math.Abs(pos.Y - position.Y) - (tex.Height / 2)) > ((viewportHeightOver2 + 40)) / zoom) return false;
            else return true;

        }

        public bool IsObjectVisibleByCamera(Vector2 pos, Texture2D tex)
        {
            // Same test as for tiles, except pos is already the centre and both margins are 20 px.
            if ((Math.Abs(pos.X - position.X) - (tex.Width / 2)) > ((viewportWidthOver2 + 20) ) / zoom) return false;
            if ((Math.Abs(pos.Y - position.Y) - (tex.Height / 2)) > ((viewportHeightOver2 + 20)) / zoom) return false;

            else return true;
        }

        public bool IsAnimVisible(Vector2 pos, float frameWidth, float height)
        {
            // No margin here: the animation must overlap the exact half-viewport over zoom.
            if ((Math.Abs(pos.X - position.X) - (frameWidth / 2)) > (viewportWidthOver2) / zoom) return false;
            if ((Math.Abs(pos.Y - position.Y) - (height / 2)) > (viewportHeightOver2) / zoom) return false;
            else return true;
        }
    }
}
