using System;
using System.Linq;
using System.Reflection;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Ikaroids
{
    #region EntityFactory Class
    // A factory layer on top of EntityManager.
    class EntityFactory
    {
        private EntityManager manager; // The entity manager that this class creates entities for.

        // Constructor.
        public EntityFactory(EntityManager manager)
        {
            this.manager = manager;
        }

        // Creates an explosion suitable for an Asteroid.
        public void AsteroidExplosion(Vector2 position, float explosiveMass)
        {
            ParticleManager particleManager = manager.getWorld().getParticleManager();
            Random rand = manager.getRandom();

            // Random.Next excludes its upper bound, so a mass of 30 gives 30 to 59 streaks. A mass
            // below 1 makes both bounds 0 and the count 0. A negative mass puts the upper bound
            // below the lower one, and Random.Next throws.
            int newParticles = rand.Next((int)explosiveMass, (int)(explosiveMass * 2));

            // One player keeps up to 50 streaks. With more players the count is halved and capped
            // at 20, so 30 to 59 becomes 15 to 29, then at most 20.
            if (manager.parameters.persistent.players == 1)
            {
                if (newParticles > 50)
                    newParticles = 50;
            }
            else
            {
                newParticles /= 2;

                if (newParticles > 20)
                    newParticles = 20;
            }


            // Create some new particles using the pool.
            for (int i = 0; i < newParticles; i++)
            {
                Sprite sprite = new Sprite(manager.parameters.game.Content.Load<Texture2D>("gfx/particles/explosionstreak02"), 1);
                // Alpha falls between 0.2 and 0.7.
                sprite.setColor(new Color((float)1, (float)0.8, (float)0.38, ((float)(rand.NextDouble() * 0.5) + (float)0.2)));

                // Each velocity component lies in -1100 to 1100, and the streak is rotated to face
                // its direction of travel.
                Vector2 newVelocity = new Vector2((float)(rand.NextDouble() - 0.5) * 2200, (float)(rand.NextDouble() - 0.5) * 2200);

                Particle particle = new Particle(particleManager, sprite, position, newVelocity, Util.Vector2ToRotation(newVelocity), 0.4, 0.2);
                // Scale lies between 0.5 and 0.8.
                particle.setScale((float)(0.5 + (rand.NextDouble() * 0.3)));
                particle.setFriction(0.001f);
                particle.setHasPhysics(false);

                particleManager.Spawn(particle);
            }

            // The shake is added once per explosion, whatever the particle count.
            manager.getWorld().addRumble(0.3f, 0.3f);
        }

        // Creates an explosion suitable for the standard ship size.
        public void StandardShipExplosion(Vector2 position, int junkPieces, float explosiveMass)
        {
            ParticleManager particleManager = manager.getWorld().getParticleManager();
            Random rand = manager.getRandom();

            // Streak count is three to four and a half times the mass, upper bound excluded. A
            // mass of 20 gives 60 to 89 before the caps below. A negative mass makes the range
            // invalid and Random.Next throws.
            int newParticles = rand.Next((int)(explosiveMass * 3.0), (int)(explosiveMass * 4.5));

            // One player allows 60 streaks and 8 junk pieces. More players halve the streaks, cap
            // them at 25 and allow at most 4 junk pieces. The caller's junkPieces is only ever
            // lowered, never raised.
            if (manager.parameters.persistent.players == 1)
            {
                if (newParticles > 60)
                    newParticles = 60;

                if (junkPieces > 8)
                    junkPieces = 8;
            }
            else
            {
                newParticles /= 2;
                if (newParticles > 25)
                    newParticles = 25;

                if (junkPieces > 4)
                    junkPieces = 4;
            }

            // Junk pieces are the structure fragments that are solid.
            for (int i = 0; i < junkPieces; i++)
            {
                Sprite sprite = null;

                // Next(1, 4) yields 1, 2 or 3, one per junk texture.
                switch (manager.getRandom().Next(1, 4))
                {
                    case 1:
                        sprite = new Sprite(manager.getWorld().Content.Load<Texture2D>("gfx/particles/smalljunk01"), 1);
                        break;
                    case 2:
                        sprite = new Sprite(manager.getWorld().Content.Load<Texture2D>("gfx/particles/smalljunk02"), 1);
                        break;
                    case 3:
                        sprite = new Sprite(manager.getWorld().Content.Load<Texture2D>("gfx/particles/smalljunk03"), 1);
                        break;
                    default:
                        sprite = new Sprite(manager.getWorld().Content.Load<Texture2D>("gfx/particles/smalljunk01"), 1);
                        break;
                }

                // Junk drifts slower than the streaks, each component within -450 to 450. It gets
                // a random spin of up to one full turn.
                Particle particle = new Particle(particleManager, sprite, position,
                    new Vector2((float)(rand.NextDouble() - 0.5) * 900, (float)(rand.NextDouble() - 0.5) * 900),
                    0.5f, 2.6, 0.2);
                particle.setSpin((float)(manager.getRandom().NextDouble() * 2 * Math.PI));
                particle.setFriction(0.01f);
                particle.setMass(10);
                particle.setHasPhysics(false);

                particleManager.Spawn(particle);
            }

            // Create some new particles using the pool.
            for (int i = 0; i < newParticles; i++)
            {
                Sprite sprite = new Sprite(manager.parameters.game.Content.Load<Texture2D>("gfx/particles/explosionstreak02"), 1);
                sprite.setColor(new Color((float)1, (float)0.8, (float)0.38, ((float)(rand.NextDouble() * 0.5) + (float)0.2)));

                Vector2 newVelocity = new Vector2((float)(rand.NextDouble() - 0.5) * 2200, (float)(rand.NextDouble() - 0.5) * 2200);

                Particle particle = new Particle(particleManager, sprite, position, newVelocity, Util.Vector2ToRotation(newVelocity), 0.6, 0.2);
                particle.setScale((float)(0.5 + (rand.NextDouble() * 0.3)));
                particle.setFriction(0.001f);
                particle.setHasPhysics(false);

                particleManager.Spawn(particle);
            }

            // The shockwave strength follows the caller's explosiveMass, not the capped particle
            // count.
            manager.spawnEntity(new FXShockwave(manager, new ParameterSet("life", 0.5f, "strength", explosiveMass, "scale", 2f)), position);
            manager.getWorld().addRumble(0.5f, 0.5f);
        }

        // Creates a new entity, using reflection, from the given name. The name is the class name 
        // with Ikaroids. prepended if not already included in the string.
        public Entity createEntityWithClassName(string name, ParameterSet initParams)
        {
            // Names without the namespace get it prepended, so "PickupLife" and
            // "Ikaroids.PickupLife" resolve to the same type.
            if (name.StartsWith("Ikaroids.") == false)
                name = "Ikaroids." + name;

            Assembly currentAssembly = Assembly.GetExecutingAssembly();

            // Passing true makes an unknown name throw TypeLoadException instead of returning
            // null.
            Type type = currentAssembly.GetType(name, true);

            Type[] constructorTypes = new Type[2];
            constructorTypes[0] = typeof(EntityManager);
            constructorTypes[1] = typeof(ParameterSet);

            // The type needs a public constructor taking exactly (EntityManager, ParameterSet).
            // Otherwise GetConstructor returns null and the Invoke below throws
            // NullReferenceException.
            ConstructorInfo constructor = type.GetConstructor(constructorTypes);

            // Exceptions thrown inside the constructor arrive wrapped in
            // TargetInvocationException. A type that is not an Entity fails the cast with
            // InvalidCastException.
            return (Entity)constructor.Invoke(new Object[] { manager, initParams });
        }

        // Creates a new weapon, using reflection, from the given name. The name is the class name 
        // with Ikaroids. prepended if not already included in the string.
        public BaseWeapon createWeaponWithClassName(string name, Entity forEntity)
        {
            if (name.StartsWith("Ikaroids.") == false)
                name = "Ikaroids." + name;

            Assembly currentAssembly = Assembly.GetExecutingAssembly();

            Type type = currentAssembly.GetType(name, true);

            Type[] constructorTypes = new Type[1];
            constructorTypes[0] = typeof(Entity);

            // Same lookup as createEntityWithClassName, but the constructor must take a single
            // Entity, the owner passed as forEntity.
            ConstructorInfo constructor = type.GetConstructor(constructorTypes);

            return (BaseWeapon)constructor.Invoke(new Object[] { forEntity });
        }

        // Creates a new AI package, using reflection, from the given name. The name is the class name 
        // with Ikaroids. prepended if not already included in the string.
        public BaseAIPackage createAIPackageWithClassName(string name, Entity forEntity)
        {
            if (name.StartsWith("Ikaroids.") == false)
                name = "Ikaroids." + name;

            Assembly currentAssembly = Assembly.GetExecutingAssembly();

            Type type = currentAssembly.GetType(name, true);

            Type[] constructorTypes = new Type[1];
            constructorTypes[0] = typeof(Entity);

            // Same rule as for weapons: a public constructor taking one Entity.
            ConstructorInfo constructor = type.GetConstructor(constructorTypes);

            return (BaseAIPackage)constructor.Invoke(new Object[] { forEntity });
        }

        // Spawns a pickup at the given positions, with a probability over successive calls to this method
        // of different pickups being spawnable.
        public void spawnRandomPickup(Vector2 position)
        {
            Random rand = manager.getRandom();
            // Each call rolls once, independent of earlier calls. The thresholds are cumulative:
            // life 0.5%, dark matter 2%, weapon upgrade 8.5%, shield 4%, energy 30%, and points
            // the remaining 55%.
            double rnd = rand.NextDouble();
            Entity entity = null;

            // Player life...
            if (rnd < 0.005)
                entity = new PickupLife(manager, null);
            else if (rnd < 0.025)
                entity = new PickupDarkMatter(manager, null);
            else if (rnd < 0.110)
                entity = new PickupWeaponUpgrade(manager, null);
            else if (rnd < 0.150)
                entity = new PickupShield(manager, null);
            else if (rnd < 0.450)
                entity = new PickupEnergy(manager, new ParameterSet("energy", 30));
            else
                entity = new PickupPoints(manager, null);

            // Randomise the velocity of the pickup so it doesn't look so stupid when dead ships spawn them.
             entity.setVelocity(new Vector2((float)(rand.NextDouble() - 0.5) * 200, (float)(rand.NextDouble() - 0.5) * 200));
            
            // The pickup only joins the live lists at the end of an EntityManager.Update pass,
            // through spawnList.
            manager.spawnEntity(entity, position);
        }
    }

    #endregion
}
