/*
 * A destructible bridge trigger placed on a tile cell, with 30 points of life. Player bullets
 * subtract their damage and barrel hits subtract 100 divided by distance. At zero life it turns
 * inactive, plays an explosion and a sound, and asks the level to activate the trigger with its
 * id. The level must call Update and Draw each frame so the explosion animates.
 */
using Microsoft.Xna.Framework;using Microsoft.Xna.Framework.Graphics;
namespace Game2 {
class BridgeTrigger : DrawableComponent, ITrigger {

	private Level level;
	private Explosion explosion;
	/// <summary>
	/// Bullet damage is subtracted directly; a barrel 50 units away takes 100 / 50 = 2, and closer
	/// barrels take more.
	/// </summary>
	private float life = 30f;

	public BridgeTrigger (int x, int y, int id, Level level) {
		this.id = id;
		this.level = level;

		explosion = new Explosion ();

		texture = GameInfo.Instance.inGameContent.Load<Texture2D> ("Sprites/Tiles/bridgetrigger");
		origin = new Vector2 (texture.Width / 2, 0);

		geom = new Geom ();
		// The geom is placed at the cell's pixel position, x times Tile.Width and y times
		// Tile.Height, so x and y are tile coordinates, not pixels.
		geom.CreateRectangleGeom (texture, 
			new Vector2 (Tile.Width * x, Tile.Height * y),
			new Vector2 (0, texture.Height / 2));
		geom.OnCollision += OnCollision;
		geom.collisionCategory = Category.BridgeTrigger;
		geom.CollidesWith.Add (Category.PlayerBullet);
		geom.name = GeomName.BridgeTrigger;
		geom.Active = true;
	}

	public void Activate () {
		explosion.Explode (geom.position, 0.6f, 1);
		SoundManagerInGame.Instance.PlaySound (SoundInGame.BarelExplosion);
		// The id is this trigger's index in the level's list, which Level2 uses to pick the bridge
		// at the same index.
		level.ActivateTrigger (id);
	}

	public override void Update (GameTime gameTime) {
		explosion.Update (gameTime);
		base.Update (gameTime);
	}

	public override void Draw (GameTime gameTime) {
		explosion.Draw (gameTime);
		base.Draw (gameTime);
	}

	private void OnCollision (Geom geom1, Geom geom2) {

		if (geom2.name == GeomName.PlayerBullet) {
			ParticleManager.Instance.sparkEmitter.Reset (geom2.position, Vector2.Zero);
			ParticleManager.Instance.sparkEmitter.Start ();

			life -= ((Bullet)(geom2.tag)).damage;
			SoundManagerInGame.Instance.PlaySound (SoundInGame.BulletImpactRobot);
		} else if (geom2.name == GeomName.Barrel) {

			Vector2 delta = geom2.position - geom1.position;
			float distance = delta.Length ();
			life -= 1 * (1 / distance) * 100;
		}

		// Active is cleared before Activate so the trigger stops counting as active while its
		// explosion plays.
		if (life <= 0) {
			Active = false;
			Activate ();
		}
	}
}
}
