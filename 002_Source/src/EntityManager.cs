/*
 * Owns every live entity and runs each frame's simulation: the game calls Update, which updates
 * all entities, runs force resolution on two background threads, applies physics and keeps ships
 * and asteroids inside the arena, then finds and resolves contact collisions, removes garbage and
 * finally adds queued spawns. Entities are kept both in one master list and in per-type lists, and
 * collision searches and area effects walk the per-type lists. Draw and HandlePlayerInput work on
 * the same lists, and new entities must go through spawnEntity so no list changes while a frame is
 * iterating them. Asteroid contacts also get a mass-based bounce.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Ikaroids
{
    class EntityManager
    {
        protected World world;
        protected EntityFactory factory;
        protected PrototypeManager prototypeList;
        public GameParameters parameters;
        
        /// <summary>
        /// Master list in update and draw order; the two physics threads split it by index parity,
        /// so its contents must not change while Update waits on them.
        /// </summary>
        public List<Entity> entityList;
        /// <summary>
        /// One list per EntityType value cast to int, sized for ten types; an entity sits in
        /// entityList and in the list for its type at the same time.
        /// </summary>
        public List<Entity>[] entityByType;
        /// <summary>
        /// Entries are removed by getID when an entity is collected in Update.
        /// </summary>
        public Hashtable entityByID;
        /// <summary>
        /// Entities queued by spawnEntity; they join entityList and entityByType only at the end of
        /// Update.
        /// </summary>
        public List<Entity> spawnList;
        /// <summary>
        /// Arena rectangle: ship and asteroid positions are clamped to it each frame, and Draw
        /// outlines it with 5-unit strips.
        /// </summary>
        private TRectangleF absoluteBoundary;
        
        //threading!
        private bool isRunning = true;
        /// <summary>
        /// Frame time stored by Update so the physics threads can pass it to resolveForces.
        /// </summary>
        private GameTime tempGameTime;
        System.Threading.Thread evenPhysicsThread;
        System.Threading.Thread oddPhysicsThread;
        /// <summary>
        /// Set by Update and cleared by the matching thread when its half of entityList is done;
        /// Update spins until both are false.
        /// </summary>
        private bool processEvenPhysics;
        private bool processOddPhysics;
        /// <summary>
        /// Each lock guards its flag and the pass over entities that the flag starts.
        /// </summary>
        private object evenPhysicsLock = new object();
        private object oddPhysicsLock = new object();
        private Random random;

        protected Texture2D borderTexture;
        protected Texture2D blankTexture;

        /// <summary>
        /// Filled on first request by getPlayerShip and kept afterwards.
        /// </summary>
        private BasePlayerShip playerShipOne;
        private BasePlayerShip playerShipTwo;

        public World getWorld()
        {
            return world;
        }

        public EntityFactory getFactory()
        {
            return factory;
        }

        public PrototypeManager getPrototypeList()
        {
            return prototypeList;
        }

        public TRectangleF getAbsoluteBoundary()
        {
            return absoluteBoundary;
        }

        public void setAbsoluteBoundary(TRectangleF bounds)
        {
            absoluteBoundary = bounds;
        }

        public Random getRandom()
        {
            return random;
        }

        public Texture2D getBlankTexture()
        {
            return blankTexture;
        }

        public EntityManager(World world, GameParameters parameters)
        {
            // Created before the other fields are set, with a reference back to this manager.
            factory = new EntityFactory(this);
            
            this.world = world;
            random = new Random();

            // Default arena of 1600 by 900 starting at the origin; setAbsoluteBoundary can replace
            // it.
            setAbsoluteBoundary(new TRectangleF(0, 0, 1600, 900));

            this.parameters = parameters;
            prototypeList = new PrototypeManager(this);
            entityList = new List<Entity>();
            spawnList = new List<Entity>();
            // Ten type lists; every EntityType cast to int must stay below 10 or the indexing in
            // Update and checkForCollisions fails.
            entityByType = new List<Entity>[10];

            entityByID = new Hashtable();

            // Both textures load the same asset; borderTexture is stretched and tinted into the
            // border strips in Draw.
            borderTexture = parameters.game.Content.Load<Texture2D>("gfx/textures/blank");
            blankTexture = parameters.game.Content.Load<Texture2D>("gfx/textures/blank");
            
            collisions = new List<CollisionRecord>();

            for (int i = 0; i < 10; i++)
            {
                entityByType[i] = new List<Entity>();
            }

            // One ship per configured player goes straight into the live lists, bypassing
            // spawnList, so the ships exist before the first Update; their order in the PlayerShip
            // list is the player index used by HandlePlayerInput and getPlayerShip.
            for (int p = 0; p < parameters.persistent.players; p++)
            {
                BasePlayerShip newPlayer = null;

                // Ship ids 1 to 4 pick a ship class; any other id falls back to the same class as
                // id 1.
                switch (parameters.playerParameters[p].ship.id)
                {
                    case 1:
                        newPlayer = new PlayerShipLeander(this, null);
                        break;

                    case 2:
                        newPlayer = new PlayerShipKohlaraja(this, null);
                        break;

                    case 3:
                        newPlayer = new PlayerShipPioneer(this, null);
                        break;

                    case 4:
                        newPlayer = new PlayerShipSantusRho(this, null);
                        break;

                    default:
                        newPlayer = new PlayerShipLeander(this, null);
                        break;
                }

                // Ships start in a row 100 units apart: player 0 at (20, 20), player 1 at (120,
                // 20).
                newPlayer.setPosition(new Vector2(20 + (100 * p), 20));
                entityByType[(int)EntityType.PlayerShip].Add(newPlayer);
                entityList.Add(newPlayer);
            }

            // Both threads start idle and loop until stopPhysicsThreads; as background threads
            // they do not keep the process alive on exit.
            evenPhysicsThread = new System.Threading.Thread(updatePhysicsEvenEntities);
            evenPhysicsThread.IsBackground = true;
            oddPhysicsThread = new System.Threading.Thread(updatePhysicsOddEntities);
            oddPhysicsThread.IsBackground = true;

            evenPhysicsThread.Start();
            oddPhysicsThread.Start();
        }

        //places the player into a predetermined position on the map, for spawning. every spawn point must be delineated by "SPAWNPLAYERXX" on the map. also, XX must be equal to 1+index
        public void placePlayerOnSpawnPoint(int index)
        {
            // An index with no matching ship is ignored.
            if (entityByType[(int)EntityType.PlayerShip].Count > index)
            {
                Vector2 position = new Vector2(20 + (100 * index), 20);
                // The point name is built from the 1-based player number, so index 0 looks up
                // "spawnPlayer1"; if the stage has no such point, the default row position is
                // used.
                string location = "spawnPlayer" + string.Format("{0}", index + 1);

                if (getWorld().getStageGeometry().containsReferencePoint(location))
                {
                    position = getWorld().getStageGeometry().getReferencePoint(location);
                }

                entityByType[(int)EntityType.PlayerShip][index].setPosition(position);
                entityByType[(int)EntityType.PlayerShip][index].setTargetRotation(0);
            }
        }

        /// <summary>
        /// Draws the arena border, then each entity whose bounding box touches the camera's view;
        /// queued spawns are not drawn until Update adds them.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch, GameTime gameTime, Camera2D camera)
        {
            // Each strip is 5 units thick and lies just outside the boundary, so the top strip
            // spans from Y - 5 to Y.
            Rectangle borderTop = new Rectangle((int)absoluteBoundary.X, 
                                                (int)absoluteBoundary.Y - 5, 
                                                (int)absoluteBoundary.Width, 
                                                5);
            
            Rectangle borderBottom = new Rectangle((int)absoluteBoundary.X, 
                                                    (int)absoluteBoundary.Y + (int)absoluteBoundary.Height, 
                                                    (int)absoluteBoundary.Width, 
                                                    5);
            
            Rectangle borderLeft = new Rectangle((int)absoluteBoundary.X - 5, 
                                                 (int)absoluteBoundary.Y, 
                                                 5, 
                                                 (int)absoluteBoundary.Height);
            
            Rectangle borderRight = new Rectangle((int)absoluteBoundary.X + (int)absoluteBoundary.Width, 
                                                  (int)absoluteBoundary.Y, 
                                                  5, 
                                                  (int)absoluteBoundary.Height);

            Microsoft.Xna.Framework.Color c = new Microsoft.Xna.Framework.Color(0.4f, 0.5f, 1f, 0.4f);

            spriteBatch.Draw(borderTexture, borderTop, c);
            spriteBatch.Draw(borderTexture, borderBottom, c);
            spriteBatch.Draw(borderTexture, borderLeft, c);
            spriteBatch.Draw(borderTexture, borderRight, c);

            TRectangleF visibleRect = camera.getVisibleRectangle();

            for(int e = 0; e < entityList.Count; e++)
            {
                // An entity is drawn when the square around its bounding circle overlaps the
                // visible rectangle; for example, with radius 30 and the view starting at X = 100,
                // an entity at X = 75 is still drawn.
                if (entityList[e].getPosition().X + entityList[e].getBoundingRadius() > visibleRect.X &&
                    entityList[e].getPosition().X - entityList[e].getBoundingRadius() < visibleRect.Right &&
                    entityList[e].getPosition().Y + entityList[e].getBoundingRadius() > visibleRect.Y &&
                    entityList[e].getPosition().Y - entityList[e].getBoundingRadius() < visibleRect.Bottom)
                {
                    entityList[e].Draw(spriteBatch, gameTime);
                }
            }
        }

        /// <summary>
        /// player selects the ship in the PlayerShip list and controllerIndex selects the gamepad,
        /// so the two can differ; button actions compare current and previous pad states so each
        /// fires once per press.
        /// </summary>
        public void HandlePlayerInput(int player, int controllerIndex, InputState input)
        {
            // Stick Y is negated because the stick reports up as positive while screen Y grows
            // downward.
            Vector2 thrust = new Vector2(input.CurrentGamePadStates[controllerIndex].ThumbSticks.Left.X,
                                         -input.CurrentGamePadStates[controllerIndex].ThumbSticks.Left.Y);

            Vector2 fire = new Vector2(input.CurrentGamePadStates[controllerIndex].ThumbSticks.Right.X,
                                       -input.CurrentGamePadStates[controllerIndex].ThumbSticks.Right.Y);

            // Cast and index assume one ship per player in the PlayerShip list, in creation order.
            BasePlayerShip playerShip = (BasePlayerShip)entityByType[(int)EntityType.PlayerShip][player];

            //don't do anything until we can control!
            if (!playerShip.getCanControl())
            {
                return;
            }

            // Thrust is applied for any stick deflection, scaled by the ship's engine force.
            playerShip.addForce(thrust * playerShip.getEngineForce());

            // Only past 0.3 stick deflection does the ship turn toward the thrust and emit an
            // engine particle 20 units behind it moving backward at 300, so a small drift does not
            // swing the ship around.
            if (thrust.Length() > 0.3)
            {
                Sprite engine = new Sprite(parameters.game.Content.Load<Texture2D>("gfx/particles/engine"), 1);
                engine.setColor(new Color(1f, 0.5f, 0.2f, 0.65f));
                engine.setScale(1.5f);
                Particle p = new Particle(world.getParticleManager(), engine, playerShip.getPosition() - (playerShip.getFacingVector() * 20), -playerShip.getFacingVector() * 300, 0, 0.1, 0.4);
                p.setHasPhysics(false);
                world.getParticleManager().Spawn(p);
                playerShip.setTargetRotation(Util.Vector2ToRotation(thrust));
            }

            // The firing direction is updated every frame, including to zero, but fire is only
            // called while the right stick is deflected.
            playerShip.setFiringDirection(fire);

            if (fire != Vector2.Zero)
            {
                playerShip.fire();
            }

            // Triggers on the frame the button goes down, not while it is held.
            if (input.CurrentGamePadStates[controllerIndex].Buttons.RightShoulder == ButtonState.Pressed &&
                input.LastGamePadStates[controllerIndex].Buttons.RightShoulder != ButtonState.Pressed)
            {
                playerShip.advancePrimaryWeapon();
            }

            if (input.CurrentGamePadStates[controllerIndex].Buttons.LeftShoulder == ButtonState.Pressed &&
                input.LastGamePadStates[controllerIndex].Buttons.LeftShoulder != ButtonState.Pressed)
            {
                playerShip.advancePrimaryWeaponBack();
            }

            // A trigger counts as pressed when it crosses 0.2 between the previous and current
            // frame.
            if (input.CurrentGamePadStates[controllerIndex].Triggers.Right > 0.2f &&
                input.LastGamePadStates[controllerIndex].Triggers.Right < 0.2f)
            {
                playerShip.advanceSecondaryWeapon();
            }

            if (input.CurrentGamePadStates[controllerIndex].Triggers.Left > 0.2f &&
                input.LastGamePadStates[controllerIndex].Triggers.Left < 0.2f)
            {
                playerShip.advanceSecondaryWeaponBack();
            }

            // Clicking the right stick fires the special once per press.
            if (input.CurrentGamePadStates[controllerIndex].Buttons.RightStick == ButtonState.Pressed)
            {
                if (input.LastGamePadStates[controllerIndex].Buttons.RightStick == ButtonState.Released)
                {
                    playerShip.fireSpecial();
                }
            }
        }

        /// <summary>
        /// Queues rather than inserts, so entities created during update or collideWith calls do
        /// not change lists that Update is iterating; the entity joins the lists at the end of the
        /// current Update.
        /// </summary>
        public void spawnEntity(Entity ent, Vector2 position)
        {
            ent.setPosition(position);
            spawnList.Add(ent);
        }

        /// <summary>
        /// Index 0 returns the first ship; any other index returns the second ship, or null when
        /// only one player exists.
        /// </summary>
        public BasePlayerShip getPlayerShip(int index)
        {
            if (index == 0)
            {
                if (playerShipOne == null)
                {
                    playerShipOne = (BasePlayerShip)entityByType[(int)EntityType.PlayerShip][0];
                }

                return playerShipOne;
            }

            // The count check leaves playerShipTwo null in one-player games, and it is looked up
            // again on later calls.
            if (playerShipTwo == null && entityByType[(int)EntityType.PlayerShip].Count > 1)
            {
                playerShipTwo = (BasePlayerShip)entityByType[(int)EntityType.PlayerShip][1];
            }

            return playerShipTwo;
        }

        #region Physics

        /// <summary>
        /// Only clears the flag; each thread leaves its loop on its next check, after finishing any
        /// pass in progress.
        /// </summary>
        public void stopPhysicsThreads()
        {
            isRunning = false;
        }

        /// <summary>
        /// Worker loop: each time Update raises processOddPhysics it resolves forces for the
        /// entities at indices 0, 2, 4 and so on, then clears the flag.
        /// </summary>
        public void updatePhysicsOddEntities()
        {
            while (isRunning)
            {
                lock (oddPhysicsLock)
                {
                    if (processOddPhysics)
                    {
                        // Reads entityList without locking it; this relies on Update not changing
                        // the list while it waits for the flags.
                        for (int i = 0; i < entityList.Count; i += 2)
                        {
                            entityList[i].resolveForces(tempGameTime);
                            entityList[i].fixVelocity();
                        }

                        // Clearing the flag inside the lock tells Update this half is done.
                        processOddPhysics = false;
                    }
                }

                // Short sleep keeps the idle loop from spinning a core at full speed.
                System.Threading.Thread.Sleep(1);
            }
        }

        /// <summary>
        /// Same as updatePhysicsOddEntities for indices 1, 3, 5 and so on, so the two threads never
        /// touch the same entity.
        /// </summary>
        public void updatePhysicsEvenEntities()
        {
            while (isRunning)
            {
                lock (evenPhysicsLock)
                {
                    if (processEvenPhysics)
                    {
                        for (int i = 1; i < entityList.Count; i += 2)
                        {
                            entityList[i].resolveForces(tempGameTime);
                            entityList[i].fixVelocity();
                        }

                        processEvenPhysics = false;
                    }
                }

                System.Threading.Thread.Sleep(1);
            }
        }

        #endregion

        /// <summary>
        /// Frame order matters: update, threaded force resolution, physics and clamping, collision
        /// detection, collision resolution, garbage removal, then spawning; entities spawned this
        /// frame are first updated next frame.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            bool busy = true;
            int dangerRanking = 0;

            //first, we update all of the entities
            for (int i = 0; i < entityList.Count; i++)
            {
                dangerRanking += entityList[i].getDangerRanking();

                entityList[i].update(gameTime);
            }

            parameters.dangerRanking = dangerRanking;

            // Must be set before either flag is raised, because the threads read it as soon as
            // they see their flag.
            tempGameTime = gameTime;

            // Raising the flags starts both halves of the force pass, which run in parallel while
            // this thread waits below.
            lock (evenPhysicsLock)
            {
                processEvenPhysics = true;
            }

            lock (oddPhysicsLock)
            {
                processOddPhysics = true;
            }

            //check to see if we are done
            while (busy)
            {
                //check for error condition where both are incomplete
                lock (evenPhysicsLock)
                {
                    // Both locks are taken in the same even-then-odd order so that reading both
                    // flags together is consistent; Update cannot go on until both halves have
                    // finished.
                    lock (oddPhysicsLock)
                    {
                        if (!processOddPhysics && !processEvenPhysics)
                        {
                            busy = false;
                        }
                    }
                }

                //if still incomplete, we'll wait a bit
                if (busy)
                {
                    System.Threading.Thread.Sleep(1);
                }
            }

            // Physics is applied on this thread once the parallel force pass is done.
            for (int i = 0; i < entityList.Count; i++)
            {
                //Apply physics
                entityList[i].applyPhysics(tempGameTime);

                // Only player ships, enemy ships and asteroids are kept inside the arena; bullets
                // and other types may leave it.
                if (entityList[i].getEntityType() == EntityType.PlayerShip ||
                    entityList[i].getEntityType() == EntityType.EnemyShip ||
                    entityList[i].getEntityType() == EntityType.Asteroid)
                {
                    Vector2 pos = entityList[i].getPosition();

                    // NaN coordinates are reset to 0 first, because every comparison with NaN is
                    // false and the clamps below would leave them unchanged.
                    if (float.IsNaN(pos.X))
                    {
                        pos.X = 0;
                    }

                    if (float.IsNaN(pos.Y))
                    {
                        pos.Y = 0;
                    }

                    // With the default 1600 by 900 arena, a position of (1650, -10) becomes (1600,
                    // 0).
                    if (pos.X < absoluteBoundary.X)
                    {
                        pos.X = absoluteBoundary.X;
                    }

                    if (pos.X > absoluteBoundary.Right)
                    {
                        pos.X = absoluteBoundary.Right;
                    }

                    if (pos.Y < absoluteBoundary.Y)
                    {
                        pos.Y = absoluteBoundary.Y;
                    }

                    if (pos.Y > absoluteBoundary.Bottom)
                    {
                        pos.Y = absoluteBoundary.Bottom;
                    }

                    // setPosition is called only when a coordinate actually changed.
                    if (pos != entityList[i].getPosition())
                    {
                        entityList[i].setPosition(pos);
                    }
                }
            }

            //let's check for collisions!
            //check for collisions API:(entity to check, other entities to check against)
            for (int i = 0; i < entityList.Count; i++)
            {
                // Each type is tested only against the types listed under it; types such as
                // EnemyBullet, Neutral and PlayerBullet collide only when another entity's case
                // lists them.
                switch (entityList[i].getEntityType())
                {
                    case EntityType.PlayerShip:
                        checkForCollisions(entityList[i], EntityType.EnemyBullet);
                        checkForCollisions(entityList[i], EntityType.EnemyShip);
                        checkForCollisions(entityList[i], EntityType.Asteroid);
                        checkForCollisions(entityList[i], EntityType.Neutral);
                        checkForCollisions(entityList[i], EntityType.Pickup);
                        break;

                    case EntityType.Environment:
                        checkForCollisions(entityList[i], EntityType.PlayerBullet);
                        checkForCollisions(entityList[i], EntityType.EnemyBullet);
                        break;

                    case EntityType.EnemyBullet:
                        break;

                    case EntityType.EnemyShip:
                        checkForCollisions(entityList[i], EntityType.PlayerBullet);
                        break;

                    case EntityType.Neutral:
                        break;

                    case EntityType.Asteroid:
                        checkForCollisions(entityList[i], EntityType.EnemyBullet);
                        checkForCollisions(entityList[i], EntityType.PlayerBullet);
                        // Asteroid against asteroid finds the same pair from both sides, which is
                        // where the duplicate check in checkForCollisions is needed.
                        checkForCollisions(entityList[i], EntityType.Asteroid);
                        checkForCollisions(entityList[i], EntityType.EnemyShip);
                        break;

                    default:
                        break;
                }
            }

            //do collisions because we're done reading all of the entities
            doCollisions();

            //if it needs to be garbage collected...do so.
            for (int i = 0; i < entityList.Count; i++)
            {
                // Collection comes after collision handling so entities marked in collideWith are
                // removed in the same frame; i-- keeps the loop from skipping the entity that
                // slides into the removed slot.
                if (entityList[i].isGarbage())
                {
                    entityList[i].dispose();
                    entityByID.Remove(entityList[i].getID());
                    entityList.RemoveAt(i);
                    i--;
                }
            }

            //take care of the type-distributed list too
            for (int t = 0; t < 10; t++)
            {
                // The type lists are cleaned separately with the same isGarbage test, keeping them
                // in step with entityList.
                for (int i = 0; i < entityByType[t].Count; i++)
                {
                    if (entityByType[t][i].isGarbage())
                    {
                        entityByType[t].RemoveAt(i);
                        i--;
                    }
                }
            }

            //ok, now time for spawning new entities
            for (int i = 0; i < spawnList.Count; i++)
            {
                // Spawns are added after the garbage pass, so a new entity is never removed before
                // its first update.
                entityList.Add(spawnList[i]);
                entityByType[(int)(spawnList[i].getEntityType())].Add(spawnList[i]);
                spawnList[i].setHasSpawned(true);
            }

            // Clearing after the loop keeps the indices stable while the queue is copied.
            spawnList.Clear();
        }

        #region Collisions

        //for contact collision only
        protected List<CollisionRecord> collisions;

        /// <summary>
        /// Adds a contact record for each entity of the given type that overlaps entity, without
        /// acting on it yet; doCollisions handles the records after all pairs are found, so no
        /// entity reacts to a hit before every test has run.
        /// </summary>
        public void checkForCollisions(Entity entity, EntityType type)
        {
            for (int i = 0; i < entityByType[(int)type].Count; i++)
            {
                // A pickup is tested against a visible player ship even if either has collision
                // turned off; every other pair needs both entities able to collide.
                if ((entity.getEntityType() == EntityType.PlayerShip && entity.getShouldDraw() && entityByType[(int)type][i].getEntityType() == EntityType.Pickup)||
                    (entity.getCanCollide() && entityByType[(int)type][i].getCanCollide()))
                {
                    
                    // Skips an entity tested against itself when checking its own type.
                    if (entity.getEntityType() != type || entityByType[(int)type][i] != entity)
                    {
                        float dist = Vector2.Distance(entity.getPosition(), entityByType[(int)type][i].getPosition());

                        // The cheap bounding-circle distance test runs first, and the shape test
                        // only runs when the circles overlap.
                        if (dist < entity.getBoundingRadius() + entityByType[(int)type][i].getBoundingRadius() && entity.doesBoundingShapeCollide(entityByType[(int)type][i]))
                        {
                            //ok, first we need to check to see if we already have a record of this collision having happened
                            bool duplicate = false;
                            // A pair already recorded by isCollisionBetween is not added again, so
                            // its events are raised only once this frame.
                            for (int j = 0; j < collisions.Count; j++)
                            {
                                if (collisions[j].isCollisionBetween(entity, entityByType[(int)type][i]))
                                {
                                    duplicate = true;
                                }
                            }

                            //if not, we add it to the list of collision records
                            if (!duplicate)
                            {
                                Entity target = entityByType[(int)type][i];
                                // The record stores which sprite of each entity last collided, for
                                // use by collideWith and the asteroid bounce.
                                collisions.Add(new CollisionRecord(entity, entity.getLastCollidingSprite(), target, target.getLastCollidingSprite()));
                            }
                        }
                    }
                }
            }
        }

        //note: different from doPhysicsCollision...this handles the contact collision list and resolves events
        public void doCollisions()
        {
            // Each record notifies both entities, each seeing the other as target with the sprite
            // order swapped.
            for (int i = 0; i < collisions.Count; i++)
            {
                collisions[i].entity1.collideWith(collisions[i].entity2, collisions[i].sprite1, collisions[i].sprite2);
                collisions[i].entity2.collideWith(collisions[i].entity1, collisions[i].sprite2, collisions[i].sprite1);
                
                // Only contacts involving an asteroid also get a physical bounce, with elasticity
                // 1.
                if (collisions[i].entity1.getEntityType() == EntityType.Asteroid ||
                    collisions[i].entity2.getEntityType() == EntityType.Asteroid)
                {
                    doPhysicsCollisionWithCollisionRecord(collisions[i], 1);
                }
            }

            // Records last one frame only.
            collisions.Clear();
        }

        /// <summary>
        /// Pushes each entity of one type within radius directly away from origin with force
        /// strength / distance; for example, strength 1000 at distance 50 gives a force of 20.
        /// </summary>
        public void applyLinearForce(Vector2 origin, float radius, float strength, EntityType affects, Entity ignoreEntity)
        {
            Vector2 dir = Vector2.Zero;
            float distance = 0f;
            int j = (int)affects;

            for (int i = 0; i < entityByType[j].Count; i++)
            {
                Entity ent = entityByType[j][i];

                if (ent != ignoreEntity)
                {
                    dir = ent.getPosition() - origin;

                    // An entity exactly at origin gets no push, because it has no direction away
                    // from origin.
                    if (dir != Vector2.Zero)
                    {
                        distance = dir.Length();

                        // Clamping distance to at least 0.01 caps the force at 100 times strength
                        // for very close entities.
                        if (distance < 0.01f)
                        {
                            distance = 0.01f;
                        }

                        if (distance < radius)
                        {
                            dir.Normalize();
                            ent.addForce(dir * (strength / distance));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same push without an excluded entity.
        /// </summary>
        public void applyLinearForce(Vector2 origin, float radius, float strength, EntityType affects)
        {
            applyLinearForce(origin, radius, strength, affects, null);
        }

        /// <summary>
        /// Damages each entity of one type within radius of origin by strength squared over squared
        /// distance; with strength 1000, an entity 100 units away takes 1,000,000 / 10,000 = 100.
        /// </summary>
        public void dealLinearExplosionDamage(Vector2 origin, float radius, float strength, EntityType affects, Entity ignoreEntity, DamageType type)
        {
            float radiusSquared = radius * radius;
            Vector2 dir = Vector2.Zero;
            float distanceSquared = 0f;
            int j = (int)affects;

            for (int i = 0; i < entityByType[j].Count; i++)
            {
                Entity ent = entityByType[j][i];

                if (ent != ignoreEntity)
                {
                    dir = ent.getPosition() - origin;
                    distanceSquared = dir.LengthSquared();

                    // The 0.1 floor on squared distance limits damage at the centre; with strength
                    // 1000 this is 10,000,000.
                    if (distanceSquared < 0.1f)
                    {
                        distanceSquared = 0.1f;
                    }
                    
                    if (distanceSquared < radiusSquared)
                    {
                        dir.Normalize();
                        // No source entity is passed to doDamage.
                        ent.doDamage(strength * strength / distanceSquared, null, type);
                    }
                }
            }
        }

        /// <summary>
        /// Same damage without an excluded entity.
        /// </summary>
        public void dealLinearExplosionDamage(Vector2 origin, float radius, float strength, EntityType affects, DamageType type)
        {
            dealLinearExplosionDamage(origin, radius, strength, affects, null, type);
        }

        //elasticity in range of 0f to 2f
        public void doPhysicsCollision(Entity e1, Entity e2, double elasticity)
        {
            //step 1: eliminate interpenetration
            //assuming round bounding shapes only for now
            double xdiff = e2.getPosition().X - e1.getPosition().X;
            double ydiff = e2.getPosition().Y - e1.getPosition().Y;

            // Separates two overlapping circles, then exchanges velocity along the line between
            // their centres by mass and elasticity, and may emit sparks at the contact point.
            double distance = Math.Sqrt((xdiff * xdiff) + (ydiff * ydiff));

            float collideDistance = e1.getBoundingRadius() + e2.getBoundingRadius();

            bool spark = true;

            if (distance < collideDistance)
            {
                Vector2 dir = e2.getPosition() - e1.getPosition();
                dir.Normalize();

                // Sparks are skipped when centres are closer than 30% of the summed radii; with
                // radii 20 and 30 that is under 15 units apart.
                if (distance < collideDistance * 0.3)
                {
                    spark = false;
                }

                // Each entity moves half the overlap apart; with radii 20 and 30 at distance 40
                // the overlap is 10, so each moves 5.
                e1.setPosition(e1.getPosition() + (-dir * (collideDistance - (float)distance) * 0.5f));
                e2.setPosition(e2.getPosition() + (dir * (collideDistance - (float)distance) * 0.5f));
            }
            
            //step 2: bounce
            //basically these are our n and t vectors...see: http://www.gamedev.net/reference/articles/article1034.asp
            xdiff = e2.getPosition().X - e1.getPosition().X;
            ydiff = e2.getPosition().Y - e1.getPosition().Y;
            distance = Math.Sqrt((xdiff * xdiff) + (ydiff * ydiff));
            
            // Guards the division below when the centres coincide.
            if(distance <= 0)
            {
                distance = 0.0001;
            }

            double normX = xdiff / distance;
            double normY = ydiff / distance;

            //way more components!
            double e1VelX = e1.getVelocity().X;
            double e1VelY = e1.getVelocity().Y;
            double e2VelX = e2.getVelocity().X;
            double e2VelY = e2.getVelocity().Y;
            
            double e1Mass = e1.getMass();
            double e2Mass = e2.getMass();

            double e1VelScalar = (e1VelX * normX) + (e1VelY * normY); //the dot product is the N "component" of the vector
            double e1ZScalar = (-e1VelX * normY) + (e1VelY * normX); //the cross product is the T "component" of a vector which is orthoganal to N
            double e2VelScalar = (e2VelX * normX) + (e2VelY * normY);
            double e2ZScalar = (-e2VelX * normY) + (e2VelY * normX);

            // Only the normal component changes and the tangential one is kept; with equal masses
            // and elasticity 1, normal speeds 10 and -10 become -10 and 10.
            double e1FinalVelScalar = e1VelScalar + ((1 + elasticity) * (e2VelScalar - e1VelScalar) / (1 + (e1Mass / e2Mass)));
            double e2FinalVelScalar = e2VelScalar + ((1 + elasticity) * (e1VelScalar - e2VelScalar) / (1 + (e2Mass / e1Mass)));

            //back-converting to use with our system
            e1VelX = (e1FinalVelScalar * normX) - (e1ZScalar * normY);
            // Rebuilds each velocity from its new normal part and its unchanged tangential part.
            e1VelY = (e1FinalVelScalar * normY) + (e1ZScalar * normX);

            e2VelX = (e2FinalVelScalar * normX) - (e2ZScalar * normY);
            e2VelY = (e2FinalVelScalar * normY) + (e2ZScalar * normX);

            e1.setVelocity(new Vector2((float)e1VelX, (float)e1VelY));
            e2.setVelocity(new Vector2((float)e2VelX, (float)e2VelY));

            //optionally add some sparkles
            float perc = e1.getBoundingRadius() / (e1.getBoundingRadius() + e2.getBoundingRadius());

            // Sparks appear on the centre line at a fraction of e1's radius over the summed radii,
            // so they sit nearer the smaller body.
            Vector2 sparkPos = new Vector2((e1.getPosition().X + ((float)xdiff * perc)), (e1.getPosition().Y + ((float)ydiff * perc)));

            if (spark)
            {
                // Three particles fly in random directions at 300 to 499 units per second.
                for (int i = 0; i < 3; i++)
                {
                    //spawn some sparkles!
                    Sprite sparkle = new Sprite(parameters.game.Content.Load<Texture2D>("gfx/particles/wh_spark01"), 1, 0.3f);
                    sparkle.setColor(new Color(1f, 0.6f, 0.3f, 0.6f));

                    double direction = getRandom().NextDouble() * 2 * Math.PI;

                    Vector2 velocity = Util.RotationToVector2((float)direction);
                    velocity *= getRandom().Next(300, 500);

                    Particle sparkParticle = new Particle(getWorld().getParticleManager(), sparkle, sparkPos, velocity, 0, 0.6);
                    sparkParticle.setHasPhysics(false);
                    sparkParticle.setScale(1.4f);

                    getWorld().getParticleManager().Spawn(sparkParticle);
                }
            }
        }

        /// <summary>
        /// Bounce used by doCollisions for asteroid contacts: like doPhysicsCollision but measured
        /// between the colliding sprites when a sprite was recorded, and enemy ships are never
        /// moved.
        /// </summary>
        public void doPhysicsCollisionWithCollisionRecord(CollisionRecord collisionRecord, double elasticity)
        {
            Entity e1 = collisionRecord.entity1;
            Entity e2 = collisionRecord.entity2;

            //should we ignore typical physics?
            Sprite s1 = collisionRecord.sprite1;
            Sprite s2 = collisionRecord.sprite2;

            // A sprite flagged to be ignored cancels the whole bounce for both entities.
            if ((s1 != null && s1.shouldIgnoreInPhysicsCollisions()) || (s2 != null && s2.shouldIgnoreInPhysicsCollisions()))
            {
                return;
            }
            
            //step 1: eliminate interpenetration
            //again: assuming round bounding shapes only for now
            double xdiff = e2.getPosition().X - e1.getPosition().X;
            double ydiff = e2.getPosition().Y - e1.getPosition().Y;
            float collideDistance = e1.getBoundingRadius() + e2.getBoundingRadius();

            // With sprites, centres include each sprite's offset and the contact distance is 80%
            // of the sprites' summed suggested radii.
            if (collisionRecord.sprite1 != null)
            {
                xdiff = (e2.getPosition() + s2.getCalculatedOffsetPosition()).X - (e1.getPosition() + s1.getCalculatedOffsetPosition()).X;
                ydiff = (e2.getPosition() + s2.getCalculatedOffsetPosition()).Y - (e1.getPosition() + s1.getCalculatedOffsetPosition()).Y;
                collideDistance = (s1.getSuggestedBoundingRadius() + s2.getSuggestedBoundingRadius()) * 0.8f;
            }
            
            double distance = Math.Sqrt((xdiff * xdiff) + (ydiff * ydiff));

            if (distance < collideDistance)
            {
                Vector2 dir = e2.getPosition() - e1.getPosition();

                if (collisionRecord.sprite1 != null)
                {
                    dir = (e2.getPosition() + s2.getCalculatedOffsetPosition()) - (e1.getPosition() + s1.getCalculatedOffsetPosition());
                }

                dir.Normalize();

                // An enemy ship is never moved; the other entity takes the whole overlap instead
                // of half, so an overlap of 10 moves an asteroid 10 away from a ship, two
                // asteroids 5 each, and two enemy ships not at all.
                if (e1.getEntityType() != EntityType.EnemyShip)
                {
                    if (e2.getEntityType() == EntityType.EnemyShip)
                    {
                        e1.setPosition(e1.getPosition() + (-dir * 2 * (collideDistance - (float)distance) * 0.5f));
                    }
                    else
                    {
                        e1.setPosition(e1.getPosition() + (-dir * (collideDistance - (float)distance) * 0.5f));
                    }
                }

                if (e2.getEntityType() != EntityType.EnemyShip)
                {
                    if (e1.getEntityType() == EntityType.EnemyShip)
                    {
                        e2.setPosition(e2.getPosition() + (dir * 2 * (collideDistance - (float)distance) * 0.5f));
                    }
                    else
                    {
                        e2.setPosition(e2.getPosition() + (dir * (collideDistance - (float)distance) * 0.5f));
                    }
                }
            }

            //and then apply an impulse
            //recalc xdiff, ydiff, and distance in case we moved them away from each other in step 1;
            if (collisionRecord.sprite1 != null)
            {
                xdiff = (e2.getPosition() + s2.getCalculatedOffsetPosition()).X - (e1.getPosition() + s1.getCalculatedOffsetPosition()).X;
                ydiff = (e2.getPosition() + s2.getCalculatedOffsetPosition()).Y - (e1.getPosition() + s1.getCalculatedOffsetPosition()).Y;
            }
            else
            {
                xdiff = e2.getPosition().X - e1.getPosition().X;
                ydiff = e2.getPosition().Y - e1.getPosition().Y;
            }
            
            distance = Math.Sqrt((xdiff * xdiff) + (ydiff * ydiff));

            // Guards the division below after separation.
            if (distance <= 0)
            {
                distance = 0.001;
            }

            double normX = xdiff / distance;
            double normY = ydiff / distance;
            
            double e1VelX = e1.getVelocity().X;
            double e1VelY = e1.getVelocity().Y;
            double e2VelX = e2.getVelocity().X;
            double e2VelY = e2.getVelocity().Y;
            
            double e1Mass = e1.getMass();
            double e2Mass = e2.getMass();

            double e1VelScalar = (e1VelX * normX) + (e1VelY * normY);
            double e1ZScalar = (-e1VelX * normY) + (e1VelY * normX);
            double e2VelScalar = (e2VelX * normX) + (e2VelY * normY);
            double e2ZScalar = (-e2VelX * normY) + (e2VelY * normX);

            // Same velocity exchange as doPhysicsCollision, now along the line between the sprite
            // centres when sprites are used.
            double e1FinalVelScalar = e1VelScalar + ((1 + elasticity) * (e2VelScalar - e1VelScalar) / (1 + (e1Mass / e2Mass)));
            double e2FinalVelScalar = e2VelScalar + ((1 + elasticity) * (e1VelScalar - e2VelScalar) / (1 + (e2Mass / e1Mass)));

            e1VelX = (e1FinalVelScalar * normX) - (e1ZScalar * normY);
            e1VelY = (e1FinalVelScalar * normY) + (e1ZScalar * normX);

            e2VelX = (e2FinalVelScalar * normX) - (e2ZScalar * normY);
            e2VelY = (e2FinalVelScalar * normY) + (e2ZScalar * normX);

            e1.setVelocity(new Vector2((float)e1VelX, (float)e1VelY));
            e2.setVelocity(new Vector2((float)e2VelX, (float)e2VelY));
        }
        #endregion
    }
}
