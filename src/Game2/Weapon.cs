/*
 * Holds the state all weapons share: trigger and reload flags, shot timers, fire stats, flash
 * textures and a bullet pool split into bulletList (every bullet) and activeBulletList (those in
 * flight). Subclasses aim and fire in their Update overrides, then call this Update, which
 * advances in-flight bullets and ends a reload once timerReload reaches reloadTime. Update and
 * Draw keep working after Deactivate until the last in-flight bullet is gone.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;

namespace Game2
{
    public class Weapon
    {
        protected Random random;

        private bool isFiring;

        protected int level = 1;

        protected int nbOfAmmo;

        public int nbOfAmmoFired;

        public bool isReloading;

        public int rateOfFire;

        public float precision;

        public float bulletSpeed;

        public float bulletDamage;

        public float bulletTime;

        /// <summary>
        /// In milliseconds
        /// </summary>
        protected float reloadTime;

        protected float timerReload;

        protected float timerShot;

        public float timerShooting = 501;

        protected bool shoot;

        public bool hasShot;

        protected bool shooting;

        protected bool active = true;

        protected Texture2D textureMuzzleFlash;
        protected Vector2 textureMuzzleFlashOrigin;

        protected Texture2D textureFlash;
        protected Vector2 textureFlashOrigin;

        protected Vector2 playerPosition;

        protected Vector2 bulletPosition;

        protected int side;

        protected float rotation;

        protected float flashRotation;

        protected List<Bullet> bulletList;

        public List<Bullet> activeBulletList;

        public Weapon(
            int nbOfAmmo,
            int rateOfFire,
            float precision,
            float bulletSpeed,
            float bulletDamage,
            float reloadTime, 
            float bulletTime)
        {
            this.nbOfAmmo = nbOfAmmo;
            this.rateOfFire = rateOfFire;
            this.precision = precision;
            this.bulletSpeed = bulletSpeed;
            this.bulletDamage = bulletDamage;
            this.reloadTime = reloadTime;
            this.bulletTime = bulletTime;

            random = new Random();
            activeBulletList = new List<Bullet>();
            bulletList = new List<Bullet>();
        }

        public virtual void Activate()
        {
            this.active = true;
        }

        public virtual void Deactivate()
        {
            this.active = false;
        }

        public virtual void Fire()
        {
            isFiring = true;
        }

        public virtual void StopFire()
        {
            isFiring = false;
        }

        public virtual void Reload()
        {
            isReloading = true;
        }

        public virtual void ActivatePowerUp()
        {

        }

        public virtual void DeactivatePowerUp()
        {

        }

        public virtual void Update(GameTime gameTime, Vector2 playerPosition, Vector2 firingDirection, Vector2 flashDirection, int side)
        {
            // An inactive weapon keeps updating until its last in-flight bullet is removed.
            if(!active && activeBulletList.Count == 0)
            {
                return;
            }
            this.side = side;
            this.playerPosition = playerPosition;

            /** Active bullet update */
            for(int i = 0; i < activeBulletList.Count; i++)
            {
                activeBulletList[i].Update(gameTime);
                if (!activeBulletList[i].Active)
                {
                    activeBulletList.RemoveAt(i--);
                }
            }

            if (isReloading)
            {
                timerReload += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
            }

            // This check runs even when not reloading; timerReload is 0 then, so it only passes
            // when reloadTime is 0 or less.
            if(timerReload >= reloadTime)
            {
                // Finishing a reload refills the magazine by zeroing the fired count.
                nbOfAmmoFired = 0;
                timerReload = 0;
                isReloading = false;
            }

        }

        protected bool IsFiring
        {
            get { return isFiring; }
        }

        protected float RandomRecoil()
        {
            int i = 1;
            // Next(100) returns 0 to 99, so the values 51 to 99 make the recoil negative: 49
            // chances in 100.
            if (random.Next(100) > 50)
            {
                i = i * -1;
            }
            
            // The magnitude stays below 1/precision: with precision 20 the offset falls between
            // -0.05 and 0.05.
            return (float)(i * random.NextDouble() / precision);
        }      

        public float SignedAngle(Vector2 v1, Vector2 v2)
        {
            // perpDot is the 2D cross product, so atan2(cross, dot) gives the angle from v1 to v2
            // in radians, from -pi to pi, positive when turning from +X toward +Y; v1 (1, 0) and
            // v2 (0, -1) give -pi/2.
            float perpDot = (v1.X * v2.Y) - (v1.Y * v2.X);
            return (float)Math.Atan2(perpDot, Vector2.Dot(v1, v2));
        }

        public virtual void Draw(GameTime gameTime)
        {
            if (!active && activeBulletList.Count == 0)
            {
                return;
            }

            Matrix transMat = Camera.Instance.CreateTransfoMatrix(1f, 1f);

            // One additive batch under the camera transform covers all in-flight bullets, and each
            // Bullet.Draw call runs inside this Begin/End pair.
            GameInfo.Instance.ScreenManager.SpriteBatch.Begin(
                SpriteSortMode.Immediate, BlendState.Additive, null, null, null, null, transMat);

            for (int i = 0; i < activeBulletList.Count; i++)
            {
                activeBulletList[i].Draw(gameTime);
            }

            GameInfo.Instance.ScreenManager.SpriteBatch.End();
        }
    }
}
