/*
 * An enemy that uses its colour to choose which entity types it pushes away, its texture and its
 * ring colour. Each update it applies a linear force around its position to every chosen type, and
 * it spawns a ring effect on a fixed period. It responds physically only to player-ship
 * collisions. When destroyed, it deals explosion damage to nearby enemy ships before the base
 * destroy runs.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;

namespace Ikaroids
{
    class EnemyRepeller : BaseEnemyShip
    {
        /// <summary>
        /// The entity types pushed every frame, filled once by the colour choice in the
        /// constructor.
        /// </summary>
        private EntityType[] reflects;
        private Color ringColor;
        /// <summary>
        /// Counts down in seconds to the next ring; timerMax is the period it resets to, 1.2 by
        /// default.
        /// </summary>
        private double timer;
        private double timerMax;
        private float strength;
        private float radius;

        public EnemyRepeller(EntityManager manager, ParameterSet initParams)
            : base(manager, initParams)
        {
            string name = "";
            string color = "red";

            // default some values
            engineForce = 0;
            maxHealth = health = 100;
            timer = timerMax = 1.2;
            // Every colour except blue multiplies this by 5 after the parameters are read. Red
            // with the default gives 5,000,000, and a "strength" parameter of 200 on yellow ends
            // as 1000.
            strength = 1000000;
            radius = 600;

            // Each parameter overrides its default only when present. The colour is lowercased, so
            // "Blue" matches "blue"; with no colour given, "red" is used.
            if (initParams != null)
            {
                if (initParams.isParameterSet("color"))
                {
                    color = initParams.getParameterAsString("color").ToLower();
                }
                if (initParams.isParameterSet("engineForce"))
                {
                    engineForce = initParams.getParameterAsFloat("engineForce");
                }
                if (initParams.isParameterSet("health"))
                {
                    maxHealth = health = initParams.getParameterAsFloat("health");
                }
                if(initParams.isParameterSet("strength"))
                {
                    strength = initParams.getParameterAsFloat("strength");
                }
                if(initParams.isParameterSet("radius"))
                {
                    radius = initParams.getParameterAsFloat("radius");
                }
            }

            // Yellow pushes player and enemy ships, blue pushes both bullet types, orange pushes
            // asteroids and red pushes the player ship. Any other string falls through to green,
            // which pushes enemy ships.
            if (color == "yellow")
            {
                reflects = new EntityType[2];
                reflects[0] = EntityType.PlayerShip;
                reflects[1] = EntityType.EnemyShip;

                name = "gfx/enemies/repeller/repeller-yellow";
                strength *= 5.0f;
                ringColor = Color.Yellow;
            }
            else if(color == "blue")
            {
                reflects = new EntityType[2];
                reflects[0] = EntityType.EnemyBullet;
                reflects[1] = EntityType.PlayerBullet;

                name = "gfx/enemies/repeller/repeller-blue";
                ringColor = Color.Blue;
            }
            else if (color == "orange")
            {
                reflects = new EntityType[1];
                reflects[0] = EntityType.Asteroid;

                name = "gfx/enemies/repeller/repeller-orange";
                strength *= 5.0f;
                ringColor = Color.Orange;
            }
            else if (color == "red")
            {
                reflects = new EntityType[1];
                reflects[0] = EntityType.PlayerShip;

                name = "gfx/enemies/repeller/repeller-red";
                strength *= 5.0f;
                ringColor = Color.Red;
            }
            else
            {
                reflects = new EntityType[1];
                reflects[0] = EntityType.EnemyShip;

                name = "gfx/enemies/repeller/repeller-green";
                strength *= 5.0f;
                ringColor = Color.Green;
            }
            
            Sprite s1 = new Sprite(manager.parameters.game.Content.Load<Texture2D>(name), 1);
            spriteList.Add(s1);

            aiPackages.Add(new AIEnemyDriftToPlayer(this));
            aiPackages.Add(new AIEnemyStopOverlap(this));
            // The bounding radius is half the width of the single sprite loaded from the chosen
            // texture.
            boundingRadius = spriteList[0].getWidth() * 0.5f;
            
            scaleForDifficulty();
        }

        public override void update(GameTime gameTime)
        {
            timer -= gameTime.ElapsedGameTime.TotalSeconds;

            // create a spherical force
            for (int i = 0; i < reflects.Length; i++)
            {
                // The force is applied every frame, once per listed type, before the base update
                // runs.
                manager.applyLinearForce(position, radius, strength, reflects[i]);
            }

            // display a ring every time the timer runs out
            if (timer < 0)
            {
                // The timer is reset to full rather than adding the period back, so any overshoot
                // is dropped and rings appear roughly every 1.2 seconds.
                timer = timerMax;

                manager.spawnEntity(new FXRing(manager, 
                    new ParameterSet("color", ringColor)), position);
            }

            base.update(gameTime);
        }

        /// <summary>
        /// Base collision handling is not called, so only a player ship gets a physics response;
        /// every other entity touching the repeller leaves it unaffected.
        /// </summary>
        public override void collideWith(Entity e, Sprite ownerSprite, Sprite targetSprite)
        {
            // any other collisions are much simpler, poor repeller doesn't get affected
            if (e.getEntityType() == EntityType.PlayerShip)
            {
                this.getManager().doPhysicsCollision(this, e, 0.0);
            }
        }

        public override void destroy(DamageType type)
        {
            manager.dealLinearExplosionDamage(position, 300, 1000, EntityType.EnemyShip, DamageType.Explosion);

            base.destroy(type);
        }
    }
}
