/*
 * Holds one player's state: the controller, ship and storage device that belong to them, plus
 * flags for saving and game progress. The constructor sets controller One and leaves ship and
 * device null; the bool flags start false.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Storage;

namespace Ikaroids
{
    class PlayerParameters : Object
    {
        //public variables for convenience

        public PlayerIndex controller;
        public IkaroidsShip ship;
        public StorageDevice storageDevice;

        public bool isSaving;
        public bool enteredGame;
        public bool gameOver;
        public bool leftGameAlive;

        /// <summary>
        /// Default constructor
        /// </summary>
        public PlayerParameters() : base()
        {
            //set default constants
            controller = PlayerIndex.One;
            ship = null;

            storageDevice = null;
        }
    }
}
