/*
 * An enemy weapon built on the same pooled-bullet scheme as the player's rifle, firing
 * EnemySniperBullets. Update normalizes the aim, falls back to the facing side when there is none
 * and jitters the result. It spawns each bullet 80 units along that direction, reusing the first
 * idle bullet once rateOfFire ms have passed, and starts Reload after nbOfAmmo shots. Activate and
 * Deactivate also toggle each bullet shape's removeFromManager flag.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Game2
{
    class TankRifle : Weapon
    {
        public TankRifle(int nbOfAmmo, int rateOfFire, float precision, float bulletSpeed, float bulletDamage, int reloadTime, float bulletTime)
            :
            base(nbOfAmmo, rateOfFire, precision, bulletSpeed, bulletDamage, reloadTime, bulletTime)
        {
            // Bullets initialisations
            for (int i = 0; i < nbOfAmmo; ++i)
                bulletList.Add(new EnemySniperBullet(Vector2.Zero, Vector2.Zero, bulletDamage, bulletSpeed, 0.0f, 0, bulletTime, i));

            textureFlash = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Weapons/ShotFlash");
            textureFlashOrigin = new Vector2(textureFlash.Width / 2, textureFlash.Height / 2);

            textureMuzzleFlash = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Weapons/enemysnipermuzzle");
            textureMuzzleFlashOrigin = new Vector2(textureMuzzleFlash.Width / 2, textureMuzzleFlash.Height / 2);
        }

        public override void Activate()
        {
            for (int i = 0; i < bulletList.Count; ++i)
            {
                // Each bullet shape is kept from removal and re-added before the base activation.
                bulletList[i].geom.removeFromManager = false;
                bulletList[i].geom.Add();
            }

            base.Activate();
        }

        public override void Deactivate()
        {
            base.Deactivate();

            // After the base deactivation, every bullet shape is flagged for removal.
            for (int i = 0; i < bulletList.Count; ++i)
                bulletList[i].geom.removeFromManager = true;
        }

        public override void Reload()
        {
            base.Reload();
        }

        public override void Update(GameTime gameTime, Vector2 playerPosition, Vector2 firingDirection, Vector2 flashDirection, int side)
        {
            base.Update(gameTime, playerPosition, firingDirection, flashDirection, side);

            if (IsFiring && !isReloading)
            {
                // Normalizing a zero vector would yield NaN, so zero is kept and then replaced by
                // (side, 0).
                Vector2 newDirection = firingDirection == Vector2.Zero ? Vector2.Zero : Vector2.Normalize(firingDirection);

                if (newDirection == Vector2.Zero)
                    newDirection = new Vector2(side, 0);

                // The jitter comes after normalizing, so the direction is no longer unit length;
                // the rotation follows the jittered direction, so the flash tilts with each shot.
                newDirection.Y += RandomRecoil();
                newDirection.X += RandomRecoil();

                // Spawn point: a player at (300, 100) aiming (-1, 0) with no jitter puts the
                // bullet at (220, 90).
                rotation = SignedAngle(new Vector2(1, 0), newDirection);
                // Bullets position
                bulletPosition = new Vector2(playerPosition.X + newDirection.X * 80, playerPosition.Y + newDirection.Y * 80 - 10.0f);

                // Instance bullets when firing
                timerShooting += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                // timerShooting holds milliseconds since the last shot; the else branch below sets
                // it past rateOfFire, so the first firing frame shoots at once.
                if (timerShooting > rateOfFire)
                {
                    // If every bullet is still in flight, none launches, yet the flash still
                    // shows.
                    for (int i = 0; i < bulletList.Count; ++i)
                    {
                        if (bulletList[i].Active == false)
                        {
                            nbOfAmmoFired++;

                            activeBulletList.Add(bulletList[i]);
                            bulletList[i].Reset(bulletPosition, newDirection, bulletDamage, bulletSpeed, rotation, side, bulletTime, activeBulletList.Count);
                            break;
                        }
                    }

                    shooting = true;
                    shoot = true;
                    timerShooting = 0.0f;

                    if (nbOfAmmoFired == nbOfAmmo)
                        Reload();
                }
            }
            else
                timerShooting = rateOfFire + 1;

            if (shooting)
            {
                timerShot += (float)gameTime.ElapsedGameTime.TotalMilliseconds;

                if (timerShot > 50.0f)
                {
                    timerShot = 0.0f;
                    shoot = false;
                    shooting = false;
                }
            }
            else
                timerShot = 0.0f;
        }

        public override void Draw(GameTime gameTime)
        {
            if (shooting == true)
            {
                Matrix transfoMatrix = Camera.Instance.CreateTransfoMatrix();

                GameInfo.Instance.ScreenManager.SpriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.Additive, null, null, null, null, transfoMatrix);

                // The flash, at twice its size, and the muzzle sprite share one additive batch,
                // drawn before the base weapon's draw.
                GameInfo.Instance.ScreenManager.SpriteBatch.Draw(textureFlash, bulletPosition, null, Color.White, rotation, textureFlashOrigin, 2.0f, SpriteEffects.None, 0);

                GameInfo.Instance.ScreenManager.SpriteBatch.Draw(textureMuzzleFlash, bulletPosition, null, Color.White, rotation, textureMuzzleFlashOrigin, 1.0f, SpriteEffects.None, 0);

                GameInfo.Instance.ScreenManager.SpriteBatch.End();
            }

            base.Draw(gameTime);
        }
    }
}
