using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Game2
{
    /// <summary>
    /// A pooled enemy cannon shell that falls along a growing gravity arc.
    /// </summary>
    class EnemyCanonBullet : Bullet
    {
        //variables
        private float gravity;

        //Constructeur
        public EnemyCanonBullet(Vector2 position, Vector2 direction, float damage, float speed, float angle, int side, float time, int id) : base(position, direction, damage, speed, angle, side, time, id)
        {
            //on charge la texture
            texture = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Weapons/EnemyCanonBullet");
            // on recup l'origin en faiasnt la moitier de la longeur et de la hauteur de la texture
            origin = new Vector2(texture.Width / 2, texture.Height / 2);
            //On construit la Geom
            geom = new Geom();
            geom.CreateRectangleGeom(texture, geom.position);
            //On abonne la geom a son delegue de collisions
            geom.OnCollision += OnCollision;
            //On set l'angle a l'angle passe en parametre
            geom.angle = angle;
            geom.team = 0;
            //on met les positions a celles passees en param
            geom.position = position;
            // The same name as the sniper round, so it is also tested against line geoms by point.
            geom.name = GeomName.EnemyBullet;
            geom.collisionCategory = Category.EnemyBullet;

            SetEnemyCategories();

            geom.tag = this;

            //Le bullet reste inactif tant qu'il n'est pas tire
            Active = false;
        }

        public override void Reset(Vector2 position, Vector2 direction, float damage, float speed, float angle, int side, float time, int id)
        {
            //On remet la gravite a sa valeur initiale
            gravity = 3.5f;

            base.Reset(position, direction, damage, speed, angle, side, time, id);

            SoundManagerInGame.Instance.PlaySound(SoundInGame.ArtilleryFire);
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            // The fall grows by 0.1 each update, counted per update rather than per second. After
            // 10 updates the shell has dropped 3.5*10 + 0.1*55 = 40.5 pixels beyond what
            // base.Update moved it.
            gravity += 0.1f;

            //On fait tomber le sprite en utilisant la gravite
            geom.position += new Vector2(0, gravity);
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
