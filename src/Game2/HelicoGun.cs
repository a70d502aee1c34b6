/*
 * Weapon that fires fans of bullets from a pool of twice nbOfAmmo bullets. Activate registers
 * every pool bullet's shape with the collision manager, and Deactivate flags them all for removal.
 * While firing and not reloading, Update emits a volley of nbOfAmmo bullets across an arc each
 * time the timer passes rateOfFire. It keeps shooting and shoot raised for 50 ms after the last
 * volley.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Game2
{
    class HelicoGun : Weapon
    {
        public bool playSound = false;
        
        public HelicoGun(int nbOfAmmo,
                     int rateOfFire,
                     float precision,
                     float bulletSpeed,
                     float bulletDamage,
                     int reloadTime, 
                     float bulletTime)
            : base(nbOfAmmo, rateOfFire, precision, bulletSpeed, bulletDamage, reloadTime, bulletTime)
        {
            // The pool holds nbOfAmmo·2 bullets, enough for two full volleys in flight at once.
            for (int i = 0; i < nbOfAmmo*2; ++i)
            {
                bulletList.Add(new HelicoBullet(Vector2.Zero, Vector2.Zero, bulletDamage, bulletSpeed, 0, 0, bulletTime, i));
            }
        }

        public override void Activate()
        {
            for (int i = 0; i < bulletList.Count; ++i)
            {
                bulletList[i].geom.removeFromManager = false;
                bulletList[i].geom.Add(); 
            }
            base.Activate();
        }

        public override void Deactivate()
        {
            base.Deactivate();
            for (int i = 0; i < bulletList.Count; ++i)
            {
                bulletList[i].geom.removeFromManager = true;
            }
        }

        public override void Reload()
        {
            base.Reload();
        }


        public override void Update(GameTime gameTime, Vector2 playerPosition, Vector2 firingDirection, Vector2 flashDirection, int side)
        {
            base.Update(gameTime, playerPosition, firingDirection, flashDirection, side);

            ////////////////////////////////////
            // Tirer plusieurs balles d'un coup
            if (IsFiring && !isReloading)
            {
                timerShooting += (float)gameTime.ElapsedGameTime.TotalMilliseconds;

                if (timerShooting > rateOfFire)
                {
                    // Bullets are spaced 2.4/nbOfAmmo radians apart from a -0.18 offset; with
                    // nbOfAmmo = 4 the rotations are -0.18, 0.42, 1.02 and 1.62.
                    float angleDiff = 2.4f / nbOfAmmo;

                    for (int j = 0; j < nbOfAmmo; ++j)
                    {
                        // Each bullet rotates (1, 0.8), then normalizes it so speed does not
                        // depend on the base vector's length.
                        Vector2 realDirection = new Vector2(1f, 0.8f); // Direction de depart de la balle, tournee ensuite.

                        Matrix rotation = Matrix.CreateRotationZ(angleDiff * j - 0.18f);
                        realDirection = Vector2.Transform(realDirection, rotation);

                        realDirection.Normalize();

                        float angle = SignedAngle(new Vector2(1.0f, 0.0f), realDirection);

                        timerShooting += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                        // The first inactive pool bullet is reused; if none is free, this bullet
                        // of the volley is skipped while the volley still counts as fired.
                        for (int i = 0; i < bulletList.Count; i++)
                        {
                            if (!bulletList[i].Active)
                            {
                                nbOfAmmoFired++;

                                activeBulletList.Add(bulletList[i]);
                                // Spawns 10 px above the given position; the id is the active
                                // list's size after adding.
                                bulletList[i].Reset(new Vector2(playerPosition.X, playerPosition.Y - 10f), realDirection, bulletDamage, bulletSpeed, angle, side, bulletTime, activeBulletList.Count, playSound);
                                break;
                            }
                        }
                        shooting = true;
                        shoot = true;
                        timerShooting = 0.0f;
                    }
                }
            }
            else
            {
                // Keeping the timer above rateOfFire makes the first volley fire on the very frame
                // firing resumes.
                timerShooting = rateOfFire + 1;
            }
            if (shooting)
            {
                timerShot += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                // shooting and shoot stay true until 50 ms pass without a new volley.
                if (timerShot > 50)
                {
                    timerShot = 0;
                    shoot = false;
                    shooting = false;
                }
            }
            else
            {
                timerShot = 0;
            }
           
        }
    }
}
