/*
 * Runs a boss made of a head sprite with two ear shooters, two eyes and a crusher, all placed by
 * offsets from one fixed head position. Activate starts every part except the left ear, which
 * Update starts later. Once both ears and both eyes report dead, Update sets off random explosions
 * around the head. After 4 s of this it sets the final-screen flag and deactivates. Draw renders
 * the head and the pulsing eye tint in their own SpriteBatch pass, then the parts;
 * DrawOnTopOfPlayer is for a later pass above the player.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Game2
{
    class Head
    {
        Texture2D head;
        Texture2D eye;
        /// <summary>
        /// World position of the head's centre. Every part offset in Update is measured from it.
        /// </summary>
        Vector2 position = new Vector2(17184, 350);
        Vector2 origin;
        /// <summary>
        /// Starts as the default Color, with all channels at 0. Update then ramps RGB up and down
        /// between about 119 and 241.
        /// </summary>
        Color eyeColor;
        bool fadeBlack;

        EarShooter earLeft;
        EarShooter earRight;
        Eye eyeLeft;
        Eye eyeRight;

        Crusher crusher;

        public bool active;
        bool arriveStep;

        float finalTimer;

        /// <summary>
        /// Four reusable explosions for the death sequence. A new one starts only when one of them
        /// is idle.
        /// </summary>
        Explosion[] explosion;
        Random random;
        float explosionTimer;
        float explosionInterval;

        float shotTimer;

        bool dead;

        public Head(Level level)
        {

            // The left parts get -1 and the right parts 1.
            earLeft = new EarShooter(-1);
            earRight = new EarShooter(1);

            ((EarGun)earLeft.weapon).playSound = true;
            ((EarGun)earRight.weapon).playSound = true;

            eyeLeft = new Eye(level, -1);
            eyeRight = new Eye(level, 1);

            crusher = new Crusher();

            // Content loads as part of construction, so the explosions and Random exist before the
            // first Update.
            LoadContent();
        }

        public void LoadContent()
        {
            head = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Enemy/Head/Head");
            eye = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Enemy/Head/yeux");

            origin = new Vector2(head.Width / 2, head.Height / 2);

            explosion = new Explosion[4];
            explosion[0] = new Explosion();
            explosion[1] = new Explosion();
            explosion[2] = new Explosion();
            explosion[3] = new Explosion();

            random = new Random();
            // The first death explosion comes 100 to 499 ms into the death sequence, because
            // Random.Next's upper bound is exclusive.
            explosionInterval = random.Next(100, 500);

            PathFactory.GetDifficulty();
        }

        public void Activate()
        {
            active = true;
            arriveStep = true;

            earRight.Activate();
            eyeLeft.Activate();
            eyeRight.Activate();
            crusher.Activate();
        }

        public void Update(GameTime gameTime)
        {
            if (!active)
                return;

            if (!earLeft.geom.Active && !earLeft.dead && !dead)
            {
                // shotTimer is never reset. After the first 500 ms, the left ear is reactivated on
                // any frame it is found inactive and not dead.
                shotTimer += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                if (shotTimer > 500)
                    earLeft.Activate();
            }
            // dead is never cleared once set, so the death sequence runs until active goes false.
            if (earLeft.dead && earRight.dead && eyeLeft.dead && eyeRight.dead)
                dead = true;

            if (dead)
            {
                finalTimer += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                // After 4000 ms of the death sequence, the final screen is requested. From then
                // on, Update and Draw return at once.
                if (finalTimer > 4000)
                {
                    GameInfo.Instance.showFinalScreen = true;
                    active = false;
                }

                explosionTimer += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                if (explosionTimer > explosionInterval)
                {
                    explosionTimer = 0;
                    explosionInterval = random.Next(100, 500);
                    // Takes the first idle explosion; if all four are busy, this interval passes
                    // with no new one. Each blast lands within about 350 px horizontally and 100
                    // px vertically of the head.
                    for (int i = 0; i < 4; i++)
                    {
                        if (!explosion[i].active)
                        {
                            explosion[i].Explode(new Vector2(position.X + random.Next(-350, 350), position.Y + random.Next(-100, 100)), 1.5f, 1);
                            SoundManagerInGame.Instance.PlaySound(SoundInGame.BarelExplosion);
                            break;
                        }
                    }
                }
                explosion[0].Update(gameTime);
                explosion[1].Update(gameTime);
                explosion[2].Update(gameTime);
                explosion[3].Update(gameTime);
            }

            // The eye tint pulses by one step per Update. It falls until R drops below 120, then
            // rises until R passes 240, so a full cycle takes about 244 updates.
            if (fadeBlack)
            {
                eyeColor.R--;
                eyeColor.G--;
                eyeColor.B--;
                if (eyeColor.R < 120)
                    fadeBlack = false;
            }
            else
            {
                eyeColor.R++;
                eyeColor.G++;
                eyeColor.B++;
                if (eyeColor.R > 240)
                    fadeBlack = true;
            }

            // Each part is moved to a fixed offset from the head every frame; for example, the
            // left ear goes to (X - 600, Y - 140).
            earLeft.Update(gameTime, new Vector2(position.X - 600, position.Y - 140));
            earRight.Update(gameTime, new Vector2(position.X + 820, position.Y - 50));

            eyeLeft.Update(gameTime, new Vector2(position.X - 220, position.Y + 100));
            eyeRight.Update(gameTime, new Vector2(position.X + 470, position.Y + 100));

            crusher.Update(gameTime);
        }

        public void Draw(GameTime gameTime)
        {
            if (!active)
                return;

            // The head and eye sprites get their own Begin/End pass with the camera transform. The
            // parts are drawn after End.
            Matrix transform = Camera.Instance.CreateTransfoMatrix(1, 1);

            GameInfo.Instance.ScreenManager.SpriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.AlphaBlend, null, null, null, null, transform);

            GameInfo.Instance.ScreenManager.SpriteBatch.Draw(head, position, null, Color.White, 0, origin, 1, SpriteEffects.None, 0);
            GameInfo.Instance.ScreenManager.SpriteBatch.Draw(eye, position, null, eyeColor, 0, origin, 1, SpriteEffects.None, 0);

            GameInfo.Instance.ScreenManager.SpriteBatch.End();

            earLeft.Draw(gameTime);
            earRight.Draw(gameTime);
            eyeLeft.Draw(gameTime);
            eyeRight.Draw(gameTime);

            // Explosions are drawn only during the death sequence.
            if (dead)
            {
                explosion[0].Draw(gameTime);
                explosion[1].Draw(gameTime);
                explosion[2].Draw(gameTime);
                explosion[3].Draw(gameTime);
            }
        }

        /// <summary>
        /// Called after the player is drawn, so the crusher and ear bullets appear above the
        /// player. It has no active check.
        /// </summary>
        public void DrawOnTopOfPlayer(GameTime gameTime)
        {
            crusher.Draw(gameTime);
            earLeft.DrawBullets(gameTime);
            earRight.DrawBullets(gameTime);
        }
    }
}
