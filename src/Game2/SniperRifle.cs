/*
 * Drives a single-shot rifle on top of Weapon. Each frame one of three update paths advances
 * in-flight bullets and decides whether to fire; a shot takes a free bullet from the pool built in
 * the constructor, aims and places it at the muzzle, and counts the round toward an automatic
 * reload. Update is the normal path. UpdateWithPowerUp fires with a fixed one-second gap and
 * caller-supplied damage. UpdateWithSpecial fires on any frame the trigger is held outside a
 * reload and then reloads at once. All three end with base.Update, which finishes reload timing,
 * and Draw reads the bulletPosition, flashRotation and flash flags they leave behind.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Game2
{
    class SniperRifle:Weapon
    {
        /// <summary>
        /// Set by StopFire and cleared after each normal or power-up shot, so holding the trigger
        /// gives one shot per press; it starts false, so those two paths fire only after StopFire
        /// has run once.
        /// </summary>
        private bool fireReset;

        /// <summary>
        /// True while the special shot's flash is shown; Draw uses it only when the short normal
        /// flash (shooting) is off.
        /// </summary>
        private bool specialShooting;

        /// <summary>
        /// Alpha byte for the special flash, lowered by 5 per update frame, so from 255 it takes 51
        /// frames to reach 0.
        /// </summary>
        private float alphaSpecial = 255;

        public SniperRifle(
            int nbOfAmmo,
            int rateOfFire,
            float precision,
            float bulletSpeed,
            float bulletDamage,
            int reloadTime, 
            float bulletTime,
            int playerId)
            : base(nbOfAmmo, 
                   rateOfFire, 
                   precision, 
                   bulletSpeed, 
                   bulletDamage, 
                   reloadTime, 
                   bulletTime)
            
        {
            /** Création des munitions */
            for (int i = 0; i < nbOfAmmo; i++)
            {
                // One pooled bullet per round in the magazine; the update paths reuse whichever
                // one is not Active instead of allocating.
                bulletList.Add(new SniperRifleBullet(Vector2.Zero, Vector2.Zero, bulletDamage, bulletSpeed, 0, 0, bulletTime, playerId));
            }
            textureFlash = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Weapons/SniperShotFlash");
            // Origins sit at the texture centers, so the flashes center on bulletPosition and
            // rotate around it.
            textureFlashOrigin = new Vector2(textureFlash.Width / 2, textureFlash.Height / 2);
            textureMuzzleFlash = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Weapons/SniperMuzzleFlash");
            textureMuzzleFlashOrigin = new Vector2(textureMuzzleFlash.Width / 2, textureMuzzleFlash.Height / 2);
        }

        #region Methods

        public override void Reload()
        {
            // The reload sound plays on every Reload call, including the automatic ones after the
            // last round and after a special shot.
            SoundManagerInGame.Instance.PlaySound(SoundInGame.SniperRifleReload);
            base.Reload();
        }

        public override void StopFire()
        {
            this.fireReset = true;
            base.StopFire();
        }

        public override void Update(GameTime gameTime, Vector2 playerPosition, Vector2 firingDirection, Vector2 flashDirection, int side)
        {
            //fade 
            if (specialShooting)
            {
                // Fades a special shot's flash while the normal path runs; once alpha would go
                // below 0 it is clamped and the special flag cleared, which ends that flash.
                alphaSpecial -= 5;
                if (alphaSpecial < 0)
                {
                    alphaSpecial = 0;
                    specialShooting = false;
                }
            }

            // Inactive bullets are dropped, and i-- keeps the index on the element that slid into
            // the removed slot.
            for (int i = 0; i < activeBulletList.Count; i++)
            {
                activeBulletList[i].Update(gameTime);
                if (!activeBulletList[i].Active)
                {
                    activeBulletList.RemoveAt(i--);
                }
            }

            if (IsFiring && !isReloading && fireReset)
            {
                timerShooting += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                // timerShooting counts milliseconds while the trigger is held; a shot needs more
                // than rateOfFire milliseconds.
                if (timerShooting > rateOfFire)
                {
                    // Vector2 is a struct, so only the local copies are flipped; base.Update
                    // receives the flipped values.
                    firingDirection.Y = firingDirection.Y * -1;
                    flashDirection.Y = flashDirection.Y * -1;

                    #region calcul de la position
                    int distanceX = 0;

                    Vector2 firingDirectionWithRecoil = firingDirection;
                    // A zero direction means no aim was given, so the shot goes along the X axis
                    // toward side.
                    if (firingDirectionWithRecoil == Vector2.Zero)
                    {
                        firingDirectionWithRecoil = new Vector2(side, 0);
                        firingDirection = new Vector2(side, 0);
                        flashDirection = new Vector2(side, 0);
                    }

                    // distanceX pulls the muzzle back against side when aiming near vertical: with
                    // side 1, |X| = 0.3 gives -4 and |X| = 0.02 gives -10, while |X| from 0.05 to
                    // 0.1 or at least 0.5 leaves 0.
                    if (Math.Abs(firingDirection.X) < 0.5f && Math.Abs(firingDirection.X) > 0.1)
                    {
                        distanceX = 4 * -side;
                    }
                    else if (Math.Abs(firingDirection.X) < 0.05f)
                    {
                        distanceX = 10 * -side;
                    }

                    // Recoil bends only the travel direction; rotation below comes from the
                    // unrecoiled firingDirection.
                    firingDirectionWithRecoil.Y += RandomRecoil();
                    firingDirectionWithRecoil.X += RandomRecoil();
                    // Muzzle point: with player (100, 200), flashDirection (1, 0) and distanceX 0
                    // it is (185, 215).
                    bulletPosition = new Vector2(playerPosition.X + distanceX + flashDirection.X * 85, playerPosition.Y + flashDirection.Y * 95 + 15);
                    #endregion

                    // SignedAngle against (1, 0) reduces to atan2(Y, X), so (0, 1) gives pi/2.
                    rotation = SignedAngle(new Vector2(1, 0), firingDirection);
                    flashRotation = SignedAngle(new Vector2(1, 0), flashDirection);
                    #region add bullet
                    // The first inactive pooled bullet is reset and made live; if every pooled
                    // bullet is still active, none is added, but the shot is still counted below.
                    for (int i = 0; i < bulletList.Count; i++)
                    {
                        if (!bulletList[i].Active)
                        {
                            activeBulletList.Add(bulletList[i]);
                            // The last argument is the bullet's new count in activeBulletList,
                            // i.e. its 1-based position there.
                            bulletList[i].Reset(bulletPosition, firingDirectionWithRecoil, this.bulletDamage, this.bulletSpeed, rotation, side, this.bulletTime, activeBulletList.Count);

                            break;
                        }
                    }
                    #endregion

                    SoundManagerInGame.Instance.PlaySound(SoundInGame.SniperRifleFire);
                    nbOfAmmoFired += 1;
                    // shooting opens the 50 ms flash window below, and fireReset false holds the
                    // next shot until StopFire.
                    shooting = true;
                    shoot = true;
                    fireReset = false;
                    timerShooting = 0;
                    // After the last round, Reload sets isReloading and base.Update zeroes
                    // nbOfAmmoFired once reloadTime has passed.
                    if (nbOfAmmoFired == nbOfAmmo)
                    {
                        Reload();
                    }
                }
            }
            else
            {
                // Primed just above rateOfFire so the first frame of the next press fires at once:
                // with rateOfFire 500 the timer sits at 501.
                timerShooting = rateOfFire + 1;
            }

            if (shooting)
            {
                timerShot += (float)gameTime.ElapsedGameTime.TotalMilliseconds;

                // The flash stays up until more than 50 ms have built up, then shooting and shoot
                // clear together.
                if (timerShot > 50)
                {
                    timerShot = 0;
                    this.shoot = false;
                    this.shooting = false;
                }
            }
            else
            {
                this.timerShot = 0;
            }

            // base.Update stores side and playerPosition and runs the reload timer.
            base.Update(gameTime, playerPosition, firingDirection, flashDirection, side);
        }

        /// <summary>
        /// Special shot: there is no fireReset or rate check, damage comes from the caller and
        /// Reset gets an extra true flag; Reload is called right after, so isReloading blocks the
        /// next special shot until reloadTime runs out.
        /// </summary>
        public void UpdateWithSpecial(GameTime gameTime, Vector2 playerPosition, Vector2 firingDirection, Vector2 flashDirection, float damage, int side)
        {
            // Lowers the origin by 5 for this path only; base.Update also stores this shifted
            // position.
            playerPosition.Y += 5;

            for (int i = 0; i < activeBulletList.Count; i++)
            {
                activeBulletList[i].Update(gameTime);
                if (!activeBulletList[i].Active)
                {
                    activeBulletList.RemoveAt(i--);
                }
            }

            if (IsFiring && !isReloading)
            {
                firingDirection.Y = firingDirection.Y * -1;
                flashDirection.Y = flashDirection.Y * -1;

                #region calcul de la position
                int distanceX = 0;

                Vector2 firingDirectionWithRecoil = firingDirection;
                if (firingDirectionWithRecoil == Vector2.Zero)
                {
                    firingDirectionWithRecoil = new Vector2(side, 0);
                    firingDirection = new Vector2(side, 0);
                    flashDirection = new Vector2(side, 0);
                }

                // Only the near-vertical -10 offset applies here; this path has no 4-unit band.
                if (Math.Abs(firingDirection.X) < 0.05f)
                {
                    distanceX = 10 * -side;
                }

                firingDirectionWithRecoil.Y += RandomRecoil();
                firingDirectionWithRecoil.X += RandomRecoil();

                // Unlike the other paths, rotation here includes recoil, so the bullet sprite
                // faces its actual travel direction.
                rotation = SignedAngle(new Vector2(1, 0), firingDirectionWithRecoil);
                flashRotation = SignedAngle(new Vector2(1, 0), flashDirection);
                // Vertical reach is 75 here instead of 95.
                bulletPosition = new Vector2(playerPosition.X + distanceX + flashDirection.X * 85, playerPosition.Y + flashDirection.Y * 75 + 15);
                #endregion

                

                #region add bullet
                for (int i = 0; i < bulletList.Count; i++)
                {
                    if (!bulletList[i].Active)
                    {
                        activeBulletList.Add(bulletList[i]);
                        bulletList[i].Reset(bulletPosition, firingDirectionWithRecoil, damage, this.bulletSpeed, rotation, side, this.bulletTime, activeBulletList.Count, true);

                        break;
                    }
                }
                #endregion

                // No sound, no nbOfAmmoFired count and no shooting flag here; only the special
                // flash is set up.
                this.specialShooting = true;
                shoot = true;
                Reload();
            }

            if (specialShooting)
            {
                // Alpha hits 0 after 51 frames and stays there, while the flash lasts until
                // timerShot, shared with the normal flash timer, passes 1000 ms.
                alphaSpecial -= 5;
                if (alphaSpecial < 0)
                {
                    alphaSpecial = 0;
                }

                timerShot += (float)gameTime.ElapsedGameTime.TotalMilliseconds;

                if (timerShot > 1000)
                {
                    timerShot = 0;
                    this.shoot = false;
                    this.specialShooting = false;
                }
            }
            else
            {
                timerShot = 0;
                // Full alpha is restored whenever no special flash runs, so each special shot
                // fades from 255.
                alphaSpecial = 255;
            }

            base.Update(gameTime, playerPosition, firingDirection, flashDirection, side);
        }

        /// <summary>
        /// Power-up path: like Update, but it uses caller-supplied damage, passes the extra true
        /// flag to Reset and needs more than 1000 ms between shots instead of rateOfFire.
        /// </summary>
        public void UpdateWithPowerUp(GameTime gameTime, Vector2 playerPosition, Vector2 firingDirection, Vector2 flashDirection, float damage, int side)
        {
            //fade 
            if (specialShooting)
            {
                alphaSpecial -= 5;
                if (alphaSpecial < 0)
                {
                    alphaSpecial = 0;
                    specialShooting = false;
                }
            }

            for (int i = 0; i < activeBulletList.Count; i++)
            {
                activeBulletList[i].Update(gameTime);
                if (!activeBulletList[i].Active)
                {
                    activeBulletList.RemoveAt(i--);
                }
            }
            // Counts every frame, trigger held or not, and only a shot zeroes it, so after a long
            // pause the next press fires at once.
            timerShooting += (float)gameTime.ElapsedGameTime.TotalMilliseconds;

            if (IsFiring && !isReloading && fireReset && timerShooting > 1000)
            {
                firingDirection.Y = firingDirection.Y * -1;
                flashDirection.Y = flashDirection.Y * -1;
                #region calcul de la position
                int distanceX = 0;

                Vector2 firingDirectionWithRecoil = firingDirection;
                if (firingDirectionWithRecoil == Vector2.Zero)
                {
                    firingDirectionWithRecoil = new Vector2(side, 0);
                    firingDirection = new Vector2(side, 0);
                    flashDirection = new Vector2(side, 0);
                }

                if (Math.Abs(firingDirection.X) < 0.5f && Math.Abs(firingDirection.X) > 0.1)
                {
                    distanceX = 4 * -side;
                }
                else if (Math.Abs(firingDirection.X) < 0.05f)
                {
                    distanceX = 10 * -side;
                }

                firingDirectionWithRecoil.Y += RandomRecoil();
                firingDirectionWithRecoil.X += RandomRecoil();
                bulletPosition = new Vector2(playerPosition.X + distanceX + flashDirection.X * 85, playerPosition.Y + flashDirection.Y * 95 + 15);
                #endregion

                rotation = SignedAngle(new Vector2(1, 0), firingDirection);
                flashRotation = SignedAngle(new Vector2(1, 0), flashDirection);
                #region add bullet
                for (int i = 0; i < bulletList.Count; i++)
                {
                    if (!bulletList[i].Active)
                    {
                        activeBulletList.Add(bulletList[i]);
                        bulletList[i].Reset(bulletPosition, firingDirectionWithRecoil, damage, bulletSpeed, rotation, side, this.bulletTime, activeBulletList.Count, true);

                        break;
                    }
                }
                #endregion

                SoundManagerInGame.Instance.PlaySound(SoundInGame.SniperRifleFire);
                nbOfAmmoFired += 1;
                shooting = true;
                shoot = true;
                fireReset = false;
                timerShooting = 0;

                if (nbOfAmmoFired == nbOfAmmo)
                {
                    Reload();
                }
            }

            if (shooting)
            {
                timerShot += (float)gameTime.ElapsedGameTime.TotalMilliseconds;

                if (timerShot > 50)
                {
                    timerShot = 0;
                    this.shoot = false;
                    this.shooting = false;
                }
            }
            else
            {
                this.timerShot = 0;
            }

            base.Update(gameTime, playerPosition, firingDirection, flashDirection, side);
        }

        public override void Draw(GameTime gameTime)
        {
            // Bullets draw first in their own batch, then the flash goes on top in a second
            // additive batch at the muzzle.
            base.Draw(gameTime);
            if (shooting)
            {
                Matrix transMat = Camera.Instance.CreateTransfoMatrix(1f, 1f);

                GameInfo.Instance.ScreenManager.SpriteBatch.Begin(
                    SpriteSortMode.Immediate, BlendState.Additive, null, null, null, null, transMat);

                // The shot flash draws at 3x scale and the muzzle flash at 1x, both centered on
                // bulletPosition and turned by flashRotation.
                GameInfo.Instance.ScreenManager.SpriteBatch.Draw(this.textureFlash, this.bulletPosition, null, Color.White, this.flashRotation, this.textureFlashOrigin, 3, SpriteEffects.None, 0f);
                GameInfo.Instance.ScreenManager.SpriteBatch.Draw(this.textureMuzzleFlash, this.bulletPosition, null, Color.White, this.flashRotation, this.textureMuzzleFlashOrigin, 1, SpriteEffects.None, 0f);

                GameInfo.Instance.ScreenManager.SpriteBatch.End();
            }
            else if (specialShooting)
            {
                Matrix transMat = Camera.Instance.CreateTransfoMatrix(1f, 1f);

                GameInfo.Instance.ScreenManager.SpriteBatch.Begin(
                    SpriteSortMode.Immediate, BlendState.Additive, null, null, null, null, transMat);

                // Additive blending weights the source colour by alpha, so lowering alphaSpecial
                // dims the flash toward nothing.
                GameInfo.Instance.ScreenManager.SpriteBatch.Draw(this.textureFlash, this.bulletPosition, null, new Color((byte)255, (byte)255, (byte)255, (byte)alphaSpecial), this.flashRotation, this.textureFlashOrigin, 3, SpriteEffects.None, 0f);
                GameInfo.Instance.ScreenManager.SpriteBatch.Draw(this.textureMuzzleFlash, this.bulletPosition, null, new Color((byte)255, (byte)255, (byte)255, (byte)alphaSpecial), this.flashRotation, this.textureMuzzleFlashOrigin, 1, SpriteEffects.None, 0f);

                GameInfo.Instance.ScreenManager.SpriteBatch.End();
            }
        }
        #endregion
    }
}
