/*
 * Runs a round of play by pairing a World with a HUD inside the screen manager. LoadContent builds
 * the HUD from the world's entity manager and hands it back to the world, so it must run before
 * Draw, Update or HandleInput use the HUD. Each frame, input goes to the world per player by
 * controller index. A disconnected pad or a fresh Start press stops rumble and pushes a
 * ScreenPaused on top. Update halts while another screen has focus or covers this one, and pushes
 * GameOverScreen once every active player is game over. Drawing layers the world, then the HUD,
 * then one radar per camera.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;

namespace Ikaroids
{
    class IkaroidsGameScreen : GameScreen
    {
        private GameParameters parameters;
        private HUD hud;
        private World world;

        public IkaroidsGameScreen(GameParameters rules, World w)
        {
            parameters = rules;
            this.world = w;
        }
        
        public override void LoadContent()
        {
            hud = new HUD(world.getEntityManager(),this.ScreenManager);
            world.setHudReference(hud);
            base.LoadContent();
        }
        
        public override void UnloadContent()
        {
            world.UnloadContent();
            base.UnloadContent();
        }
        
        public override void Draw(GameTime gameTime)
        {
            world.Draw(this.ScreenManager.SpriteBatch, gameTime);
            hud.Draw(this.ScreenManager.SpriteBatch, gameTime);
            // One radar is drawn for each camera the world reports, paired with that camera's
            // viewport.
            for (int i = 0; i < world.getCameraCount(); i++)
            {
                hud.DrawRadar(this.ScreenManager.SpriteBatch, gameTime, world.getCamera(i), world.getViewport(i));
            }
            
            base.Draw(gameTime);
        }
        
        public override void HandleInput(InputState input)
        {
            if (!this.IsActive)
            {
                base.HandleInput(input);
                return;
            }
            // Every player's pad is checked before any input is applied, so a frame with a dropped
            // pad moves no one and skips HUD input too.
            for (int i = 0; i < parameters.persistent.players; i++)
            {
                if (input.CurrentGamePadStates[(int)parameters.playerParameters[i].controller].IsConnected == false)
                {
                    this.world.turnOffRumble();
                    this.ScreenManager.AddScreen(new ScreenPaused(parameters, this.world));
                    base.HandleInput(input);
                    return;
                }
            }
            hud.HandleInput(input);
            for (int i = 0; i < parameters.persistent.players; i++)
            {
                GamePadButtons buttons = input.CurrentGamePadStates[(int)(parameters.playerParameters[i].controller)].Buttons;
                // Comparing with the last frame's state makes Start fire only on the frame it goes
                // down, so holding it adds one pause screen, not one per frame. The world still
                // gets this player's input on that frame.
                if (buttons.Start == ButtonState.Pressed && input.LastGamePadStates[(int)(parameters.playerParameters[i].controller)].Buttons.Start != ButtonState.Pressed)
                {
                    this.world.turnOffRumble();
                    this.ScreenManager.AddScreen(new ScreenPaused(parameters, this.world));
                }
                this.world.HandlePlayerInput(i, (int)parameters.playerParameters[i].controller, input);
            }
            
            base.HandleInput(input);
        }
        
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // While a pause or game-over screen is on top, neither the HUD nor the world advances.
            if (otherScreenHasFocus || coveredByOtherScreen)
            {
                return;
            }
            // With one player, their game over ends the round. With two, both must be over. After
            // the game-over screen is added, the early return above is what stops it being added
            // again once that screen has focus.
            if (parameters.persistent.players == 1 && parameters.playerParameters[0].gameOver == true)
            {
                this.world.turnOffRumble();
                this.ScreenManager.AddScreen(new GameOverScreen(parameters));
            }
            if (parameters.persistent.players == 2 && parameters.playerParameters[0].gameOver == true && parameters.playerParameters[1].gameOver)
            {
                this.world.turnOffRumble();
                this.ScreenManager.AddScreen(new GameOverScreen(parameters));
            }
            hud.Update(gameTime);
            this.world.Update(gameTime);
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }
    }
}
