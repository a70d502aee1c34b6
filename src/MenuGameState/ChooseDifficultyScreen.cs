/*
 * Provides a menu screen where the controlling player picks a difficulty from 1 to 3 with the
 * D-pad or left stick, wrapping at both ends. Select or Start loads a GameplayScreen that carries
 * the player count, the players, their types and the chosen difficulty; cancel returns to the main
 * menu. Draw highlights the chosen option, scales an idle spider animation by 0.2 times the
 * choice, and fades during transitions. The constructor clears the global level-failed and
 * level-completed flags so a new game starts without a leftover result.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Game2;
using Microsoft.Xna.Framework.Input;

namespace MenuGameState
{
    class ChooseDifficultyScreen : GameScreen
    {
        Rectangle safeArea = GameInfo.Instance.ScreenManager.GraphicsDevice.Viewport.TitleSafeArea;

        PlayerIndex controllingPlayer;

        PlayerIndex?[] playingPlayers;

        /// <summary>
        /// The current and previous pad states for the controlling player; comparing them turns a
        /// held direction into a single step.
        /// </summary>
        GamePadState controllerGamePadState;
        GamePadState oldcontrollerGamePadState;

        /// <summary>
        /// The selected difficulty: 1, 2 or 3 is drawn as easy, medium or hard. It starts at 1 and
        /// is passed to GameplayScreen.
        /// </summary>
        int choice = 1;

        Texture2D choose;
        Texture2D easyUp;
        Texture2D easySelected;
        Texture2D mediumUp;
        Texture2D mediumSelected;
        Texture2D hardUp;
        Texture2D hardSelected;

        Texture2D background;

        PlayerType[] playerType;

        AnimationPlayer animPlayer;
        Animation anim;

        int nbOfPlayers;

        public ChooseDifficultyScreen(int nbOfPlayers, PlayerIndex?[] playingPlayers, PlayerIndex? controllingPlayer, PlayerType[] playerType)
        {
            // .Value throws if controllingPlayer is null, so a controlling player is required.
            this.controllingPlayer = controllingPlayer.Value;
            this.playingPlayers = playingPlayers;
            this.nbOfPlayers = nbOfPlayers;
            this.playerType = playerType;

            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);

            GameInfo.Instance.levelFailed = false;
            GameInfo.Instance.levelCompleted = false;

            animPlayer = new AnimationPlayer();
            
            anim = new Animation(MenuInfo.Instance.menuContent.Load<Texture2D>("Sprites/Enemy/Spider/idle"), 8, 150, true,4,2);
            animPlayer.PlayAnimation(anim);

        }

        public override void LoadContent()
        {
            background = MenuInfo.Instance.menuContent.Load<Texture2D>("Menu/Background2");

            choose = MenuInfo.Instance.menuContent.Load<Texture2D>("Menu/Difficulty/Choose");
           
            easyUp = MenuInfo.Instance.menuContent.Load<Texture2D>("Menu/Difficulty/EasyUp");
            easySelected = MenuInfo.Instance.menuContent.Load<Texture2D>("Menu/Difficulty/EasySelected");

            mediumUp = MenuInfo.Instance.menuContent.Load<Texture2D>("Menu/Difficulty/MediumUp");
            mediumSelected = MenuInfo.Instance.menuContent.Load<Texture2D>("Menu/Difficulty/MediumSelected");
           
            hardUp = MenuInfo.Instance.menuContent.Load<Texture2D>("Menu/Difficulty/HardUp");
            hardSelected = MenuInfo.Instance.menuContent.Load<Texture2D>("Menu/Difficulty/HardSelected");

            base.LoadContent();
        }

        public override void UnloadContent()
        {
            anim = null;
            animPlayer = null;
            base.UnloadContent();
        }

        public override void HandleInput(InputState input)
        {
            // Read straight from the pad rather than from InputState, for the up and down
            // detection below.
            controllerGamePadState = GamePad.GetState(controllingPlayer);

            PlayerIndex playerIndex;
            
            if (input.IsMenuCancel(ControllingPlayer,out playerIndex))
            {
                SoundManagerMenu.Instance.PlaySound(SoundInMenu.cancel);
                LoadingScreen.Load(ScreenManager, false, null, new BackGroundScreen(), new MainMenuScreen(ControllingPlayer));
            }

            // Only a new press counts, so a button still held from the last screen starts nothing.
            else if (input.IsMenuSelect(controllingPlayer, out playerIndex) || input.IsNewButtonPress(Buttons.Start, controllingPlayer, out playerIndex))
            {
                SoundManagerMenu.Instance.PlaySound(SoundInMenu.select);
                SoundManagerMenu.Instance.StopSound(SoundInMenu.Ambiance);

                LoadingScreen.Load(ScreenManager, true, controllingPlayer, new GameplayScreen(nbOfPlayers,playingPlayers,controllingPlayer,playerType,choice));
            }

            // A direction counts only on the frame it changes from up to down, so holding it moves
            // one step; down cycles 1 to 2 to 3, then back to 1.
            if ( (controllerGamePadState.IsButtonDown(Buttons.DPadDown) &&  oldcontrollerGamePadState.IsButtonUp(Buttons.DPadDown)) || 
                (controllerGamePadState.IsButtonDown(Buttons.LeftThumbstickDown) && oldcontrollerGamePadState.IsButtonUp(Buttons.LeftThumbstickDown)))
            {
                SoundManagerMenu.Instance.PlaySound(SoundInMenu.change);
                choice++;

                if (choice > 3)
                    choice = 1;
            }
            else if ((controllerGamePadState.IsButtonDown(Buttons.DPadUp) && oldcontrollerGamePadState.IsButtonUp(Buttons.DPadUp)) ||
                    (controllerGamePadState.IsButtonDown(Buttons.LeftThumbstickUp) && oldcontrollerGamePadState.IsButtonUp(Buttons.LeftThumbstickUp)))
            {
                // Up cycles the other way, with 1 wrapping to 3.
                SoundManagerMenu.Instance.PlaySound(SoundInMenu.change);
                choice--;

                if (choice < 1)
                    choice = 3;
            }

            // This runs on every call, including after cancel or select, so the next frame
            // compares against this frame and does not repeat a step.
            oldcontrollerGamePadState = controllerGamePadState;
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // The base transition update always runs first; only the spider animation pauses while
            // another screen has focus.
            if (otherScreenHasFocus)
                return;

            animPlayer.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            ScreenManager.GraphicsDevice.Clear(Color.CornflowerBlue);

            GameInfo.Instance.ScreenManager.SpriteBatch.Begin();

            GameInfo.Instance.ScreenManager.SpriteBatch.Draw(background, Vector2.Zero, Color.White);
            
            // The spider grows with difficulty: a scale of 0.2, 0.4 or 0.6 for choices 1 to 3.
            animPlayer.Draw(new Vector2(850,350), Color.White, 0, 0.2f *choice, SpriteEffects.None);

            GameInfo.Instance.ScreenManager.SpriteBatch.Draw(choose, new Vector2(250, 120), null, Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 1);
            
            // Each option draws its Selected image when it matches choice and its Up image
            // otherwise, at rows 250, 350 and 450.
            if (choice == 1)
                GameInfo.Instance.ScreenManager.SpriteBatch.Draw(easySelected, new Vector2(250, 250), null, Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 1);

            else
                GameInfo.Instance.ScreenManager.SpriteBatch.Draw(easyUp, new Vector2(250, 250), null, Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 1);

            if (choice == 2)
                GameInfo.Instance.ScreenManager.SpriteBatch.Draw(mediumSelected, new Vector2(250, 350), null, Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 1);
            else
                GameInfo.Instance.ScreenManager.SpriteBatch.Draw(mediumUp, new Vector2(250, 350), null, Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 1);

            if (choice == 3)
                GameInfo.Instance.ScreenManager.SpriteBatch.Draw(hardSelected, new Vector2(250, 450), null, Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 1);
            else
                GameInfo.Instance.ScreenManager.SpriteBatch.Draw(hardUp, new Vector2(250, 450), null, Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 1);

            GameInfo.Instance.ScreenManager.SpriteBatch.End();

            // While transitioning, the fade amount passed is 255 minus TransitionAlpha, so it
            // shrinks as the screen's alpha rises.
            if (TransitionPosition > 0)
                ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);
        }
    }
}
