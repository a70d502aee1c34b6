/*
 * Owns one shared set of particle emitters: CreateEmitters loads their textures and builds them,
 * Update advances them, and Draw and DrawBeforeEnemies render them under the camera transform.
 * Emitters for level 3 (spawner and helicopter smoke) and for levels 2 and 8 (four crusher smoke
 * emitters) are built only when GameInfo.Instance.level matches at creation. Update and Draw test
 * the same level values, so the level must not change between CreateEmitters and those calls.
 * CreateEmitters must run before the first Update or Draw.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Game2
{
    public class ParticleManager
    {
         /// <summary>
         /// Created once when the class is first used and returned by Instance.
         /// </summary>
         private static readonly ParticleManager instance = new ParticleManager();

        public static ParticleManager Instance
        {
            get { return instance; }
        }

         /// <summary>
         /// Set in Draw and reused by DrawBeforeEnemies, which therefore draws with the camera
         /// matrix from the latest Draw call.
         /// </summary>
         private Matrix transfoMatrix;

        public Emitter sniperSpecialEmitter;
        public Emitter bloodEmitter;
        public Emitter sparkEmitter;
        public Emitter sparkLaserEmitter; 

        public Emitter healEmitter;
        public Emitter medicEmitter;

        public Emitter grenadeSmokeEmitter;
        public Emitter spawnerSmokeEmitter;
        public Emitter helicoSmokeEmitter1;
        public Emitter helicoSmokeEmitter2;
        public Emitter crusherSmokeEmitter1; 
        public Emitter crusherSmokeEmitter2; 
        public Emitter crusherSmokeEmitter3; 
        public Emitter crusherSmokeEmitter4; 

        public ParticleManager()
        {
            
        }
        /// <summary>
        /// Each call replaces the emitter fields with new emitters built from inGameContent
        /// textures. Level-specific fields are assigned only for their own levels, so fields for
        /// other levels keep whatever they held before.
        /// </summary>
        public void CreateEmitters(int levelId)
        {
            Gravity gravity = new Gravity(70);
            Wind wind = new Wind(5); 

            Texture2D sniperSpecialTexture = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Particles/SniperSpecial");
            sniperSpecialEmitter = new SniperSpecialEmitter(sniperSpecialTexture, Vector2.Zero, 0.4f, 1);

            Texture2D bloodTexture = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Particles/BloodParticle");
            bloodEmitter = new BloodEmitter(bloodTexture, Vector2.Zero, 0.5f, 3, 30, Color.White, 1.0f);
            // The gravity modifier is added only to the blood emitter.
            bloodEmitter.Modifiers.Add(gravity);

            Texture2D sparkTexture = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Particles/sparkParticle");
            // Sparks, laser sparks and heal particles reuse the BloodEmitter type with their own
            // textures and settings.
            sparkEmitter = new BloodEmitter(sparkTexture, Vector2.Zero, 0.3f, 3, 160, Color.White, 1.0f);

            Texture2D laserTexture = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Particles/LaserParticle");
            sparkLaserEmitter = new BloodEmitter(laserTexture, Vector2.Zero, 0.2f, 3, 360, Color.White, 1.0f);
            
            Texture2D grenadeSmokeTexture = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Particles/GrenadeSmoke");
            grenadeSmokeEmitter = new GrenadeSmokeEmitter(grenadeSmokeTexture, Vector2.Zero, 1f, 20);

            Texture2D medicSmokeTexture = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Particles/medicSmoke");
            medicEmitter = new GrenadeSmokeEmitter(medicSmokeTexture, Vector2.Zero, 0.5f, 40);

            Texture2D healTexture = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Particles/HealParticle");
            healEmitter = new BloodEmitter(healTexture, Vector2.Zero, 1f, 1, 50, Color.White, 1.0f);

            
            // This branch decides which level-specific fields get filled; Update and Draw repeat
            // the same test before touching them.
            if (GameInfo.Instance.level == 3)
            {
                Texture2D spawnerSmokeTexture = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Particles/SpawnerSmoke");
                spawnerSmokeEmitter = new BloodEmitter(spawnerSmokeTexture, Vector2.Zero, 2f, 3, 10, Color.White, 1.0f);

                Texture2D helicoSmokeTexture = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Particles/smoke");
                helicoSmokeEmitter1 = new HelicoSmokeEmitter(helicoSmokeTexture, Vector2.Zero, 2f, 200); 
                helicoSmokeEmitter2 = new HelicoSmokeEmitter(helicoSmokeTexture, Vector2.Zero, 2f, 200); 
            }
            else if (GameInfo.Instance.level == 2 || GameInfo.Instance.level == 8)
            {
                Texture2D crusherSmokeTexture = GameInfo.Instance.inGameContent.Load<Texture2D>("Sprites/Particles/smoke2");
                crusherSmokeEmitter1 = new SmokeEmitter(crusherSmokeTexture, Vector2.Zero, 1f, 15, 160, Color.White, 0.2f);

                crusherSmokeEmitter2 = new SmokeEmitter(crusherSmokeTexture, Vector2.Zero, 1f, 15, 160, Color.White, 0.2f);

                crusherSmokeEmitter3 = new SmokeEmitter(crusherSmokeTexture, Vector2.Zero, 1f, 15, 160, Color.White, 0.2f);

                crusherSmokeEmitter4 = new SmokeEmitter(crusherSmokeTexture, Vector2.Zero, 1f, 15, 160, Color.White, 0.2f);
            }
           
            
        }

        public void Update(GameTime gameTime)
        {
             
            // The emitters built for every level are updated unconditionally.
            sniperSpecialEmitter.Update(gameTime); 
            bloodEmitter.Update(gameTime);
            sparkEmitter.Update(gameTime); 
            sparkLaserEmitter.Update(gameTime);
            healEmitter.Update(gameTime);
            grenadeSmokeEmitter.Update(gameTime);
            medicEmitter.Update(gameTime);
            
            // Level-specific emitters are updated only under the level test used in
            // CreateEmitters, because for other levels they may not have been built.
            if (GameInfo.Instance.level == 3)
            {
                spawnerSmokeEmitter.Update(gameTime); 
                helicoSmokeEmitter1.Update(gameTime); 
                helicoSmokeEmitter2.Update(gameTime);
            }
            else if (GameInfo.Instance.level == 2 || GameInfo.Instance.level == 8)
            {
                crusherSmokeEmitter1.Update(gameTime); 
                crusherSmokeEmitter2.Update(gameTime);
                crusherSmokeEmitter3.Update(gameTime);
                crusherSmokeEmitter4.Update(gameTime);
            }
        }

        public void Draw(GameTime gameTime)
        {
            // The camera matrix is rebuilt on each Draw so particles follow the current view.
            transfoMatrix = Camera.Instance.CreateTransfoMatrix(1, 1);
            // The first pass uses non-premultiplied alpha blending for the sniper special effect,
            // blood, sparks and, in level 3, spawner smoke.
            GameInfo.Instance.ScreenManager.SpriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied, null, null, null, null, transfoMatrix);
            sniperSpecialEmitter.Draw();
            bloodEmitter.Draw();
            sparkEmitter.Draw();
            if (GameInfo.Instance.level == 3)
            {
                spawnerSmokeEmitter.Draw(); 
            }
            GameInfo.Instance.ScreenManager.SpriteBatch.End();

            // The second pass uses additive blending, so overlapping smoke, heal, laser and
            // crusher particles brighten whatever lies below them.
            GameInfo.Instance.ScreenManager.SpriteBatch.Begin(SpriteSortMode.Immediate, BlendState.Additive, null, null, null, null, transfoMatrix);
            grenadeSmokeEmitter.Draw();
            medicEmitter.Draw();
            

            sparkLaserEmitter.Draw();
            healEmitter.Draw();
            if (GameInfo.Instance.level == 2 || GameInfo.Instance.level == 8)
            {
                crusherSmokeEmitter1.Draw();
                crusherSmokeEmitter2.Draw();
                crusherSmokeEmitter3.Draw();
                crusherSmokeEmitter4.Draw();
            }
            GameInfo.Instance.ScreenManager.SpriteBatch.End();
        }

        /// <summary>
        /// Draws only the level 3 helicopter smoke, in a separate batch, so the caller can place it
        /// at a different point in the frame than Draw's particles.
        /// </summary>
        public void DrawBeforeEnemies(GameTime gameTime)
        {
            GameInfo.Instance.ScreenManager.SpriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied, null, null, null, null, transfoMatrix);
            if (GameInfo.Instance.level == 3)
            {
                helicoSmokeEmitter1.Draw();
                helicoSmokeEmitter2.Draw();
            }
            GameInfo.Instance.ScreenManager.SpriteBatch.End();
        }
    }
}
