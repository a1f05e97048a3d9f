/*
 * A plain menu entry that pairs a numeric id with its string value; both fields are public and set
 * by the constructor.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Ikaroids {
    class UIMenuItem {
        public int id;
        public string value;

        public UIMenuItem(int id, string value) {
            this.id = id;
            this.value = value;
        }
    }
}
