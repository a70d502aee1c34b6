/*
 * Enemy ear turret that aims a rotating EarGun at a living player, loses life to player bullets
 * and explodes when its life runs out. Its owner moves it by passing a position to Update each
 * frame; Update then handles death, the red hit flash, target choice through Attack, the slow turn
 * of the gun and the weapon update. It stays inert until Activate turns its geom on and calls
 * Fire; StopFire is called here only on death.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Game2
{
    class EarShooter
    {
        Texture2D gun;
        Vector2 gunOrigin;
        Vector2 firingDirection;
        public Weapon weapon;
        public Geom geom;
        Explosion explosion;
        float timerHit;
        bool hit;
        Texture2D texture;
        Vector2 origin;
        public bool dead;
        List<int> players;
        float targetTimerInterval=4000;
        float chooseTargetTimer=5000;
        Random random;
        int choice;
        int side;
        float rotation;
        float life = 100;
        Color color=Color.White;
        public EarShooter(int side)
        {
            // Arguments in order: 2 + difficulty bullets per fan, 2000 ms between fans, precision
            // 10, speed 6, damage 4, reload 500 and bullet time 4000; the constructor raises
            // damage, speed and precision afterward.
            weapon = new EarGun(2 + PathFactory.GetDifficulty(), 2000, 10, 6, 4, 500, 4000);
            gun = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Enemy/Head/gun");
            gunOrigin = new Vector2(gun.Width / 2, 38);
            this.side = side;
            if (side==-1)
            { 
                texture = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Enemy/Head/EarLeft");
            }
            else
            {
               texture = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Enemy/Head/EarRight");
            }
            Texture2D geomTexture =GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Enemy/Head/EarGeomTex");
           
            origin = new Vector2(texture.Width / 2, texture.Height / 2);
            geom = new Geom();
            if (side == 1)
            {
                geom.CreateRectangleGeom(geomTexture, Vector2.Zero, new Vector2(0, -80));
            }
            else
            {
                geom.CreateRectangleGeom(geomTexture, Vector2.Zero, new Vector2(0, 0));
            }
            geom.tag = this;
            geom.collisionCategory = Category.Enemy;
            geom.CollidesWith.Add(Category.Player);
            geom.name = GeomName.Enemy;
            geom.OnCollision += OnCollision;
            geom.Active = false;
            weapon.Deactivate();
            explosion = new Explosion();
            // Example: difficulty 1, level 2 and two players give rate 2, so damage rises by 0.5,
            // speed by 0.25, precision by 2, and life becomes 100 + 120 + 120 = 340. The raises
            // reach fired bullets because EarGun passes bulletDamage and bulletSpeed to each Reset
            // at firing time.
            float rate = PathFactory.GetDifficulty() + (GameInfo.Instance.level / 2f);
            weapon.bulletDamage += rate/4;
            weapon.bulletSpeed += rate/8;
            weapon.precision += rate;
            life += GameInfo.Instance.numberOfPlayer * 60 + rate * 60;
            players = new List<int>();
            random = new Random();
        }

        public void Activate()
        {
            geom.Active = true;
            weapon.Activate();
            weapon.Fire();
            for (int i = 0; i < 4; i++)
            {
                if (GameInfo.Instance.playingPlayers[i] != null )
                {
                    if(GameInfo.Instance.playerInfo[i].alive)
                        players.Add(i);
                }
            }
        }
        public void Update(GameTime gameTime,Vector2 position)
        {
           
            // Testing geom.Active makes the death sequence run once, since it turns the geom off.
            if (life <= 0 && geom.Active)
            {
                dead = true;
                color = Color.White;
                geom.Active = false;
                weapon.StopFire();
                weapon.Deactivate();
                explosion.Explode(position, 1f,1);
                SoundManagerInGame.Instance.PlaySound(SoundInGame.ArtilleryExplosion);
            }
            // Shows red for 50 ms after the last hit flagged by OnCollision.
            if (hit)
            {
                color = Color.Red;
                timerHit += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                if (timerHit > 50)
                {
                    timerHit = 0;
                    hit = false;
                    color = Color.White;
                }
            }
            geom.position = position;
            // The explosion keeps updating after death so its animation can finish.
            explosion.Update(gameTime);
            Attack(gameTime);
            // The target angle is measured from (0, 1), the direction RotationToDirection gives
            // for rotation 0.
            float angle =SignedAngle(new Vector2(0, 1), firingDirection);
            // The gun turns at only 0.005 rad per frame toward the target, the short way round, so
            // it lags fast-moving players.
            float turn = MathHelper.WrapAngle(angle - rotation);
            if (turn > 0)
            {
                rotation += 0.005f;
            }
            else if (turn < 0)
            {
                rotation -= 0.005f;
            }
            (weapon as EarGun).UpdateFromRotation(gameTime, geom.position, firingDirection,1,rotation);
        }

        private void Attack(GameTime gameTime)
        {
            players.Clear();
            for (int i = 0; i < 4; i++)
            {
                if (GameInfo.Instance.playingPlayers[i] != null&&GameInfo.Instance.playerInfo[i].alive)
                {
                    players.Add(i);
                }
            }
            // Starts at 5000, above the 4000 ms interval, so the first call picks a target at
            // once; after that a new random choice comes every 4000 ms.
            chooseTargetTimer += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
            if (chooseTargetTimer> targetTimerInterval)
            {
                chooseTargetTimer = 0;
                // With no players, Next(0) returns 0 and the check below fails, so firingDirection
                // keeps its last value.
                choice = random.Next(players.Count);
            }
            if(choice<players.Count)
            firingDirection = GameInfo.Instance.playerInfo[players[choice]].position- geom.position; 

        }
        public float SignedAngle(Vector2 v1, Vector2 v2)
        {
            // Atan2 of cross and dot is the signed angle from v1 to v2 in (-π, π]: from (0, 1) to
            // (1, 0), cross is -1 and dot 0, giving -π/2.
            float cross = (v1.X * v2.Y) - (v1.Y * v2.X);
            float dot = Vector2.Dot(v1, v2);
            return (float)Math.Atan2(cross, dot);
        }
        public void Draw(GameTime gameTime)
        {          
            if (!dead)
            {
                Matrix view = Camera.Instance.CreateTransfoMatrix(1, 1);
                // This batch is begun and ended here on the shared SpriteBatch, so no other Begin
                // may be open when Draw is called.
                GameInfo.Instance.ScreenManager.SpriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend, null, null, null, null, view);
                GameInfo.Instance.ScreenManager.SpriteBatch.Draw(texture, geom.position, null, color, geom.angle, origin, 1f, SpriteEffects.None, 0f);
                // The gun sits 40 units above the body for side 1 and below it for side -1,
                // flipped vertically and turned by rotation.
                GameInfo.Instance.ScreenManager.SpriteBatch.Draw(gun, new Vector2(geom.position.X, geom.position.Y - (side * 40)), null, color, rotation, gunOrigin, 1f, SpriteEffects.FlipVertically, 0f);
                GameInfo.Instance.ScreenManager.SpriteBatch.End();
            }
            
            explosion.Draw(gameTime);
            
        }
        public void DrawBullets(GameTime gameTime)
        {
            weapon.Draw(gameTime);
        }
        private void OnCollision(Geom geom1, Geom geom2)
        {
            if (geom2.name == GeomName.PlayerBullet)
            {
                life -= ((Bullet)geom2.tag).damage;
                hit = true;
                ParticleManager.Instance.sparkEmitter.Reset(geom2.position,Vector2.Zero);
                ParticleManager.Instance.sparkEmitter.Start();
                SoundManagerInGame.Instance.PlaySound(SoundInGame.BulletImpactRobot);
            }
        }
    }

}
