using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Game2
{
    /// <summary>
    /// Timed line-shaped shield placed in front of the player that blocks colliding bullets and
    /// gives 99 points per hit.
    /// </summary>
    class Shield : Special
    {
        private int distanceFromPlayer;

        public int length;

        //points a une distance length/2 du centre du shield
        public Vector2 pt1, pt2;

        //geometry en forme de ligne
        private Geom geom;

        //texture et animation lorsque le shield est active
        private Texture2D texture;
        private Animation anim;
        private AnimationPlayer animPlayer;
        
        public Shield(int distanceFromPlayer, int length, int reloadDelay, int duration, int id) : base(reloadDelay, duration, id)
        {
            this.distanceFromPlayer = distanceFromPlayer;
            this.texture = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Weapons/Shield");

            //dimension de la geometry shield
            Texture2D geomTexture = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Weapons/shieldGeom");
            // The collision length is the shield geometry texture's longer side, replacing the
            // length argument.
            this.length = Math.Max(geomTexture.Width, geomTexture.Height);
            geom = new Geom();
            // A shield that reacts only to enemy bullets.
            geom.collisionCategory = Category.Shield;
            geom.CollidesWith.Add(Category.EnemyBullet);
            geom.name = GeomName.Shield;
            geom.isLine = true;
            geom.Active = false;
            geom.OnCollision += this.OnCollision;

            animPlayer = new AnimationPlayer();
            anim = new Animation(texture, 44, 50, true, 11, 4);
        }

        //activation du shield
        public override void Activate()
        {
            base.Activate();
            // The base may refuse activation, for example while reloading, so sound and collision
            // start only when it succeeds.
            if (active)
            {
                SoundManagerInGame.Instance.PlaySound(SoundInGame.Shield1);
                geom.Active = true;
                animPlayer.PlayAnimation(anim);
            }
        }

        //desactive le shield
        public override void Deactivate()
        {
            SoundManagerInGame.Instance.PlaySound(SoundInGame.Shield2);
            geom.Active = false;
            timerActive = 0;
            animPlayer.StopAnimation();
            base.Deactivate();
        }

        public override void Update(GameTime gameTime, Vector2 position, int side, Vector2 direction)
        {
            base.Update(gameTime, position, side, direction);

            //si le shield est pas actif on update pas
            if (geom.Active == false)
                return;

            animPlayer.Update(gameTime);

            //calcul le vecteur directionnel du shield
            geom.angle = -SignedAngle(new Vector2(1, 0), direction);

            //calcul les points de geom a partir de la position du player
            geom.position = position;
            if (direction == Vector2.Zero)
            {
                direction = new Vector2(side, 0);
                geom.position.X += side * distanceFromPlayer;
            }
            else
            {
                // Screen Y points down, hence the Y offset is subtracted when placing the shield.
                direction = Vector2.Normalize(direction);
                geom.position.X += direction.X * distanceFromPlayer;
                geom.position.Y += -direction.Y * distanceFromPlayer;
            }
            // The perpendicular to the aim; the two ends sit length/2 either side of the centre
            // along it.
            Vector2 normVector = new Vector2(direction.Y, -direction.X);
            pt1 = new Vector2(geom.position.X - normVector.X * length / 2, geom.position.Y + normVector.Y * length / 2);
            pt2 = new Vector2(geom.position.X + normVector.X * length / 2, geom.position.Y - normVector.Y * length / 2);

            //update geom points
            geom.linePt1 = pt1;
            geom.linePt2 = pt2;

            timerActive += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
            //deactivate the shield when the player cant use it anymore
            if (timerActive > duration)
                Deactivate();
        }

        //dessine le shield
        public override void Draw(GameTime gameTime)
        {
            //si le shield est pas utilisé on dessine pas
            if (geom.Active == false)
                return;

            //creer la matrice de transformation
            Matrix cameraMatrix = Camera.Instance.CreateTransfoMatrix(1, 1);

            //commence le dessin
            GameInfo.Instance.ScreenManager.SpriteBatch.Begin(
                SpriteSortMode.BackToFront,
                BlendState.Additive,
                null, null, null, null,
                cameraMatrix);
            animPlayer.Draw(geom.position, Color.White, geom.angle, 1, SpriteEffects.None);

            //finis le dessin
            GameInfo.Instance.ScreenManager.SpriteBatch.End();
        }

        //si que le shield touche un projectile ou un eclatement
        private void OnCollision(Geom geom1, Geom geom2)
        {
            SoundManagerInGame.Instance.PlaySound(SoundInGame.BulletImpactLaser);
            // Every collision scores, so one shield can earn many times within its duration.
            GameInfo.Instance.playerInfo[playerId].points += 99;
        }

        //retourne l'angle signé en rad entre 2 vecteurs
        private float SignedAngle(Vector2 v1, Vector2 v2)
        {
            // Atan2 of cross and dot gives an angle in -pi to pi, keeping the turn direction.
            float cross = v1.X * v2.Y - v1.Y * v2.X;
            double dot = Vector2.Dot(v1, v2);


            return (float)Math.Atan2(cross, dot);

        }
    }
}
