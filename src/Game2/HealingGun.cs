/*
 * Weapon bound to one player that spends that player's special timer: each shot costs 3000 ms of
 * it, and nothing fires while the weapon is inactive or less than 3000 ms is stored. Its Update
 * does not call the base Update; it moves live bullets, sets the muzzle point and places the medic
 * particle emitter before any firing check. After nbOfAmmo shots it reloads, clearing the player's
 * specialReady flag, and the reload ends when the player's specialReloadPercent equals 1.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Game2
{
    class HealingGun:Weapon
    {
        int playerId;
        public HealingGun(int nbOfAmmo, int rateOfFire, float precision, float bulletSpeed, float bulletDamage, int reloadTime, float bulletTime,int playerId):base(nbOfAmmo, rateOfFire, precision, bulletSpeed, bulletDamage, reloadTime, bulletTime)
        {
            this.playerId = playerId;
            for (int i = 0; i < nbOfAmmo; i++)
            {
                bulletList.Add(new HealingGunBullet(Vector2.Zero, Vector2.Zero, bulletDamage, bulletSpeed, 0,0,bulletTime,playerId));
            }
        }
        public override void Reload()
        {
            GameInfo.Instance.playerInfo[playerId].specialReady = false;
            base.Reload();
        }
        public override void Update(GameTime gameTime, Vector2 playerPosition, Vector2 firingDirection, Vector2 flashDirection,int side)
        {
            if (isReloading&& GameInfo.Instance.playerInfo[playerId].specialReloadPercent==1)
            {
                isReloading = false;
            }
            for (int i = 0; i < activeBulletList.Count; i++)
            {
                activeBulletList[i].Update(gameTime);

                if (!activeBulletList[i].Active)
                    activeBulletList.RemoveAt(i--);
            }
            this.side = side; 
            this.playerPosition = playerPosition;
            Vector2 direction = firingDirection;
            direction.Y *= -1;
            // When the aim passes 0.7 on either axis, the muzzle point moves 70 units along the
            // aim.
            if (Math.Abs(firingDirection.X) > 0.7f || Math.Abs(firingDirection.Y) > 0.7f)
            {
                playerPosition += direction*70;
            }
            // Recoil is added after the muzzle offset, so it changes the bullet's heading but not
            // where it appears.
            direction.Y += RandomRecoil();
            direction.X += RandomRecoil();
            float angle = SignedAngle(new Vector2(1, 0), direction);

            // The emitter follows the muzzle every frame, firing or not.
            ParticleManager.Instance.medicEmitter.Reset(playerPosition, Vector2.UnitX);
            if (!active||GameInfo.Instance.playerInfo[playerId].special.timer<3000)
            {
                return;
            }
            if (IsFiring&&!isReloading)
            {
                timerShooting += (float)gameTime.ElapsedGameTime.TotalMilliseconds;

                if (timerShooting > rateOfFire)
                {
                    for (int i = 0; i < bulletList.Count; i++)
                    {
                        if (!bulletList[i].Active)
                        {
                            // Stored time is spent per bullet: with 7500 ms stored, two shots
                            // leave 1500 and the gate above blocks a third.
                            GameInfo.Instance.playerInfo[playerId].special.timer -= 3000;
                            nbOfAmmoFired++;
                            activeBulletList.Add(bulletList[i]);
                            
                            bulletList[i].Reset(new Vector2(playerPosition.X, playerPosition.Y - 10), direction, bulletDamage, bulletSpeed, angle,side, bulletTime, activeBulletList.Count);
                            break;
                        }
                    }
                    shooting = true;
                    shoot = true;
                    timerShooting = 0;
                    // nbOfAmmoFired grows only when a free bullet was found, so a reload comes
                    // after nbOfAmmo bullets have really left.
                    if (nbOfAmmoFired == nbOfAmmo)
                    {
                        Reload();
                        nbOfAmmoFired = 0;

                    }

                }
            }
            else
                timerShooting = rateOfFire + 1;
            if (shooting)
            {
                timerShot += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                if (timerShot > 50)
                {
                    timerShot = 0;
                    shoot = false;
                    shooting = false;
                }

            }
            else
                timerShot = 0;

        }
    }
}
