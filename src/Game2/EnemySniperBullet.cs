using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Game2
{
    /// <summary>
    /// A pooled enemy sniper round: it is built inactive and fired later through Reset.
    /// </summary>
    class EnemySniperBullet : Bullet
    {
        private bool isSpecial;

        //Constructeur
        public EnemySniperBullet(Vector2 position, Vector2 direction, float damage, float speed, float angle, int side, float time, int id) : base(position, direction, damage, speed, angle, side, time, id)
        {
            //on charge la texture
            texture = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Weapons/EnemySniperRifleBullet");
            // on recup l'origin en faiasnt la moitier de la longeur et de la hauteur de la texture
            origin = new Vector2(texture.Width / 2, texture.Height / 2);
            //On construit la Geom
            geom = new Geom();
            // The rectangle is built from the texture before the position is assigned below.
            geom.CreateRectangleGeom(texture, geom.position);
            //On abonne la geom a son delegue de collisions
            geom.OnCollision += OnCollision;
            //On set l'angle a l'angle passe en parametre
            geom.angle = angle;
            // Team 0: PhysicManager skips every pair on the same team, so this never hits other
            // team-0 geoms.
            geom.team = 0;
            //on met les positions a celles passees en param
            geom.position = position;
            // PhysicManager matches this exact name to test the bullet's centre point against line
            // geoms.
            geom.name = GeomName.EnemyBullet;
            // Other geoms must list category 3, or this bullet must list theirs, for a collision
            // to be checked.
            geom.collisionCategory = Category.EnemyBullet;

            SetEnemyCategories();

            // The tag lets the other side's collision handler reach this bullet from the geom.
            geom.tag = this;

            //Le bullet reste inactif tant qu'il n'est pas tire
            Active = false;
        }

        public override void Reset(Vector2 position, Vector2 direction, float damage, float speed, float angle, int side, float time, int id)
        {
            base.Reset(position, direction, damage, speed, angle, side, time, id);

            SoundManagerInGame.Instance.PlaySound(SoundInGame.EnemySniperRifleFire);
        }

        public override void Reset(Vector2 position, Vector2 direction, float damage, float speed, float angle, int side, float time, int id, bool isSpecial)
        {
            // Stored before base.Reset runs. This overload plays the special firing sound instead
            // of the normal one.
            this.isSpecial = isSpecial;

            base.Reset(position, direction, damage, speed, angle, side, time, id);

            SoundManagerInGame.Instance.PlaySound(SoundInGame.SniperRifleFireSpecial);
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
        }

        public override void Deactivate()
        {
            base.Deactivate();
        }

        //Explode
        //parameters: none
        //Return type: void
        private void Explode()
        {
            //On deactivate le missile
            Deactivate();
        }

        //OnCollision
        //parameters: Geom geom1, Geom geom2
        //return type: void

        //Delegue de collisions qui call la methode pour Deactivate le missile si il collisione
        private void OnCollision(Geom geom1, Geom geom2)
        {
            //On appel la method qui Deactivate le missile
            Explode();

            //On indique a l'autre geom que elle ne collisionne plus
            geom2.Colliding = false;
        }

    }
}
