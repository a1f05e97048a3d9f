/*
 * Base game object owned by an EntityManager. It keeps position, velocity, rotation, health,
 * energy, a list of sprites, AI packages and behaviours, and registers itself in the manager's
 * entityByID table under an ID. update applies any pending ID, then runs AI packages, behaviours
 * and sprite animation. Physics is split into three methods that this class never calls itself, so
 * the caller sets their order: resolveForces turns friction and queued forces into velocity,
 * fixVelocity caps speed and stops slow sliding, and applyPhysics moves the position and turns the
 * rotation. Collision compares sprite bounding shapes edge by edge, and doDamage lowers health and
 * ends the entity by destroy or by a shrinking behaviour.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Ikaroids
{
    class Entity
    {
        public const int EntityTypes = 10;

        protected EntityManager manager;
        protected Vector2 position, lastPosition, velocity, acceleration;
        /// <summary>
        /// facingVector is the unit forward vector that setRotation keeps in step with rotation.
        /// firingDirection copies it while firesForwards is true and otherwise changes only through
        /// setFiringDirection. Both start as zero vectors until one of these setters runs.
        /// </summary>
        protected Vector2 facingVector, firingDirection;
        /// <summary>
        /// Forces queued by addForce wait here until resolveForces sums and clears them.
        /// </summary>
        protected List<Vector2> pendingForces;
        protected List<BaseAIPackage> aiPackages;
        protected List<BaseBehaviour> behaviours;
        protected float rotation, targetRotation;
        protected float rotationSpeed;
        protected float spin;
        protected float spinFriction;
        protected EntityType entityType;
        protected bool firesForwards = true;
        protected float friction;
        /// <summary>
        /// Squared speed cap used by fixVelocity: 5,000,000 allows a speed of about 2236 units per
        /// second.
        /// </summary>
        protected float maxVelocityLengthSquared = 5000.0f * 1000.0f;
        protected float mass = 1.0f;
        protected float scale = 1.0f;
        protected float health = 100.0f, maxHealth = 100.0f, energy = 100.0f, maxEnergy = 100.0f;
        /// <summary>
        /// setScale rescales this in proportion to scale changes, and getBoundingRadius floors it
        /// at 0.1.
        /// </summary>
        protected float boundingRadius = 10.0f;
        protected bool shouldDraw = true;
        protected List<Sprite> spriteList;
        protected bool garbage = false;
        protected bool canCollide = true;
        protected bool hasPhysics = true;
        protected int dangerRanking;
        protected int scoreRanking;
        protected bool invulnerable;
        protected Sprite lastCollidingSprite;
        /// <summary>
        /// Until this is true, setID only records the requested ID in desiredID, and update
        /// registers it later.
        /// </summary>
        protected bool spawned;
        /// <summary>
        /// ID is empty while no entityByID entry is held; desiredID is null when no ID request is
        /// pending.
        /// </summary>
        protected string ID = "", desiredID = null, tag = "", waveLabel = "";

        // Accessors
        public EntityManager getManager()
        {
            return manager;
        }

        public Vector2 getPosition()
        {
            return position;
        }

        public Vector2 getLastPosition()
        {
            return lastPosition;
        }

        public Vector2 getVelocity()
        {
            return velocity;
        }
        public void setVelocity(Vector2 v)
        {
            velocity = v;
        }


        public Vector2 getFacingVector()
        {
            return facingVector;
        }

        public Vector2 getFiringDirection()
        {
            return firingDirection;
        }

        public void setFiringDirection(Vector2 v)
        {
            firingDirection.X = v.X;
            firingDirection.Y = v.Y;
            firingDirection.Normalize();
        }

        public void addAIPackage(BaseAIPackage package)
        {
            aiPackages.Add(package);
        }

        public int getAIPackageCount()
        {
            return aiPackages.Count;
        }

        public BaseAIPackage getAIPackageAt(int i)
        {
            return aiPackages[i];
        }

        public void addBehaviour(BaseBehaviour package)
        {
            behaviours.Add(package);
        }

        public int getBehaviourCount()
        {
            return behaviours.Count;
        }

        public BaseBehaviour getBehaviourAt(int i)
        {
            return behaviours[i];
        }

        public float getRotation()
        {
            return rotation;
        }
        public void setTargetRotation(float target)
        {
            // C# % keeps the sign of the dividend, so negative results are wrapped by adding 2π:
            // -π/2 becomes 3π/2, about 4.712.
            targetRotation = target % (float)(Math.PI * 2);
            if (targetRotation < 0.0f) { targetRotation += (float)(2 * Math.PI); }
        }

        public void setSpin(float value)
        {
            spin = value;
        }

        public EntityType getEntityType()
        {
            return entityType;
        }

        public float getMass()
        {
            // The getter writes the 0.01 floor back into mass, so a subclass that set mass
            // directly below it is corrected on first read.
            if (mass < 0.01f)
            {
                mass = 0.01f;
            }
            return mass;
        }
        public void setMass(float value)
        {
            if (value < 0.01f)
            {
                value = 0.01f;
            }

            mass = value;
        }

        public float getScale()
        {
            return scale;
        }
        public void setScale(float value)
        {
            // Zeros become 0.001 so the ratio stays finite. The bounding radius follows the ratio;
            // for example, scale 1 to 2 doubles a radius of 10 to 20.
            if (scale == 0.0f) { scale = 0.001f; }
            if (value == 0.0f) { value = 0.001f; }
            float offsetScale = value / scale;
            scale = value;
            boundingRadius *= offsetScale;
        }

        public float getHealth()
        {
            return health;
        }

        public float getEnergy()
        {
            return energy;
        }
        public void setEnergy(float value)
        {
            energy = value;
        }

        public void modEnergy(float amount)
        {
            // Energy is clamped to the range -100 to maxEnergy here, so it can go negative;
            // setEnergy applies no clamp.
            energy += amount;
            if (energy > maxEnergy)
            {
                energy = maxEnergy;
            }

            if (energy < -100.0f)
            {
                energy = -100.0f;
            }
        }

        public float getMaxEnergy()
        {
            return maxEnergy;
        }

        public float getBoundingRadius()
        {
            if (boundingRadius < 0.1f)
            {
                boundingRadius = 0.1f;
            }

            return boundingRadius;
        }

        public Sprite getSpriteAt(int i)
        {
            return spriteList[i];
        }

        public int getSpriteCount()
        {
            return spriteList.Count;
        }

        public bool isGarbage()
        {
            return garbage;
        }

        public void shouldGarbage()
        {
            garbage = true;
        }

        public int getDangerRanking()
        {
            return dangerRanking;
        }

        public void setDangerRanking(int dr)
        {
            dangerRanking = dr;
        }

        public int getScoreRanking()
        {
            return scoreRanking;
        }

        public void setScoreRanking(int s)
        {
            scoreRanking = s;
        }

        public void setShouldDraw(bool value)
        {
            shouldDraw = value;
        }

        public bool getShouldDraw()
        {
            return shouldDraw;
        }

        public void setInvulnerable(bool value)
        {
            invulnerable = value;
        }
        public bool isInvulnerable()
        {
            return invulnerable;
        }

        public void setCanCollide(bool value)
        {
            canCollide = value;
        }
        public bool getCanCollide()
        {
            return canCollide;
        }

        public Sprite getLastCollidingSprite()
        {
            return lastCollidingSprite;
        }

        public void setLastCollidingSprite(Sprite value)
        {
            lastCollidingSprite = value;
        }


        public bool getHasPhysics()
        {
            return hasPhysics;
        }

        public void setHasPhysics(bool value)
        {
            hasPhysics = value;
        }

        public string getID()
        {
            return ID;
        }

        public void setID(string ID)
        {
            if (spawned)
            {
                // An ID change drops the old entityByID entry first. If the new ID is empty or
                // already held by another entity, this entity ends with no ID.
                if (this.ID.Length > 0)
                {
                    manager.entityByID.Remove(this.ID);
                    this.ID = "";
                }

                if (ID.Length > 0 && !manager.entityByID.ContainsKey(ID))
                {
                    this.ID = ID;
                    manager.entityByID[ID] = this;
                }
            }
            else
            {
                // Before spawning, only the latest request is kept, and update applies it.
                desiredID = ID;
            }
        }

        public string getTag()
        {
            return tag;
        }
        public void setTag(string value)
        {
            tag = value;
        }

        public string getWaveLabel()
        {
            return waveLabel;
        }
        public void setWaveLabel(string value)
        {
            waveLabel = value;
        }

        public bool hasSpawned()
        {
            return spawned;
        }
        public void setHasSpawned(bool value)
        {
            spawned = value;
        }

        public void changeVelocity(Vector2 delta)
        {
            // Adds straight to velocity, bypassing mass, hasPhysics and the force queue that
            // addForce uses.
            velocity.X += delta.X;
            velocity.Y += delta.Y;
        }


        public Entity(EntityManager manager, ParameterSet initParameters)
        {
            // Initial values
            spriteList = new List<Sprite>();
            this.manager = manager;
            position = new Vector2();
            velocity = new Vector2();
            facingVector = new Vector2();
            firingDirection = new Vector2();
            acceleration = new Vector2();
            pendingForces = new List<Vector2>();
            aiPackages = new List<BaseAIPackage>();
            behaviours = new List<BaseBehaviour>();
            lastPosition = Vector2.Zero;
        }


        public virtual void UpdateAnimation(GameTime gameTime)
        {
            for (int i = 0; i < spriteList.Count; i++)
            {
                spriteList[i].updateAnimation(gameTime);
            }
        }

        public virtual void Draw(SpriteBatch spriteBatch, GameTime gameTime)
        {
            if (!shouldDraw)
            {
                return;
            }

            for (int i = 0; i < spriteList.Count; i++)
            {
                // The entity's scale and rotation are pushed into each sprite before it is drawn
                // at the entity position.
                spriteList[i].setScale(scale);
                spriteList[i].setRotation(rotation);
                spriteList[i].draw(spriteBatch, position);
            }
        }

        public void setPosition(Vector2 pos)
        {
            position.X = pos.X;
            position.Y = pos.Y;
        }

        public void setRotation(float rot)
        {
            rotation = rot % (float)(Math.PI * 2);
            if (rotation < 0.0f) { rotation += (float)(2 * Math.PI); }
            // Angle 0 faces (0, -1) and π/2 faces (1, 0), the same convention as
            // Util.RotationToVector2.
            facingVector.X = (float)Math.Sin(rotation);
            facingVector.Y = -(float)Math.Cos(rotation);

            if (firesForwards)
            {
                // Vector2 is a struct, so this copies the value; later facing changes reach
                // firingDirection only through the next setRotation.
                firingDirection = facingVector;
            }
        }


        public void setRotation(Vector2 vector)
        {
            // A zero vector clears the facing but keeps rotation and firingDirection unchanged.
            if (vector == Vector2.Zero)
            {
                facingVector = Vector2.Zero;
                return;
            }

            facingVector = vector;
            facingVector.Normalize();

            // (x, y) to matching angle, take PI/2 if we want to convert it to "our" rotation
            rotation = (float)Math.Atan2(vector.Y, vector.X) + (float)(Math.PI / 2);

            // Make sure the rotation is bounded between 0 and Math.PI * 2
            rotation %= (float)(Math.PI * 2);
            if (rotation < 0.0f) { rotation += (float)(2 * Math.PI); }

            if (firesForwards)
            {
                firingDirection = facingVector;
            }
        }

        public void addForce(Vector2 force)
        {
            if (hasPhysics)
            {
                // Without physics, forces are dropped rather than queued, so they do not build up
                // while physics is off.
                pendingForces.Add(force);
            }
        }


        public virtual void update(GameTime gameTime)
        {
            // A pending ID first releases the current one. If the desired ID is empty or taken,
            // desiredID stays set and the attempt repeats on each update, while the entity holds
            // no ID.
            if (desiredID != null)
            {
                if (ID.Length > 0)
                {
                    manager.entityByID.Remove(ID);
                    ID = "";
                }

                if (desiredID.Length > 0 && !manager.entityByID.ContainsKey(desiredID))
                {
                    ID = desiredID;
                    desiredID = null;
                    manager.entityByID[ID] = this;
                }
            }

            handleAIPackages(gameTime);
            handleBehaviours(gameTime);
            UpdateAnimation(gameTime);
        }

        public void handleAIPackages(GameTime gameTime)
        {
            // Garbage collection
            for (int i = 0; i < aiPackages.Count; i++)
            {
                // Finished packages are removed before the update pass, so one that finishes
                // during Update is held until the next call. i-- revisits the index that the
                // removal shifted into.
                if (aiPackages[i].isFinished())
                {
                    aiPackages.RemoveAt(i);
                    i--;
                }
            }

            for (int i = 0; i < aiPackages.Count; i++)
            {
                aiPackages[i].Update(gameTime);
            }
        }

        public void handleBehaviours(GameTime gameTime)
        {
            // Garbage collection
            for (int i = 0; i < behaviours.Count; i++)
            {
                // Same removal pass as for AI packages, with the same one-call delay.
                if (behaviours[i].isFinished())
                {
                    behaviours.RemoveAt(i);
                    i--;
                }
            }

            for (int i = 0; i < behaviours.Count; i++)
            {
                behaviours[i].Update(gameTime);
            }
        }

        public void resolveForces(GameTime gameTime)
        {
            if (hasPhysics)
            {
                // This guard uses 0.1, while setMass and getMass floor at 0.01.
                if (mass <= 0.0f) { mass = 0.1f; } // To prevent division by 0
                acceleration.X = 0.0f; acceleration.Y = 0.0f;

                // Friction
                velocity.X *= (1.0f - friction);
                velocity.Y *= (1.0f - friction);

                if (pendingForces.Count > 0)
                {
                    for (int i = 0; i < pendingForces.Count; i++)
                    {
                        // Acceleration is the sum of force over mass, applied for the frame's
                        // elapsed time. For example, force (100, 0) on mass 2 over 1/60 s adds
                        // about 0.83 to velocity.X.
                        acceleration.X += pendingForces[i].X / mass;
                        acceleration.Y += pendingForces[i].Y / mass;
                    }
                }
                // Clearing makes each queued force act for a single call only.
                pendingForces.Clear();
                velocity = velocity + (acceleration * (float)(gameTime.ElapsedGameTime.TotalSeconds));
            }
        }

        public void fixVelocity()
        {
            if (velocity.LengthSquared() > maxVelocityLengthSquared)
            {
                // Scaling by the square root of the ratio keeps the direction. For example,
                // velocity (3000, 0) has length² 9,000,000 and factor about 0.745, which gives a
                // speed of about 2236.
                float scaleFactor = (float)Math.Sqrt(maxVelocityLengthSquared / velocity.LengthSquared());
                velocity.X *= scaleFactor;
                velocity.Y *= scaleFactor;
            }
            if (friction > 0.0f)
            {
                // Hack, "stop" the object if it's slow enough but is sliding because of friction
                if (Math.Abs(velocity.X) < 0.1f)
                {
                    velocity.X = 0.0f;
                }
                if (Math.Abs(velocity.Y) < 0.1f)
                {
                    velocity.Y = 0.0f;
                }
            }
        }

        public void applyPhysics(GameTime gameTime)
        {
            // Velocity -> Position
            lastPosition = position;
            position = position + (velocity * (float)(gameTime.ElapsedGameTime.TotalSeconds));

            // Spin -> Rotation
            if (spin != 0.0f)
            {
                setRotation(rotation + (spin * (float)(gameTime.ElapsedGameTime.TotalSeconds)));

                // Spin turns the rotation per second of elapsed time, but spinFriction shrinks it
                // once per call and zeroes it below 0.02.
                if (spinFriction > 0.0f)
                {
                    spin *= (1 - spinFriction);
                    if (Math.Abs(spin) < 0.02)
                    {
                        spin = 0.0f;
                    }
                }
            }

            // Rotate to target rotation (with bias to the side that rotates the shortest)
            if (targetRotation != rotation && rotationSpeed > 0.0f)
            {
                // Both arc lengths are wrapped into 0 to 2π, and the shorter one decides the
                // direction. For example, rotation 0.1 and target 6.0 give 0.383 counter-clockwise
                // against 5.9 clockwise, so rotation decreases and wraps past 0 to near 2π.
                float counterClockwise = (rotation - targetRotation) % (float)(Math.PI * 2);
                float clockwise = (targetRotation - rotation) % (float)(Math.PI * 2);
                if (counterClockwise < 0.0f) { counterClockwise += (float)(2 * Math.PI); }
                if (clockwise < 0.0f) { clockwise += (float)(2 * Math.PI); }
                if (counterClockwise < clockwise)
                {
                    setRotation(rotation - rotationSpeed * (float)(gameTime.ElapsedGameTime.TotalSeconds));
                }
                else
                {
                    setRotation(rotation + rotationSpeed * (float)(gameTime.ElapsedGameTime.TotalSeconds));
                }

                // Within one step of the target, the rotation snaps onto it, which makes the exact
                // inequality above false and ends the turning. The test uses raw angles, so across
                // the 0/2π seam it only triggers after rotation has wrapped to the target's side.
                if (Math.Abs(rotation - targetRotation) < rotationSpeed * (float)(gameTime.ElapsedGameTime.TotalSeconds))
                {
                    setRotation(targetRotation);
                }
            }
        }

        public virtual void collideWith(Entity targetEntity, Sprite ownerSprite, Sprite targetSprite)
        {
            // Basic collision, each entity type handles this later on.
        }

        public virtual void doDamage(float strength, Sprite hitSprite, DamageType type)
        {
            // Invulnerable entities take no damage of any type.
            if (invulnerable)
            {
                return;
            }

            // Because of this check, an entity whose health is already at or below zero is not
            // destroyed a second time.
            if (health > 0.0f)
            {
                health -= strength;

                if (health <= 0.0f)
                {
                    // A compression kill skips destroy, and with it the score award, and does not
                    // mark the entity as garbage here. Instead it stops all AI and hands the
                    // entity to a BehaviourShrinkAndGarbage with 0.5.
                    if (type == DamageType.Compression)
                    {
                        aiPackages.Clear();
                        behaviours.Add(new BehaviourShrinkAndGarbage(this, 0.5));
                    }
                    else
                    {
                        destroy(type);
                        shouldGarbage();
                    }
                }
            }
        }

        public virtual void destroy(DamageType type)
        {
            if (scoreRanking > 0)
            {
                manager.parameters.advanceScore(scoreRanking);
            }
        }

        public void dispose()
        {
        }

        public virtual bool doesBoundingShapeCollide(Entity target)
        {
            // Every sprite pair with bounding shapes on both sides is tested. Each shape's
            // vertices are first recomputed from its sprite's transform at its entity's current
            // position. Then every edge, including the closing edge from the last vertex to the
            // first, is checked against every edge of the other shape.
            for (int i = 0; i < getSpriteCount(); i++)
            {
                for (int j = 0; j < target.getSpriteCount(); j++)
                {
                    Sprite myself = getSpriteAt(i);
                    Sprite other = target.getSpriteAt(j);

                    if (myself.getBoundingShape() != null && other.getBoundingShape() != null)
                    {
                        myself.getBoundingShape().transformOriginalVertices(myself.getTransformMatrix(getPosition()));
                        other.getBoundingShape().transformOriginalVertices(other.getTransformMatrix(target.getPosition()));
                        Vector2[] vertices = myself.getBoundingShape().getVertices();
                        Vector2[] targetVertices = other.getBoundingShape().getVertices();

                        if (vertices != null && targetVertices != null)
                        {
                            for (int k = 0; k < vertices.Length; k++)
                            {
                                Vector2 left1 = vertices[k];
                                Vector2 right1 = vertices[(k + 1) % vertices.Length];

                                for (int l = 0; l < targetVertices.Length; l++)
                                {
                                    Vector2 left2 = targetVertices[l];
                                    Vector2 right2 = targetVertices[(l + 1) % targetVertices.Length];

                                    if (Util.DoLinesIntersect(left1, right1, left2, right2))
                                    {
                                        // The first crossing ends the search and records the
                                        // colliding sprite on both entities. Only crossing edges
                                        // count, so a shape lying wholly inside the other, or
                                        // edges that are parallel, report no collision.
                                        lastCollidingSprite = myself;
                                        target.setLastCollidingSprite(other);
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }
    }
}
