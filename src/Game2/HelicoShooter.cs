/*
 * An enemy gun that its owner moves each frame by passing a position to Update. It fires its
 * HelicoGun straight down, turns red briefly when a player bullet hits and explodes once its life
 * reaches zero. The constructor leaves shape and weapon inactive until Activate enables both and
 * starts firing. Weapon stats and life grow with difficulty, level and player count.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Game2
{
    class HelicoShooter
    {
        public Weapon weapon;
        public Geom geom;

        Explosion explosion;
        float timerHit;
        bool hit;

        Texture2D texture;
        Vector2 origin;

        float life = 80;

        public bool dead;

        Color color = Color.White;

        public HelicoShooter(int side)
        {
            weapon = new HelicoGun(6 + PathFactory.GetDifficulty(), 3000, 10.0f, 6.0f, 3, 500, 3000);
            // A side of -1 picks the first sprite; any other value picks the second.
            if (side == -1)
                texture = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Enemy/Helico/petits_canons");
            else
                texture = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Enemy/Helico/petits_canons2");
            origin = new Vector2(texture.Width / 2, texture.Height / 2);

            geom = new Geom();
            geom.CreateRectangleGeom(texture, Vector2.Zero);
            geom.tag = this;
            geom.collisionCategory = Category.Enemy;
            geom.CollidesWith.Add(Category.Player);
            geom.name = GeomName.Enemy;
            geom.OnCollision += OnCollision;
            geom.Active = false;

            weapon.Deactivate();

            explosion = new Explosion();

            // rendre plus dur
            float diff = PathFactory.GetDifficulty() + GameInfo.Instance.level / 2.0f;
            weapon.bulletDamage += diff / 4.0f;
            weapon.bulletSpeed += diff / 8.0f;
            weapon.precision += diff;

            // With two players and diff 2, life is 80 + 40 + 100 = 220; a difficulty setting of 3
            // adds 140 more, for 360.
            life += GameInfo.Instance.numberOfPlayer * 20 + diff * 50;

            if (GameInfo.Instance.difficulty == 3)
            {
                life += 70* GameInfo.Instance.numberOfPlayer;
                weapon.bulletDamage += 1;
            }
        }

        public void Activate()
        {
            geom.Active = true;
            weapon.Activate();

            weapon.Fire();
        }

        public void Update(GameTime gameTime, Vector2 position)
        {

            // Tester si le enemy est mort
            if (life <= 0 && geom.Active == true)
            {
                dead = true;

                color = Color.White;

                geom.Active = false;
                weapon.StopFire();
                weapon.Deactivate();

                // The blast uses the position passed this frame; geom.position is only updated
                // further down.
                explosion.Explode(position, 1.0f, 1);
                SoundManagerInGame.Instance.PlaySound(SoundInGame.ArtilleryExplosion);
                
            }

            if (hit)
            {
                color = Color.Red;
                timerHit += (float)gameTime.ElapsedGameTime.TotalMilliseconds;

                // The red tint lasts just over 50 ms after the latest hit.
                if (timerHit > 50)
                {
                    timerHit = 0;
                    hit = false;
                    color = Color.White;
                }
            }

            geom.position = position;

            explosion.Update(gameTime);

            // The weapon always aims straight down, (0, 1) with side 1, from the current position.
            weapon.Update(gameTime, geom.position, new Vector2(0, 1), Vector2.Zero, 1);
        }

        public void Draw(GameTime gameTime)
        {
            weapon.Draw(gameTime);

            // After death only the weapon and the blast are drawn; the body sprite is skipped.
            if (!dead)
            {
                Matrix transfoMatrix = Camera.Instance.CreateTransfoMatrix();

                GameInfo.Instance.ScreenManager.SpriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.AlphaBlend, null, null, null, null, transfoMatrix);

                GameInfo.Instance.ScreenManager.SpriteBatch.Draw(texture, geom.position, null, color, geom.angle, origin, 1.0f, SpriteEffects.None, 0f);

                GameInfo.Instance.ScreenManager.SpriteBatch.End();
            }

            explosion.Draw(gameTime);
        }

        private void OnCollision(Geom geom1, Geom geom2)
        {
            if (geom2.name == GeomName.PlayerBullet)
            {
                // The cast expects every geom named PlayerBullet to carry a Bullet as its tag.
                // Life may drop below zero here; death is handled in the next Update.
                life -= ((Bullet)geom2.tag).damage;
                hit = true;

                ParticleManager.Instance.sparkEmitter.Reset(geom2.position, Vector2.Zero);
                ParticleManager.Instance.sparkEmitter.Start();

                SoundManagerInGame.Instance.PlaySound(SoundInGame.BulletImpactRobot);
            }
        }
    }
}
