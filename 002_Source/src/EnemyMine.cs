/*
 * A mine enemy that blows up when it touches a player ship or an asteroid, and deals area
 * explosion damage whenever it is destroyed. The constructor starts from default sprite, engine
 * force and health values, lets the parameter set override each one, and then attaches two AI
 * packages, sets a circular collision radius and scales for difficulty. The destroy override is
 * reached from collideWith, so every contact explosion also applies the area damage.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Ikaroids
{
   internal class EnemyMine : BaseEnemyShip
    {

		public EnemyMine(EntityManager manager, ParameterSet initParams) : base(manager, initParams)
		{
			String spriteName = "gfx/enemies/mines/mine01";

			engineForce = 5000;
			maxHealth = health = 30f; 

			// With no parameter set the defaults stay, and each key replaces its default only when
			// it is present.
			if (initParams != null)
			{
				if (initParams.isParameterSet("sprite")) spriteName = initParams.getParameterAsString("sprite");
				if (initParams.isParameterSet("engineForce")) engineForce = initParams.getParameterAsFloat("engineForce");
				// Sets health and maxHealth together so the mine starts at full health.
				if (initParams.isParameterSet("health")) maxHealth = health = initParams.getParameterAsFloat("health");
			}

			// The texture is loaded only after the overrides, so a "sprite" parameter chooses
			// which texture is used.
			Sprite sprite = new Sprite(manager.parameters.game.Content.Load<Texture2D>(spriteName), 1);
			spriteList.Add(sprite);

			aiPackages.Add(new AIEnemyDriftToPlayer(this));
            aiPackages.Add(new AIEnemyStopOverlap(this));

            //Boundingradius is width/2 for spherical collision detection
            boundingRadius = spriteList[0].getWidth() * 0.5f;			

            scaleForDifficulty();
		}

		public override void collideWith(Entity e, Sprite ownerSprite, Sprite targetSprite)
		{
			// The player-ship and asteroid branches are identical, and base.collideWith still runs
			// after the mine has been destroyed and marked for removal.
			if (e.getEntityType() == EntityType.PlayerShip)
			{
				manager.getFactory().StandardShipExplosion(position, 5, 50);
				destroy(DamageType.Explosion);
				shouldGarbage();
			}

			if (e.getEntityType() == EntityType.Asteroid)
			{
  				manager.getFactory().StandardShipExplosion(position, 5, 50);
				destroy(DamageType.Explosion);
				shouldGarbage();
			}
			base.collideWith(e, ownerSprite, targetSprite);
		}

		public override void destroy(DamageType type)
		{
			// Area damage is applied at the mine's position before the base destroy runs, so the
			// explosion comes from where the mine was.
			manager.dealLinearExplosionDamage(position, 300, 1000, EntityType.EnemyShip, this, DamageType.Explosion);
			base.destroy(type);
		}



    }
}
