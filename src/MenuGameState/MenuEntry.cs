using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace MenuGameState
{
    /// <summary>
    /// Helper class represents a single entry in a MenuScreen. By default this
    /// class draws the entry's text string, but it can be subclassed to support
    /// varying menu entry types.
    /// </summary>
    class MenuEntry
    {
        /// <summary>
        /// Gets or sets the text of this menu entry.
        /// </summary>
        string text;

        /// <summary>
        /// Screen position of the text's left edge at mid line height.
        /// </summary>
        public Vector2 position = new Vector2();


        /// <summary>
        /// Event raised when the menu entry is selected.
        /// </summary>
        public event EventHandler<PlayerIndexEventArgs> Selected;

        public string Text
        {
            get { return text; }
            set { text = value; }
        }

        /// <summary>
        /// Constructs a new menu entry with the specified text.
        /// </summary>
        public MenuEntry(string text, Vector2 position)
        {
            this.position = position;
            this.text = text;
        }

        /// <summary>
        /// Method for raising the Selected event.
        /// </summary>
        protected internal virtual void OnSelectEntry(PlayerIndex playerIndex)
        {
            // Selected is null when no handler is attached, so it is checked first.
            if (Selected != null)
                Selected(this, new PlayerIndexEventArgs(playerIndex));
        }

        /// <summary>
        /// Updates the menu entry.
        /// </summary>
        public void Update(MenuScreen screen, bool isSelected, GameTime gameTime)
        {
        }

        /// <summary>
        /// Draws the menu entry. This can be overridden to customize the appearance.
        /// </summary>
        public virtual void Draw(MenuScreen screen, bool isSelected, GameTime gameTime)
        {
            // Draw the selected entry in silver, otherwise dim gray.
            Color color = isSelected ? Color.Silver : Color.DimGray;

        // Unused here; pulsate stays at 1 so the text does not scale.
        double time = gameTime.TotalGameTime.TotalSeconds;

            float pulsate = 1.0f;

            // Modify the alpha to fade text out during transitions.
            color = new Color(color.R, color.G, color.B, screen.TransitionAlpha);

            // Draw text, centered on the middle of each line.
            ScreenManager screenManager = screen.ScreenManager;
            SpriteBatch spriteBatch = screenManager.SpriteBatch;
            // Drawn with MenuFont4, while GetHeight measures MenuFont.
            SpriteFont font = screenManager.MenuFont4;

            // A Y origin of half the line spacing centres the text vertically on position.
            Vector2 origin = new Vector2(0, font.LineSpacing / 2);

            spriteBatch.DrawString(font, text, position, color, 0,
                                   origin, pulsate, SpriteEffects.None, 0);
        }

        /// <summary>
        /// Queries how much space this menu entry requires.
        /// </summary>
        public virtual int GetHeight(MenuScreen screen)
        {
            return screen.ScreenManager.MenuFont.LineSpacing;
        }
    }
}
