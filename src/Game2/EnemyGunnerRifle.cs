/*
 * An enemy rifle that keeps a fixed pool of EnemyGunnerBullet objects, one per round, and reuses
 * them. Update, called each frame with the shooter's position and aim, adds up time while firing.
 * Once more than rateOfFire ms have passed, it resets the first inactive bullet at a point 95
 * units along the aim and puts it in activeBulletList. After nbOfAmmo shots it reloads. A short
 * shooting flag drives the muzzle flash in Draw, and Activate and Deactivate move the bullet geoms
 * in and out of the physics manager.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Game2{
	class EnemyGunnerRifle : Weapon {
		public EnemyGunnerRifle (int nbOfAmmo, int rateOfFire, float precision, float bulletSpeed, float bulletDamage, int reloadTime, float bulletTime)
				: base (nbOfAmmo, rateOfFire, precision, bulletSpeed, bulletDamage, reloadTime, bulletTime) {

			for (int i = 0; i < nbOfAmmo; i++) {
				// Pooled bullets start with zero position and direction; Reset fills these in when
				// one is fired.
				bulletList.Add (new EnemyGunnerBullet (Vector2.Zero, Vector2.Zero, bulletDamage, bulletSpeed, 0, 0, bulletTime, i));
			}

			textureFlash = GameInfo.Instance.inGameContent.Load<Texture2D> ("Sprites/Weapons/ShotFlash");
			textureFlashOrigin = new Vector2 (textureFlash.Width / 2, textureFlash.Height / 2);

			textureMuzzleFlash = GameInfo.Instance.inGameContent.Load<Texture2D> ("Sprites/Weapons/enemygunnermuzzle");
			textureMuzzleFlashOrigin = new Vector2 (textureMuzzleFlash.Width / 2, textureMuzzleFlash.Height / 2);
		}

		/// <summary>
		/// Activates the bullets geom
		/// </summary>
		public override void Activate () {
			for (int i = 0; i < bulletList.Count; i++) {
				// The removal mark set by Deactivate is cleared before the geom is added back.
				bulletList [i].geom.removeFromManager = false;
				bulletList [i].geom.Add ();
			}

			base.Activate ();
		}

		/// <summary>
		/// Deactivates the bullets geom
		/// </summary>
		public override void Deactivate () {
			base.Deactivate ();

			for (int i = 0; i < bulletList.Count; i++) {
				bulletList [i].geom.removeFromManager = true;
			}
		}

		public override void Reload () {
			base.Reload ();
		}

		public override void Update (GameTime gameTime, Vector2 playerPosition, Vector2 firingDirection, Vector2 flashDirection, int side) {

			base.Update (gameTime, playerPosition, firingDirection, flashDirection, side);

			if (IsFiring && !isReloading) {
				// Normalizing a zero vector would yield NaN components, so a zero aim is caught
				// first and replaced by a horizontal shot toward the side.
				Vector2 direction = firingDirection == Vector2.Zero ? Vector2.Zero : Vector2.Normalize (firingDirection);
				if (direction == Vector2.Zero) {
					direction = new Vector2 (side, 0);
				}

				// Recoil is added after normalizing, so the final direction need not be unit
				// length.
				direction.Y += RandomRecoil ();
				direction.X += RandomRecoil ();

				rotation = SignedAngle (new Vector2 (1, 0), direction);
				// Without recoil, aim (1, 0) from (100, 200) puts the muzzle at (195, 185): 95
				// along the aim and 15 higher.
				bulletPosition = new Vector2 (playerPosition.X + ( direction.X * 95f), playerPosition.Y + (direction.Y * 95f) - 15f);

				timerShooting += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
				// Aim and recoil change every frame, but a bullet leaves only when the summed time
				// exceeds rateOfFire.
				if (timerShooting > rateOfFire) {
					for (int i = 0; i < bulletList.Count; i++) {
						// Takes the first free bullet; if all are in flight none leaves, yet the
						// flash and timer reset below still happen.
						if (!bulletList[i].Active) {
							nbOfAmmoFired++;

							activeBulletList.Add (bulletList [i]);
							// The id passed is the active list's count after this bullet was
							// added.
							bulletList [i].Reset (bulletPosition, direction, bulletDamage, bulletSpeed, rotation, side, bulletTime, activeBulletList.Count);
							break;
						}
					}

					shooting = true;
					shoot = true;
					timerShooting = 0;

					// With 6 rounds the sixth bullet fired triggers the reload.
					if (nbOfAmmoFired == nbOfAmmo) {
						Reload ();
					}
				}
			} else {
				// Setting the timer past rateOfFire makes the next frame with the trigger held
				// shoot at once.
				timerShooting = rateOfFire + 1;
			}

			if (shooting) {
				timerShot += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
				// The flash stays up for just over 50 ms after each shot.
				if (timerShot > 50f) {
					timerShot = 0;
					shoot = false;
					shooting = false;
				}
			} else {
				timerShot = 0;
			}

		}

		public override void Draw (GameTime gameTime) {

			if (shooting) {
				Matrix transfoMatrix = Camera.Instance.CreateTransfoMatrix (1, 1);
				// Additive blending lets the flash sprites brighten what lies behind them.
				GameInfo.Instance.ScreenManager.SpriteBatch.Begin (SpriteSortMode.Immediate, BlendState.Additive, null, null, null, null, transfoMatrix);
				GameInfo.Instance.ScreenManager.SpriteBatch.Draw (textureFlash, bulletPosition, null, Color.White, rotation, textureFlashOrigin, 2, SpriteEffects.None,  0);
				GameInfo.Instance.ScreenManager.SpriteBatch.Draw (textureMuzzleFlash, bulletPosition, null, Color.White, rotation, textureMuzzleFlashOrigin, 1, SpriteEffects.None,  0);
				GameInfo.Instance.ScreenManager.SpriteBatch.End ();
			}

			base.Draw (gameTime);
		}
	}
}
