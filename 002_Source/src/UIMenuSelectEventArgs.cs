/*
 * Event data for a menu selection, carrying the chosen item's id and text. Both are fixed in the
 * constructor and exposed only through read-only properties, so handlers cannot change them.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Ikaroids {
    public class UIMenuSelectEventArgs : EventArgs {
        private int selectedId;
        public int SelectedId {
            get { return selectedId; }
        }

        private string selectedText;
        public string SelectedText {
            get { return selectedText; }
        }

        public UIMenuSelectEventArgs(int id, string text) {
            selectedId = id;
            selectedText = text;
        }
    }
}
