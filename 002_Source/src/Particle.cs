/*
 * A moving, spinning sprite with a limited life. Each Update runs three steps in a fixed order:
 * resolveForces turns forces queued by addForce into velocity and clears the queue, fixVelocity
 * caps and snaps that velocity, and applyPhysics moves and turns the particle. After those steps
 * the life timer counts down, then an optional fade lowers the sprite's alpha, and finally the
 * particle flags itself as garbage, which isGarbage reports. Draw pushes the particle's scale and
 * rotation into its Sprite before drawing.
 */
namespace Ikaroids
{
    using System;
    using System.Collections.Generic;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    class Particle
    {
        private ParticleManager manager;
        private Sprite sprite;
        private Vector2 position;
        private Vector2 velocity;
        private Vector2 acceleration;
        private List<Vector2> pendingForces;
        private float rotation;
        private bool hasPhysics = true;
        /// <summary>
        /// The limit is stored squared so fixVelocity can compare it with LengthSquared and only
        /// take a square root when the cap is exceeded.
        /// </summary>
        private float maxVelocityLengthSquared = 1000000.0f;  // max velocity = 1000
        private float friction;
        private float spin;
        /// <summary>
        /// lifeTime runs down first; only once it reaches zero does fadeTime start running down
        /// from startingFadeTime, which keeps the full fade length for the alpha fraction.
        /// </summary>
        protected double lifeTime;
        protected double fadeTime;
        protected double startingFadeTime;
        public bool isFading;
        protected Color originalColor;
        private float mass = 1.0f;
        float scale = 1.0f;

        private bool garbage = false;

        public Vector2 getPosition() { return position; }

        public void setHasPhysics(bool value) {
            this.hasPhysics = value;
        }

        public bool getHasPhysics() {
            return hasPhysics;
        }

        public void setFriction(float value) {
            friction = value;
        }

        public void setSpin(float s) {
            spin = s;
        }

        public void setMass(float value) {
            this.mass = value;
        }

        public float getScale() {
            return scale;
        }

        public void setScale(float value) {
            scale = value;
        }

        public bool isGarbage() {
            return garbage;
        }
        public void shouldGarbage() {
            garbage = true;
        }

        public Particle(ParticleManager manager, Sprite spr, Vector2 pos, Vector2 vel, float rot, double life, double fade) {
            pendingForces = new List<Vector2>();
            this.manager = manager;
            this.sprite = spr;
            position = new Vector2(pos.X, pos.Y);
            velocity = new Vector2(vel.X, vel.Y);
            rotation = rot;
            lifeTime = life;
            fadeTime = fade;
            startingFadeTime = fade;
            isFading = false;
            spin = 0.0f;
            mass = 1.0f;
        }
        /// <summary>
        /// With no fade time, the particle becomes garbage in the first Update where its life
        /// reaches zero.
        /// </summary>
        public Particle(ParticleManager manager, Sprite spr, Vector2 pos, Vector2 vel, float rot, double life) : this(manager, spr, pos, vel, rot, life, 0.0) { }

        /// <summary>
        /// The sprite's scale and rotation are overwritten on every draw, so values set on the
        /// sprite directly do not last.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch, GameTime gameTime) {
            sprite.setScale(scale);
            sprite.setRotation(rotation);
            sprite.draw(spriteBatch, position);
        }

