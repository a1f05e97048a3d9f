/*
 * Lets the player pick a campaign from the list CampaignManager returns, stores the choice in the
 * shared GameParameters, then replaces itself with the survival stage screen or the difficulty
 * screen depending on rules.gameType. When exactly one campaign exists, Update makes that choice
 * by itself, so the player never sees a menu. HandleInput moves a wrapping selection index, and
 * Draw lists the titles with the selected one in orange and shows its description. Cancel goes
 * back to the main menu.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Ikaroids
{
    class CampaignSelectScreen : GameScreen
    {
        Texture2D txBackground;

        SpriteFont headerFont;

        GameParameters rules;

        CampaignInfo[] availableCampaigns;
        /// <summary>
        /// Index into availableCampaigns; HandleInput wraps it so it stays within 0 to Length - 1.
        /// </summary>
        int currentSelection = 0;

        /// <summary>
        /// Set once the single campaign has been picked automatically, so later Update calls do not
        /// call setCampaign again or add another follow-up screen.
        /// </summary>
        bool hasDecided = false;

        public CampaignSelectScreen(GameParameters rules)
        {
            this.rules = rules;
            availableCampaigns = CampaignManager.getCampaignList();
        }

        public override void LoadContent()
        {
            base.LoadContent();

            txBackground = ScreenManager.Game.Content.Load<Texture2D>("gfx/menu/bg");
            headerFont = ScreenManager.Game.Content.Load<SpriteFont>("fonts/header1");
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Only a list of length one triggers this; with two or more, the choice waits for
            // MenuSelect in HandleInput.
            if (hasDecided==false && availableCampaigns.Length==1)
            {
                //no choice, single campaign
                hasDecided = true;
                rules.setCampaign(availableCampaigns[0]);
                ExitScreen();
                //normal play, prep campaigns
                if (rules.gameType == GameType.Survival)
                {
                    ScreenManager.AddScreen(new SurvivalStageSelectScreen(rules));
                }
                else
                {
                    ScreenManager.AddScreen(new SelectDifficultyScreen(rules));
                }
            }
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        public override void HandleInput(InputState input)
        {
            if (input.MenuUp)
            {
                // Wraps upward: with 3 campaigns, Up at index 0 gives -1, which is reset to 2.
                if ((--currentSelection) < 0)
                {
                    currentSelection = availableCampaigns.Length - 1;
                }
            }

            if (input.MenuDown)
            {
                // Wraps downward: with 3 campaigns, Down at index 2 gives 3, which is above 2 and
                // is reset to 0.
                if ((++currentSelection) > (availableCampaigns.Length - 1))
                {
                    currentSelection = 0;
                }
            }

            if (input.MenuSelect)
            {
                ExitScreen();
                // The campaign is stored on the same rules object that is then passed to the next
                // screen.
                rules.setCampaign(availableCampaigns[currentSelection]);
                //normal play, prep campaigns
                if (rules.gameType == GameType.Survival)
                {
                    ScreenManager.AddScreen(new SurvivalStageSelectScreen(rules));
                }
                else
                {
                    ScreenManager.AddScreen(new SelectDifficultyScreen(rules));
                }
            }

            if (input.MenuCancel)
            {
                ExitScreen();
                // Cancel sets no campaign and returns to a new main menu with the same rules.
                ScreenManager.AddScreen(new MainMenuScreen(rules));
            }

            base.HandleInput(input);
        }

        public override void Draw(GameTime gameTime)
        {

            //fade from black
            Color maskColour = new Color(Color.White, TransitionAlpha);
            Color selectColour = new Color(Color.Orange, TransitionAlpha);


            // Both colours carry TransitionAlpha, so the background and all text fade together
            // while the screen transitions.
            SpriteBatch batch = ScreenManager.SpriteBatch;

            batch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);


            batch.Draw(txBackground, Vector2.Zero, maskColour);

            batch.DrawString(headerFont, "Select a Campaign", new Vector2(490, 190), selectColour);


            for (int i = 0; i < availableCampaigns.Length; i++)
            {
                Color colour;
                if (i == currentSelection)
                {
                    colour = selectColour;
                }
                else
                {
                    colour = maskColour;
                }

                // Titles are spaced 50 pixels apart from y = 250, so the third title (i = 2) is
                // drawn at y = 350.
                batch.DrawString(ScreenManager.Font, availableCampaigns[i].title, new Vector2(520, 250 + (i * 50)), colour);
            }


            // The same index picks the text below the list: survivaldescription in survival games,
            // description otherwise.
            if (rules.gameType == GameType.Survival)
            {
                batch.DrawString(ScreenManager.Font, availableCampaigns[currentSelection].survivaldescription, new Vector2(100, 560), maskColour);
            }
            else
            {
                batch.DrawString(ScreenManager.Font, availableCampaigns[currentSelection].description, new Vector2(100, 560), maskColour);
            }

            batch.End();

            base.Draw(gameTime);
        }
    }
}
