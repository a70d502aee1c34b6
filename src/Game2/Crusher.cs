/*
 * A crusher hazard that drops from above onto a chosen X, rests at the bottom, then rises and
 * waits before dropping again. Activate makes the geom active, parks it at Y -600 and starts the
 * wait timer. Update then runs the cycle from four flags: stepDown and stepUp move the geom,
 * downTimerActive holds it at the bottom, and upTimerActive counts toward the next drop. Each drop
 * picks a new X, either the X of a random living player or a random offset around the camera. Draw
 * renders only while the geom is active.
 */
using Microsoft.Xna.Framework;using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;
using System.Linq;


namespace Game2
{
    public class Crusher
    {
        #region constructors

        public Crusher()
        {
            texture = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Enemy/Head/Crusher");

            Texture2D geomTexture = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Enemy/Head/CrusherGeom");
            origin = new Vector2(texture.Width / 2, texture.Height / 2);

            geom = new Geom();
            geom.CreateRectangleGeom(geomTexture, Vector2.Zero, new Vector2(50,50));
            geom.tag = this;
            geom.collisionCategory = Category.Crusher;
            // Hits players and enemies; its collision handler does nothing itself.
            geom.CollidesWith.Add(Category.Player);
            geom.CollidesWith.Add(Category.Enemy);
            geom.name = GeomName.Enemy;
            geom.OnCollision += OnCollision;
            // Starts inactive, so Update and Draw do nothing until Activate is called.
            geom.Active = false;

            players = new List<int>();
            random = new Random();
        }

        #endregion

        #region attribs

        private Geom geom;
        private Texture2D texture;
        private Vector2 origin;

        /// <summary>
        /// Extra speed added to the base 4 units per Update call; it grows by 0.1 each call during
        /// a drop or rise and resets to 0 when either one ends.
        /// </summary>
        private float accel;

        /// <summary>
        /// Update checks the motion flags first, then the timers; upTimerActive is never cleared,
        /// so the wait timer also counts during the drop and rise and only pauses during the rest.
        /// </summary>
        private bool downTimerActive;
        private bool upTimerActive;
        private bool stepDown;
        private bool stepUp;

        private Random random;
        private float downTimer;
        /// <summary>
        /// Wait in milliseconds before the next drop: 4000 for the first, then a new random 10000
        /// to 14999 each time a drop starts.
        /// </summary>
        private int interval = 4000;
        private float nextTimer;

        /// <summary>
        /// Indices of players found alive when a target is chosen; Update clears it before
        /// refilling, Activate only adds.
        /// </summary>
        private List<int> players;

        #endregion

        public void Activate()
        {
            geom.Active = true;

            upTimerActive = true;

            // Next(100) gives 0 to 99, so 51 to 99 (49 chances in 100) target a player and the
            // rest pick a point near the camera.
            if (random.Next(100) > 50)
            {
                for (int i = 0; i < 4; ++i)
                {
                    if (GameInfo.Instance.playingPlayers[i].HasValue &&
                        GameInfo.Instance.playerInfo[i].alive)
                    {
                        players.Add(i);
                    }
                }

                // With no living players Next(0) returns 0 and the check below leaves X unchanged.
                int index = random.Next(players.Count);

                if (players.Count > 0)
                {
                    geom.position.X = GameInfo.Instance.playerInfo[players[index]].position.X;
                }
            }
            else
            {
                // Next(-600, 600) gives an offset from -600 to 599 around the camera X.
                geom.position.X = Camera.Instance.Position.X + random.Next(-600, 600);
            }

            // Y -600 is the parked top position that a finished rise also returns to.
            geom.position.Y = -600;
        }

