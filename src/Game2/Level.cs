using System;
using System.IO;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Game2
{
    /// <summary>
    /// A level owns the tile grid, enemies, explosives, four power-up slots, flags and up to four
    /// players, and drives their update and draw each frame.
    /// </summary>
    public class Level
    {

        protected int nbOfPlayer = 1;
        protected Microsoft.Xna.Framework.PlayerIndex controllingPlayer;
        public int levelId;
        /// <summary>
        /// Indexed by player slot 0 to 3; a slot with no value is not playing and gets no Player
        /// object.
        /// </summary>
        protected PlayerIndex?[] playingPlayers;

        protected Player[] playerList;

        //liste des tuiles du niveau
        public Tile[,] tiles;
        //factory pour les tuiles
        private TileFactory tileFactory;
        //liste des lignes du fichier coresspondant au niveau
        protected List<string> lines;

        //liste des ennemis
        private EnemyFactory enemyFactory;
        protected List<Enemy> enemies;

        //position de la camera
        protected Vector2 camOrigin;

        //generateur de nombre random
        private Random random;

        //liste des explosifs en jeu
        protected List<Explosive> explosives;

        //render target pour l'ecran de defaite
        private RenderTarget2D renderTarget;
        //object pour dessiner le framerate
        private FrameRateCounter frameCounter;


        //liste des powerUps
        protected PowerUp[] powerUps;

        //liste de point que devra atteindre les joueurs au par exemple : le drapeau a la fin d'une mission
        private List<Flag> flag;

        public bool failed;

        /// <summary>
        /// Read once when the level object is built, from the viewport current at that moment.
        /// </summary>
        public Rectangle safeArea = GameInfo.Instance.ScreenManager.GraphicsDevice.Viewport.TitleSafeArea;



        /// <summary>
        /// LoadLevel runs before the camera and render target exist, so an override of LoadLevel or
        /// LoadTiles must not rely on them.
        /// </summary>
        public Level(int levelId, int nbOfPlayer, PlayerIndex?[] playingPlayers)
        {
                        
            this.levelId = levelId;
            GameInfo.Instance.level = levelId;
            this.nbOfPlayer = nbOfPlayer;
            this.playingPlayers = playingPlayers;
            GameInfo.Instance.playingPlayers = playingPlayers;

            //initialisation des variable
            enemies = new List<Enemy>();
            random = new Random();

            tileFactory = new TileFactory(this);

            // Exactly four power-up slots are preallocated; CreateNewPowerUp reuses an inactive
            // one and never grows the array.
            powerUps = new PowerUp[4];
            for (int i = 0; i < 4; ++i)
                powerUps[i] = new PowerUp(this);

            playerList = new Player[4];
            enemyFactory = new EnemyFactory(this);
            // Tiles, flags and enemies must exist before Update or Draw, which read them without
            // null checks.
            LoadLevel();
            GameInfo.Instance.numberOfPlayer = nbOfPlayer;
            

            frameCounter = new FrameRateCounter();

            //initialisation de la camera
            Camera.Instance.Zoom = 0.6f;
            // Also the camera's left limit: UpdateCamera snaps back to this origin whenever the
            // camera's X falls below it.
            camOrigin = new Vector2(1200, 600);
            Camera.Instance.Position = camOrigin;

            //initialisation du render target
            renderTarget = new RenderTarget2D(Camera.Instance.graphics, 1280, 720);

                GameInfo.Instance.levelCompleted = false;
                GameInfo.Instance.levelFailed = false;
                GameInfo.Instance.pause = false;

        }

        //charge le niveau
        public virtual void LoadLevel()
        {
            LoadTiles(PathFactory.GetFileStream(levelId));
        }

        //charge les tuiles a partir du fichier du niveau
        public virtual void LoadTiles(Stream fileStream)
        {
            // Explosives are recreated on each load, so reloading clears any that were in play.
            explosives = new List<Explosive>();

            //avance dans le fichier et garde une liste des lignes du fichier
            int width;
            lines = new List<string>();
            using (StreamReader reader = new StreamReader(fileStream))
            {
                string line = reader.ReadLine();
                // The grid width comes from the first line only; an empty file makes this line
                // null and throws here.
                width = line.Length;
                while (line != null)
                {
                    lines.Add(line);
                    line = reader.ReadLine();
                }
            }

            //couche de tuile
            tiles = new Tile[width, lines.Count];

            //creer une tuile avec chaque charactere du fichier
            flag = new List<Flag>();
            Enemy enem = null;
            for (int j = 0; j < this.Height; j++)
            {
                for (int i = 0; i < this.Width; i++)
                {
                    // Shorter lines leave their trailing cells null, and longer lines are cut at
                    // the first line's width; DrawTiles and GetCollision read every cell, so all
                    // lines should have the same length.
                    if (j < lines.Count && i < lines[j].Length)
                    {
                        //retrouver le charactert correspondant a la tuile
                        char c = lines[j][i];

                        //creer la tuile
                        tiles[i, j] = tileFactory.LoadTile(c, i, j);

                        //ajouter une tuile flag (pour les missions de sauvetage par exemple)
                        if (c.ToString() == "@")
                        {
                            // The flag keeps tile coordinates, which SetRespawnUsed compares
                            // against to activate it.
                            flag.Add(new Flag(i, j));
                        }

                        //creer les ennemis
                        enem = enemyFactory.LoadEnemy(c, i, j);
                        // The same character can both build a tile and spawn an enemy; characters
                        // with no enemy return null.
                        if (enem != null)
                        {
                            //ajoute l'ennemi a la liste
                            enemies.Add(enem);
                        }
                    }

                }
            }
        }

        //nouvelle positions des joueurs apres un respawn
        public void CreatePlayers(Vector2 position)
        {
            // Players stand side by side, one tile width (64) apart by slot, from the given tile
            // position; a tile at (10, 5) puts slot 2 at pixel (768, 240).
            for (int i = 0; i < 4; ++i)
            {

                if (playingPlayers[i].HasValue)
                {
                    

                    // A player type outside these four cases leaves the slot's previous Player
                    // unchanged.
                    switch(GameInfo.Instance.playerType[i])
                    {
                        case Game2.PlayerType.GUNNER:
                            playerList[i] = new Gunner(this, new Vector2(position.X * Tile.Width + i * Tile.Width, position.Y * Tile.Height), i);
                            break;
                        case Game2.PlayerType.MEDIC:
                            playerList[i] = new Medic(this, new Vector2(position.X * Tile.Width + i * Tile.Width, position.Y * Tile.Height), i);
                            break;
                        case Game2.PlayerType.SNIPER:
                            playerList[i] = new Sniper(this, new Vector2(position.X * Tile.Width + i * Tile.Width, position.Y * Tile.Height), i);
                            break;
                        case Game2.PlayerType.DEFENDER:
                            playerList[i] = new Defender(this, new Vector2(position.X * Tile.Width + i * Tile.Width, position.Y * Tile.Height), i);
                            break;
                    }

                    
                }
            }
        }

        //reset les morts a la position, ressuscité les autres
        public void ResetDeadPlayers(Vector2 position)
        {
            for (int i = 0; i < 4; ++i)
            {
                // Assumes CreatePlayers already ran; a playing slot without a Player throws here.
                if (playingPlayers[i].HasValue && !playerList[i].IsAlive)
                {
                    playerList[i].Reset(position);
                }
                else if (playingPlayers[i].HasValue && playerList[i].IsAlive)
                {
                    playerList[i].SetLife();
                }
            }
        }

        //ajoute un ennemi 
        public void CreateEnemy(Enemy enemy)
        {
            enemies.Add(enemy);
        }

        //reinitialise le niveau
        public virtual void Reset()
        {
            Camera.Instance.Zoom = 1.0f;

                GameInfo.Instance.levelCompleted = false;
                GameInfo.Instance.levelFailed = false;
        }
        
        //fait un update de tout les objets du niveau
        public virtual void Update(GameTime gameTime)
        {
            this.UpdateDrawableComponentList(gameTime);
            this.UpdatePlayerInfo();

            // Runs before explosives, enemies and power-ups, so enemies aim from player info
            // copied this frame.
            for (int i = 0; i < flag.Count; ++i)
            {
                if (flag[i] != null)
                    flag[i].Update(gameTime);
            }

            // The count is taken before the loop, so explosives added during this loop wait until
            // the next frame.
            int nbExplosives = explosives.Count;
            for (int i = 0; i < nbExplosives; ++i)
            {
                explosives[i].Update(gameTime);
            }

            // Enemies created during their own update wait until the next frame, as the count is
            // fixed first.
            int nbEnemies = enemies.Count;
            for (int i = 0; i < nbEnemies; i++)
            {
                enemies[i].Update(gameTime);
            }

            for (int i = 0; i < 4; ++i)
            {
                powerUps[i].Update(gameTime);
            }

            // The camera moves before clamping, so players are held inside the new view, not last
            // frame's.
            this.UpdateCamera(gameTime);

            this.KeepPlayersInsideViewport();

        }

        /// <summary>
        /// Copies each existing player's state into the shared player info that enemies and other
        /// code read instead of the Player objects.
        /// </summary>
        private void UpdatePlayerInfo()
        {
            for (int i = 0; i < 4; ++i)
            {
                if (playerList[i] != null)
                {
                    GameInfo.Instance.playerInfo[i].position = playerList[i].geom.position;
                    GameInfo.Instance.playerInfo[i].life = (int)playerList[i].life;
                    GameInfo.Instance.playerInfo[i].active = playerList[i].Active;
                    GameInfo.Instance.playerInfo[i].alive = playerList[i].IsAlive;
                    GameInfo.Instance.playerInfo[i].specialReloadPercent = playerList[i].special.reloadPercent;
                }
            }
        }

        //calcule la position de la camera
        public virtual void UpdateCamera(GameTime gameTime)
        {
            //position de la camera = moyenne de x de tout les joueurs
            int divide = 0;
            float averageX = 0;
            for (int i = 0; i < 4; ++i)
            {
                // Only active, living players pull the camera; with none of them it stays put.
                if (playerList[i] != null && playerList[i].Active && playerList[i].IsAlive)
                {
                    averageX += playerList[i].geom.position.X;
                    ++divide;
                }
            }

            if (divide != 0)
            {
                averageX /= divide;
                // Only X follows the players; Y stays at the origin height.
                Camera.Instance.Update(gameTime, new Vector2(averageX, camOrigin.Y));
            }
            if (Camera.Instance.Position.X < camOrigin.X)
                Camera.Instance.Position = camOrigin;
        }

        //fonction qui drag le players dans la camera si right drag the player back in the camera
        public virtual void KeepPlayersInsideViewport()
        {
            for (int i = 0; i < 4; ++i)
            {
                if (playerList[i] != null && playerList[i].Active && playerList[i].IsAlive)
                {
                    //si le joueur est plus loin a droite que la fin de la camera
                    if (playerList[i].geom.position.X > Camera.Instance.Position.X + 900)
                        playerList[i].geom.position.X = Camera.Instance.Position.X + 900;
                    //si le joueur est plus loin a gauche que le debut de la camera
                    else if (playerList[i].geom.position.X < Camera.Instance.Position.X - 900)
                        playerList[i].geom.position.X = (Camera.Instance.Position.X - 900);
                }
            }
        }

        //fait des actions en fonction du trigger activé
        public virtual void ActivateTrigger(int id)
        {
        }

        //creer un nouveau powerUp
        public virtual void CreateNewPowerUp(Vector2 position)
        {
            for (int i = 0; i < 4; ++i)
            {
                // Takes the first free slot; when all four are active the request is dropped.
                if (!powerUps[i].active)
                {
                    powerUps[i].Activate(position);
                    break;
                }
            }
        }

        //fait un draw des objets du niveau
        public virtual void Draw(GameTime gameTime)
        {
            //dessine les tuiles
            DrawTiles();

            //dessine les objets cree par l'utilisateur
            for (int i = 0; i < GameInfo.Instance.DrawableComponentList.Count; ++i)
            {
                if (GameInfo.Instance.DrawableComponentList[i].Active)
                    GameInfo.Instance.DrawableComponentList[i].Draw(gameTime);
            }

            for (int i = 0; i < flag.Count; ++i)
            {
                if (flag[i] != null)
                    flag[i].Draw(gameTime);
            }

            for (int i = 0; i < 4; ++i)
            {
                powerUps[i].Draw(gameTime);
            }

            //dessine certain elements par dessus les joueurs
            this.DrawOnTopOfPlayer(gameTime);

            //dessine les explosif
            int nbExplosives = explosives.Count;
            for (int i = 0; i < nbExplosives; ++i)
            {
                explosives[i].Draw(gameTime);
            }

        }

        //partie pour draw des element necessaire sur le dessus des joueurs
        public virtual void DrawOnTopOfPlayer(GameTime gameTime)
        {
            
        }

        
               

        //dessine les ennemis
        public virtual void DrawEnemies(GameTime gameTime)
        {
            //dessine les ennemis
            int nbEnemies = enemies.Count;
            for (int i = 0; i < nbEnemies; i++)
            {
                enemies[i].Draw(gameTime);
            }          
        }

        //dessine les armes
        public virtual void DrawWeapon(GameTime gameTime)
        {
            for (int i = 0; i < 4; ++i)
            {
                if (playerList[i] != null)
                    playerList[i].DrawWeapon(gameTime);
            }
        }

        //dessine les tuiles du niveau
        private void DrawTiles()
        {
            //creer la matrice de transformation
            Matrix cameraMatrix = Camera.Instance.CreateTransfoMatrix(1, 1);

            //commence le dessin
            GameInfo.Instance.ScreenManager.SpriteBatch.Begin(
                SpriteSortMode.BackToFront,
                BlendState.AlphaBlend,
                null, null, null, null,
                cameraMatrix);

            //dessin les tuiles du niveau
            for (int j = 0; j < Height; j++)
            {
                for (int i = 0; i < Width; i++)
                {
                    //obtenir la texture par rapport a la position
                    Texture2D texture = tiles[i, j].Texture;
                    if (texture != null)
                    {
                        //vecteur de position de la tuile
                        Vector2 position = new Vector2(i, j) * Tile.Size;
                        
                        // Ground tiles are drawn 2 pixels higher, and oversized textures are
                        // shifted so they sit on the tile's bottom edge.
                        if (tiles[i, j].isGround)
                            position.Y -= 2;
                        else if (texture.Width > Tile.Size.X || texture.Height > Tile.Size.Y)
                            position += new Vector2(texture.Width/2 - Tile.Size.X, (-texture.Height + Tile.Size.Y));
                        

                        // Tiles out of view are skipped to save draw calls.
                        if (Camera.Instance.IsTileVisibleByCamera(position, texture))
                            GameInfo.Instance.ScreenManager.SpriteBatch.Draw(texture, position, Color.White);
                    }
                }
            }

            //fini le dessin
            GameInfo.Instance.ScreenManager.SpriteBatch.End();
        }

        //fait un update sur les components de DrawableComponentList
        private void UpdateDrawableComponentList(GameTime gameTime)
        {
            for (int i = 0; i < GameInfo.Instance.DrawableComponentList.Count; ++i)
            {
                if (GameInfo.Instance.DrawableComponentList[i].Active)
                    GameInfo.Instance.DrawableComponentList[i].Update(gameTime);
            }
        }

        //appelé lorsque l'on sort du niveau  pour faire des reset
        public virtual void Leave()
        {
            SoundManagerInGame.Instance.StopMusic();
            renderTarget.Dispose();
        }

        /*** getters ***/
        public Player[] PlayerList
        {
            get { return this.playerList; }
            set { this.playerList = value; }
        }


        //demander la collision pour une tuile avec une position specifique
        public TileCollision GetCollision(int x, int y)
        {
            // Outside the left or right edge counts as a wall, keeping entities inside the level.
            if (x < 0 || x >= Width)
                return TileCollision.Impassable;
            // Above or below the grid counts as open, so things can jump above the top or fall out
            // the bottom.
            if (y < 0 || y >= Height)
                return TileCollision.Passable;

            return tiles[x, y].Collision;
        }

        //detemine si le respawn a ete utilisé
        public bool IsRespawnUsed(int x, int y)
        {
            // No bounds check: coordinates must lie inside the grid.
            return tiles[x, y].RespawnUsed;
        }

        //set le respawn a utilisé
        public void SetRespawnUsed(int x, int y)
        {
            tiles[x, y].RespawnUsed = true;

            

            // Every flag standing on this tile gets activated, so duplicate flags on one tile all
            // activate.
            for (int i = 0; i < flag.Count; ++i)
            {
                if (flag[i] != null && flag[i].tilePosition.Equals(new Vector2(x, y)))
                {
                    flag[i].Activate();
                }
            }
        }

        //retourne le rectangle de position d'une tuile
        public Rectangle GetBounds(int x, int y)
        {
            // Tiles are 64 pixels wide and 48 high, matching the spacing CreatePlayers uses.
            return new Rectangle(x * Tile.Width, y * Tile.Height, Tile.Width, Tile.Height);
        }

       
        //retourne la largeur du niveau
        public int Width
        {
            get { return tiles.GetLength(0); }
        }

        //retourne la hauteur du niveau
        public int Height
        {
            get { return tiles.GetLength(1); }
        }
    }    
}
