/*
 * Draws a list of parallax background layers. For each layer it places an unzoomed copy of the
 * main camera according to how far the visible rectangle sits from the origin of the entity
 * boundary, scaled by zoom and by the layer's parallax distance.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace Ikaroids
{
	class WorldLayer
	{
		World world;
		List<BackgroundLayer> backgroundLayers;


		Vector2 minPosition;
		Vector2 maxPosition;




		Camera2D workingCamera;


		public WorldLayer(World world, List<BackgroundLayer> bgLayers)
		{
			this.world = world;

			minPosition = new Vector2(0, 0);
			maxPosition = new Vector2(1000, 700);

			workingCamera = null;


			backgroundLayers = new List<BackgroundLayer>();

			// The layers are copied into a new list, so later changes to the caller's list do not
			// change what is drawn.
			foreach (BackgroundLayer bl in bgLayers)
			{
				backgroundLayers.Add(bl);
			}
		}



		public void Draw(SpriteBatch spriteBatch, GameTime gameTime, Camera2D mainCamera)
		{
			TRectangleF rect = mainCamera.getVisibleRectangle();
			TRectangleF bbox = world.getEntityManager().getAbsoluteBoundary();


			



			// Example: rect.X 300, bbox.X 0, zoom 1, parallax 0.5 and viewport width 1280 give
			// camera x = 640 + 150 = 790.
			Vector2 additionalPos = new Vector2( rect.X - bbox.X, rect.Y - bbox.Y);
			Vector2 halfViewPort = new Vector2( mainCamera.getViewportWidth() * 0.5f, mainCamera.getViewportHeight() * 0.5f);


			// A fresh copy is made on each draw, with zoom reset to one, so background layers are
			// never scaled by the main camera's zoom.
			workingCamera = new Camera2D(mainCamera);
			workingCamera.setZoom(Vector2.One);


			foreach (BackgroundLayer layer in backgroundLayers)
			{
				Vector2 pos = halfViewPort + additionalPos * mainCamera.getZoom().X * layer.getParallaxDistance();

				workingCamera.setPosition(pos);
				layer.Draw(spriteBatch, gameTime, workingCamera);
			}
		}
	}
}