        public void Update(GameTime gameTime)
        {

            if (geom.Active)
            {
                if (stepDown)
                {
                    // Movement is per Update call, not scaled by elapsed time: the first call
                    // moves 4, the tenth moves 4.9.
                    geom.position.Y += 4 + accel;
                    accel += 0.1f;
                    // Passing Y 443 ends the drop and starts the 2000 ms rest, with an impact
                    // sound, four smoke bursts 470 below at X offsets of plus and minus 50 and
                    // 180, and a camera shake.
                    if (geom.position.Y > 443)
                    {
                        stepDown = false;
                        downTimerActive = true;
                        accel = 0;

                        SoundManagerInGame.Instance.PlaySound(SoundInGame.CrusherImpact);
                        ParticleManager.Instance.crusherSmokeEmitter1.Reset(new Vector2(geom.position.X+50, geom.position.Y + 470), Vector2.Zero);
                        ParticleManager.Instance.crusherSmokeEmitter2.Reset(new Vector2(geom.position.X-50, geom.position.Y + 470), Vector2.Zero);
                        ParticleManager.Instance.crusherSmokeEmitter3.Reset(new Vector2(geom.position.X+180, geom.position.Y + 470), Vector2.Zero);
                        ParticleManager.Instance.crusherSmokeEmitter4.Reset(new Vector2(geom.position.X-180, geom.position.Y + 470), Vector2.Zero);
                        ParticleManager.Instance.crusherSmokeEmitter1.Start();
                        ParticleManager.Instance.crusherSmokeEmitter2.Start();
                        ParticleManager.Instance.crusherSmokeEmitter3.Start();
                        ParticleManager.Instance.crusherSmokeEmitter4.Start();

                        Camera.Instance.ActivateShake(8, 500);
                    }
                }
                else if (stepUp)
                {
                    geom.position.Y -= 4 + accel;
                    accel += 0.1f;
                    // Once back above -600 it parks and leaves the next drop to the wait timer.
                    if (geom.position.Y < -600)
                    {
                        stepUp = false;
                        accel = 0;
                        upTimerActive = true;
                    }

                }

                if (downTimerActive)
                {
                    downTimer += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                    // After more than 2000 ms resting at the bottom the rise starts.
                    if (downTimer > 2000)
                    {
                        stepUp = true;
                        downTimer = 0;
                        downTimerActive = false;

                        SoundManagerInGame.Instance.PlaySound(SoundInGame.CrusherUp);
                    }
                }
                else if (upTimerActive)
                {
                    nextTimer += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                    if (nextTimer >= interval)
                    {
                        nextTimer = 0;
                        // The next wait is drawn as this drop starts, and the timer counts from
                        // this moment.
                        interval = random.Next(10000, 15000);

                        if (random.Next(100) > 50)
                        {
                            players.Clear();
                            for (int i = 0; i < 4; ++i)
                            {
                                if (GameInfo.Instance.playingPlayers[i].HasValue &&
                                        GameInfo.Instance.playerInfo[i].alive)
                                {
                                    players.Add(i);
                                }
                            }

                            int index = random.Next(players.Count);


                                // Guards the empty list, where Next(0) returns 0 and Count is also
                                // 0.
                                if (index < players.Count)
                                {
                                    geom.position.X = GameInfo.Instance.playerInfo[players[index]].position.X;
                                }
                            }
                        else
                        {
                            geom.position.X = Camera.Instance.Position.X + random.Next(-600, 600);
                        }

                        stepDown = true;

                        SoundManagerInGame.Instance.PlaySound(SoundInGame.CrusherDown);
                    }
                }

            }

        }

        public void Draw(GameTime gameTime)
        {
            if (geom.Active)
            {
                // Each crusher opens its own SpriteBatch pass with the camera transform, so its
                // position is drawn in world space.
                Matrix transfoMatrix = Camera.Instance.CreateTransfoMatrix(1, 1);
                GameInfo.Instance.ScreenManager.SpriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend, null, null, null, null, transfoMatrix);

                GameInfo.Instance.ScreenManager.SpriteBatch.Draw(texture, geom.position, null, Color.White, geom.angle, origin, 1, SpriteEffects.None, 0);

                GameInfo.Instance.ScreenManager.SpriteBatch.End();
            }
        }
        private void OnCollision(Geom geom1, Geom geom2)
        {

        }
    }
}
