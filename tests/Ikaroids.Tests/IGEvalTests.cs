/*
 * Adds the IGEval overlay to the running game and checks two things. First, the overlay measures a
 * frame rate over the fixture's frames. Second, it draws yellow bars at the screen edges while
 * leaving the middle untouched.
 */
using IGEval;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace Ikaroids
{
    [Collection("game")]
    public class IGEvalTests
    {
        readonly GameFixture f;

        public IGEvalTests(GameFixture fixture)
        {
            f = fixture;
        }

        [Fact]
        public void aHostGameShowsTheSafeAreaBarsAndCountsItsFrames()
        {
            f.run(() =>
            {
                IGEvalComponent overlay = new IGEvalComponent(f.game);
                f.game.Components.Add(overlay);
                // Eighty frames of the real loop give the overlay's counter time to produce a
                // reading.
                f.frames(80);
                Assert.InRange(overlay.getCurrentFPS(), 1, 1000);

                // A 1280×720 render target stands in for the screen so its pixels can be read
                // back.
                RenderTarget2D target = new RenderTarget2D(f.game.GraphicsDevice, 1280, 720);
                f.game.GraphicsDevice.SetRenderTarget(target);
                f.game.GraphicsDevice.Clear(Color.CornflowerBlue);
                overlay.Draw(new GameTime());
                f.game.GraphicsDevice.SetRenderTarget(null);
                Color[] pixels = new Color[1280 * 720];
                target.GetData(pixels);
                f.game.Components.Remove(overlay);

                // Pixels are indexed as y * 1280 + x. The top row at 5 and the left column at 5
                // are yellow bars, while the centre keeps the clear colour.
                Assert.Equal(Color.Yellow, pixels[5 * 1280 + 640]);
                Assert.Equal(Color.Yellow, pixels[360 * 1280 + 5]);
                Assert.Equal(Color.CornflowerBlue, pixels[360 * 1280 + 640]);
            });
        }
    }
}
