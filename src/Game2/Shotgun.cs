/*
 * Shotgun weapon that fires a spread of pellets per trigger pull, taken from a pool of pre-built
 * bullets. Update lets the base weapon run, then fires a volley once timerShooting passes
 * rateOfFire. It counts one ammo per volley, reloads when the magazine count is reached, plays a
 * pump sound after a pause and keeps the muzzle flash on briefly. Draw adds the flash over the
 * base weapon drawing, using the position and angle saved by the last volley. The power-up calls
 * scale bulletDamage and flag every pooled pellet.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Game2
{
    class Shotgun : Weapon
    {
        /// <summary>
        /// Milliseconds since the last volley, used to time the pump sound.
        /// </summary>
        float timerSoundReload;
        /// <summary>
        /// True after a volley until the pump sound plays or a reload starts.
        /// </summary>
        bool startedToShoot = false;
        int nbOfBullets = 5;

        public Shotgun(int nbOfAmmo, int rateOfFire, float precision, float bulletSpeed, float bulletDamage, int reloadTime, float bulletTime, int nbOfBullets, int playerId)
            : base(nbOfAmmo, rateOfFire, precision, bulletSpeed, bulletDamage, reloadTime, bulletTime)
        {
            // The pool holds 45 inactive pellets at zero, and each volley takes the first inactive
            // ones. With 5 pellets per shot, up to 9 volleys can be in flight at once.
            for (int i = 0; i < 45; i++)
            {
                bulletList.Add(new ShotgunBullet(Vector2.Zero, Vector2.Zero, bulletDamage, bulletSpeed, 0, 0, bulletTime, playerId));
            }

            textureFlash = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Weapons/ShotFlash");
            textureFlashOrigin = new Vector2(textureFlash.Width / 2, textureFlash.Height / 2);

            textureMuzzleFlash = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Weapons/ShotGunMuzzleFlash");
            textureMuzzleFlashOrigin = new Vector2(textureMuzzleFlash.Width / 2, textureMuzzleFlash.Height / 2);

            // Replaces the field default of 5.
            this.nbOfBullets = nbOfBullets;
        }


        public override void Reload()
        {
            // Clearing startedToShoot here means a reload plays its own sound and no pump sound
            // follows.
            timerSoundReload = 0.0f;
            startedToShoot = false;
            SoundManagerInGame.Instance.PlaySound(SoundInGame.ShotgunReload);
            base.Reload();
        }

        public override void ActivatePowerUp()
        {
            base.ActivatePowerUp();
            // Multiplying here and dividing by the same 1.4 on deactivation restores the value: 10
            // becomes 14, then 10 again. Pellets take bulletDamage in Reset, so the new value
            // reaches only pellets fired from now on.
            bulletDamage *= 1.4f;
            for (int i = 0; i < bulletList.Count; i++)
                bulletList[i].powerUpActive = true;
        }


        public override void DeactivatePowerUp()
		{
			base.DeactivatePowerUp();
            bulletDamage /= 1.4f;
            for (int i = 0; i < bulletList.Count; i++)
                bulletList[i].powerUpActive = false;
		}

		public override void Update(GameTime gameTime, Vector2 playerPosition, Vector2 firingDirection, Vector2 flashDirection, int side)
        {
            base.Update(gameTime, playerPosition, firingDirection, flashDirection, side);

            if (IsFiring && !isReloading)
            {
                // Counted in milliseconds, so rateOfFire is the delay in ms between volleys.
                timerShooting += (float)gameTime.ElapsedGameTime.TotalMilliseconds;

                if (timerShooting > rateOfFire)
                {
                    // Both directions have their Y negated before any use below.
                    firingDirection.Y = firingDirection.Y * -1.0f;
                    flashDirection.Y = flashDirection.Y * -1.0f;

                    for (int i = 0; i < nbOfBullets; i++)
                    {
                        //Direction of fire
                        Vector2 perturbatedFiringDirection = firingDirection;
                        // A zero aim falls back to the facing side. The unperturbed directions are
                        // replaced as well, so the rotation and the flash also point that way.
                        if (perturbatedFiringDirection == Vector2.Zero)
                        {
                            perturbatedFiringDirection = new Vector2(side, 0);
                            firingDirection = new Vector2(side, 0);
                            flashDirection = new Vector2(side, 0);
                        }
                        // Each pellet gets its own RandomRecoil offsets on X and Y, which spreads
                        // the volley.
                        perturbatedFiringDirection.Y += RandomRecoil();
                        perturbatedFiringDirection.X += RandomRecoil();


                        int distanceX = 0;
                        // Near-vertical aim shifts the muzzle 6 px against the facing side.
                        if (Math.Abs(firingDirection.X) < 0.05f)
                        {
                            distanceX = 6 * -side;
                        }

                        // Angles come from the unperturbed directions, so every pellet in a volley
                        // shares one rotation.
                        rotation = SignedAngle(new Vector2(1, 0), firingDirection);

                        flashRotation = SignedAngle(new Vector2(1, 0), flashDirection);

                        // Muzzle point is flashDirection scaled by 85 horizontally and 105
                        // vertically, plus 8 px down. For example, aim (1,0) from (100,200) with
                        // distanceX 0 gives (185,208).
                        bulletPosition = new Vector2(playerPosition.X + distanceX + (flashDirection.X * 85), playerPosition.Y + (flashDirection.Y * 105) + 8);


                        // Takes the first inactive pooled pellet, adds it to activeBulletList and
                        // resets it with the list's new count. If no pellet is inactive, this
                        // pellet is not fired.
                        for (int j = 0; j < bulletList.Count; j++)
                        {
                            if (bulletList[j].Active == false)
                            {
                                activeBulletList.Add(bulletList[j]);
                                bulletList[j].Reset(bulletPosition, perturbatedFiringDirection, bulletDamage, bulletSpeed, rotation, side, bulletTime, activeBulletList.Count);
                                break;
                            }
                        }
                    }

                    SoundManagerInGame.Instance.PlaySound(SoundInGame.ShotgunFire);

                    // One ammo is counted per volley, whatever nbOfBullets is.
                    nbOfAmmoFired++;
                    shooting = true;
                    shoot = true;
                    startedToShoot = true;
                    timerSoundReload = 0.0f;
                    timerShooting = 0;

                    if (nbOfAmmoFired == nbOfAmmo)
                    {
                        Reload();
                    }

                }
            }
            else
            {
                // Holding the timer past rateOfFire makes the next trigger press fire on its first
                // frame.
                timerShooting = rateOfFire + 1;
            }

            // The pump sound plays once, 600 ms after the last volley, unless a reload is under
            // way.
            if (startedToShoot && !isReloading)
            {
                timerSoundReload += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                if (timerSoundReload > 600.0f)
                {
                    SoundManagerInGame.Instance.PlaySound(SoundInGame.ShotgunPump);
                    timerSoundReload = 0.0f;
                    startedToShoot = false;
                }


            }

            if (shooting)
            {
                timerShot += (float)gameTime.ElapsedGameTime.TotalMilliseconds;

                // The flash stays on for just over 50 ms after a volley.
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

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);

            // Drawn in world space through the camera matrix with additive blending, at the last
            // volley's muzzle point and angle. The flash is tinted gold and drawn at three times
            // its size.
            if (shooting)
            {
                Matrix transform = Camera.Instance.CreateTransfoMatrix(1, 1);

                GameInfo.Instance.ScreenManager.SpriteBatch.Begin(SpriteSortMode.Texture, BlendState.Additive, null, null, null, null, transform);

                GameInfo.Instance.ScreenManager.SpriteBatch.Draw(textureFlash, bulletPosition, null, Color.Gold, flashRotation, textureFlashOrigin, 3.0f, SpriteEffects.None, 0);

                GameInfo.Instance.ScreenManager.SpriteBatch.Draw(textureMuzzleFlash, bulletPosition, null, Color.White, flashRotation, textureMuzzleFlashOrigin, 1.0f, SpriteEffects.None, 0);

                GameInfo.Instance.ScreenManager.SpriteBatch.End();
            }
        }
    }
}