        public void Update(GameTime gameTime) {
            resolveForces(gameTime);
            fixVelocity();
            applyPhysics(gameTime);

            // fade
            lifeTime -= gameTime.ElapsedGameTime.TotalSeconds;
            // Once life is spent and no fade time is left (or none was given), the particle is
            // flagged and returns before touching the colour.
            if (lifeTime <= 0) {
                if (fadeTime <= 0) {
                    garbage = true;
                    return;
                } else {
                    // On the first fading Update the current colour is captured and fadeTime is
                    // not reduced, so that frame draws at full alpha (fraction 1).
                    if (!isFading) {
                        originalColor = sprite.getColor();
                        isFading = true;
                    } else {
                        fadeTime -= gameTime.ElapsedGameTime.TotalSeconds;
                    }

                    double pct;
                    // Guards against dividing by zero when no fade length was recorded.
                    if (startingFadeTime > 0) {
                        pct = fadeTime / startingFadeTime;
                    } else {
                        pct = 0;
                    }

                    // Example: original alpha 200, fadeTime 0.25 out of 1.0 gives fraction 0.25
                    // and alpha 50. The clamp stops a negative fraction on the step where fadeTime
                    // overshoots zero; the next Update then flags garbage.
                    pct = Math.Max(pct, 0.0);
                    byte newalpha = (byte)(originalColor.A * pct);
                    Color newc = new Color(originalColor.R, originalColor.G, originalColor.B, newalpha);
                    sprite.setColor(newc);
                }
            }
        }

        public void addForce(Vector2 force) {
            // Forces given while physics is off are dropped, not saved for later.
            if (hasPhysics) {
                pendingForces.Add(force);
            }
        }

        public void resolveForces(GameTime gameTime) {
            if (!hasPhysics) {
                return;
            }

            acceleration.X = 0;
            acceleration.Y = 0;

            // Apply friction based on velocity
            velocity.X *= (1.0f - friction);
            velocity.Y *= (1.0f - friction);

            // A zero or negative mass is replaced permanently by 0.001 so the division below never
            // divides by zero.
            if (mass <= 0.0f) {
                mass = 0.001f;
            }

            if (pendingForces.Count > 0) {
                foreach (Vector2 force in pendingForces) {

                    // F = ma
                    acceleration.X += force.X / mass;
                    acceleration.Y += force.Y / mass;
                }
            }
            // Clearing makes every force one-shot: each addForce affects only the next Update.
            pendingForces.Clear();

            // Example: force (10,0), mass 2, 0.016 s frame gives acceleration (5,0) and adds
            // (0.08,0) to velocity.
            velocity += acceleration * (float)gameTime.ElapsedGameTime.TotalSeconds;
        }

        public void fixVelocity() {
            if (velocity.LengthSquared() > maxVelocityLengthSquared) {
                // Scaling both axes by one ratio keeps the direction. Velocity (1200,1600) has
                // length 2000, so the ratio is 0.5 and the result is (600,800), length 1000.
                float ratio = (float)Math.Sqrt(maxVelocityLengthSquared / velocity.LengthSquared());
                velocity.X *= ratio;
                velocity.Y *= ratio;
            }

            // Each axis under 0.1 is snapped to zero, so friction brings the particle to a real
            // stop instead of shrinking the speed forever.
            if (Math.Abs(velocity.X) < 0.1f) {
                velocity.X = 0.0f;
            }
            if (Math.Abs(velocity.Y) < 0.1f) {
                velocity.Y = 0.0f;
            }
        }

        /// <summary>
        /// This step runs even with physics off, since only resolveForces checks hasPhysics, so
        /// existing velocity and spin still move the particle.
        /// </summary>
        public void applyPhysics(GameTime gameTime) {
            position += velocity * (float)gameTime.ElapsedGameTime.TotalSeconds;
            rotation += spin * (float)gameTime.ElapsedGameTime.TotalSeconds;
        }

        public void setRotation(float rot) {
            // C# % keeps the sign, so results lie between -2π and 2π; for example -7 becomes about
            // -0.72.
            rotation = rot % MathHelper.TwoPi;
        }

        public void setRotation(Vector2 vector) {
            if (vector != Vector2.Zero) {
                vector.Normalize();
                // Adding π/2 makes the vector (0,-1) give rotation 0, since atan2(-1,0) is -π/2. A
                // zero vector leaves the rotation unchanged.
                rotation = (float)Math.Atan2(vector.Y, vector.X) + MathHelper.PiOver2;
                rotation %= MathHelper.TwoPi;
            }
        }
    }
}
