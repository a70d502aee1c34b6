using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Game2
{
    /// <summary>
    /// Singleton; the private constructor means every caller shares Instance and its one geomList.
    /// </summary>
    public sealed class PhysicManager
    {
        //instance de classe sous forme de highlander
        private static readonly PhysicManager instance = new PhysicManager();

        // cette methode permet de recuperer l'instance de la classe pour y avoir acces
        public static PhysicManager Instance { get { return instance; } }

        //tableau contenant les geometries
        public List<Geom> geomList;

        //variables methodes Initialize()
        public int nbOfGeoms = -1;

        /// <summary>
        /// Marks pairs found colliding on an earlier pass, indexed by position in geomList. Collide
        /// and UnCollide always set [i, j] and [j, i] together, so the table stays symmetric.
        /// </summary>
        private bool[,] collisions;

        //variables methode Draw()
        public bool debug;
        private Matrix transfoMatrix;

        //variable pour Raycasting
        private int width = 1280, height = 720;

        private PhysicManager()
        {
            //on initialize la liste de geometries
            geomList = new List<Geom>();
        }

        //Initialize
        //Parameters: none
        //Return Type: void

        //Initialize le tableau de "collisions" qui permet de savoir si deux objets entrent en collision
        public void Initialize()
        {
            // The table is fixed at 500 x 500. Any geom whose list index reaches 500 makes the
            // indexing throw IndexOutOfRangeException.
            collisions = new bool[500, 500];
        }

        //Unload
        //Parameters: none
        //Return Type: void

        //Si le tableau de geom n'est pas vide, on le vide avec Clear
        public void Unload()
        {
            if (geomList != null)
                geomList.Clear();
            nbOfGeoms = -1;
        }

        //AddGeom
        //Parameters: Geom geom
        //Return Type: void
        public void AddGeom(Geom geom)
        {
            // nbOfGeoms starts at -1, so after adds and removals it equals geomList.Count - 1 (the
            // last index), not the count.
            nbOfGeoms++;
            geomList.Add(geom);
        }

        //RemoveGeom
        //Parameters: Geom geom
        //Return Type: void
        public void RemoveGeom(Geom geom)
        {
            nbOfGeoms--;
            geomList.Remove(geom);
        }

        //RemoveGeom
        //Parameters: int geom
        //Return Type: void

        public void RemoveGeom(int geom)
        {
            //diminue le nombre de geom
            nbOfGeoms--;

            //On la remove de la liste 
            geomList.RemoveAt(geom);
        }

        //Draw
        //Parameters: spritebatch, gametime
        //Return Type: void
        public void Draw(SpriteBatch spriteBatch, GameTime gameTime)
        {
            // Drawn only when debug is set; nothing here changes physics state.
            if (debug)
            {
                //On recup la matrice camera
                transfoMatrix = Camera.Instance.CreateTransfoMatrix(1f, 1f);

                // On Begin le spritebatch en mode IMMEDIATE et avec la matrice camera
                spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend, null, null, null, null, transfoMatrix);

                Color color = Color.White;

                //On parcour la liste des Geom et on les affiche 1 par 1
                for (int i = 0; i < geomList.Count; i++)
                {
                    //Si c'est une ligne on passe a la suivante car elle n'a pas de rectangle
                    if (geomList[i].isLine)
                        continue;

                    //Colliding = rouge
                    if (geomList[i].Colliding)
                        color = Color.Red;
                    //Inactive = noir
                    else if (!geomList[i].Active)
                        color = Color.Black;
                    //sinon blanc
                    else
                        color = Color.White;

                    Vector2 scale = Vector2.Zero;

                    //on adapte le scale si la texture debug n'est pas a la bonne taille
                    scale.X = (geomList[i].rectangle.Right - geomList[i].rectangle.Left) / 100f;
                    if (scale.X < 0)
                        scale.X *= -1;

                    // Top - Bottom is negative for a normal rectangle; the sign flip below
                    // corrects it.
                    scale.Y = (geomList[i].rectangle.Top - geomList[i].rectangle.Bottom) / 100f;
                    if (scale.Y < 0)
                        scale.Y *= -1;

                    //On draw la texture de debug
                    spriteBatch.Draw(geomList[i].textureDebug,
                                    new Vector2(geomList[i].position.X + geomList[i].offset.X, geomList[i].position.Y + geomList[i].offset.Y),
                                    null,
                                    color,
                                    0.0f,
                                    new Vector2(geomList[i].textureDebug.Width / 2, geomList[i].textureDebug.Height / 2),
                                    scale,
                                    SpriteEffects.None,
                                    0.0f);
                }
                spriteBatch.End();
            }
        }

        //UpdatePhysics
        //Parameters: gametime
        //Return Type: void

        //On Update le PhysicManager
        public void UpdatePhysics(GameTime gameTime)
        {
            //On parcour le tableau de Geometries
            for (int i = 0; i < geomList.Count; i++)
            {
                //On set son id dans le tableau
                geomList[i].id = i;

                //On Update la geom
                geomList[i].Update(gameTime);

                //Remove la geom si elle doit etre supprimee, la suivante prend son index
                if (geomList[i].removeFromManager)
                    RemoveGeom(i--);
            }
        }

        //UpdateCollision
        //Parameters: gametime
        //Return Type: void
        public void UpdateCollision(GameTime gameTime)
        {
            //On parcour le tableau de Geom
            for (int i = 0; i < geomList.Count; i++)
            {
                //si la geom est active
                if (geomList[i].Active)
                {
                    //on re-parcour le tableau de geomes
                    for (int j = 0; j < geomList.Count; j++)
                    {
                        //on verifie que la Geom est active
                        //si la Geom ne collisione pas avec l'autre et qu'elles collisionent
                        if (geomList[j].Active && !VerifyIfCollision(i, j) && collisions[i, j])
                            UnCollide(i, j);
                    }
                }
            }
        }

        //VerifyIfCollision
        //Parameters: int i, int j
        //Return Type : bool

        //verifie si les deux geometries [i] et [j] collisionent
        private bool VerifyIfCollision(int i, int j)
        {
            //si i =! j
            if (i != j)
            {
                //si ce sont les memes teams
                if (geomList[i].team == geomList[j].team)
                    return false;

                bool noMatch = true;

                //On parcour la liste des categories avec lesquelles la geom [i] collisione
                for (int k = 0; k < geomList[i].CollidesWith.Count; k++)
                {
                    //Si il trouve une match on break
                    if (geomList[i].CollidesWith[k] == geomList[j].collisionCategory)
                    {
                        noMatch = false;
                        break;
                    }
                }

                //Si il n'a pas trouve de match on regarde si j collisione avec i
                if (noMatch)
                {
                    //on re-parcour les geomet
                    for (int k = 0; k < geomList[j].CollidesWith.Count; k++)
                    {
                        if (geomList[j].CollidesWith[k] == geomList[i].collisionCategory)
                        {
                            noMatch = false;
                            break;
                        }
                    }
                }

                //Si on n'a rien trouve on return false car elles ne collisionent pas
                if (noMatch)
                    return false;

                // cas du raycasting(si l'une des 2 geom est une ligne)
                if (geomList[i].isLine && geomList[j].name == GeomName.EnemyBullet)
                {
                    // si les coordonnees du missile coincident avec celles de la ligne
                    if (VerifyLinePointCollision(geomList[i].linePt1, geomList[i].linePt2, new Vector2(geomList[j].position.X + geomList[j].origin.X, geomList[j].position.Y + geomList[j].origin.Y)))
                    {
                        Collide(i, j);
                        return true;
                    }
                }
                else if (geomList[j].isLine && geomList[i].name == GeomName.EnemyBullet)
                {
                    if (VerifyLinePointCollision(geomList[j].linePt1, geomList[j].linePt2, new Vector2(geomList[i].position.X + geomList[i].origin.X, geomList[i].position.Y + geomList[i].origin.Y)))
                    {
                        Collide(i, j);
                        return true;
                    }
                }

                //sinon gestion de collision standard en fonction des rectangles
                else if (geomList[i].Rectangle.Intersects(geomList[j].Rectangle))
                {
                    //si ils collisionent Collide
                    Collide(i, j);
                    return true;
                }
            }
            return false;
        }

        //Collide
        //Parameters: int i, int j
        //Return Type : void

        //Set les bools de collision pour les geometries en parametre
        private void Collide(int i, int j)
        {
            //on set la propriete Colliding pour les deux geometries
            geomList[i].Colliding = true;
            geomList[j].Colliding = true;

            //si il y a un delegue de collision pour la geometrie, on le call
            if (geomList[i].OnCollision != null)
                geomList[i].OnCollision(geomList[i], geomList[j]);

            //la meme chose pour l'inverse
            if (geomList[j].OnCollision != null)
                geomList[j].OnCollision(geomList[j], geomList[i]);

            //On met a true les deux booleens qui gerent les collisions dans le tableau de collision
            collisions[i, j] = true;
            collisions[j, i] = true;
        }

        //Uncollide
        //Parameters: int i, int j
        //Return Type : void

        //Set les bools de collision pour les geometries en parametre
        private void UnCollide(int i, int j)
        {
            //on set la propriete Colliding pour les deux geometries
            geomList[i].Colliding = false;
            geomList[j].Colliding = false;

            //On les set a false dans le tableau de booleen
            collisions[i, j] = false;
            collisions[j, i] = false;
        }

        //Deactivate
        //Parameters: int id
        //Return Type : void

        //Permet de deactivate une Geometrie en utilisant son id
        public void Deactivate(int id)
        {
            //On parcour les geomoetries (une a la fois)
            for (int i = 0; i < 500; i++)
            {
                //Si elle collisione
                if (collisions[id, i])
                {
                    //Les remettres a false
                    collisions[id, i] = false;
                    collisions[i, id] = false;
                }
            }
        }

        //VerifyLinceCircleCollisions
        //Parameters
        //Vector2 linePt1
        //Vector2 linePt2
        //Vector2 circlePos
        //Float radius
        //Return Type : bool
        //Permet de verifier si le cercle collisione avec la ligne en tenant compte de son radius
        private bool VerifyLineCircleCollision(Vector2 linePt1, Vector2 linePt2, Vector2 circlePos, float radius)
        {
            // The segment endpoints are made relative to the circle centre, so the circle sits at
            // the origin.
            Vector2 d = linePt1 - circlePos;
            Vector2 f = linePt2 - circlePos;

            Vector2 direction = f - d;

            float a = direction.X * direction.X + direction.Y * direction.Y;
            float b = 2 * (direction.X * d.X + direction.Y * d.Y);
            float c = (d.X * d.X + d.Y * d.Y) - radius * radius;

            // This is the discriminant of a*t^2 + b*t + c = 0. Example: line (-5,0) to (5,0) with
            // the circle at the origin, radius 1, gives a = 100, b = -100, c = 24, det = 400, so
            // it counts as a hit. t is never bounded to [0,1], so the test is against the infinite
            // line through the two points.
            float det = b * b - 4 * a * c;

            if (det >= 0)
                return true;

            return false;
        }

        //VerifyLinePointCollisions
        //Parameters
        //Vector2 linePt1
        //Vector2 linePt2
        //Vector2 point
        //Return Type : bool
        //Permet de verifier si le point collisione sur la ligne(avec des maths)
        private bool VerifyLinePointCollision(Vector2 linePt1, Vector2 linePt2, Vector2 point)
        {
            // On trouve le min et le max des 2 Vecteur2 pour les mettre dans les bons endroits(plus facil  apres)
            Vector2 min = Vector2.Zero;
            Vector2 max = Vector2.Zero;

            // The endpoints are ordered by X so the slope and intercept below are computed from
            // the leftmost point.
            if (linePt1.X < linePt2.X)
            {
                min = linePt1;
                max = linePt2;
            }
            else
            {
                min = linePt2;
                max = linePt1;
            }

            //Si la ligne est vertical on fait un algo different car la pente est infini
            if (max.X - min.X == 0)
            {
                //Si le point est bel et bien sur la ligne(a l'interieur de ses valeurs x et y)
                if (point.X > min.X - 10 && point.X < min.X + 10 && point.Y > Math.Min(min.Y, max.Y) && point.Y < Math.Max(min.Y, max.Y))
                    return true;
                else
                    return false;
            }
            //Si l'aligne est horisontale
            else if (max.Y - min.Y == 0)
            {
                //Si le point est bel et bien sur la ligne(a l'interieur de ses valeurs x et y)
                if (point.Y > min.Y - 10 && point.Y < min.Y + 10 && point.X > Math.Min(min.X, max.X) && point.X < Math.Max(min.X, max.X))
                    return true;
                else
                    return false;
            }
            //Sinon 
            else
            {
                //Si le pt en param est bien a l'interieur des valeurs x et y de la ligne
                if (point.X < Math.Max(min.X, max.X) && point.X > Math.Min(min.X, max.X) && point.Y < Math.Max(min.Y, max.Y) && point.Y > Math.Min(min.Y, max.Y))
                {
                    //On cherche l'equation y=mx+b(slope et b)
                    float slope = (max.Y - min.Y) / (max.X - min.X);
                    float b = min.Y - (slope * min.X);

                    //Si quand x est egal a la position x de la ligne, y est pas loin de l'equation
                    if (Math.Abs(point.Y - (slope * point.X + b)) < 20)
                        return true;
                }
            }
            //Return false
            return false;
        }
    }
}
