/*
 * Weapon that fires a fan of nbOfAmmo bullets each time its rate-of-fire timer runs out, drawing
 * every bullet from a pool made at construction. Update aims with a firing-direction vector, while
 * UpdateFromRotation first turns a rotation angle into that vector and then runs the same firing
 * logic. Activate adds the pooled bullet geoms to the manager and Deactivate flags them for
 * removal.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;

namespace Game2
{
    class EarGun : Weapon
    {
        public bool playSound;
        public EarGun(int nbOfAmmo, int rateOfFire, float precision, float bulletSpeed, float bulletDamage, int reloadTime, float bulletTime) : base(nbOfAmmo, rateOfFire, precision, bulletSpeed, bulletDamage, reloadTime, bulletTime)
        {
            // The pool holds four times nbOfAmmo bullets so several fans can be in flight before
            // no inactive bullet is left; each gets its index i.
            for (int i = 0; i < nbOfAmmo * 4; i++)
            {
                bulletList.Add(new HeadBullet(Vector2.Zero, Vector2.Zero, bulletDamage, bulletSpeed, 0, 0, bulletTime, i));
            }
        }
        public override void Activate()
        {
            for (int i = 0; i < bulletList.Count; i++)
            {
                bulletList[i].geom.removeFromManager = false;
                // Every pooled geom is added again with its removal flag cleared, undoing what
                // Deactivate set.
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


        public override void Update(GameTime gameTime, Vector2 playerPosition, Vector2 firingDirection, Vector2 flashDirection,int side)
        {
            base.Update(gameTime, playerPosition, firingDirection,flashDirection, side);
            
            // When not firing, the else branch keeps timerShooting above rateOfFire, so the first
            // frame of firing shoots at once.
            if (IsFiring&& !isReloading)
            {
                timerShooting += (float)gameTime.ElapsedGameTime.TotalMilliseconds;

                if (timerShooting > rateOfFire)
                {
                    // The fan covers 0.5 radians in nbOfAmmo steps, starting 0.2 rad off: with
                    // nbOfAmmo 2 the step is 0.25 and the two offsets are -0.2 and 0.05 rad.
                    float angle = 0.5f / nbOfAmmo;
                    for (int j = 0; j < nbOfAmmo; j++)
                    {
                        // Every bullet starts from (1, 0.8) and is rotated by its fan offset minus
                        // the value base.SignedAngle gives for firingDirection and that vector.
                        Vector2 direction = new Vector2(1, 0.8f);
                        float radianAngle = base.SignedAngle(firingDirection, direction);
                        Matrix rotate = new Matrix();
                        rotate = Matrix.CreateRotationZ((angle) * (j)-0.2f - radianAngle);
                        direction = Vector2.Transform(direction, rotate);
                        direction.Normalize();
                        timerShooting += (float)gameTime.ElapsedGameTime.TotalMilliseconds;

                        // Takes the first inactive pooled bullet; if all are in flight, this
                        // bullet of the fan is not fired, yet the flags and timer below are still
                        // set.
                        for (int i = 0; i < bulletList.Count; i++)
                        {
                            if (!bulletList[i].Active)
                            {
                                nbOfAmmoFired++;
                                activeBulletList.Add(bulletList[i]);

                                // Each bullet spawns 270 units out from playerPosition along its
                                // own direction, so the fan starts on an arc around the shooter;
                                // playSound is handed on to Reset.
                                bulletList[i].Reset(new Vector2(playerPosition.X + direction.X * 270, playerPosition.Y + direction.Y * 270),direction, bulletDamage, bulletSpeed, 0, side, bulletTime, activeBulletList.Count, playSound);
                                break;
                            }
                        }
                        shooting = true;
                        shoot = true;
                        // Reset inside the fan loop, so the time added above is dropped and the
                        // next fan waits a full rateOfFire.
                        timerShooting = 0;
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

        /// <summary>
        /// The firingDirection argument is overwritten from rot, so only rot aims the fan, and no
        /// flash direction reaches the base update.
        /// </summary>
        public void UpdateFromRotation(GameTime gameTime, Vector2 playerPosition, Vector2 firingDirection, int side,float rot)
        {
            firingDirection = RotationToDirection(rot);

            base.Update(gameTime, playerPosition, firingDirection, Vector2.Zero, side);

            if (IsFiring && !isReloading)
            {
                timerShooting += (float)gameTime.ElapsedGameTime.TotalMilliseconds;

                if (timerShooting > rateOfFire)
                {
                    float angle = 0.5f / nbOfAmmo;
                    for (int j = 0; j < nbOfAmmo; j++)
                    {
                        Vector2 direction = new Vector2(1, 0.8f);
                        float radianAngle = base.SignedAngle(firingDirection, direction);
                        Matrix rotate = new Matrix();
                        rotate = Matrix.CreateRotationZ((angle) * (j)-0.2f - radianAngle);
                        direction = Vector2.Transform(direction, rotate);
                        direction.Normalize();
                        timerShooting += (float)gameTime.ElapsedGameTime.TotalMilliseconds;

                        for (int i = 0; i < bulletList.Count; i++)
                        {
                            if (!bulletList[i].Active)
                            {
                                nbOfAmmoFired++;
                                activeBulletList.Add(bulletList[i]);

                                bulletList[i].Reset(new Vector2(playerPosition.X + direction.X * 270, playerPosition.Y + direction.Y * 270), direction, bulletDamage, bulletSpeed, 0, side, bulletTime, activeBulletList.Count, playSound);
                                break;
                            }
                        }
                        shooting = true;
                        shoot = true;
                        timerShooting = 0;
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
        /// <summary>
        /// Returns (-sin a, cos a), since sin(a + π) = -sin a and -cos(a + π) = cos a: 0 gives (0,
        /// 1) and π/2 gives (-1, 0), matching EarShooter, which measures its angle from (0, 1).
        /// </summary>
        public Vector2 RotationToDirection(float angle)
        {
            angle = angle+MathHelper.Pi;
            float x =(float)Math.Sin(angle);
            float y =(float)Math.Cos(angle);

            y = y* -1;
            return new Vector2(x, y);
        }
    }
}
