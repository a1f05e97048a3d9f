/*
 * Holds a set of UI widgets, draws and updates them in insertion order, and tracks which one has
 * input focus. Focusable widgets are copied into a separate list sorted by FocusOrder. That list
 * is rebuilt on every add, and the added widget gets focus when it can take it. Only the focused
 * widget receives input, and FocusNext and FocusPrevious cycle through the sorted list with
 * wraparound.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Ikaroids
{
    /// <summary>
    /// A comparison class used to sort
    /// </summary>
    public class FocusComparer : IComparer<UIBase>
    {
        /// <summary>
        /// Orders widgets by ascending FocusOrder, so the focus list runs from lowest to highest.
        /// </summary>
        public int Compare(UIBase x, UIBase y)
        {
            return x.FocusOrder.CompareTo(y.FocusOrder);
        }
    }

    public class UICollection
    {
        List<UIBase> components;
        /// <summary>
        /// Subset of components whose CanHaveFocus is true, sorted by FocusOrder and rebuilt by
        /// RebuildFocusList.
        /// </summary>
        List<UIBase> focusComponents;

        //the component that has input focus, if any
        UIBase currentFocusComponent;

        public UICollection()
        {
            components = new List<UIBase>();
            focusComponents = new List<UIBase>();
            currentFocusComponent = null;
        }

        public void Draw(SpriteBatch spriteBatch, GameTime gameTime)
        {
            for (int i = 0; i < components.Count; i++)
            {
                components[i].Draw(spriteBatch, gameTime);
            }
        }

        public void Update(GameTime gameTime)
        {
            for (int i = 0; i < components.Count; i++)
            {
                components[i].Update(gameTime);
            }
        }

        public void HandleInput(InputState input)
        {
            currentFocusComponent.HandleInput(input);
        }

        public void AddComponent(UIBase component)
        {
            // This back-reference lets the widget call FocusNext and FocusPrevious on this
            // collection.
            component.UIManager = this;
            components.Add(component);
            // The rebuild must come before SetFocus, which searches only the focus list. A
            // non-focusable component falls through to giving focus to the first focusable widget.
            RebuildFocusList();
            SetFocus(component);
        }

        /// <summary>
        /// Build a list of UIComponents that can have focus.
        /// </summary>
        public void RebuildFocusList()
        {
            focusComponents.Clear();
            for (int i = 0; i < components.Count; i++)
            {
                if (components[i].CanHaveFocus)
                {
                    focusComponents.Add(components[i]);
                }
            }
            // List.Sort is not stable, so widgets sharing a FocusOrder may end up in any relative
            // order.
            focusComponents.Sort(new FocusComparer());
        }

        public void SetFocus(UIBase component)
        {
            // Cleared first so that, if the component is not in the focus list, the fallback below
            // picks the first entry.
            currentFocusComponent = null;

            for (int i = 0; i < focusComponents.Count; i++)
            {
                if (focusComponents[i] == component)
                {
                    focusComponents[i].HasFocus = true;
                    currentFocusComponent = focusComponents[i];
                }
                else
                {
                    focusComponents[i].HasFocus = false;
                }
            }

            // If no component was given focus, give focus to the first
            // component on the list.
            if (currentFocusComponent == null && focusComponents.Count > 0)
            {
                currentFocusComponent = focusComponents[0];
                focusComponents[0].HasFocus = true;
            }
        }

        public void FocusNext()
        {
            int index = 0;
            for (int i = 0; i < focusComponents.Count; i++)
            {
                if (focusComponents[i] == currentFocusComponent)
                {
                    index = i;
                }
                currentFocusComponent.HasFocus = false;
            }

            // Wraps to 0 past the last entry; e.g. with three widgets and focus at index 2, focus
            // moves to index 0.
            index++;
            if (index > focusComponents.Count - 1)
            {
                index = 0;
            }

            currentFocusComponent = focusComponents[index];
            currentFocusComponent.HasFocus = true;
        }

        public void FocusPrevious()
        {
            int index = 0;
            for (int i = 0; i < focusComponents.Count; i++)
            {
                if (focusComponents[i] == currentFocusComponent)
                {
                    index = i;
                }
                currentFocusComponent.HasFocus = false;
            }

            // Steps back with wraparound; from index 0 with three widgets, focus moves to index 2.
            index--;
            if (index < 0)
            {
                index = focusComponents.Count - 1;
            }

            currentFocusComponent = focusComponents[index];
            currentFocusComponent.HasFocus = true;
        }

    }
}
