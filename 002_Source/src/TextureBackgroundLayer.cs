/*
 * Draws a single texture as a background layer at a fixed world position, tinted white at a given
 * alpha.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;

namespace Ikaroids
{
    class TextureBackgroundLayer : BackgroundLayer
    {
        private Texture2D texture;

        public TextureBackgroundLayer(Texture2D t, Vector2 pos, float alpha)
        {
            this.texture = t;

            this.position = pos;
            this.drawColor = new Color(Color.White, alpha);
        }

        

        public override void Draw(SpriteBatch spriteBatch, GameTime gameTime, Camera2D camera)
        {
            // Each Draw opens its own batch with the camera transform, so the texture moves with
            // the camera. It uses non-premultiplied blending, so the alpha in drawColor fades the
            // texture.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, null, null, null, null, camera.getTransformMatrix());


            spriteBatch.Draw(
                    texture,
                    position,
                    null,
                    drawColor,
                    0,
                    Vector2.Zero,
                    scale,
                    SpriteEffects.None,
                    0);

            spriteBatch.End();

            base.Draw(spriteBatch, gameTime, camera);
        }
    }
}
