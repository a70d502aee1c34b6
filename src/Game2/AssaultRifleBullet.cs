/*
 * Defines a player bullet for the assault rifle. The constructor builds its collision shape once
 * and leaves the bullet inactive, and Reset reuses it for each shot and plays the firing sound. A
 * collision with anything other than an enemy bullet deactivates it and credits the firing player
 * with points.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Game2
{
    class AssaultRifleBullet : Bullet
    {
        public AssaultRifleBullet(Vector2 position, Vector2 direction, float damage, float speed, float angle, int side, float time, int id)
            : base(position, direction, damage, speed,angle, side, time, id)
        {
            texture = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Weapons/AssaultRifleBullet");
            origin = new Vector2(texture.Width / 2, texture.Height / 2);

            geom = new Geom();

            geom.CreateRectangleGeom(texture, geom.position);
            geom.OnCollision += OnCollision;

            geom.angle = angle;
            geom.team = Team.Player;

            geom.position = position;

            geom.name = GeomName.PlayerBullet;
            geom.collisionCategory = Category.PlayerBullet;
            SetPlayerCategories();

            geom.tag = this;

            Active = false;
        }

        public override void Reset(Vector2 position, Vector2 direction, float damage, float speed, float angle, int side, float time, int id)
        {
            base.Reset(position, direction, damage, speed, angle, side, time, id);

            SoundManagerInGame.Instance.PlaySound(SoundInGame.AssaultRifleFire);
        }

        private void Explode()
        {
            Active = false;
        }

        private void OnCollision(Geom geom1, Geom geom2)
        {
            // Enemy bullets pass through without ending this bullet or scoring.
            if (geom2.collisionCategory == Category.EnemyBullet)
                return;

            Explode();

            // id is used directly as the index into playerInfo, so it must name an existing player
            // slot; each qualifying hit adds 33 points.
            GameInfo.Instance.playerInfo[id].points += 33;

            geom2.Colliding = false;
        }
    }
}
