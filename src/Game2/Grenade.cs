/*
 * Special is a cooldown-driven player ability; Grenade builds on it with a thrown grenade that
 * flies under gravity, bursts into a ring of fragments and briefly enables a large blast hitbox.
 * Activate throws it, or bursts it early if one is already active; the first Update afterward
 * captures the thrower's position, side and aim, and later Updates move it until the fuse runs
 * out. Initialize must run after weapon is set, since the fragment pool copies its damage, speed
 * and bullet time. Special.Update runs the cooldown seen through reloadPercent and specialReady.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Game2
{
    public class Special
    {
        public float reloadDelay;
        public float duration;
        /// <summary>
        /// Milliseconds since the last Activate; Special.Update uses it for the cooldown and
        /// Grenade also for its fuse.
        /// </summary>
        public float timer;
        protected bool active = false;
        protected float timerActive;
        protected int playerId;
        public bool Active { get { return active; } }
        protected int level = 1;
        protected bool isReady = true;
        public float reloadPercent = 1;
        public Special(float reloadDelay,float duration,int playerId)
        {
            this.reloadDelay = reloadDelay;
            this.duration = duration;
            this.playerId = playerId;
        }
        public virtual void ChangeLevel(int level)
        {
            this.level = level;
        }
        public virtual void Activate()
        {
            if (isReady)
            {
                // Readiness is consumed here and returned by Update after reloadDelay ms; a call
                // while not ready does nothing.
                GameInfo.Instance.playerInfo[playerId].specialReady = false;
                isReady = false;
                active = true;
                timer = 0;
            }
               
        }
        public virtual void Deactivate()
        {
            active = false;
        }
        public virtual void Update(GameTime gameTime,Vector2 position,int side,Vector2 direction)
        {
            if (!isReady)
            {
                timer += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                // Climbs from 0 to 1 over the cooldown, e.g. 5000 ms into a 10000 ms delay gives
                // 0.5; at 1 it is capped and specialReady is set again.
                reloadPercent = timer / reloadDelay;
                if (reloadPercent >=1)
                {
                    reloadPercent = 1;
                    GameInfo.Instance.playerInfo[playerId].specialReady = true;
                }
                if (timer> reloadDelay)
                {
                    isReady = true;
                    timer = 0;
                }
            }
        }
        public virtual void Draw(GameTime gameTime)
        {

        }
    }
    class Grenade : Special
    {
        GrenadeExplosion explosion;
        List<Bullet> bulletList;
        List<Bullet> activeBulletList;
        public Weapon weapon;
        Vector2 position;
        Vector2 direction;
        Vector2 origin;
        bool isGrenadeLaunched;
        bool launch;
        int side;
        int nbOfBullet;
        float gravity;
        Geom geom;
        float explosionTimer;
        bool isExploded;
        Animation anim;
        AnimationPlayer animPlayer;

        public Grenade(float reloadDelay, float duration,int id):base(reloadDelay,duration,id)
        {
            activeBulletList = new List<Bullet>();
            bulletList = new List<Bullet>();
            explosion = new GrenadeExplosion();
            Texture2D texture = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Weapons/grenade2");
            origin = new Vector2(texture.Width / 2, texture.Height / 2);
            isReady = true;
            anim = new Animation(texture, 144, 40, false, 12, 12);
            animPlayer = new AnimationPlayer();
            // One more fragment for every 4 points of special power, by integer division: 10
            // points give 18 + 2 = 20.
            nbOfBullet = 18 + GameInfo.Instance.playerInfo[id].specialPower / 4;
            geom = new Geom();
            geom.CreateRectangleGeom(texture, Vector2.Zero);
            // In the player bullets' category the blast reaches the enemies, which take a
            // barrel's damage from it.
            geom.collisionCategory = Category.PlayerBullet;
            geom.team = Team.Neutral;
            geom.scale = 6f;
            geom.name = GeomName.Barrel;
            geom.Active = false;
        }
        public void Initialize()
        {
            // Computed in integers before becoming a float: special power 7 gives 14 / 10 = 1, not
            // 1.4.
            float damageBonus = GameInfo.Instance.playerInfo[playerId].specialPower * 2 / 10;

            // Builds nbOfBullet + 2 fragments; Explode takes them from indices 1 through
            // nbOfBullet.
            for (int i = 0; i <= nbOfBullet + 1; i++)
            {
                bulletList.Add(new GrenadeBullet(Vector2.Zero, Vector2.Zero, weapon.bulletDamage + damageBonus, weapon.bulletSpeed, 0, 0, weapon.bulletTime, playerId));
            }
        }
        public override void Activate()
        {
            // A second press while the grenade is active bursts it at once instead of throwing
            // another.
            if (active)
            {
                Deactivate();
                return;
            }
            if (!isReady)
                return;
            timer=0;
            SoundManagerInGame.Instance.PlaySound(SoundInGame.GrenadeLaunch);
            ParticleManager.Instance.grenadeSmokeEmitter.Start();
            // Fragments still flying from the last burst are turned off and dropped, so Explode
            // can reuse them.
            for (int i = activeBulletList.Count - 1; i >= 0; i--)
            {
                activeBulletList[i].Active = false;
                activeBulletList.RemoveAt(i);
            }
            isGrenadeLaunched = true;
            launch = true;
            isExploded = false;
            animPlayer.PlayAnimation(anim);
            // Called last: the base clears specialReady, marks the ability active and zeroes timer
            // again.
            base.Activate();
        }
        public override void Deactivate()
        {
            isGrenadeLaunched = false;
            animPlayer.StopAnimation();
            Explode();
            base.Deactivate();
        }
        void Explode()
        {
            geom.Scale(6f);
            geom.position = position;
            geom.Active = true;
            isExploded = true;
            // The blast box lasts 500 ms from this reset, measured in Update.
            explosionTimer = 0;
            ParticleManager.Instance.grenadeSmokeEmitter.Stop();
            gravity = 0;
            explosion.Explode(position, 1f,1);
            Camera.Instance.ActivateShake(10, 300);
            SoundManagerInGame.Instance.PlaySound(SoundInGame.Grenade);
            // The step 2π / nbOfBullet spaces fragments evenly; with 18 they are 20° apart, and i
            // running from 1 to nbOfBullet puts the last at 2π, the same heading as 0.
            for (int i = 1; i <= nbOfBullet; i++)
            {
                float angle = MathHelper.TwoPi / nbOfBullet;
                direction = new Vector2(1, 0);
                Matrix rotate = Matrix.CreateRotationZ(angle * i);
                direction = Vector2.Transform(direction, rotate);
                direction.Normalize();
               activeBulletList.Add(bulletList[i]);
               bulletList[i].Reset(position, direction, bulletList[i].damage , weapon.bulletSpeed, 0, side, weapon.bulletTime, activeBulletList.Count);
            }

        }
        public override void Update(GameTime gameTime, Vector2 position, int side, Vector2 direction)
        {
            if (launch)
            {
                this.position = position;
                this.side = side;
                // Screen Y grows downward, so the aim's Y is flipped; a zero aim cannot be
                // normalized, so the raw aim is tested and the throw goes flat toward side
                // instead.
                direction.Y *= -1;
                this.direction = Vector2.Normalize(direction);
                if (direction == Vector2.Zero)
                {
                   this.direction = new Vector2(side, 0) ;
                }
                // 15 units per Update; gravity adds 0.15 more downward each frame, so a
                // straight-up throw would stop rising after 100 frames.
                this.direction *=15;               
                launch = false;
            }
            if (isGrenadeLaunched)
            {
                timer += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                // Fuse of 3000 ms on a timer that base.Update below advances too, so the grenade
                // bursts after about 1.5 s of flight, before it falls out of view; Deactivate
                // detonates it.
                if (timer>3000)
                {
                    Deactivate();
                    // Restarts the cooldown from the fuse burst; a burst through Activate leaves
                    // timer counting from the throw.
                    timer = 0;
                    return;
                }
                animPlayer.Update(gameTime);
                this.position += this.direction;
                this.position.Y += gravity;
                ParticleManager.Instance.grenadeSmokeEmitter.Reset(this.position, Vector2.UnitX);
                gravity += 0.15f;
            }
            for (int i = 0; i < activeBulletList.Count; i++)
            {
                activeBulletList[i].Update(gameTime);

                // The i-- below keeps the index on the fragment that slides into the removed slot.
                if (!activeBulletList[i].Active)
                    activeBulletList.RemoveAt(i--);
            }
            if (isExploded)
            {
                explosionTimer += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                // The blast hitbox lasts 500 ms, then goes back to the sprite's size, so the next
                // blast is again 6 times it.
                if (explosionTimer>500)
                {
                    geom.Active = false;
                    geom.Scale(1 / 6f);
                    isExploded = false;
                }
            }
            explosion.Update(gameTime);
            // Runs the cooldown; the grenade's own position, side and direction are passed, and
            // Special.Update does not use them.
            base.Update(gameTime, this.position, this.side, this.direction);
        }

        public override void Draw(GameTime gameTime)
        {

            Matrix view = Camera.Instance.CreateTransfoMatrix(1,1);
            // One additive, camera-space batch holds the grenade and its fragments; the explosion
            // draws after End.
            GameInfo.Instance.ScreenManager.SpriteBatch.Begin(SpriteSortMode.Immediate, BlendState.Additive, null, null, null, null, view);
            if (isGrenadeLaunched)
            {
                animPlayer.Draw(position, Color.White, 0, 1, SpriteEffects.None);
            }
            for (int i = 0; i < activeBulletList.Count; i++)
            {
                activeBulletList[i].Draw(gameTime);
            }
          
            GameInfo.Instance.ScreenManager.SpriteBatch.End();
            explosion.Draw(gameTime);
            base.Draw(gameTime);
        }
    }
}
