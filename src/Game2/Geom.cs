using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Game2
{
    /// <summary>
    /// The collision shape of an object: an axis-aligned box centred on position + offset, or a
    /// line from linePt1 to linePt2. A geom registers itself with PhysicManager when it is made.
    /// </summary>
    public class Geom
    {
        public delegate void CollisionEventHandler(Geom geom1, Geom geom2);

        /// <summary>
        /// Called by PhysicManager with this geom first and the other second.
        /// </summary>
        public CollisionEventHandler OnCollision;

        public Vector2 position;
        public Vector2 offset;
        public Vector2 origin;
        public float angle;
        public float scale = 1f;
        public float width;
        public float height;
        public Rectangle rectangle;
        public Texture2D textureDebug;

        public bool Active = true;
        public bool Colliding;
        public int id;
        public bool removeFromManager;
        public string name;
        public object tag;
        public int team = Team.None;
        public long collisionCategory;
        public List<long> CollidesWith = new List<long>();

        public bool isLine;
        public Vector2 linePt1;
        public Vector2 linePt2;

        public Geom()
        {
            PhysicManager.Instance.AddGeom(this);
        }

        public Rectangle Rectangle
        {
            get { return rectangle; }
        }

        public void CreateRectangleGeom(Texture2D texture, Vector2 position)
        {
            CreateRectangleGeom(texture, position, Vector2.Zero);
        }

        public void CreateRectangleGeom(Texture2D texture, Vector2 position, Vector2 offset)
        {
            this.position = position;
            this.offset = offset;
            width = texture.Width;
            height = texture.Height;
            Update();
        }

        /// <summary>
        /// Multiplies the size of the box.
        /// </summary>
        public void Scale(float factor)
        {
            Scale(factor, factor);
        }

        public void Scale(float factorX, float factorY)
        {
            width *= factorX;
            height *= factorY;
            Update();
        }

        /// <summary>
        /// Registers the geom again after removeFromManager took it out of PhysicManager.
        /// </summary>
        public void Add()
        {
            if (!PhysicManager.Instance.geomList.Contains(this))
                PhysicManager.Instance.AddGeom(this);
        }

        public void Update(GameTime gameTime)
        {
            Update();
        }

        /// <summary>
        /// Brings the box to position + offset at its current size.
        /// </summary>
        public void Update()
        {
            rectangle = new Rectangle((int)(position.X + offset.X - width / 2), (int)(position.Y + offset.Y - height / 2),
                (int)width, (int)height);
        }
    }
}
