/*
 * Runs an XNA game that shows only the IGEvalComponent registered in its constructor, drawn over a
 * cornflower-blue screen.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using IGEval;

namespace IGEvalExample
{
    // hosts IGEvalComponent: the overlay draws after the game's own Draw
    public class Game1 : Game
    {
        GraphicsDeviceManager graphics;

        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
            Components.Add(new IGEvalComponent(this));
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.CornflowerBlue);

            // The clear has to come first, because base.Draw draws the registered components and
            // clearing after it would wipe them out.
            base.Draw(gameTime);
        }

        static void Main()
        {
            using (Game1 game = new Game1())
                game.Run();
        }
    }
}
