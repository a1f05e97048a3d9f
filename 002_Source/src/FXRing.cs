/*
 * Spawns a short-lived ring effect that grows from almost nothing to a maximum scale while fading
 * out. Its timing comes from a BehaviourExpires created with the ring's life.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Ikaroids
{
    class FXRing : Entity
    {
        private float startingLife;
        private BehaviourExpires expiresPackage;
        private float maxScale = 1f;
        private Color drawColor = Color.White;

        public FXRing(EntityManager manager, ParameterSet initParams)
            : base(manager, initParams)
        {
            string spriteURI;
            if (initParams != null)
            {
                // Missing parameters fall back to 1 second, scale 3, the white ring texture and
                // white. The color parameter is cast to Color, so any other stored type throws
                // InvalidCastException.
                startingLife = initParams.isParameterSet("life") ? initParams.getParameterAsFloat("life") : 1f;
                maxScale = initParams.isParameterSet("scale") ? initParams.getParameterAsFloat("scale") : 3f;
                spriteURI = initParams.isParameterSet("sprite") ? initParams.getParameterAsString("sprite") : "gfx/fx/ring-white";
                drawColor = initParams.isParameterSet("color") ? (Color)initParams.getParameterAsObject("color") : Color.White;
            }
            else
            {
                startingLife = 1f;
                maxScale = 3f;
                spriteURI = "gfx/fx/ring-white";
                drawColor = Color.White;
            }

            spriteList.Add(new Sprite(
                manager.parameters.game.Content.Load<Texture2D>(spriteURI),1));
            scale = 0.01f;
            expiresPackage = new BehaviourExpires(this, startingLife);
            behaviours.Add(expiresPackage);
        }

        public override void update(GameTime gameTime)
        {
            // A life of zero is raised to 0.001 so the division below never divides by zero.
            if (startingLife == 0)
                startingLife = 0.001f;
            // expirePercent falls from 1 to 0. With life 2, max scale 3 and 0.5 seconds left, it
            // is 0.25, which gives scale 2.25 and alpha 0.25.
            float expirePercent = (float)expiresPackage.getRemainingLife() / startingLife;
            scale = maxScale * (1f - expirePercent);

            spriteList[0].setColor(new Color(drawColor, expirePercent));

            base.update(gameTime);
        }
    }
}
