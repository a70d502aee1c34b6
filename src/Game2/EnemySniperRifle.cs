/*
 * Enemy sniper weapon that fires from a fixed pool of preallocated bullets. The constructor builds
 * one EnemySniperBullet per round and loads two flash textures. Activate adds the bullets' geoms
 * to the physics manager, and Deactivate flags them for removal. Update aims, spaces shots by
 * rateOfFire and reloads once every round has been fired. Each shot raises the shooting flag for
 * about 50 ms, and during that time Draw shows the flash and muzzle sprites at the bullet spawn
 * point before the base weapon draws.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace Game2
{
    class EnemySniperRifle : Weapon
    {
        public EnemySniperRifle(int nbOfAmmo, int rateOfFire, float precision, float bulletSpeed, float bulletDamage, int reloadTime, float bulletTime)
            : base(nbOfAmmo, rateOfFire, precision, bulletSpeed, bulletDamage, reloadTime, bulletTime)
        {
            for (int i = 0; i < nbOfAmmo; i++)
            {
                // Bullets are created once, at the origin with zero direction, and firing reuses
                // them through Reset instead of allocating new ones.
                bulletList.Add(new EnemySniperBullet(Vector2.Zero, Vector2.Zero, bulletDamage, bulletSpeed, 0, 0, bulletTime, i));
            }

            textureFlash = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Weapons/ShotFlash");
            textureFlashOrigin = new Vector2(textureFlash.Width / 2, textureFlash.Height / 2);
            textureMuzzleFlash = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Weapons/enemysnipermuzzle");
            textureMuzzleFlashOrigin = new Vector2(textureMuzzleFlash.Width / 2, textureMuzzleFlash.Height / 2);
        }

        public override void Activate()
        {
            for (int i = 0; i < bulletList.Count; i++)
            {
                // Clearing the removal flag before Add lets the geom stay in the manager;
                // Deactivate sets it back only after the base deactivation has run.
                bulletList[i].geom.removeFromManager = false;
                bulletList[i].geom.Add();
            }

            base.Activate();
        }

        public override void Deactivate()
        {
            base.Deactivate();

            for (int i = 0; i < bulletList.Count; i++)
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

            if (IsFiring && !isReloading)
            {
                // Fire Direction
                // A zero aim vector would give NaN from Normalize, so it is caught first and the
                // facing direction replaces it.
                Vector2 normalizedFiringDirection = firingDirection == Vector2.Zero ? Vector2.Zero : Vector2.Normalize(firingDirection);
                if (normalizedFiringDirection == Vector2.Zero)
                {
                    normalizedFiringDirection = new Vector2(side, 0);
                }
                // Recoil is added after normalizing, so the direction handed to the bullet is no
                // longer exactly unit length.
                normalizedFiringDirection.Y += RandomRecoil();
                normalizedFiringDirection.X += RandomRecoil();

                // The angle is measured from the +X axis and is used for both the bullet and the
                // flash sprites; the spawn point computed next sits 80 units along the aim and 10
                // units higher, e.g. aiming (1,0) from (100,100) gives (180,90).
                rotation = SignedAngle(new Vector2(1, 0), normalizedFiringDirection);

                // Determine Bullet origin
                bulletPosition = new Vector2(playerPosition.X + normalizedFiringDirection.X * 80, playerPosition.Y + normalizedFiringDirection.Y * 80 - 10);

                // Milliseconds accumulate while firing; a shot goes out only when the total passes
                // rateOfFire, and the total then restarts at zero.
                timerShooting += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                if (timerShooting > rateOfFire)
                {
                    // Fire Bullet
                    for (int i = 0; i < bulletList.Count; i++)
                    {
                        // Takes the first bullet in the pool that is not active; if all of them
                        // are in flight, no bullet goes out this time, but the flash flags and the
                        // timer below are still set.
                        if (!bulletList[i].Active)
                        {
                            // Only bullets actually fired are counted, so the reload below follows
                            // rounds spent, not trigger time.
                            nbOfAmmoFired++;

                            activeBulletList.Add(bulletList[i]);

                            // The last argument is the active list's count after this bullet was
                            // added, so the first bullet fired gets 1.
                            bulletList[i].Reset(bulletPosition, normalizedFiringDirection, bulletDamage, bulletSpeed, rotation, side, bulletTime, activeBulletList.Count);

                            break;
                        }
                    }
                    shooting = true;
                    shoot = true;
                    timerShooting = 0;
                    if (nbOfAmmoFired == nbOfAmmo)
                    {
                        Reload();
                    }
                }
            }
            else
            {
                // Priming the timer above rateOfFire makes the first frame of a new burst fire at
                // once: with rateOfFire 500 it starts at 501, and any elapsed time keeps it past
                // the limit.
                timerShooting = rateOfFire + 1;
            }

            if(shooting)
            {
                timerShot += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                // The flash lasts until more than 50 ms have accumulated; at about 16.7 ms per
                // frame that is three or four updates.
                if(timerShot > 50)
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
            if (shooting)
            {
                Matrix transfoMatrix = Camera.Instance.CreateTransfoMatrix(1f, 1f);
                // Additive blending makes the flash brighten whatever is under it, and the camera
                // matrix places it in world space at the spawn point.
                GameInfo.Instance.ScreenManager.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.Additive, null, null, null, null, transfoMatrix);

                GameInfo.Instance.ScreenManager.SpriteBatch.Draw(
                    textureFlash,
                    bulletPosition,
                    null,
                    Color.White,
                    rotation,
                        textureFlashOrigin,
                        2.0f,
                        SpriteEffects.None,
                        0);

                GameInfo.Instance.ScreenManager.SpriteBatch.Draw(
                    textureMuzzleFlash,
                    bulletPosition,
                    null,
                    Color.White,
                    rotation,
                        textureMuzzleFlashOrigin,
                        1.0f,
                        SpriteEffects.None,
                        0);
                GameInfo.Instance.ScreenManager.SpriteBatch.End();
            }
            // The base draw runs after the flash batch ends, so anything it renders appears on
            // top.
            base.Draw(gameTime);
        }
    }

}
