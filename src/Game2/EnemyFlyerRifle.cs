using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Game2
{
    /// <summary>
    /// Enemy rifle with a fixed pool of bullets built up front; firing reuses inactive bullets
    /// instead of allocating.
    /// </summary>
    class EnemyFlyerRifle : Weapon
    {
        public EnemyFlyerRifle(int nbOfAmmo, int rateOfFire, float precision, float bulletSpeed, float bulletDamage, int reloadTime, float bulletTime)
            : base(nbOfAmmo, rateOfFire, precision, bulletSpeed, bulletDamage, reloadTime, bulletTime)
        {
            // One bullet per round in the magazine, so the pool size equals the ammo count.
            for (int i = 0; i < nbOfAmmo; ++i)
                bulletList.Add(new EnemySniperBullet(Vector2.Zero, Vector2.Zero, bulletDamage, bulletSpeed, 0, 0, bulletTime, i));

            textureFlash = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Weapons/ShotFlash");
            textureFlashOrigin = new Vector2(textureFlash.Width / 2, textureFlash.Height / 2);
            textureMuzzleFlash = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Weapons/enemysnipermuzzle");
            textureMuzzleFlashOrigin = new Vector2(textureMuzzleFlash.Width / 2, textureMuzzleFlash.Height / 2);
        }

        //ajoute les bullet au manager d'objet
        public override void Activate()
        {
            for (int i = 0; i < bulletList.Count; ++i)
            {
                // Clears any removal mark set by Deactivate before the bullet is registered again.
                bulletList[i].geom.removeFromManager = false;
                bulletList[i].geom.Add();
            }

            base.Activate();
        }

        //enleve les bullet au manager d'objet
        public override void Deactivate()
        {
            base.Deactivate();

            for (int i = 0; i < bulletList.Count; ++i)
            {
                // Bullets are only marked for removal; the object manager drops them later.
                bulletList[i].geom.removeFromManager = true;
            }
        }

        //reload
        public override void Reload()
        {
            base.Reload();
        }

        //fait un update des bullet et des element dependant de l'arme
        public override void  Update(GameTime gameTime, Vector2 playerPosition, Vector2 firingDirection, Vector2 flashDirection, int side)
        {
            base.Update(gameTime, playerPosition, firingDirection, flashDirection, side);

            //si le joueur veut tirer et qu'il n'est pas en train de reload
            if (this.IsFiring && !this.isReloading)
            {
                // Normalising a zero vector would give NaN, so a zero aim is caught first and
                // replaced by a horizontal shot toward the side.
                Vector2 direction = firingDirection == Vector2.Zero ? Vector2.Zero : Vector2.Normalize(firingDirection);
                if (direction == Vector2.Zero)
                    direction = new Vector2(side, 0);

                //ajoute le recul a la direction du tir
                direction.Y += RandomRecoil();
                // Recoil is added after normalising, so the direction's length and the bullet
                // offset vary slightly per shot.
                direction.X += RandomRecoil();
                rotation = SignedAngle(new Vector2(1, 0), direction);

                //calcul la position de la balle
                bulletPosition = new Vector2(playerPosition.X + direction.X * 20, playerPosition.Y + (direction.Y * 20));

                // Accumulated only while firing; between bursts the timer is set past the rate so
                // the first shot fires at once.
                timerShooting += (float)gameTime.ElapsedGameTime.TotalMilliseconds;

                //si le joueur peut tirer
                if (timerShooting > this.rateOfFire)
                {
                    // When every bullet is in flight no shot fires, though the flash and timer
                    // reset still happen.
                    for (int i = 0; i < bulletList.Count; ++i)
                    {
                        //trouver la premiere bullet inactive
                        if (!bulletList[i].Active)
                        {
                            //shot a bullet that is not active
                            ++nbOfAmmoFired;
                            //ajout de la balle a la liste des balles tiré
                            activeBulletList.Add(bulletList[i]);

                            //tir
                            bulletList[i].Reset(bulletPosition, direction, bulletDamage, bulletSpeed, rotation, side, bulletTime, (activeBulletList.Count));

                            // Only one bullet leaves per rate-of-fire interval.
                            break;
                        }
                    }

                    shooting = true;
                    shoot = true;

                    timerShooting = 0;

                    //si le joueur doit recharger
                    if (nbOfAmmoFired == this.nbOfAmmo)
                        Reload();
                }
            }
            else
            {
                timerShooting = this.rateOfFire + 1;
            }

            //update flash d'arme
            if (shooting)
            {
                this.timerShot += (float)gameTime.ElapsedGameTime.TotalMilliseconds;

                // The muzzle flash stays visible for about 50 ms after each shot.
                if (this.timerShot > 50)
                {
                    this.timerShot = 0;
                    shoot = false;
                    shooting = false;
                }
            }
            //reset flash d'arme
            else
                this.timerShot = 0;

        }

        //fait un draw des elements dependant de l'arme
        public override void Draw(GameTime gameTime)
        {
            //dessine le flash d'arme
            if (shooting)
            {
                //creer la matrice de transformation
                Matrix cameraMatrix = Camera.Instance.CreateTransfoMatrix(1, 1);

                //commence le dessin
                GameInfo.Instance.ScreenManager.SpriteBatch.Begin(
                    SpriteSortMode.BackToFront,
                    BlendState.Additive,
                    null, null, null, null,
                    cameraMatrix);
                GameInfo.Instance.ScreenManager.SpriteBatch.Draw(textureFlash, bulletPosition, null, Color.White, rotation, textureFlashOrigin, 2,
                    SpriteEffects.None, 0);
                GameInfo.Instance.ScreenManager.SpriteBatch.Draw(textureMuzzleFlash, bulletPosition, null, Color.White, rotation, textureMuzzleFlashOrigin, 1,
                    SpriteEffects.None, 0);

                //finis le dessin
                GameInfo.Instance.ScreenManager.SpriteBatch.End();
            }


            base.Draw(gameTime);
        }
    }
}
