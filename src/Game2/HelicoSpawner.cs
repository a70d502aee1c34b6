/*
 * Drives a helicopter part that launches enemy spawners and can be shot down. The owner calls
 * Activate, then calls Update each frame with the current position, which the collision shape
 * follows, and calls Draw afterwards. While active, Update counts elapsed milliseconds and at
 * random intervals brings one idle spawner from a pool of five into play. Player bullets reduce
 * life through OnCollision; once life reaches zero, dead is set and an explosion starts. Spawners
 * and the explosion keep being updated and drawn after death.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Game2
{
    class HelicoSpawner
    {
        Geom geom;
        int side;

        List<Spawner> spawners;

        Color color = Color.White;
        bool hit;
        Explosion explosion;
        float timerHit;
        Texture2D texture;
        Vector2 origin;
        Random random;
        float spawnTimer;
        int interval;
        public bool dead;
        float life=50;
        public HelicoSpawner(int side)
        {
            this.side = side;

            // A side of -1 picks the first sprite and any other value picks the second; side also
            // mirrors the shape offset and the spawn point.
            if (side == -1)
            {
                texture = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Enemy/Helico/tire_boule");
            }
            else
            {
                texture = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Enemy/Helico/tire_boule2");
            }

            origin = new Vector2(texture.Width / 2, texture.Height / 2);


            // create geom
            geom = new Geom();
            // The shape is offset 35 units toward the facing side and 20 up, then shrunk to 70%
            // width and 80% height.
            geom.CreateRectangleGeom(texture, Vector2.Zero, new Vector2(35 * side, -20f));
            geom.Scale(0.7f, 0.8f);
            geom.tag = this;
            geom.collisionCategory = Category.HelicoSpawner;

            // Collides only with players.
            geom.CollidesWith.Add(Category.Player);

            geom.name = GeomName.Enemy;
            geom.OnCollision += OnCollision;
            // Spawning and the death check stay off until Activate is called.
            geom.Active = false;
            random = new Random();

            // A fixed pool of five spawners, so at most five can be in play at once.
            spawners = new List<Spawner>();

            spawners.Add(new Spawner(side));
            spawners.Add(new Spawner(side));
            spawners.Add(new Spawner(side));
            spawners.Add(new Spawner(side));
            spawners.Add(new Spawner(side));

            explosion = new Explosion();

            float difficulty = PathFactory.GetDifficulty();
            // Life grows with player count and both difficulty settings. With 2 players and a path
            // difficulty of 1, life is 50 + 20 + 40 = 110; on difficulty 3, another 100 is added
            // for 210.
            life = life + GameInfo.Instance.numberOfPlayer * 10 + difficulty * 40;
            if (GameInfo.Instance.difficulty == 3)
            {
                life += 50 * GameInfo.Instance.numberOfPlayer;
            }
        }

        public void Activate()
        {
            geom.Active = true;
            // The first spawn comes after 3000 to 7999 ms.
            interval = random.Next(3000, 8000);
        }

        public void Update(GameTime gameTime, Vector2 position)
        {
            if (geom.Active)
            {
                if (hit)
                {
                    color = Color.Red;
                    timerHit += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                    // The part flashes red for about 50 ms after each hit.
                    if (timerHit > 50)
                    {
                        timerHit = 0;
                        hit = false;
                        color = Color.White;
                    }
                }


                spawnTimer += (float)gameTime.ElapsedGameTime.TotalMilliseconds;


                // On each interval, the first idle spawner in the list is placed 70 units toward
                // the facing side and 20 up, with smoke and a sound. The break limits it to one
                // spawner per interval. If all five are busy, the timer still resets and nothing
                // spawns.
                if (spawnTimer > interval)
                {
                    spawnTimer = 0;
            

                    for (int i = 0; i < spawners.Count; i++)
                    {
                        if (!spawners[i].geom.Active)
                        {
                            spawners[i].Activate(new Vector2(position.X + 70 * side, position.Y - 20));
                            
                            ParticleManager.Instance.spawnerSmokeEmitter.Reset(new Vector2(position.X + 70 * side, position.Y - 20), Vector2.Zero);
                            ParticleManager.Instance.spawnerSmokeEmitter.Start();
                            SoundManagerInGame.Instance.PlaySound(SoundInGame.SpawnerPop);

                            break;
                        }

                    }

                    // Difficulty 3 waits 8000 to 12999 ms between spawns; other difficulties wait
                    // 6000 to 9999 ms.
                    if (GameInfo.Instance.difficulty == 3)
                    {
                        interval = random.Next(8000, 13000);
                    }
                    else
                    {
                        interval = random.Next(6000, 10000);
                    }
                }
            }

            // Checked only while the shape is active, so death is handled once: the shape is
            // turned off and the explosion plays at the current position.
            if (life <= 0 && geom.Active)
            {
                dead = true;
                color = Color.White;
                geom.Active = false;
                explosion.Explode(position, 1, 1);
                SoundManagerInGame.Instance.PlaySound(SoundInGame.ArtilleryExplosion);
            }

            explosion.Update(gameTime);
            




            geom.position = position;
         
            // Spawners are updated whether or not this part is alive, so those already launched
            // carry on.
            for (int i = 0; i < spawners.Count; i++)
            {
                

                spawners[i].Update(gameTime);
            }

        }

        public void Draw(GameTime gameTime)
        {
            

            if (!dead)
            {
                Matrix transfoMatrix = Camera.Instance.CreateTransfoMatrix(1, 1);
                GameInfo.Instance.ScreenManager.SpriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend, null, null, null, null, transfoMatrix);
                GameInfo.Instance.ScreenManager.SpriteBatch.Draw(texture, geom.position, null, color, geom.angle, origin, 1, SpriteEffects.None, 0);
                GameInfo.Instance.ScreenManager.SpriteBatch.End();
            }

            for (int i = 0; i < spawners.Count; i++)
            {
                spawners[i].Draw(gameTime);
            }

            explosion.Draw(gameTime);

        }

        void OnCollision(Geom geom1, Geom geom2)
        {
            if (geom2.name == GeomName.PlayerBullet)
            {
                // Treats the tag of a PlayerBullet shape as a Bullet. Life can drop below zero,
                // which the next Update treats as death.
                life -= (geom2.tag as Bullet).damage;
                hit = true;
                ParticleManager.Instance.sparkEmitter.Reset(geom2.position, Vector2.Zero);
                ParticleManager.Instance.sparkEmitter.Start();
                SoundManagerInGame.Instance.PlaySound(SoundInGame.BulletImpactRobot);

            }
            
        }
    }
}
