/*
 * Main menu screen. The constructor builds the entries, wires each one to a handler, starts the
 * ambiance loop if it is silent, and resets shared game state so that a new run starts at level 1
 * with cleared player stats. The handlers act only for the controlling player and move on through
 * LoadingScreen. Exit closes the game, and Buy The Game goes through sign-in and purchase checks
 * before opening the marketplace. Update watches for the switch from trial to full version and
 * rebuilds the menu once. Draw adds a robot whose arm turns with the selected entry.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Game2;

namespace MenuGameState
{
    class MainMenuScreen : MenuScreen
    {
        /// <summary>
        /// A snapshot of trial mode taken at construction; Update compares it with the live value
        /// to notice a purchase.
        /// </summary>
        bool trial;
        Texture2D robot;
        Texture2D bras;
        /// <summary>
        /// The arm angle in radians, recomputed each Update from the selected entry.
        /// </summary>
        float rotation;

        public MainMenuScreen(PlayerIndex? playerIndex)
            : base("MainMenu")
        {
            ControllingPlayer = playerIndex;
            // Entries are spaced 50 units apart; the Buy and Exit positions are set again below
            // depending on trial mode.
            MenuEntry newGameMenuEntry = new MenuEntry("New Game", new Vector2(680, 300));
            MenuEntry helpMenuEntry = new MenuEntry("Help", new Vector2(680, 350));
            MenuEntry optionMenuEntry = new MenuEntry("Options", new Vector2(680, 400));
            MenuEntry creditMenuEntry = new MenuEntry("Credits", new Vector2(680, 450));
            MenuEntry BuyGameMenuEntry = new MenuEntry("Buy The Game", new Vector2(680, 500));
            MenuEntry exitMenuEntry = new MenuEntry("Exit", new Vector2(680, 550));
            
            robot = MenuInfo.Instance.menuContent.Load<Texture2D>("Menu/robot_menu");
            bras = MenuInfo.Instance.menuContent.Load<Texture2D>("Menu/bras_robot_menu");

            // A new game starts at level 1, whose start screen shows the controls.
            GameInfo.Instance.level = 1;

            newGameMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(NewGameEntrySelected);
            optionMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(OptionEntrySelected);
            helpMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(HelpEntrySelected);
            creditMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(CreditsEntrySelected);
            // Exit is routed to OnCancel, so selecting it does the same as backing out: menu
            // content is unloaded and the game exits.
            exitMenuEntry.Selected += OnCancel;
            BuyGameMenuEntry.Selected += UnlockFullGame;

            // Start sound
            if (SoundManagerMenu.Instance.ambianceInstance.State == SoundState.Stopped)
            {
                SoundManagerMenu.Instance.Initialize();
                SoundManagerMenu.Instance.PlaySound(SoundInMenu.Ambiance);
            }

            // The order added here is the navigation order, and selectedEntry indexes into it,
            // which also sets the arm angle.
            MenuEntries.Add(newGameMenuEntry);
            MenuEntries.Add(helpMenuEntry);
            MenuEntries.Add(optionMenuEntry);
            MenuEntries.Add(creditMenuEntry);

            // set up buy-game meunitem
            trial = Guide.IsTrialMode;
            // if trial
            if (Guide.IsTrialMode)
            {
                // In trial mode Buy sits at 500 and Exit at 550; in the full version Buy is never
                // added and Exit moves up to 500 to close the gap.
                MenuEntries.Add(BuyGameMenuEntry);
                BuyGameMenuEntry.position = new Vector2(680, 500);
                exitMenuEntry.position = new Vector2(680, 550);
            }
            else
            {
                exitMenuEntry.position = new Vector2(680, 500);
            }

            MenuEntries.Add(exitMenuEntry);

            GameInfo.Instance.showLvl1Control = true;
            GameInfo.Instance.showFinalScreen = false;

            // All four player slots get their points and powers zeroed and their special marked
            // ready, each time this screen is built.
            for (int i = 0; i < 4; i++)
            {
                GameInfo.Instance.playerInfo[i].pointsLeft = 0;
                GameInfo.Instance.playerInfo[i].firePower = 0;
                GameInfo.Instance.playerInfo[i].lifePower = 0;
                GameInfo.Instance.playerInfo[i].specialPower = 0;
                GameInfo.Instance.playerInfo[i].specialReady = true;
            }
        }

        void CreditsEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // If ControllingPlayer is null the comparison is false and the entry does nothing; the
            // same holds for every handler here.
            if (e.PlayerIndex == ControllingPlayer)
            {
                LoadingScreen.Load(ScreenManager, false, null,
                                                    new CreditsScreen(ControllingPlayer));
                SoundManagerMenu.Instance.PlaySound(SoundInMenu.MainMenuSelect);
            }
        }

        /// <summary>
        /// Purchase path: with no signed-in gamer on that pad, or with a gamer who lacks purchase
        /// privileges, the sign-in guide (four panes, local profiles allowed) is offered and the
        /// method returns; only a gamer who may buy reaches the marketplace.
        /// </summary>
        void UnlockFullGame(object sender, PlayerIndexEventArgs e)
        {
            // check if player has permission to purchase
            if (e.PlayerIndex == ControllingPlayer)
            {
                SoundManagerMenu.Instance.PlaySound(SoundInMenu.MainMenuSelect);

                // Retrieve the signed in gamer
                SignedInGamer gamer = Gamer.SignedInGamers[e.PlayerIndex];

                // no gamer selected display message box prompting for sign in
                if (gamer == null)
                {
                    // only if currently not visisble
                    if (!Guide.IsVisible)
                    {
                        // show sign in method of the guide
                        Guide.ShowSignIn(4, false);
                    }
                    // Returning here keeps the marketplace from opening for a player with no
                    // signed-in gamer.
                    return;
                }
                else
                {
                    // check if this player has permission to make purchases
                    if (!gamer.Privileges.AllowPurchaseContent)
                    {
                        // show the player a message displaying if they want to sign in with
                        // an account that has purchase privileges
                        if (!Guide.IsVisible)
                        {
                            Guide.ShowSignIn(4, false);
                        }
                        return;
                    }
                }

                // show the marketplace for this player to purchase content
                Guide.ShowMarketplace(e.PlayerIndex);
            }
        }

        /// <summary>
        /// On load, add the background screen behind the main menu.
        /// </summary>
        public override void LoadContent()
        {
            // The background screen is added before the menu's own content loads.
            GameInfo.Instance.ScreenManager.AddScreen(new BackGroundScreen(), null);
            base.LoadContent();

        }

        public override void UnloadContent()
        {
            base.UnloadContent();
        }


        void NewGameEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            if (e.PlayerIndex == ControllingPlayer)
            {
                LoadingScreen.Load(ScreenManager, false, e.PlayerIndex, new ChoosePlayerScreen(ControllingPlayer));
                SoundManagerMenu.Instance.PlaySound(SoundInMenu.MainMenuSelect);
            }
        }


        void OptionEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            if (e.PlayerIndex == ControllingPlayer)
            {
                LoadingScreen.Load(ScreenManager, false, e.PlayerIndex, new OptionScreen(ControllingPlayer));
                SoundManagerMenu.Instance.PlaySound(SoundInMenu.MainMenuSelect);
            }
        }


        void HelpEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            if (e.PlayerIndex == ControllingPlayer)
            {
                LoadingScreen.Load(ScreenManager, false, e.PlayerIndex, new HelpScreen(ControllingPlayer));
                SoundManagerMenu.Instance.PlaySound(SoundInMenu.MainMenuSelect);
            }
        }

        /// <summary>
        /// When the user cancels the main menu, unload the menu content and exit the game.
        /// </summary>
        protected override void OnCancel(PlayerIndex playerIndex)
        {
            // The shared menu content is unloaded before the exit request; the player index is not
            // used.
            MenuInfo.Instance.menuContent.Unload();
            ScreenManager.Game.Exit();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                           bool coveredByOtherScreen)
        {
            // Clearing trial first means the transition is handled once, and the fresh
            // MainMenuScreen rebuilds the list without the Buy entry.
            if (!Guide.IsTrialMode && trial)
            {
                trial = false;
                // this is the first time we play the game after buying it.
                // reload the MenuScreen to load the new menulist items.
                LoadingScreen.Load(ScreenManager, false, ControllingPlayer,
                                    new MainMenuScreen(ControllingPlayer));
            }
            // Each step down the list turns the arm by 1/6 radian from 0.25: entry 0 gives 0.25,
            // entry 3 gives 0.75 and entry 5 about 1.08.
            rotation = selectedEntry / 6f + .25f;
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
            // Begin without a matrix draws in screen space, and because the robot is drawn after
            // the arm in the same batch, it covers the arm where they overlap.
            GameInfo.Instance.ScreenManager.SpriteBatch.Begin();
            // The arm pivots about (35,35) in its texture, placed at (395,235) on screen.
            GameInfo.Instance.ScreenManager.SpriteBatch.Draw(bras, new Vector2(395, 235), null, Color.White, rotation, new Vector2(35, 35), 1f, SpriteEffects.None, 0f);
            GameInfo.Instance.ScreenManager.SpriteBatch.Draw(robot, new Vector2(200, 30), Color.White);
            GameInfo.Instance.ScreenManager.SpriteBatch.End();
        }
    }
}
