/*
 * Implements a player weapon that fires pooled SubmachineGunBullet objects. The constructor
 * creates one inactive bullet per round of ammunition. While firing and not reloading, Update aims
 * with the given direction plus random spread and places the muzzle relative to the player and
 * facing side. Each time more than rateOfFire milliseconds have accumulated, it reuses the first
 * inactive bullet. When shots fired reach the magazine size it reloads with a sound. A muzzle
 * flash shows for about 50 ms after each shot, and the power-up toggles a freeze flag on every
 * bullet in the pool.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Game2
{
    class SubmachineGun : Weapon
    {
        public SubmachineGun(int nbOfAmmo, int rateOfFire, float precision, float bulletSpeed, float bulletDamage, float reloadTime, float bulletTime, int playerId)
            : base(nbOfAmmo, rateOfFire, precision, bulletSpeed, bulletDamage, reloadTime, bulletTime)
        {
            // The pool holds exactly nbOfAmmo bullets, created inactive and handed out by Update.
            for (int i = 0; i < nbOfAmmo; i++)
            {
                bulletList.Add(new SubmachineGunBullet(Vector2.Zero, Vector2.Zero, bulletDamage, bulletSpeed, 0f, 0, bulletTime, playerId));
            }

            textureFlash = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Weapons/ShotFlash");
            textureFlashOrigin = new Vector2(textureFlash.Width / 2, textureFlash.Height / 2);

            textureMuzzleFlash = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Weapons/SubmachineGunMuzzleFlash");
            textureMuzzleFlashOrigin = new Vector2(textureMuzzleFlash.Width / 2, textureMuzzleFlash.Height / 2);
        }

        public override void ActivatePowerUp()
        {
            base.ActivatePowerUp();

            // Sets freeze on the whole pool, including bullets already in flight.
            for (int i = 0; i < bulletList.Count; i++)
            {
                ((SubmachineGunBullet)bulletList[i]).freeze = true;
            }
        }

        public override void DeactivatePowerUp()
        {
            base.DeactivatePowerUp();

            for (int i = 0; i < bulletList.Count; i++)
            {
                ((SubmachineGunBullet)bulletList[i]).freeze = false;
            }
        }

        public override void Reload()
        {
            SoundManagerInGame.Instance.PlaySound(SoundInGame.SubmachineGunReload);

            base.Reload();
        }

        public override void Update(GameTime gameTime, Vector2 playerPosition, Vector2 firingDirection, Vector2 flashDirection, int side)
        {
            base.Update(gameTime, playerPosition, firingDirection, flashDirection, side);

            // When not firing or while reloading, the else branch primes timerShooting past
            // rateOfFire, so the first frame of a new burst fires at once.
            if (IsFiring && !isReloading)
            {
                // Y is flipped, so (0, 1) becomes (0, -1), which points up in screen space.
                firingDirection.Y *= -1;
                flashDirection.Y *= -1;

                Vector2 bulletDirection = firingDirection;

                // With no aim input the gun fires straight ahead on the facing side, e.g. side -1
                // gives (-1, 0).
                if (bulletDirection == Vector2.Zero)
                {
                    bulletDirection = new Vector2(side, 0);

                    firingDirection = new Vector2(side, 0);
                    flashDirection = new Vector2(side, 0);
                }

                // Spread goes only into the bullet's direction; the rotations below use the
                // unspread aim, so the flash and gun sprite do not jitter.
                bulletDirection.Y += RandomRecoil();
                bulletDirection.X += RandomRecoil();

                rotation = SignedAngle(new Vector2(1, 0), firingDirection);
                flashRotation = SignedAngle(new Vector2(1, 0), flashDirection);

                // Muzzle offset is 10 units toward the facing side and 5 down by default. Aiming
                // downward changes Y to -3, a steep aim with |X| between 0.1 and 0.5 narrows X to
                // 4, and a near-vertical aim with |X| under 0.05 moves it 10 units to the other
                // side.
                int difX = 10 * side;

                int difY = 5;

                if (firingDirection.Y > 0)
                    difY = -3;

                if(Math.Abs(firingDirection.X) < 0.5f && Math.Abs(firingDirection.X) > 0.1)
                    difX = 4 * side;

                else if (Math.Abs(firingDirection.X) < 0.05f)
                    difX = 10 * -side;

                // Example: facing right (side 1) and aiming straight right, flashDirection is (1,
                // 0), giving player + (10 + 45, 5) = player + (55, 5).
                bulletPosition = new Vector2(playerPosition.X + difX + flashDirection.X * 45, playerPosition.Y + flashDirection.Y * 80 + difY);

                timerShooting += (float)gameTime.ElapsedGameTime.TotalMilliseconds;


                // Only the first free bullet fires; if all are active the flash still shows and
                // the timer resets, but no bullet or ammo is used.
                if (timerShooting > rateOfFire)
                {
                    for (int i = 0; i < bulletList.Count; i++)
                    {
                        if (!bulletList[i].Active)
                        {
                            nbOfAmmoFired++;

                            activeBulletList.Add(bulletList[i]);

                            bulletList[i].Reset(bulletPosition, bulletDirection, bulletDamage, bulletSpeed, rotation, side, bulletTime, activeBulletList.Count);
                            break;
                        }
                    }

                    shooting = true;
                    shoot = true;
                    timerShooting = 0;

                    // Reload starts on the shot that brings the fired count to the magazine size.
                    if (nbOfAmmoFired == nbOfAmmo)
                        Reload();
                }
            }

            else
                timerShooting = rateOfFire + 1;

            // shooting keeps the flash visible until just over 50 ms have passed since the shot.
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

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);

            // The flash is drawn with additive blending at the muzzle position computed in Update.
            if (shooting)
            {
                Matrix viewMatrix = Camera.Instance.CreateTransfoMatrix(1, 1);

                GameInfo.Instance.ScreenManager.SpriteBatch.Begin(SpriteSortMode.Texture, BlendState.Additive, null, null, null, null, viewMatrix);

                GameInfo.Instance.ScreenManager.SpriteBatch.Draw(textureFlash, bulletPosition, null, Color.MediumOrchid, flashRotation, textureFlashOrigin, 2, SpriteEffects.None, 0);
                GameInfo.Instance.ScreenManager.SpriteBatch.Draw(textureMuzzleFlash, bulletPosition, null, Color.White, flashRotation, textureMuzzleFlashOrigin, 1, SpriteEffects.None, 0);

                GameInfo.Instance.ScreenManager.SpriteBatch.End();
            }
        }
    }
}
