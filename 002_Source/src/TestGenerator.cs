/*
 * A spawner entity that counts down a cooldown. Once the cooldown is below zero and the total
 * danger ranking is under 600, each update has a 10% chance to spawn a mine through a spawn
 * effect. Each spawn adds the mine's danger to the total and resets the cooldown to between one
 * and two seconds.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace Ikaroids
{
	class TestGenerator : Entity
	{
		float cooldown;
		Random rand;

		public TestGenerator(EntityManager manager, ParameterSet initParams)
			: base(manager, initParams)
		{
			spriteList.Add(new Sprite(manager.parameters.game.Content.Load<Texture2D>("gfx/generators/jumpgate"), 1));
			spin = 0.5f;

			cooldown = 1;
			rand = new Random();
		}




		public override void update(GameTime gameTime)
		{
			if (cooldown < 0)
			{
				if (manager.parameters.dangerRanking < 600 && rand.NextDouble() < 0.1)
				{
					Entity e = new EnemyMine(manager, new ParameterSet());
					int t = rand.Next(1, 4);


					float offX = 0;
					float offY = 0;


					manager.spawnEntity(new FXSpawn(manager, new ParameterSet("spawnEntity", e, "life", 1.0f)), position + new Vector2(offX, offY));
					// The mine's danger is added to the shared total, so spawning stops once 600
					// is reached.
					manager.parameters.dangerRanking += e.getDangerRanking();

					cooldown = 1 + (float)rand.NextDouble();
				}
			}
			else
			{
				cooldown -= (float)gameTime.ElapsedGameTime.TotalSeconds;
			}


			base.update(gameTime);
		}
	}
}
