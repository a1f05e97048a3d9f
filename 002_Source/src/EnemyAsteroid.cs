/*
 * Asteroid enemy whose mass, 100 unless given, sets its sprite size, spin, starting speed, danger,
 * health and score. Each update bounces it off the manager's boundary by flipping the outgoing
 * velocity component. Unless the damage is compression, destroying it splits it into smaller
 * asteroids and rolls for pickups; it then plays an explosion effect and adds score that grows
 * with its speed.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace Ikaroids
{
    class EnemyAsteroid : BaseEnemyShip
    {
        public EnemyAsteroid(EntityManager manager, ParameterSet initParams) : base(manager, initParams)
        {
            entityType = EntityType.Asteroid;

            mass = (initParams != null && initParams.isParameterSet("mass")) ? initParams.getParameterAsFloat("mass") : 100;

            Sprite asteroidSprite;
            
            // Mass 100 or more uses the big sprite, 50 up to 100 the medium one, and anything
            // lighter the small one.
            if (mass >= 100)
            {
                asteroidSprite = new Sprite(manager.parameters.game.Content.Load<Texture2D>("gfx/asteroids/asteroid_b01"), 1, 0.5f);
                asteroidSprite.setBoundingShape(new PrimitiveShape(0,150, 190,0, 351,132, 240,284, 155,284));
                asteroidSprite.setScale(0.42f);
            }
            else if (mass >= 50)
            {
                asteroidSprite = new Sprite(manager.parameters.game.Content.Load<Texture2D>("gfx/asteroids/asteroid_m01"), 1, 0.5f);
            }
            else
            {
                asteroidSprite = new Sprite(manager.parameters.game.Content.Load<Texture2D>("gfx/asteroids/asteroid_s01v2"), 1, 0.5f);
                asteroidSprite.setScale(1f);
            }

            spriteList.Add(asteroidSprite);
            boundingRadius = spriteList[0].getSuggestedBoundingRadius();

            // Spin is 5π × (1 − mass/100) × a random value in [-0.5, 0.5), so mass 100 gets none
            // and mass 50 gets up to about ±3.9. Asteroids under 50 are then pushed to a magnitude
            // of at least 2.5.
            spin = (float)(Math.PI * 5) * (1 - (mass / 100)) * (float)(manager.getRandom().NextDouble() - 0.5);
            if ((mass < 50) && (Math.Abs(spin) < 2.5))
            {
                if (spin > 0)
                {
                    spin = 2.5f;
                } else
                {
                    spin = -2.5f;
                }
            }

            rotationSpeed = 0;
            friction = 0;
            Random rand = manager.getRandom();
            // The range is 200 − mass, e.g. mass 100 gives components from -100 up to 99, and mass
            // 25 from -175 up to 174.
            int range = 100 + (100 - (int)mass);
            velocity = new Vector2(rand.Next(-range, range), rand.Next(-range, range));

            // Integer truncation applies here: mass 50 gives dangerRanking 0 and health 50, while
            // mass 100 gives 1 and 100.
            dangerRanking = (int)(mass / 100);
            health = 100 * (mass / 100);

            if (mass < 50)
            {
                health = 2;
            }

            scoreRanking = (int)(mass * 10);

            // Caps speed at roughly 1732, 2121 or 2449 by difficulty; any other difficulty keeps
            // the inherited cap.
            switch (manager.parameters.persistent.difficulty)
            {
                case GameDifficulty.Easy:
                    maxVelocityLengthSquared = 3000000;
                    break;
                case GameDifficulty.Medium:
                    maxVelocityLengthSquared = 4500000;
                    break;
                case GameDifficulty.Hard:
                    maxVelocityLengthSquared = 6000000;
                    break;
            }
        }

        public override void update(GameTime gameTime)
        {
            TRectangleF boundary = manager.getAbsoluteBoundary();
            // The velocity flips only when the asteroid is at an edge and still moving outward, so
            // one overlapping the edge does not reverse every frame.
            if ((position.X - boundingRadius <= boundary.X && velocity.X < 0) || (position.X + boundingRadius >= boundary.Right && velocity.X > 0))
            {
                setVelocity(new Vector2(-velocity.X, velocity.Y));
            }

            if ((position.Y - boundingRadius <= boundary.Y && velocity.Y < 0) || (position.Y + boundingRadius >= boundary.Bottom && velocity.Y > 0))
            {
                setVelocity(new Vector2(velocity.X, -velocity.Y));
            }

            base.update(gameTime);
        }
        
        public override void doDamage(float strength, Sprite hitSprite, DamageType type)
        {
            base.doDamage(strength, hitSprite, type);
        }

        public override void collideWith(Entity e, Sprite ownerSprite, Sprite targetSprite)
        {
            if (e.getEntityType() == EntityType.PlayerShip)
            {
                e.doDamage(100, targetSprite, DamageType.Basic);
            }

            base.collideWith(e, ownerSprite, targetSprite);
        }

        public override void destroy(DamageType type)
        {
            seExplosion.Play(manager.parameters.gameOptions.effectsVolume, 0, 0);
            int particleSize = 0;

            // Compression damage leaves particleSize at 0, so there are no fragments and no pickup
            // rolls.
            if (type != DamageType.Compression)
            {
                if (mass > 25)
                {
                    particleSize = 1;
                    // The upper bound is re-rolled on every loop test, so the first two fragments
                    // always spawn and a third spawns half the time.
                    for (int i = 0; i < manager.getRandom().Next(2, 4); i++)
                    {
                        manager.spawnEntity(new EnemyAsteroid(manager, new ParameterSet("mass", mass * 0.5f)), position + new Vector2(manager.getRandom().Next(-50, 50), manager.getRandom().Next(-50, 50)));
                    }
                }

                if (mass > 50)
                {
                    particleSize = 2;
                    // Likewise, one quarter-mass fragment always spawns and a second half the
                    // time. E.g. mass 100 yields 2–3 fragments of mass 50 and 1–2 of mass 25,
                    // while mass 25 and below yields none.
                    for (int i = 0; i < manager.getRandom().Next(1, 3); i++)
                    {
                        manager.spawnEntity(new EnemyAsteroid(manager, new ParameterSet("mass", mass * 0.25f)), position + new Vector2(manager.getRandom().Next(-50, 50), manager.getRandom().Next(-50, 50)));
                    }
                }
            }

            // There is one 60% pickup roll per size step: two for mass over 50 and one for mass
            // over 25.
            for (int i = 0; i < particleSize; i++)
            {
                if (manager.getRandom().NextDouble() < 0.6)
                {
                    manager.getFactory().spawnRandomPickup(position);
                }
            }
            
            manager.getFactory().AsteroidExplosion(position, mass);

            if (scoreRanking > 0)
            {
                // Score adds squared speed over 1000, truncated, e.g. scoreRanking 500 and
                // velocity (100,100) give 500 + 20 = 520.
                manager.parameters.advanceScore(scoreRanking + (int)(velocity.LengthSquared() / 1000));
            }
        }
    }
}
