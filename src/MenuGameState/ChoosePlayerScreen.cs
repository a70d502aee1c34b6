/*
 * Runs the lobby where up to four gamepads join, pick one of four classes and confirm it before
 * play moves on to the difficulty screen. HandleInput reads every pad each frame and compares it
 * with the previous frame's reading to catch fresh A and B presses. It updates the per-pad arrays
 * (joined, confirmed, class), one taken flag per class and a count of confirmed pads. Update then
 * derives everyoneReady from those arrays, and both HandleInput's Start check and Draw's Start
 * prompt read that flag. Draw stacks full-screen images: the background, then for each class the
 * colored overlay of each pad hovering it and the class portrait tinted by whoever confirmed it.
 * In trial mode only defender and gunner can be confirmed.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using MenuGameState;
using Game2;

namespace MenuGameState
{
    /// <summary>
    /// The choose player screen. This screen is set when the user choose how many players there is, how many missions... And then we add his character skin!
    /// This screen is the last screen of the options, in fact, this screen calls the choose difficulty screen!
    /// </summary>
    class ChoosePlayerScreen : GameScreen // Read this screen it's the same principle as the others!
    {
        /// <summary>
        /// Pad that opened this screen; only it can back out to the main menu or press Start. Every
        /// use reads .Value, so a null value here makes those reads throw
        /// InvalidOperationException.
        /// </summary>
        PlayerIndex? controllingPlayer;
        /// <summary>
        /// Entry i holds (PlayerIndex)i while pad i is joined and null otherwise; the array is
        /// handed to the difficulty screen as is.
        /// </summary>
        private PlayerIndex?[] playingPlayers;
        /// <summary>
        /// This frame's pad readings, indexed by pad; comparing them with oldGamePadState turns a
        /// held A or B into a single press.
        /// </summary>
        private GamePadState[] gamePadState;
        /// <summary>
        /// Set from gamePadState at the end of each pad's pass in HandleInput, so it always holds
        /// the previous frame's reading.
        /// </summary>
        private GamePadState[] oldGamePadState;
        /// <summary>
        /// playerJoined[i] means pad i is in the lobby; playerSelected[i] means it has also
        /// confirmed its class. A pad only becomes confirmed while joined, and it must unconfirm
        /// before it can leave.
        /// </summary>
        private bool[] playerJoined;
        private bool[] playerSelected;
        /// <summary>
        /// Each class flag is true while some pad has confirmed that class; HandleInput ignores A
        /// presses on a class whose flag is set, so each class has at most one confirmed owner.
        /// </summary>
        private bool gunnerChosen;
        private bool sniperChosen;
        private bool medicChosen;
        private bool defenderChosen;
        /// <summary>
        /// Recomputed by Update: true only when at least one pad has joined and every joined pad
        /// has confirmed.
        /// </summary>
        private bool everyoneReady;
        Texture2D background;
        private Texture2D pressA;
        private Texture2D pressStart;
        /// <summary>
        /// Class portraits, drawn over the overlays and tinted with the owner's color once the
        /// class is confirmed.
        /// </summary>
        private Texture2D sniper;
        private Texture2D gunner;
        private Texture2D medic;
        private Texture2D defender;
        /// <summary>
        /// Per-pad overlays for each class, picked by pad index in Draw: the _bleu, _vert, _rouge
        /// and _jaune variants serve pads 0, 1, 2 and 3.
        /// </summary>
        private Texture2D gunner_bleu;
        private Texture2D gunner_rouge;
        private Texture2D gunner_jaune;
        private Texture2D gunner_vert;
        private Texture2D defender_bleu;
        private Texture2D defender_rouge;
        private Texture2D defender_jaune;
        private Texture2D defender_vert;
        private Texture2D medic_bleu;
        private Texture2D medic_rouge;
        private Texture2D medic_jaune;
        private Texture2D medic_vert;
        private Texture2D sniper_bleu;
        private Texture2D sniper_rouge;
        private Texture2D sniper_jaune;
        private Texture2D sniper_vert;
        /// <summary>
        /// Class each pad is hovering over or has confirmed; the directional input changes it only
        /// while the pad is joined and unconfirmed.
        /// </summary>
        private PlayerType[] playerType;
        /// <summary>
        /// Number of confirmed pads: raised by one on each confirmation, lowered by one on each
        /// unconfirmation, and passed to the difficulty screen.
        /// </summary>
        private int nbOfPlayer;

        /// <summary>
        /// Read from the graphics device when the screen object is built, so
        /// GameInfo.Instance.ScreenManager must already hold a device at that point.
        /// </summary>
        Rectangle safeArea = GameInfo.Instance.ScreenManager.GraphicsDevice.Viewport.TitleSafeArea;
        /// <summary>
        /// Starts every pad unjoined and unconfirmed; nbOfPlayer and the four class flags begin at
        /// their defaults of zero and false.
        /// </summary>
        public ChoosePlayerScreen(PlayerIndex? controllingPlayer)
        {
            this.controllingPlayer = controllingPlayer;
            gamePadState = new GamePadState[InputState.MaxInputs];
            oldGamePadState = new GamePadState[InputState.MaxInputs];
            // Fade-in lasts 1.5 s and fade-out 0.5 s; Draw darkens the screen while
            // TransitionPosition is above zero.
            this.TransitionOnTime = TimeSpan.FromSeconds(1.5);
            this.TransitionOffTime = TimeSpan.FromSeconds(0.5);
            playingPlayers = new PlayerIndex?[4];
            playingPlayers[0] = null;
            playingPlayers[1] = null;
            playingPlayers[2] = null;
            playingPlayers[3] = null;
            playerJoined = new bool[4];
            playerJoined[0] = false;
            playerJoined[1] = false;
            playerJoined[2] = false;
            playerJoined[3] = false;
            // These starting classes only last until a pad joins, because joining overwrites its
            // entry with (PlayerType)i.
            playerType = new PlayerType[4];
            playerType[0] = PlayerType.GUNNER;
            playerType[1] = PlayerType.SNIPER;
            playerType[2] = PlayerType.MEDIC;
            playerType[3] = PlayerType.DEFENDER;
            playerSelected = new bool[4];
            playerSelected[0] = false;
            playerSelected[1] = false;
            playerSelected[2] = false;
            playerSelected[3] = false;
        }
        /// <summary>
        /// Must run before Draw, which uses every texture loaded here without checking for null.
        /// All of them come from the shared MenuInfo.Instance.menuContent manager.
        /// </summary>
        public override void LoadContent()
        {
            background = MenuInfo.Instance.menuContent.Load<Texture2D>("Menu/Background2");
            pressA = MenuInfo.Instance.menuContent.Load<Texture2D>("Menu/PressA");

            sniper = MenuInfo.Instance.menuContent.Load<Texture2D>("Menu/Sniper");
            gunner = MenuInfo.Instance.menuContent.Load<Texture2D>("Menu/Gunner");
            medic = MenuInfo.Instance.menuContent.Load<Texture2D>("Menu/Medic");
            defender = MenuInfo.Instance.menuContent.Load<Texture2D>("Menu/Defender");
            pressStart = MenuInfo.Instance.menuContent.Load<Texture2D>("Menu/PressStart");
            gunner_bleu = MenuInfo.Instance.menuContent.Load<Texture2D>("Menu/gunner_bleu");
            gunner_rouge = MenuInfo.Instance.menuContent.Load<Texture2D>("Menu/gunner_rouge");
            gunner_vert = MenuInfo.Instance.menuContent.Load<Texture2D>("Menu/gunner_vert");
            gunner_jaune = MenuInfo.Instance.menuContent.Load<Texture2D>("Menu/gunner_jaune");

            defender_bleu = MenuInfo.Instance.menuContent.Load<Texture2D>("Menu/defender_bleu");
            defender_rouge = MenuInfo.Instance.menuContent.Load<Texture2D>("Menu/defender_rouge");
            defender_vert = MenuInfo.Instance.menuContent.Load<Texture2D>("Menu/defender_vert");
            defender_jaune = MenuInfo.Instance.menuContent.Load<Texture2D>("Menu/defender_jaune");

            medic_bleu = MenuInfo.Instance.menuContent.Load<Texture2D>("Menu/medic_bleu");
            medic_rouge = MenuInfo.Instance.menuContent.Load<Texture2D>("Menu/medic_rouge");
            medic_vert = MenuInfo.Instance.menuContent.Load<Texture2D>("Menu/medic_vert");
            medic_jaune = MenuInfo.Instance.menuContent.Load<Texture2D>("Menu/medic_jaune");

            sniper_bleu = MenuInfo.Instance.menuContent.Load<Texture2D>("Menu/sniper_bleu");
            sniper_rouge = MenuInfo.Instance.menuContent.Load<Texture2D>("Menu/sniper_rouge");
            sniper_vert = MenuInfo.Instance.menuContent.Load<Texture2D>("Menu/sniper_vert");
            sniper_jaune = MenuInfo.Instance.menuContent.Load<Texture2D>("Menu/sniper_jaune");

            base.LoadContent();
        }
        /// <summary>
        /// Nothing loaded in LoadContent is released here; this only defers to the base screen.
        /// </summary>
        public override void UnloadContent()
        {
            base.UnloadContent();
        }

        /// <summary>
        /// Runs once per frame: first the screen-wide cancel and Start checks for the controlling
        /// pad, then one pass per pad for join, confirm, back and class change. The Start branch
        /// does not return, so the per-pad pass still runs in that same frame.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            PlayerIndex player;
            // Pads are polled directly rather than through InputState, so the A and B press
            // detection below depends on oldGamePadState being copied at the end of each pass.
            for (int i = 0; i < InputState.MaxInputs; i++)
                gamePadState[i] = GamePad.GetState((PlayerIndex)i);

            // Returning to the main menu is allowed only while the controlling pad has not joined;
            // once it has joined, its B press goes through the per-pad undo below instead. This
            // check reads the base ControllingPlayer property, not the controllingPlayer field.
            if (input.IsMenuCancel(ControllingPlayer, out player) && (!playerJoined[(int)controllingPlayer.Value]))
            {
                // Dans le cas ou l'on ne selectionne un joueur on revient en arrière
                LoadingScreen.Load(this.ScreenManager, false, null,
                                   new BackGroundScreen(),
                                   new MainMenuScreen(ControllingPlayer));
            }
            // Puis lorsqu'on appuie sur Start (si tous les joueurs sont pret) ça trigger le choose difficulty screen !
            else if (GamePad.GetState(controllingPlayer.Value).IsButtonDown(Buttons.Start) && playerSelected[(int)controllingPlayer.Value] && everyoneReady)
            {
                // Reached when Start is held (read without press detection), the controlling pad
                // has confirmed and everyoneReady, as last set by Update, is true.
                SoundManagerMenu.Instance.PlaySound(SoundInMenu.select);
                // Scores are reset only for pads that joined; playerInfo is indexed by pad number,
                // the same as playingPlayers.
                for (int i = 0; i < 4; i++)
                {
                    if (playingPlayers[i] != null)
                    {
                        GameInfo.Instance.playerInfo[i].points = 0;
                    }
                }
                // playerType has an entry for every pad, joined or not, so only playingPlayers
                // tells the next screen which entries belong to players.
                LoadingScreen.Load(this.ScreenManager, false, controllingPlayer,
                                   new ChooseDifficultyScreen(nbOfPlayer, playingPlayers, controllingPlayer.Value, playerType));
            }
            
            // The loop bound is InputState.MaxInputs while the joined, confirmed and class arrays
            // hold four entries, so this relies on MaxInputs being at most 4.
            for (int i = 0; i < InputState.MaxInputs; i++)
            {
                //Si un joueur peut rejoindre la partie il appuie sur A
                if (gamePadState[i].IsButtonDown(Buttons.A) && oldGamePadState[i].IsButtonUp(Buttons.A))
                {
                    // On peut rejoindre juste si la classe est disponible
                    if (playerJoined[i] && ((playerType[i] == PlayerType.DEFENDER && defenderChosen) || (playerType[i] == PlayerType.GUNNER && gunnerChosen) || (playerType[i] == PlayerType.MEDIC && medicChosen) || (playerType[i] == PlayerType.SNIPER && sniperChosen)))
                    {
                        // The class is taken: the press does nothing, and the other pads are still read.
                    }
                    else
                    {
                        //Si le joueur n'a pas encore rejoint on le rajoute a la partie
                        if (!playerJoined[i])
                        {
                            // A fresh join starts unconfirmed, on the class whose enum value
                            // equals the pad's index.
                            SoundManagerMenu.Instance.PlaySound(SoundInMenu.select);
                            playerJoined[i] = true;
                            playingPlayers[i] = (PlayerIndex)i;
                            playerType[i] = (PlayerType)i;
                        }
                        // Sinon ça signifie qu'il a déja rejoint et qu'il sélectionne un personnage
                        else
                        {
                            // In trial mode only defender and gunner can be confirmed; an A press
                            // while on medic or sniper does nothing, leaving the pad unconfirmed
                            // and so keeping everyoneReady false.
                            if (Guide.IsTrialMode)
                            {
                                //Si il veut être defender
                                if (playerType[i] == PlayerType.DEFENDER)
                                {
                                    SoundManagerMenu.Instance.PlaySound(SoundInMenu.select);
                                    defenderChosen = true;
                                    playerSelected[i] = true;
                                    nbOfPlayer++;
                                }
                                //Si il veut etre gunner
                                if (playerType[i] == PlayerType.GUNNER)
                                {
                                    SoundManagerMenu.Instance.PlaySound(SoundInMenu.select);
                                    gunnerChosen = true;
                                    playerSelected[i] = true;
                                    nbOfPlayer++;
                                }
                            }
                            else
                            {
                                // Outside trial mode any free class can be confirmed; the matching
                                // flag marks it as taken for the other pads.
                                SoundManagerMenu.Instance.PlaySound(SoundInMenu.select);
                                playerSelected[i] = true;
                                if (playerType[i] == PlayerType.DEFENDER)
                                {
                                    defenderChosen = true;
                                }
                                if (playerType[i] == PlayerType.GUNNER)
                                {
                                    gunnerChosen = true;
                                }
                                if (playerType[i] == PlayerType.MEDIC)
                                {
                                    medicChosen = true;
                                }
                                if (playerType[i] == PlayerType.SNIPER)
                                {
                                    sniperChosen = true;
                                }
                                // The taken-class check above also swallows a second A from a pad
                                // that already confirmed, since its own class flag is set, so each
                                // confirmation adds to the count once.
                                nbOfPlayer++;
                            }
                        }
                    }
                }
                //Sinon dans le cas ou l'on veut déselectionner un joueur
                else if (gamePadState[i].IsButtonDown(Buttons.B) && oldGamePadState[i].IsButtonUp(Buttons.B))
                {
                    //Si le joueur a selectionné son personnage
                    if (playerSelected[i])
                    {
                        // Undoing a confirmation frees the class and lowers the count, but the pad
                        // stays joined. Example: pad 1 confirmed as medic with nbOfPlayer 1; the
                        // first B clears medicChosen and sets the count to 0, and a second B
                        // removes the pad.
                        SoundManagerMenu.Instance.PlaySound(SoundInMenu.cancel);
                        playerSelected[i] = false;
                        if (playerType[i] == PlayerType.DEFENDER)
                        {
                            defenderChosen = false;
                        }
                        if (playerType[i] == PlayerType.GUNNER)
                        {
                            gunnerChosen = false;
                        }
                        if (playerType[i] == PlayerType.MEDIC)
                        {
                            medicChosen = false;
                        }
                        if (playerType[i] == PlayerType.SNIPER)
                        {
                            sniperChosen = false;
                        }
                        nbOfPlayer--;
                    }
                    // Sinon on passe en parametre joueur njoined
                    else
                    {
                        // A B press from an unconfirmed pad takes it out of the lobby;
                        // playerType[i] is left as it was and is reset by the next join.
                        SoundManagerMenu.Instance.PlaySound(SoundInMenu.cancel);
                        playerJoined[i] = false;
                        playingPlayers[i] = null;
                    }
                }

                //Changement de personnage
                if (gamePadState[i].IsButtonDown(Buttons.DPadDown) || gamePadState[i].IsButtonDown(Buttons.LeftThumbstickDown))
                {
                    //Si le joueur n'a pas sélectionné son personnage on lui permet de changer de personnage
                    if (!playerSelected[i])
                    {
                        // Directions are read as held, not as fresh presses; comparing with the
                        // current class makes the change sound play once per change. Down picks
                        // gunner, up sniper, left medic, right defender, and a pad may hover over
                        // a class someone else confirmed, since only confirming it is blocked.
                        if(playerType[i] != PlayerType.GUNNER && playerJoined[i])
                        {
                            playerType[i] = PlayerType.GUNNER;
                            SoundManagerMenu.Instance.PlaySound(SoundInMenu.change);
                        }
                    }
                }
                else if (gamePadState[i].IsButtonDown(Buttons.DPadUp) || gamePadState[i].IsButtonDown(Buttons.LeftThumbstickUp))
                {
                    //Si le joueur n'a pas sélectionné son personnage on lui permet de changer de personnage
                    if (!playerSelected[i])
                    {
                        // Up moves to sniper; in trial mode a pad can still hover here, but the A
                        // handler will not confirm it.
                        if (playerType[i] != PlayerType.SNIPER && playerJoined[i])
                        {
                            playerType[i] = PlayerType.SNIPER;
                            SoundManagerMenu.Instance.PlaySound(SoundInMenu.change);
                        }
                    }
                }
                else if (gamePadState[i].IsButtonDown(Buttons.DPadLeft) || gamePadState[i].IsButtonDown(Buttons.LeftThumbstickLeft))
                {
                    //Si le joueur n'a pas sélectionné son personnage on lui permet de changer de personnage
                    if (!playerSelected[i])
                    {
                        // Left moves to medic, the other class that trial mode cannot confirm.
                        if (playerType[i] != PlayerType.MEDIC && playerJoined[i])
                        {
                            playerType[i] = PlayerType.MEDIC;
                            SoundManagerMenu.Instance.PlaySound(SoundInMenu.change);
                        }
                    }
                }
                else if (gamePadState[i].IsButtonDown(Buttons.DPadRight) || gamePadState[i].IsButtonDown(Buttons.LeftThumbstickRight))
                {
                    //Si le joueur n'a pas sélectionné son personnage on lui permet de changer de personnage
                    if (!playerSelected[i])
                    {
                        // Right moves to defender. Because of the else-if chain, only one
                        // direction counts per frame, checked in the order down, up, left, right.
                        if (playerType[i] != PlayerType.DEFENDER && playerJoined[i])
                        {
                            playerType[i] = PlayerType.DEFENDER;
                            SoundManagerMenu.Instance.PlaySound(SoundInMenu.change);
                        }
                    }
                }
                //On sauvegarde l'ancienne position de la manette
                oldGamePadState[i] = gamePadState[i];
            }
        }      

        /// <summary>
        /// Derives everyoneReady from the per-pad arrays for HandleInput's Start check and Draw's
        /// Start prompt.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        { 
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            // While another screen has focus the flag is not recomputed and keeps its last value.
            if (otherScreenHasFocus)
                return;

            // Example: pads 0 and 2 joined and only pad 0 confirmed gives false through pad 2;
            // with both confirmed it stays true; with no pad joined, allnjoined forces it to
            // false.
            everyoneReady = true;
            //On considère tous les joueurs non inscrit comme étant prêt
            bool allnjoined = true;

            //Pour chaque joueurs voir si les joueurs ont tous selectionner leurs personnages
            for (int i = 0; i < 4; i++)
            {
                if (playerJoined[i])
                {
                    allnjoined = false;
                    if (!playerSelected[i])
                    {
                        everyoneReady = false;
                    }
                }
            }
            //Si personne n'a rejoint c'est qu'on est pas prêt
            if(allnjoined)
            {
                everyoneReady = false;
            }
        }
        /// <summary>
        /// Everything is drawn at the origin with the default deferred SpriteBatch, so the images
        /// are full-screen layers stacked in call order: background, then for each class the
        /// overlays of pads hovering it and then its portrait, then the prompts.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            this.ScreenManager.GraphicsDevice.Clear(Color.CornflowerBlue);

            // chosen and index are shared by the four class blocks; each later block resets chosen
            // before its own search.
            bool chosen = false;
            int index = 0;

            GameInfo.Instance.ScreenManager.SpriteBatch.Begin();
            GameInfo.Instance.ScreenManager.SpriteBatch.Draw(background, Vector2.Zero, Color.White);
            for (index = 0; index < 4; index++)
            {
                // Every joined pad whose current class is sniper gets its overlay, whether it
                // confirmed or is only hovering, so several overlays can stack on one class.
                if (playerJoined[index] && playerType[index] == PlayerType.SNIPER)
                {
                    switch (index)
                    {
                        case 0:
                            GameInfo.Instance.ScreenManager.SpriteBatch.Draw(sniper_bleu, Vector2.Zero, Color.White);
                            break;
                        case 1:
                            GameInfo.Instance.ScreenManager.SpriteBatch.Draw(sniper_vert, Vector2.Zero, Color.White);
                            break;
                        case 2:
                            GameInfo.Instance.ScreenManager.SpriteBatch.Draw(sniper_rouge, Vector2.Zero, Color.White);
                            break;
                        case 3:
                            GameInfo.Instance.ScreenManager.SpriteBatch.Draw(sniper_jaune, Vector2.Zero, Color.White);
                            break;
                    }
                }
            }
            // Finds the first pad that confirmed sniper; break leaves index on that pad, and the
            // tint below is picked from it. If no pad confirmed, index ends at 4 and only the else
            // path runs.
            for (index = 0; index < 4; index++)
            {
                if (playerJoined[index] && playerSelected[index] && playerType[index] == PlayerType.SNIPER)
                {
                    chosen = true;
                    break;
                }
            }
            if(chosen)
            {
                // Tints follow the same pad order as the overlays: pad 0 DeepSkyBlue, pad 1
                // GreenYellow, pad 2 Tomato, pad 3 Yellow.
                switch (index)
                {
                    case 0:
                        GameInfo.Instance.ScreenManager.SpriteBatch.Draw(sniper, Vector2.Zero, Color.DeepSkyBlue);
                        break;
                    case 1:
                        GameInfo.Instance.ScreenManager.SpriteBatch.Draw(sniper, Vector2.Zero, Color.GreenYellow);
                        break;
                    case 2:
                        GameInfo.Instance.ScreenManager.SpriteBatch.Draw(sniper, Vector2.Zero, Color.Tomato);
                        break;
                    case 3:
                        GameInfo.Instance.ScreenManager.SpriteBatch.Draw(sniper, Vector2.Zero, Color.Yellow);
                        break;
                }
            }
            else
            {
                // An unclaimed sniper portrait is grayed in trial mode, where that class cannot be
                // confirmed.
                if (Guide.IsTrialMode)
                {
                    GameInfo.Instance.ScreenManager.SpriteBatch.Draw(sniper, Vector2.Zero, Color.Gray);
                }
                else
                {
                    GameInfo.Instance.ScreenManager.SpriteBatch.Draw(sniper, Vector2.Zero, Color.White);
                }
            }

            // Medic follows the sniper pattern: overlays for every pad hovering it, then the
            // portrait tinted by its owner.
            for (index = 0; index < 4; index++)
            {
                if (playerJoined[index] && playerType[index] == PlayerType.MEDIC)
                {
                    switch (index)
                    {
                        case 0:
                            GameInfo.Instance.ScreenManager.SpriteBatch.Draw(medic_bleu, Vector2.Zero, Color.White);
                            break;
                        case 1:
                            GameInfo.Instance.ScreenManager.SpriteBatch.Draw(medic_vert, Vector2.Zero, Color.White);
                            break;
                        case 2:
                            GameInfo.Instance.ScreenManager.SpriteBatch.Draw(medic_rouge, Vector2.Zero, Color.White);
                            break;
                        case 3:
                            GameInfo.Instance.ScreenManager.SpriteBatch.Draw(medic_jaune, Vector2.Zero, Color.White);
                            break;
                    }
                }
            }
            // Reset so that a sniper result does not carry into the medic search.
            chosen = false;
            for (index = 0; index < 4; index++)
            {
                if (playerJoined[index] && playerSelected[index] && playerType[index] == PlayerType.MEDIC)
                {
                    chosen = true;
                    break;
                }
            }
            if (chosen)
            {
                switch (index)
                {
                    case 0:
                        GameInfo.Instance.ScreenManager.SpriteBatch.Draw(medic, Vector2.Zero, Color.DeepSkyBlue);
                        break;
                    case 1:
                        GameInfo.Instance.ScreenManager.SpriteBatch.Draw(medic, Vector2.Zero, Color.GreenYellow);
                        break;
                    case 2:
                        GameInfo.Instance.ScreenManager.SpriteBatch.Draw(medic, Vector2.Zero, Color.Tomato);
                        break;
                    case 3:
                        GameInfo.Instance.ScreenManager.SpriteBatch.Draw(medic, Vector2.Zero, Color.Yellow);
                        break;
                }
            }
            else
            {
                // Grayed in trial mode for the same reason as the sniper portrait.
                if (Guide.IsTrialMode)
                {
                    GameInfo.Instance.ScreenManager.SpriteBatch.Draw(medic, Vector2.Zero, Color.Gray);
                }
                else
                {
                    GameInfo.Instance.ScreenManager.SpriteBatch.Draw(medic, Vector2.Zero, Color.White);
                }
            }

            // Defender follows the same pattern as the classes above.
            for (index = 0; index < 4; index++)
            {
                if (playerJoined[index] && playerType[index] == PlayerType.DEFENDER)
                {
                    switch (index)
                    {
                        case 0:
                            GameInfo.Instance.ScreenManager.SpriteBatch.Draw(defender_bleu, Vector2.Zero, Color.White);
                            break;
                        case 1:
                            GameInfo.Instance.ScreenManager.SpriteBatch.Draw(defender_vert, Vector2.Zero, Color.White);
                            break;
                        case 2:
                            GameInfo.Instance.ScreenManager.SpriteBatch.Draw(defender_rouge, Vector2.Zero, Color.White);
                            break;
                        case 3:
                            GameInfo.Instance.ScreenManager.SpriteBatch.Draw(defender_jaune, Vector2.Zero, Color.White);
                            break;
                    }
                }
            }
            // Reset so the medic result does not carry into the defender search.
            chosen = false;
            for (index = 0; index < 4; index++)
            {
                if (playerJoined[index] && playerSelected[index] && playerType[index] == PlayerType.DEFENDER)
                {
                    chosen = true;
                    break;
                }
            }
            if (chosen)
            {
                switch (index)
                {
                    case 0:
                        GameInfo.Instance.ScreenManager.SpriteBatch.Draw(defender, Vector2.Zero, Color.DeepSkyBlue);
                        break;
                    case 1:
                        GameInfo.Instance.ScreenManager.SpriteBatch.Draw(defender, Vector2.Zero, Color.GreenYellow);
                        break;
                    case 2:
                        GameInfo.Instance.ScreenManager.SpriteBatch.Draw(defender, Vector2.Zero, Color.Tomato);
                        break;
                    case 3:
                        GameInfo.Instance.ScreenManager.SpriteBatch.Draw(defender, Vector2.Zero, Color.Yellow);
                        break;
                }
            }
            else
            {
                // Defender and gunner stay white when unclaimed, because trial mode still allows
                // confirming them.
                GameInfo.Instance.ScreenManager.SpriteBatch.Draw(defender, Vector2.Zero, Color.White);
            }

            // Gunner follows the same pattern as the other classes.
            for (index = 0; index < 4; index++)
            {
                if (playerJoined[index] && playerType[index] == PlayerType.GUNNER)
                {
                    switch (index)
                    {
                        case 0:
                            GameInfo.Instance.ScreenManager.SpriteBatch.Draw(gunner_bleu, Vector2.Zero, Color.White);
                            break;
                        case 1:
                            GameInfo.Instance.ScreenManager.SpriteBatch.Draw(gunner_vert, Vector2.Zero, Color.White);
                            break;
                        case 2:
                            GameInfo.Instance.ScreenManager.SpriteBatch.Draw(gunner_rouge, Vector2.Zero, Color.White);
                            break;
                        case 3:
                            GameInfo.Instance.ScreenManager.SpriteBatch.Draw(gunner_jaune, Vector2.Zero, Color.White);
                            break;
                    }
                }
            }
            // Reset so the defender result does not carry into the gunner search.
            chosen = false;
            for (index = 0; index < 4; index++)
            {
                if (playerJoined[index] && playerSelected[index] && playerType[index] == PlayerType.GUNNER)
                {
                    chosen = true;
                    break;
                }
            }
            if (chosen)
            {
                switch (index)
                {
                    case 0:
                        GameInfo.Instance.ScreenManager.SpriteBatch.Draw(gunner, Vector2.Zero, Color.DeepSkyBlue);
                        break;
                    case 1:
                        GameInfo.Instance.ScreenManager.SpriteBatch.Draw(gunner, Vector2.Zero, Color.GreenYellow);
                        break;
                    case 2:
                        GameInfo.Instance.ScreenManager.SpriteBatch.Draw(gunner, Vector2.Zero, Color.Tomato);
                        break;
                    case 3:
                        GameInfo.Instance.ScreenManager.SpriteBatch.Draw(gunner, Vector2.Zero, Color.Yellow);
                        break;
                }
            }
            else
            {
                GameInfo.Instance.ScreenManager.SpriteBatch.Draw(gunner, Vector2.Zero, Color.White);
            }

            // The join prompt is always shown; the Start prompt appears under the same two
            // conditions HandleInput requires, besides Start being held, before it moves on.
            GameInfo.Instance.ScreenManager.SpriteBatch.Draw(pressA, new Vector2(80,80), Color.White);
            if(everyoneReady && playerSelected[(int)controllingPlayer.Value])
            {
                GameInfo.Instance.ScreenManager.SpriteBatch.Draw(pressStart, new Vector2(900, 80), Color.White);
            }

            GameInfo.Instance.ScreenManager.SpriteBatch.End();
            // While the screen is transitioning, the back buffer is faded toward black by the
            // complement of TransitionAlpha once the sprite batch has ended.
            if (TransitionPosition > 0)
                this.ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);

        }
    }
}
