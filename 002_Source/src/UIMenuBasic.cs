/*
 * Implements a vertical text menu as a focusable widget. Each item's value becomes a label stacked
 * below the menu position, and the selected label is recoloured, enlarged and, while the widget
 * has focus, pulsed in alpha. Labels are rebuilt from the items in UpdateAfterChange, which the
 * base Update calls whenever its changed flag is set. Input comes from any pad through the menu
 * shortcuts or, after limitToPlayerIndex, from one pad's D-pad and left stick. Up and down wrap
 * the selection, select raises the menu event, and left and right move collection focus.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Ikaroids
{
	class UIMenuBasic : UIMenu
	{
        SpriteFont itemFont;
        Vector2 menuPosition;

        Color standardColor;
        Color selectedColor;

        List<UILabel> labels;

        /// <summary>
        /// When true, navigation uses the shared menu shortcuts from any pad, and playerIndex is
        /// ignored.
        /// </summary>
        bool inputFromAnyPad; //player 0
        PlayerIndex playerIndex;

        public UIMenuBasic(SpriteFont font, Vector2 position, Color standard, Color selected)
            : base()
        {
            itemFont = font;
            menuPosition = position;

            standardColor = standard;
            selectedColor = selected;

            inputFromAnyPad = true;
            playerIndex = PlayerIndex.One;

            CanHaveFocus = true;

            labels = new List<UILabel>();
        }

        /// <summary>
        /// Restrict input to certain indexes of gamepad
        /// </summary>
        /// <param name="index"></param>
        public void limitToPlayerIndex(PlayerIndex index)
        {
            inputFromAnyPad = false;
            playerIndex = index;
        }

        public override void Update(GameTime gameTime)
        {
            for(int i = 0; i < labels.Count; i++)
            {
                labels[i].Update(gameTime);
            }
            base.Update(gameTime);
        }

        public override void UpdateAfterChange()
        { 
            labels.Clear();
            for (int i = 0; i < menuItems.Count; i++)
            {
                Vector2 size = itemFont.MeasureString(menuItems[i].value);
                // Each row is offset by 1.1 times the measured text height times its index; e.g. a
                // 20-pixel-high font puts item 2 at 44 pixels below the menu position.
                Vector2 newPosition = new Vector2(menuPosition.X, menuPosition.Y + (size.Y * i) * 1.1f);
                labels.Add(new UILabel(itemFont, menuItems[i].value, newPosition, standardColor));
            }

            // currentSelection must index an existing label here, so at least one item is needed
            // before this runs.
            labels[currentSelection].setColor(selectedColor);
            labels[currentSelection].setScale(1.1f);


            base.UpdateAfterChange();
        }

        /// <summary>
        /// Called by the widget manager allows it to process any pending input.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            if (inputFromAnyPad == true)
            {
                //wrap around as the selection moves, before anything is selected
                if(input.MenuDown)
                {
                    // Adds one modulo the count; e.g. from the last of four items (3), it wraps to
                    // 0.
                    currentSelection = (currentSelection + 1) % menuItems.Count;
                }
                if(input.MenuUp)
                {
                    // Adding Count - 1 instead of subtracting 1 keeps the value non-negative
                    // before the modulo; e.g. from 0 with four items, it gives 3.
                    currentSelection = (currentSelection + menuItems.Count - 1) % menuItems.Count;
                }
                if(input.MenuSelect)
                {
                    OnMenuSelect(new UIMenuSelectEventArgs(menuItems[currentSelection].id, menuItems[currentSelection].value));
                }
                if (input.MenuRight)
                {
                    FocusNext();
                }
                if (input.MenuLeft)
                {
                    FocusPrevious();
                }
            }
            else
            {
                if (input.IsNewButtonPress(Buttons.DPadDown, playerIndex) || input.IsNewButtonPress(Buttons.LeftThumbstickDown, playerIndex))
                {
                    currentSelection = (currentSelection + 1) % menuItems.Count;
                }
                if (input.IsNewButtonPress(Buttons.DPadUp, playerIndex) || input.IsNewButtonPress(Buttons.LeftThumbstickUp, playerIndex))
                {
                    currentSelection = (currentSelection + menuItems.Count - 1) % menuItems.Count;
                }
                if (input.IsMenuSelect(playerIndex))
                {
                    OnMenuSelect(new UIMenuSelectEventArgs(menuItems[currentSelection].id, menuItems[currentSelection].value));
                }
                if (input.IsNewButtonPress(Buttons.DPadRight, playerIndex) || input.IsNewButtonPress(Buttons.LeftThumbstickRight, playerIndex))
                {
                    FocusNext();
                }
                if (input.IsNewButtonPress(Buttons.DPadLeft, playerIndex) || input.IsNewButtonPress(Buttons.LeftThumbstickLeft, playerIndex))
                {
                    FocusPrevious();
                }
            }

            //update text colour

            for (int i = 0; i < menuItems.Count; i++)
            {
                // Every label is reset to the standard look on each input pass, then the current
                // one is highlighted, so a selection change from either branch shows at once.
                labels[i].setColor(standardColor);
                labels[i].setScale(1.0f);
            }
            labels[currentSelection].setColor(selectedColor);
            labels[currentSelection].setScale(1.1f);

            base.HandleInput(input);
        }

        public override void Draw(SpriteBatch spriteBatch, GameTime gameTime)
        {

            if(HasFocus == true)
            {
                if (labels.Count > 0)
                {
                    // Alpha is |cos(2t)|, pulsing between 0 and 1 with a period of about 1.57 s.
                    // It overrides the colour HandleInput set, but the scale stays at 1.1.
                    labels[currentSelection].setColor(new Color(selectedColor, (float)Math.Abs(Math.Cos(gameTime.TotalGameTime.TotalSeconds * 2))));
                }
            }

            for (int i = 0; i < labels.Count; i++)
            {
                labels[i].Draw(spriteBatch, gameTime);
            }
        }
	}
}
