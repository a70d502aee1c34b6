/*
 * A grenade shot that collides as a player bullet, gives points to the firing player on a hit and
 * then deactivates. The constructor loads the grenade sprite, builds a rectangle collision shape
 * around it and registers OnCollision for it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Game2
{
    class GrenadeBullet : Bullet
    {

        public GrenadeBullet(Vector2 position, Vector2 direction, float damage, float speed, float angle, int side, float time, int id)
            : base(position, direction, damage, speed, angle, side, time, id)
        {
            texture = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Weapons/Grenade");
            // Centre of the sprite, used as its draw and rotation origin.
            origin = new Vector2(texture.Width / 2, texture.Height / 2);

            geom = new Geom();
            // The shape is sized from the texture; its position is assigned a few lines below.
            geom.CreateRectangleGeom(texture, geom.position);
            geom.OnCollision += OnCollision;
            geom.angle = angle;
            geom.team = 0;
            geom.position = position;
            // PlayerBullet with player categories, so it collides as a player shot.
            geom.name = GeomName.PlayerBullet;
            geom.collisionCategory = Category.PlayerBullet;
            SetPlayerCategories();
            geom.tag = this;

            // Starts inactive.
            Active = false;
        }

        /// <summary>
        /// Adds no grenade-specific setup, and the texture and shape built in the constructor are
        /// not rebuilt here.
        /// </summary>
        public override void Reset(Vector2 position, Vector2 direction, float damage, float speed, float angle, int side, float time, int id)
        {
            base.Reset(position, direction, damage, speed, angle, side, time, id);
        }

        private void Explode()
        {
            Active = false;
        }

        private void OnCollision(Geom geom1, Geom geom2)
        {
            // Skips explosives, the enemy grenade blast, so that blast neither scores nor consumes
            // this grenade.
            if(geom2.collisionCategory == Category.Explosive)
                return;
            // id indexes the players' info, so it must be a valid player number. Every
            // non-explosive contact adds 55 points, then deactivates the grenade and clears
            // Colliding on the other shape.
            GameInfo.Instance.playerInfo[id].points += 55;
            Explode();
            geom2.Colliding = false;
        }
    }
}
