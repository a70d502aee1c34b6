/*
 * A player shotgun pellet that, on hitting anything except an explosive, awards 21 points to the
 * player at index id, stops colliding and explodes. Without a power-up it turns inactive at once.
 * With powerUpActive it plays an explosion animation and stays active until that finishes. Reset
 * clears the exploded flag so the same pellet can be fired again.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Game2{
	class ShotgunBullet : Bullet {
		AnimationPlayer animPlayer;
		Animation animExplode;

		public ShotgunBullet (Vector2 position, Vector2 direction, float damage, float speed, float angle, int side, float time, int id)
			: base (position, direction, damage, speed, angle, side, time, id) {

			texture = GameInfo.Instance.inGameContent.Load<Texture2D> ("Sprites/Weapons/ShotgunBullet");
			origin = new Vector2 (texture.Width / 2, texture.Height / 2);
			geom = new Geom ();
			// geom.position is read from the new geom here; the real position is assigned a few
			// lines below.
			geom.CreateRectangleGeom (texture, geom.position);
			geom.OnCollision += OnCollision;
			geom.angle = angle;
			geom.team = 0;
			geom.position = position;
			geom.name = GeomName.PlayerBullet;
			geom.collisionCategory = Category.PlayerBullet;
			SetPlayerCategories ();
			geom.tag = this;
			Active = false;
			animPlayer = new AnimationPlayer ();
			animExplode = new Animation (GameInfo.Instance.inGameContent.Load<Texture2D> ("Sprites/Weapons/bulletExplosion"), 49, 10, false, 7, 7);
			animPlayer.Animation = animExplode;
		}

		public override void Reset (Vector2 position, Vector2 direction, float damage, float speed, float angle, int side, float time, int id) {
			exploded = false;
			base.Reset (position, direction, damage, speed, angle, side, time, id);
		}

		public override void Update (GameTime gameTime) {

			// The animation advances whenever it is unfinished, not only after an explosion.
			if (!animPlayer.Animation.isFinished) {
				animPlayer.Update (gameTime);
			}

			// Once exploded, the pellet turns inactive only after the animation finishes.
			if (exploded) {
				if (animPlayer.Animation.isFinished) {
					if (Active) {
						Active = false;
					}
				}
			}

			base.Update (gameTime);
		}

		public override void Draw (GameTime gameTime) {

			if (powerUpActive) {
				if (!animPlayer.Animation.isFinished) {
					animPlayer.Draw (geom.position, Color.White, 0, 1, SpriteEffects.None);
				}
			}
			base.Draw (gameTime);
		}

		/// <summary>
		/// Explode
		/// </summary>
		private void Explode () {
			exploded = true;
			if (powerUpActive) {
				animPlayer.PlayAnimation (animExplode);
				SoundManagerInGame.Instance.PlaySound (SoundInGame.BulletExplosion);
			} else {
				Active = false;
			}
			// In both cases the geom stops colliding at once, even while the animation still
			// plays.
			geom.Active = false;
		}

		private void OnCollision (Geom geom1, Geom geom2) {
			if (geom2.collisionCategory != Category.Explosive) {
				// id must index a player in playerInfo; every hit except an explosive scores 21
				// points.
				GameInfo.Instance.playerInfo [id].points += 21;
				Explode ();
				geom2.Colliding = false;
			}
		}
	}
}
