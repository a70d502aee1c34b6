using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Game2
{
    /// <summary>
    /// A live electric wire on one tile of level 8. The kind picks the piece that is drawn: 1 the
    /// left end '(', 3 the right end ')', 4 a span '&'. Every piece hurts a player who touches it.
    /// </summary>
    class ElectricWire
    {
        /// <summary>
        /// Life taken from a touching player on each collision event.
        /// </summary>
        const float damage = 0.5f;

        Texture2D texture;
        Vector2 origin;
        Geom geom;

        public ElectricWire(int x, int y, int kind, Level8 level)
        {
            texture = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Tiles/8/wire" + kind);
            origin = new Vector2(texture.Width / 2, texture.Height / 2);

            // Centred on its tile of the 64 by 48 grid.
            geom = new Geom();
            geom.CreateRectangleGeom(texture, new Vector2(x * Tile.Width + 32, y * Tile.Height + 24));
            geom.collisionCategory = Category.ElectricWire;
            geom.CollidesWith.Add(Category.Player);
            geom.name = "electricwire";
            geom.tag = this;
            geom.OnCollision += OnCollision;
        }

        public void Update(GameTime gameTime)
        {
            // Like the other level objects, the wire collides only while it is on screen.
            geom.Active = Camera.Instance.IsObjectVisibleByCamera(geom.position, texture);
        }

        public void Draw(GameTime gameTime)
        {
            if (!geom.Active)
                return;

            Matrix transfoMatrix = Camera.Instance.CreateTransfoMatrix();
            GameInfo.Instance.ScreenManager.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, null, null, null, null, transfoMatrix);
            GameInfo.Instance.ScreenManager.SpriteBatch.Draw(texture, geom.position, null, Color.White, 0, origin, 1, SpriteEffects.None, 0);
            GameInfo.Instance.ScreenManager.SpriteBatch.End();
        }

        private void OnCollision(Geom geom1, Geom geom2)
        {
            if (geom2.name == GeomName.Player)
            {
                Player player = (Player)geom2.tag;
                player.life -= damage;

                ParticleManager.Instance.sparkEmitter.Reset(geom2.position, Vector2.Zero);
                ParticleManager.Instance.sparkEmitter.Start();
            }
        }
    }
}
