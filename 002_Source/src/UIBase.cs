using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Ikaroids
{
    /// <summary>
    /// Base class for all our "widgets", each widget
    /// is one onscreen element that the user can control.
    /// </summary>
    public class UIBase
    {
        /// <summary>
        /// Set by UICollection.AddComponent; until then FocusNext and FocusPrevious do nothing.
        /// </summary>
        UICollection uiManager;
        bool canHaveFocus;
        bool hasFocus;
        int focusOrder;

        /// <summary>
        /// UICollection reads this only when rebuilding its focus list, so changing it after the
        /// widget is added needs RebuildFocusList.
        /// </summary>
        public bool CanHaveFocus
        {
            get { return canHaveFocus; }
            protected set { canHaveFocus = value; }
        }

        public bool HasFocus
        {
            get { return hasFocus; }
            set { hasFocus = value; }
        }

        /// <summary>
        /// Sort key for focus cycling, lowest first. List.Sort is unstable, so widgets with equal
        /// orders have no fixed sequence.
        /// </summary>
        public int FocusOrder
        {
            get { return focusOrder; }
            set { focusOrder = value; }
        }

        public UICollection UIManager
        {
            get { return uiManager; }
            set { uiManager = value; }
        }

        public UIBase()
        {
        }

        // Methods

        /// <summary>
        /// Draws the widget.
        /// </summary>
        public virtual void Draw(SpriteBatch spriteBatch, GameTime gameTime)
        {
        }

        /// <summary>
        /// Called each frame by the widget manager to allow any internal updates
        /// required every frame.
        /// </summary>
        /// <param name="gameTime">Game time data.</param>
        public virtual void Update(GameTime gameTime)
        {

        }

        /// <summary>
        /// Called by the widget manager allows it to process any pending input.
        /// </summary>
        public virtual void HandleInput(InputState input)
        {
        }

        protected void FocusNext()
        {
            if (uiManager != null)
            {
                uiManager.FocusNext();
            }
        }

        protected void FocusPrevious()
        {
            if (uiManager != null)
            {
                uiManager.FocusPrevious();
            }
        }
    }
}
