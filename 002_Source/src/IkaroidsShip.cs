using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace Ikaroids
{
    /// <summary>
    /// Manages the initialisation of ship entities.
    /// </summary>
    class ShipManager
    {
        public IkaroidsShip[] ships; //Stores all available ships.
        private Game game;

        public ShipManager(Game game)
        {
            this.game = game;
            loadShips();
        }

        /// <summary>
        /// Loads details for all available ships in the game.
        /// </summary>
        public void loadShips()
        {
            // The ship set is fixed at four, with ids 1 to 4, one above each array index. Calling
            // this again replaces the whole array, so older IkaroidsShip references keep the
            // previous objects.
            ships = new IkaroidsShip[4];

            ships[0] = new IkaroidsShip(1, "Leander", "A fast all round vessel");
            ships[1] = new IkaroidsShip(2, "Kohlaraja", "A strong attack ship");
            ships[2] = new IkaroidsShip(3, "Pioneer", "A defensive vessel");
            ships[3] = new IkaroidsShip(4, "Santus Rho", "Technical wizardry galore");

            ships[0].shipSprite = new Sprite(game.Content.Load<Texture2D>("gfx/playerships/leander"), 1);
            ships[1].shipSprite = new Sprite(game.Content.Load<Texture2D>("gfx/playerships/kohlaraja"), 1);
            ships[2].shipSprite = new Sprite(game.Content.Load<Texture2D>("gfx/playerships/pioneer"), 1);
            ships[3].shipSprite = new Sprite(game.Content.Load<Texture2D>("gfx/playerships/santusrho"), 1);
        }

        /// <summary>
        /// Gets a ship with a specific id.
        /// </summary>
        /// <param name="id">Ship id to search for.</param>
        /// <returns>Returns a ship.</returns>
        public IkaroidsShip getShipWithId(int id)
        {
            for (int i = 0; i < ships.Length; i++)
            {
                if (ships[i].id==id)
                {
                    return ships[i];
                }
            }
            // An unknown id falls back to the first ship rather than returning null.
            return ships[0];
        }

    }

    /// <summary>
    /// A data instance for an IkaroidsShip.
    /// </summary>
    class IkaroidsShip
    {
        public int id;
        public string name;
        public string description;

        public Sprite shipSprite;

        public IkaroidsShip(int id, string name, string description)
        {
            this.id = id;
            this.name = name;
            this.description = description;
            // Stays null until ShipManager.loadShips assigns a sprite.
            shipSprite = null;
        }
    }
}
