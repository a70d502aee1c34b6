/*
 * Player weapon that shoots pooled bullets at a fixed interval while firing and shows a brief
 * flash at the muzzle. Update turns the aim into a spawn point, rotations and a jittered travel
 * direction. It reuses the first idle bullet and starts Reload after nbOfAmmo shots. The shooting
 * flag that Update raises, and clears after 50 ms, decides whether Draw adds the two flash
 * sprites.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Game2
{
    class AssaultRifle : Weapon
    {
        public AssaultRifle(int nbOfAmmo, int rateOfFire, float precision, float bulletSpeed, float bulletDamage, int reloadTime, float bulletTime, int playerId)
            :
            base(nbOfAmmo, rateOfFire, precision, bulletSpeed, bulletDamage, reloadTime, bulletTime)
        {
            // Bullets initialisations
            for (int i = 0; i < nbOfAmmo; ++i)
                bulletList.Add(new AssaultRifleBullet(Vector2.Zero, Vector2.Zero, bulletDamage, bulletSpeed, 0.0f, 0, bulletTime, playerId));

            textureFlash = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Weapons/ShotFlash");
            textureFlashOrigin = new Vector2(textureFlash.Width/2, textureFlash.Height/2);

            textureMuzzleFlash = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Weapons/AssaultRifleMuzzleFlash");
            // The muzzle flash pivots a third of the way across its width, not at its center.
            textureMuzzleFlashOrigin = new Vector2(textureMuzzleFlash.Width / 3, textureMuzzleFlash.Height / 2);
        }

        public override void Reload()
        {
            SoundManagerInGame.Instance.PlaySound(SoundInGame.AssaultRifleReload);
            base.Reload();
        }

        public override void Update(GameTime gameTime, Vector2 playerPosition, Vector2 firingDirection, Vector2 flashDirection, int side)
        {
            base.Update(gameTime, playerPosition, firingDirection, flashDirection, side);

            // Outside firing, the else branch primes the timer past rateOfFire, so the first frame
            // of the next burst fires at once instead of waiting a full interval.
            if (IsFiring && !isReloading)
            {
                // Both aim vectors get their Y negated, so an input of (0.6, 0.8) becomes (0.6,
                // -0.8), which points upward in screen space where Y grows downward.
                firingDirection.Y = firingDirection.Y * -1;
                flashDirection.Y = flashDirection.Y * -1;

                // maxDiffFlash shifts the spawn point sideways by aim: for side 1, an aim X of 0.3
                // gives -10 and 0.02 gives -21, while 0.07, or 0.5 and above, keeps +10.
                int maxDiffFlash = 10 * side; //If not aiming tron

                Vector2 newDirection = firingDirection;
                if (newDirection == Vector2.Zero) 
                {
                    newDirection = new Vector2(side, 0);
                    firingDirection = new Vector2(side, 0);
                    flashDirection = new Vector2(side, 0);
                }

                // Pour les gauchers qui vise tres bas
                if (Math.Abs(firingDirection.X) < 0.5f && Math.Abs(firingDirection.X) > 0.1)
                {
                    maxDiffFlash = 10 * -side;
                }
                // Pour les droitiers qui vise tres haut
                else if (Math.Abs(firingDirection.X) < 0.05f)
                {
                    maxDiffFlash = 21 * -side;
                }

                // The jitter changes only newDirection, the path the bullet travels; rotation and
                // the flash still follow the unjittered aim.
                newDirection.Y += RandomRecoil();
                newDirection.X += RandomRecoil();

                rotation = SignedAngle(new Vector2(1, 0), firingDirection);
                // The spawn point below adds the sideways offset to the flash direction scaled by
                // 55 across and 90 down; e.g. a player at (100, 200) with flash (1, 0) and offset
                // 10 gives (165, 210).
                flashRotation = SignedAngle(new Vector2(1, 0), flashDirection);
                // Bullets position
                bulletPosition = new Vector2(playerPosition.X + maxDiffFlash + flashDirection.X * 55, 
                                             playerPosition.Y + flashDirection.Y * 90 + 10.0f);

                // Instance bullets when firing
                timerShooting += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                if (timerShooting > rateOfFire)
                {
                    // The first idle bullet is reused; if all are in flight, none launches and the
                    // shot count stays, but the flash still shows.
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

                // The flash shows for just over 50 ms per shot.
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
            base.Draw(gameTime);

            if (shooting == true)
            {
                Matrix transfoMatrix = Camera.Instance.CreateTransfoMatrix();

                GameInfo.Instance.ScreenManager.SpriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.Additive, null, null, null, null, transfoMatrix);

                GameInfo.Instance.ScreenManager.SpriteBatch.Draw(textureFlash, bulletPosition, null, Color.Coral, flashRotation, textureFlashOrigin, 3.0f, SpriteEffects.None, 0);

                GameInfo.Instance.ScreenManager.SpriteBatch.End();

                GameInfo.Instance.ScreenManager.SpriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.Additive, null, null, null, null, transfoMatrix);

                GameInfo.Instance.ScreenManager.SpriteBatch.Draw(textureMuzzleFlash, bulletPosition, null, Color.White, flashRotation, textureMuzzleFlashOrigin, 1.0f, SpriteEffects.None, 0);

                GameInfo.Instance.ScreenManager.SpriteBatch.End();
            }
        }
    }
}
