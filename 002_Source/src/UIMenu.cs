using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Ikaroids
{
    /// <summary>
    /// Base class for all menus
    /// </summary>
    abstract class UIMenu : UIBase
    {
        /// <summary>
        /// Handles OnMenuSelect events
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public delegate void MenuSelectEventHandler(object sender, UIMenuSelectEventArgs e);

        //declared the event using the delegate
        public event MenuSelectEventHandler MenuSelectEvent;
        //<summary>
        //All menu items we pass in
        //</summary>
        protected List<UIMenuItem> menuItems;
        //current menu selection
        protected int currentSelection;
        //whether the menu has been changed and needs updating this frame
        protected bool changedSinceLastUpdate;

        /// <summary>
        /// Returns the index of our current selection
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                return currentSelection;
            }
        }

        public int SelectedID
        {
            get
            {
                // Needs at least one item. On an empty menu the list index throws, even though
                // currentSelection is 0.
                return menuItems[currentSelection].id;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public UIMenu()
        {
            menuItems = new List<UIMenuItem>();
            MenuSelectEvent = null;
            // Starts at 0 even with no items, so SelectedIndex is 0 on an empty menu.
            currentSelection = 0;
        }

        /// <summary>
        /// Add a menu item to the menu
        /// </summary>
        /// <param name="item"></param>
        public void addMenuItem(UIMenuItem item)
        {
            menuItems.Add(item);
            // Update calls UpdateAfterChange on every frame while this is true. Nothing in this
            // class sets it back to false.
            changedSinceLastUpdate = true;
        }

        /// <summary>
        /// Called when a selection is chosen
        /// </summary>
        /// <param name="e"></param>
        public virtual void OnMenuSelect(UIMenuSelectEventArgs e)
        {
            // An event with no subscribers is null, so raising it unchecked would throw.
            if (MenuSelectEvent != null)
            {
                MenuSelectEvent(this, e);
            }
        }

        public override void Update(GameTime gameTime)
        {
            if (changedSinceLastUpdate == true)
            {
                UpdateAfterChange();
            }
            base.Update(gameTime);
        }

        /// <summary>
        /// Called from Update while changedSinceLastUpdate is true. It is empty here, for derived
        /// menus to override.
        /// </summary>
        public virtual void UpdateAfterChange()
        {
            
        }

        /// <summary>
        /// Called by the widget manager allows it to process any pending input.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            base.HandleInput(input);

        }

        public override void Draw(SpriteBatch spriteBatch, GameTime gameTime)
        {
            base.Draw(spriteBatch, gameTime);
        }
    }
}
