/*
 * Builds a player-category bullet whose collision shape is sized from its sprite, and Reset plays
 * the fire sound. A collision with anything other than an explosive credits 23 points to the
 * shooter's slot, turns off Colliding on both geoms and deactivates the bullet. Unlike the healing
 * bullet, a hit starts no particles and plays no hit sound.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Game2
{
    class SubmachineGunBullet : Bullet 
    {
        public bool freeze;

        public SubmachineGunBullet(Vector2 position, Vector2 direction, float damage, float speed, 
            float angle, int side, float time, int id)
            : base(position, direction, damage, speed, angle, side, time, id)
        {
            texture = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Weapons/SubmachineGunBullet");
            // Centre of the sprite, taken as integer halves: a 15 by 9 texture gives an origin of
            // (7, 4).
            origin = new Vector2(texture.Width / 2, texture.Height / 2);

            geom = new Geom();
            geom.CreateRectangleGeom(texture, geom.position);
            
            geom.OnCollision += OnCollision;
            
            geom.angle = angle;
            geom.team = 0;
            geom.position = position;
            // The name and the category are both set to the player-bullet values so that this geom
            // is classed like any other player bullet.
            geom.name = GeomName.PlayerBullet;
            geom.collisionCategory = Category.PlayerBullet;
            // Sets collision masks for a player bullet, after its category is set to PlayerBullet.
            SetPlayerCategories();
            geom.tag = this;
            // The bullet is created inactive, and Explode sets it back to inactive after a hit.
            Active = false;
        }

        public override void Reset(Vector2 position, Vector2 direction, float damage, float speed, 
            float angle, int side, float time, int id)
        {
            base.Reset(position, direction, damage, speed, angle, side, time, id);
            SoundManagerInGame.Instance.PlaySound(SoundInGame.SubmachineGunFire);
        }

        private void Explode()
        {
            // Both flags are cleared together, so the bullet's geom stops colliding and the bullet
            // stops being active at the same moment.
            geom.Colliding = false;
            Active = false;
        }

        private void OnCollision(Geom geom1, Geom geom2)
        {
            // Hits on explosives are ignored; the bullet stays live and no points are given.
            if(geom2.collisionCategory == Category.Explosive)
            {
                return;
            }


            // The points are credited before Explode runs, and id must be a valid playerInfo slot.
            // For example, three non-explosive hits add 69 points.
            GameInfo.Instance.playerInfo[id].points += 23;
            Explode();
            // The struck geom's Colliding flag is cleared as well, after the bullet itself has
            // been shut off.
            geom2.Colliding = false;
        }

    }
}
