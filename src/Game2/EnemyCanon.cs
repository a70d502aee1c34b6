/*
 * Enemy cannon weapon that launches pooled bullets along a fixed diagonal, half a unit toward side
 * and -1 on Y, and plays a muzzle animation. Activate and Deactivate register the bullets' geoms
 * or flag them for removal. While firing and not reloading, Update launches the first idle bullet
 * each time the fire timer passes rateOfFire, and it reloads after nbOfAmmo launches. Draw shows
 * the flash and the muzzle fire at the last launch point until the animation finishes.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Game2
{
    class EnemyCanon : Weapon
    {
        /// <summary>
        /// Muzzle animation and its player. The animation restarts on each launch and is updated
        /// and drawn only until it finishes.
        /// </summary>
        Animation muzzleAnim;
        AnimationPlayer animPlayer;
        SpriteEffects effect;

        public EnemyCanon(int nbOfAmmo, int rateOfFire, float precision, float bulletSpeed, float bulletDamage, int reloadTime, float bulletTime)
            : base(nbOfAmmo, rateOfFire, precision, bulletSpeed, bulletDamage, reloadTime, bulletTime)
        {
            // One bullet per round, created idle at the origin; Reset places each one when it is
            // launched.
            for (int i = 0; i < nbOfAmmo; i++)
            {
                bulletList.Add(new EnemyCanonBullet(Vector2.Zero, Vector2.Zero, bulletDamage, bulletSpeed, 0, 0, bulletTime, i));
            }
            animPlayer = new AnimationPlayer();
            muzzleAnim = new Animation(GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Weapons/canonfire"), 16, 20, false, 4, 4);

            textureFlash = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Weapons/ShotFlash");
            textureFlashOrigin = new Vector2(textureFlash.Width / 2, textureFlash.Height / 2);
        }
        public override void Activate()
        {
            for (int i = 0; i < bulletList.Count; i++)
            {
                // Clearing removeFromManager first lets each geom be registered again after
                // Deactivate has flagged it.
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

            hasShot = false;

            if (IsFiring && !isReloading)
            {
                // Aim ignores firingDirection. Recoil jitter is added to both axes, and the angle
                // from +X is passed to Reset.
                Vector2 direction = new Vector2(0.5f * side, -1);
                direction.Y += RandomRecoil();
                direction.X += RandomRecoil();

                float newAngle = SignedAngle(new Vector2(1, 0), direction);

                timerShooting += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                if (timerShooting > rateOfFire)
                {
                    for (int i = 0; i < bulletList.Count; i++)
                    {
                        if (!bulletList[i].Active)
                        {
                            bulletPosition = new Vector2(playerPosition.X + (70 * side), playerPosition.Y - 35);

                            nbOfAmmoFired += 1;

                            // Random.Next leaves out the upper bound, so a speed of 20 gives an
                            // integer from 16 to 23.
                            int randomBulletSpeed = random.Next((int)bulletSpeed - 4, (int)bulletSpeed + 4);

                            // The bullet is added to the active list before Reset, so it receives
                            // the new list count.
                            activeBulletList.Add(bulletList[i]);
                            bulletList[i].Reset(bulletPosition, direction, bulletDamage, randomBulletSpeed, newAngle, side, bulletTime, activeBulletList.Count);
                            animPlayer.PlayAnimation(muzzleAnim);
                            break;
                        }
                    }
                    shooting = true;
                    shoot = true;
                    hasShot = true;
                    timerShooting = 0;
                    // nbOfAmmoFired grows only when a bullet is actually launched. The flags and
                    // the timer reset above still run when every bullet is busy.
                    if (nbOfAmmoFired == nbOfAmmo)
                    {
                        Reload();
                    }
                }
            }
            else
            {
                // Priming the timer past rateOfFire makes the first firing update shoot at once
                // instead of waiting a full interval.
                timerShooting = rateOfFire + 1;
            }

            if (shooting)
            {
                timerShot += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                // shooting, and with it the flash in Draw, lasts just over 50 ms after each shot.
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

            if (!muzzleAnim.isFinished)
            {
                animPlayer.Update(gameTime);
            }
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
            if (side == 1)
            {
                effect = SpriteEffects.FlipHorizontally;
            }
            else
            {
                effect = SpriteEffects.None;
            }
            if (!muzzleAnim.isFinished)
            {
                Matrix transfoMatrix = Camera.Instance.CreateTransfoMatrix(1f, 1f);
                // Additive blending with the camera transform, used only while the muzzle
                // animation runs.
                GameInfo.Instance.ScreenManager.SpriteBatch.Begin(SpriteSortMode.Immediate, BlendState.Additive,
                           null, null, null, null, transfoMatrix);
                if (shooting)
                {
                    // The flash is drawn at three times its size, centred on its texture origin,
                    // at the last launch point.
                    GameInfo.Instance.ScreenManager.SpriteBatch.Draw(textureFlash, bulletPosition, null, Color.White, rotation, textureFlashOrigin, 3, SpriteEffects.None, 0);
                }
                animPlayer.Draw(bulletPosition, Color.White, 0, 1, effect);
                GameInfo.Instance.ScreenManager.SpriteBatch.End();
            }
        }
    }
}
