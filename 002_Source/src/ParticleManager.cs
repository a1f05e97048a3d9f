/*
 * Holds the live particles. Spawn only queues a particle; Update updates every live particle,
 * removes those marked garbage, then moves the queue into the live list. A particle spawned during
 * a frame is therefore first updated on the following Update call. The force and destroy helpers
 * touch only live particles, not queued ones.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Ikaroids
{
    class ParticleManager
    {
        protected World world;
        protected List<Particle> particles;
        protected List<Particle> spawnList;
        protected System.Random random;
        public System.Random getRandom()
        {
            return random;
        }
        public ParticleManager(World world)
        {
            this.world = world;
            particles = new List<Particle>();
            spawnList = new List<Particle>();
            random = new System.Random();
        }
        public void Spawn(Particle p)
        {
            spawnList.Add(p);
        }

        public void Draw(SpriteBatch spriteBatch, GameTime gameTime)
        {
            for (int i = 0; i < particles.Count; i++)
            {
                particles[i].Draw(spriteBatch, gameTime);
            }
        }

        public void Update(GameTime gameTime)
        {
            for (int i = 0; i < particles.Count; i++)
            {
                particles[i].Update(gameTime);
            }
            for (int i = 0; i < particles.Count; i++)
            {
                if (particles[i].isGarbage())
                {
                    particles.RemoveAt(i);
                    // Steps back after removal so the element that shifted into slot i is not
                    // skipped.
                    --i;
                }
            }
            for (int i = 0; i < spawnList.Count; i++)
            {
                particles.Add(spawnList[i]);
            }
            spawnList.Clear();
        }

        /// <summary>
        /// Pushes each physics-enabled particle within radius directly away from origin with a
        /// force of strength / distance. For example, strength 1000 at distance 50 gives a force of
        /// 20, and a negative strength pulls particles in. A particle sitting exactly on origin
        /// gets no force.
        /// </summary>
        public void applyLinearForce(Vector2 origin, float radius, float strength)
        {
            Vector2 delta = Vector2.Zero;
            float length = 0.0f;
            for (int i = 0; i < particles.Count; i++)
            {
                if (particles[i].getHasPhysics())
                {
                    Particle cont = particles[i];
                    delta = cont.getPosition() - origin;
                    if (delta != Vector2.Zero)
                    {
                        length = delta.Length();
                        if (length <= 0) length = 0.01f;
                        if (length < radius)
                        {
                            delta.Normalize();
                            cont.addForce(delta * (strength / length));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Compares squared distances, so no square root is taken. Particles are only marked here;
        /// they leave the list on the next Update.
        /// </summary>
        public void destroyParticlesWithinRadius(Vector2 origin, float radius)
        {
            Vector2 delta = Vector2.Zero;
            float rsq = radius * radius;
            for (int i = 0; i < particles.Count; i++)
            {
                Particle cont = particles[i];
                delta = cont.getPosition() - origin;
                if (delta.LengthSquared() < rsq)
                {
                    cont.shouldGarbage();
                }
            }
        }
    }
}
