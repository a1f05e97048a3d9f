/*
 * Defines a boss made of a body sprite, seven eye sprites and two four-segment arms whose joints
 * sway on sine and cosine waves of the level timer. Each hand tip holds an asteroid, either
 * spawned when that hand's timer runs out or grabbed from asteroids nearby. The held asteroid is
 * kept frozen and invulnerable, then thrown at the AI's target once the arm has swung fully back
 * and starts forward again. Only hits on the body cause damage, and crossing half health speeds up
 * the swings and raises engine force. Each update also applies what its own comment calls a
 * gravity field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Ikaroids
{
    class EnemyBossAlien03 : BaseEnemyShip
    {
        //Entity main body
        Sprite mainBody;

        //Left and right arms consist of 3 pieces each, with the first pieces
        //being on the body, the second pieces on the first, and the third
        //pieces on the second (like real arms)
        List<Sprite> leftArm;
        List<Sprite> rightArm;

        //The eyes
        List<Sprite> eyes;

        //The position of the upper left arm sprite relative to the body, as well
        //as the upper right arm
        Vector2 leftArmPosition, rightArmPosition;

        //The rotation multipliers for the left and right arms
        float[] rotationAmount = new float[2];

        /// <summary>
        /// The rest angle of each arm segment, indexed like the arm lists; the right arm uses the
        /// negated values, which mirrors it.
        /// </summary>
        float[] leftArmRotations, rightArmRotations;
        /// <summary>
        /// How far each segment swings from rest at full amplitude; the fourth, tip-marker segment
        /// is zero, so it adds no swing of its own.
        /// </summary>
        float[] leftArmMaxDeviations, rightArmMaxDeviations;

        //Positions of the eyes
        Vector2[] eyePositions;

        //Asteroid toss timers
        double[] asteroidTimers;
        /// <summary>
        /// Seconds between a throw and the next spawned asteroid for that hand.
        /// </summary>
        double asteroidTimerMax;

        //Asteroids attached to the hands
        Entity[] attachedAsteroids;

        /// <summary>
        /// Angular frequency of each arm's swing, set at random in the constructor and raised by
        /// one when the boss is enraged.
        /// </summary>
        float[] rotationFrequency = new float[2];

        //Determines if the asteroids were released from the maximum
        //wind of the hands back
        bool[] hasRearedAsteroidBack;

        public EnemyBossAlien03(EntityManager manager, ParameterSet initParams)
            : base(manager, initParams)
        {
            //Just shoot missiles down
            setRotation(new Vector2(0, 1));

            asteroidTimerMax = 10;
            asteroidTimers = new double[2];
            // Both timers start full, so the first asteroids are spawned ten seconds in unless the
            // hands grab nearby ones first.
            asteroidTimers[0] = asteroidTimers[1] = asteroidTimerMax;

            string skin = "boss";
            // The skin selects the texture folder; the default skin also gets the stronger engine
            // and health further down.
            if (initParams != null && initParams.isParameterSet("skin")) skin = initParams.getParameterAsString("skin");

            //Build the graphics
            buildSprite(skin);

            //This boss really only has one AI package
            attachedAsteroids = new Entity[2];
            hasRearedAsteroidBack = new bool[2];
            // This package must stay at index 0, because update asks aiPackages[0] for the throw
            // target.
            aiPackages.Add(new AIEnemyDriftToPlayer(this));
            firesForwards = false;
            dangerRanking = 1200;

            // NextDouble returns values in [0, 1), so each frequency falls in [1.2, 2.2) and the
            // two arms swing out of step.
            rotationFrequency[0] = (float)(1.2 + manager.getRandom().NextDouble());
            rotationFrequency[1] = (float)(1.2 + manager.getRandom().NextDouble());

            if (skin == "boss")
            {
                engineForce = 58000;
                maxHealth = health = 15000;
            }
            else
            {
                engineForce = 52000;
                maxHealth = health = 12000;
            }

            rotationSpeed = 0.75f;

            mass = 150;

            scoreRanking = 200000;

            canCollide = true;
            // The radius is twice the body's width, which covers the outstretched arms rather than
            // just the body.
            boundingRadius = mainBody.getWidth() * 2;

            initWeapons();

            // This runs after health and engine force are assigned, so whatever it scales is
            // applied to these final values.
            scaleForDifficulty();
        }

        /// <summary>
        /// Builds all of the sprites that make up the entity
        /// </summary>
        public void buildSprite(string skin)
        {
            Game game = manager.parameters.game;
            mainBody = new Sprite(
                game.Content.Load<Texture2D>("gfx/enemies/alien03/" + skin + "/body"),
                1, 0.49990f);
            // Scale has to be set before the segment offsets below are multiplied by it; set
            // later, the parts would be placed at unscaled offsets.
            scale = 1.2f;

            //Create the arm lists
            leftArm = new List<Sprite>();
            rightArm = new List<Sprite>();
            eyes = new List<Sprite>();

            //The positions of each arm segment, as well as
            //each arm's minimum and maximum range of travel
            leftArmPosition = new Vector2(60, -60);
            // The right arm mirrors the left across the body's vertical axis.
            rightArmPosition = new Vector2(-60, -60);

            leftArmRotations = new float[4];
            leftArmRotations[0] = 1.90f;
            leftArmRotations[1] = 1.00f;
            leftArmRotations[2] = 0.60f;
            leftArmRotations[3] = 0f;

            rightArmRotations = new float[4];
            rightArmRotations[0] = -1.90f;
            rightArmRotations[1] = -1.00f;
            rightArmRotations[2] = -0.60f;
            rightArmRotations[3] = 0f;

            leftArmMaxDeviations = new float[4];
            leftArmMaxDeviations[0] = 0.40f;
            leftArmMaxDeviations[1] = 0.60f;
            leftArmMaxDeviations[2] = 0.40f;
            leftArmMaxDeviations[3] = 0f;

            rightArmMaxDeviations = new float[4];
            rightArmMaxDeviations[0] = -0.40f;
            rightArmMaxDeviations[1] = -0.60f;
            rightArmMaxDeviations[2] = -0.40f;
            rightArmMaxDeviations[3] = 0f;

            //Create the left arm's segments
            Sprite newSprite = new Sprite(
                game.Content.Load<Texture2D>("gfx/enemies/alien03/" + skin + "/upperarm-left"),
                1, 0.50005f);
            // The upper arms are left in physics collisions, while the forearms, hands and tip
            // markers are excluded from them.
            newSprite.setParent(mainBody);
            // The origin sits at the segment's top centre, so each segment pivots at the joint
            // where it attaches to its parent.
            newSprite.setSpriteOrigin(new Vector2(newSprite.getWidth() / 2, 0));
            newSprite.setOffsetPosition(leftArmPosition * scale);
            newSprite.setOffsetRotation(leftArmRotations[0]);
            leftArm.Add(newSprite);

            newSprite = new Sprite(
                game.Content.Load<Texture2D>("gfx/enemies/alien03/" + skin + "/forearm-left"),
                1, 0.50003f);
            newSprite.setParent(leftArm[0]);
            newSprite.setSpriteOrigin(new Vector2(newSprite.getWidth() / 2, 0));
            // Child offsets run along the parent segment; at scale 1.2 these are -252 for the
            // forearm, -240 for the hand and -120 for the tip.
            newSprite.setOffsetPosition(new Vector2(0, -210) * scale);
            newSprite.setOffsetRotation(leftArmRotations[1]);
            newSprite.setShouldIgnoreInPhysicsCollisions(true);
            leftArm.Add(newSprite);

            newSprite = new Sprite(
                game.Content.Load<Texture2D>("gfx/enemies/alien03/" + skin + "/hand-left"),
                1, 0.50001f);
            newSprite.setParent(leftArm[1]);
            newSprite.setSpriteOrigin(new Vector2(newSprite.getWidth() / 2, 0));
            newSprite.setOffsetPosition(new Vector2(0, -200) * scale);
            newSprite.setOffsetRotation(leftArmRotations[2]);
            newSprite.setShouldIgnoreInPhysicsCollisions(true);
            leftArm.Add(newSprite);

            // The fourth segment is a 1x1 transparent marker with no bounding shape, placed at the
            // hand tip; its computed position is where asteroids are held and looked for.
            newSprite = new Sprite(
                game.Content.Load<Texture2D>("gfx/enemies/alien03/" + skin + "/1x1transparent"),
                1, 0.50001f);
            newSprite.setParent(leftArm[2]);
            newSprite.setSpriteOrigin(new Vector2(newSprite.getWidth() / 2, 0));
            newSprite.setOffsetPosition(new Vector2(0, -100) * scale);
            newSprite.setOffsetRotation(leftArmRotations[3]);
            newSprite.setShouldIgnoreInPhysicsCollisions(true);
            newSprite.setBoundingShape(null);
            leftArm.Add(newSprite);

            //Create the right arm's segments
            newSprite = new Sprite(
                game.Content.Load<Texture2D>("gfx/enemies/alien03/" + skin + "/upperarm-right"),
                1, 0.50005f);
            newSprite.setParent(mainBody);
            newSprite.setSpriteOrigin(new Vector2(newSprite.getWidth() / 2, 0));
            newSprite.setOffsetPosition(rightArmPosition * scale);
            newSprite.setOffsetRotation(rightArmRotations[0]);
            rightArm.Add(newSprite);

            newSprite = new Sprite(
                game.Content.Load<Texture2D>("gfx/enemies/alien03/" + skin + "/forearm-right"),
                1, 0.50003f);
            newSprite.setParent(rightArm[0]);
            newSprite.setSpriteOrigin(new Vector2(newSprite.getWidth() / 2, 0));
            newSprite.setOffsetPosition(new Vector2(0, -210) * scale);
            newSprite.setOffsetRotation(rightArmRotations[1]);
            newSprite.setShouldIgnoreInPhysicsCollisions(true);
            rightArm.Add(newSprite);

            newSprite = new Sprite(
                game.Content.Load<Texture2D>("gfx/enemies/alien03/" + skin + "/hand-right"),
                1, 0.50001f);
            newSprite.setParent(rightArm[1]);
            newSprite.setSpriteOrigin(new Vector2(newSprite.getWidth() / 2, 0));
            newSprite.setOffsetPosition(new Vector2(0, -200) * scale);
            newSprite.setOffsetRotation(rightArmRotations[2]);
            newSprite.setShouldIgnoreInPhysicsCollisions(true);
            rightArm.Add(newSprite);

            newSprite = new Sprite(
                game.Content.Load<Texture2D>("gfx/enemies/alien03/" + skin + "/1x1transparent"),
                1, 0.50001f);
            newSprite.setParent(rightArm[2]);
            newSprite.setSpriteOrigin(new Vector2(newSprite.getWidth() / 2, 0));
            newSprite.setOffsetPosition(new Vector2(0, -100) * scale);
            newSprite.setOffsetRotation(rightArmRotations[3]);
            newSprite.setShouldIgnoreInPhysicsCollisions(true);
            newSprite.setBoundingShape(null);
            rightArm.Add(newSprite);

            //Eyes
            eyePositions = new Vector2[7];
            eyePositions[0] = new Vector2(0, -113);
            eyePositions[1] = new Vector2(85, -70);
            eyePositions[2] = new Vector2(13, -59);
            eyePositions[3] = new Vector2(-76, -59);
            eyePositions[4] = new Vector2(-46, -13);
            eyePositions[5] = new Vector2(67, -7);
            eyePositions[6] = new Vector2(10, 40);
            // The eye textures are numbered eye1 to eye7, matching the seven positions above.
            for (int i = 0; i < 7; i++)
            {
                newSprite = new Sprite(
                    game.Content.Load<Texture2D>("gfx/enemies/alien03/" + skin + "/eye" + (i + 1)),
                    1, 0.5f);
                newSprite.setParent(mainBody);
                newSprite.setShouldIgnoreInPhysicsCollisions(true);
                newSprite.setOffsetPosition(eyePositions[i] * scale);
                newSprite.setBoundingShape(null);
                eyes.Add(newSprite);
            }

            //Add the sprites to our sprite list
            for (int i = 0; i < eyes.Count; i++) spriteList.Add(eyes[i]);
            for (int i = 0; i < leftArm.Count; i++) spriteList.Add(leftArm[i]);
            for (int i = 0; i < rightArm.Count; i++) spriteList.Add(rightArm[i]);
            // doDamage compares the hit sprite with this same body sprite to decide whether the
            // hit counts.
            spriteList.Add(mainBody);
        }

        /// <summary>
        /// Adds any weapon-based settings
        /// </summary>
        public void initWeapons()
        {
        }

        public override void update(GameTime gameTime)
        {
            //Update our rotation multipliers
            rotationAmount[0] = (float)Math.Sin(manager.parameters.levelTimer * rotationFrequency[0]);
            rotationAmount[1] = (float)Math.Cos(manager.parameters.levelTimer * rotationFrequency[1]);

            //Update our left arms
            for (int i = 0; i < leftArm.Count; i++)
            {
                // For the left upper arm, rest 1.90 plus or minus 0.40 keeps its angle between
                // 1.50 and 2.30.
                leftArm[i].setOffsetRotation(leftArmRotations[i] + rotationAmount[0] * leftArmMaxDeviations[i]);
            }

            //Update our right arms
            for (int i = 0; i < rightArm.Count; i++)
            {
                rightArm[i].setOffsetRotation(rightArmRotations[i] + rotationAmount[1] * rightArmMaxDeviations[i]);
            }

            //Update our timers
            asteroidTimers[0] -= gameTime.ElapsedGameTime.TotalSeconds;
            asteroidTimers[1] -= gameTime.ElapsedGameTime.TotalSeconds;

            for (int i = 0; i < 2; i++)
            {
                // A hand gets a spawned asteroid only when its timer has run out and it holds
                // nothing, so a grabbed asteroid blocks spawning.
                if (asteroidTimers[i] < 0 && attachedAsteroids[i] == null)
                {
                    attachedAsteroids[i] = new EnemyAsteroid(manager, null);
                    // A held asteroid has physics off, takes no damage and does not spin; its
                    // position is driven from the hand each frame below.
                    attachedAsteroids[i].setHasPhysics(false);
                    attachedAsteroids[i].setInvulnerable(true);
                    attachedAsteroids[i].setSpin(0);

                    if (i == 0)
                        manager.spawnEntity(attachedAsteroids[i], position + leftArm[3].getCalculatedOffsetPosition());
                    else
                        manager.spawnEntity(attachedAsteroids[i], position + rightArm[3].getCalculatedOffsetPosition());
                    // Clearing this forces a full wind-back before the next throw.
                    hasRearedAsteroidBack[i] = false;
                }
            }

            //Handle asteroids attached to our hands
            for (int i = 0; i < 2; i++)
            {
                if (attachedAsteroids[i] != null)
                {
                    if (i == 0)
                    {
                        attachedAsteroids[i].setPosition(position + leftArm[3].getCalculatedOffsetPosition());
                        attachedAsteroids[i].setRotation(leftArm[2].getCalculatedOffsetRotation());
                    }
                    else
                    {
                        attachedAsteroids[i].setPosition(position + rightArm[3].getCalculatedOffsetPosition());
                        attachedAsteroids[i].setRotation(rightArm[2].getCalculatedOffsetRotation());
                    }

                    //Check to see if our arms are back all the way
                    if (!hasRearedAsteroidBack[i])
                    {
                        // Throwing takes two steps: first the swing value must fall below -0.9
                        // (arm nearly fully back), then the throw fires once it rises above -0.35
                        // on the forward swing. Index i picks the sine wave for the left arm and
                        // the cosine wave for the right.
                        if (rotationAmount[i] < -0.9)
                        {
                            hasRearedAsteroidBack[i] = true;
                        }
                    }
                    else
                    {
                        //When rotationAmount[i] is positive, the arm
                        //is swinging forward. We want to time throwing the asteroid so
                        //our arms are rotating all the way forwards at full speed
                        if (rotationAmount[i] > -0.35)
                        {
                            //Find the player ship, and shoot the ship
                            Entity playerShip = aiPackages[0].getTargetEntity();
                            Vector2 shootVector = playerShip.getPosition() - attachedAsteroids[i].getPosition();
                            shootVector.Normalize();

                            //Cut them loose
                            attachedAsteroids[i].setHasPhysics(true);
                            attachedAsteroids[i].setInvulnerable(false);
                            attachedAsteroids[i].setSpin(3);
                            // The unit vector toward the target times 1200 sets the throw speed,
                            // and the restored physics and spin turn it back into a normal
                            // asteroid.
                            attachedAsteroids[i].setVelocity(shootVector * 1200);
                            attachedAsteroids[i] = null;
                            // Resetting to the full ten seconds restarts the countdown to the next
                            // spawned asteroid.
                            asteroidTimers[i] = asteroidTimerMax;
                        }
                    }
                }

                //Checking for asteroid threshholds for hand-reattachment
                if (attachedAsteroids[i] == null && asteroidTimers[i] < asteroidTimerMax - 2)
                {
                    //Loop through all the asteroids in our system
                    for (int x = 0; x < manager.entityByType[(int)EntityType.Asteroid].Count; x++)
                    {
                        Entity asteroidEntity = manager.entityByType[(int)EntityType.Asteroid][x];
                        Vector2 distanceVector;
                        if (i == 0)
                        {
                            distanceVector = asteroidEntity.getPosition() - (position + leftArm[3].getCalculatedOffsetPosition());
                        }
                        else
                        {
                            distanceVector = asteroidEntity.getPosition() - (position + rightArm[3].getCalculatedOffsetPosition());
                        }
                        // This compares squared distance, so 62500 means within 250 units of the
                        // hand tip.
                        if (distanceVector.LengthSquared() < 62500)
                        {
                            //Attach it
                            attachedAsteroids[i] = asteroidEntity;
                            attachedAsteroids[i].setHasPhysics(false);
                            attachedAsteroids[i].setInvulnerable(true);
                            attachedAsteroids[i].setSpin(0);
                            hasRearedAsteroidBack[i] = false;

                            //Break out of the loop
                            x = 9999;
                        }
                    }
                }
            }

            //This boss has a particularly strong gravity field
            manager.applyLinearForce(position, 500, 900000, EntityType.EnemyShip, this);

            base.update(gameTime);
        }

        public override void doDamage(float strength, Sprite hitSprite, DamageType type)
        {
            //Take damage when we shoot the body
            if (hitSprite == mainBody)
            {
                // Enrage fires only on the hit that crosses half health: with maxHealth 15000,
                // health 7600 and a 200-damage hit, 7400 ≤ 7500 triggers it, and later hits don't
                // because health is no longer above 7500.
                if (health > maxHealth * 0.5 &&
                    health - strength <= maxHealth * 0.5)
                {
                    //Remove any flashing behaviours if they're there
                    for (int i = 0; i < behaviours.Count; i++)
                    {
                        if (behaviours[i].GetType() == typeof(BehaviourFlash))
                        {
                            behaviours[i].Remove();
                        }
                    }

                    for (int i = 0; i < eyes.Count; i++)
                    {
                        // All seven eyes are tinted reddish to show the enraged state.
                        eyes[i].setColor(new Color(1, 0.6f, 0.6f, 1));
                    }

                    //Enraged!
                    rotationFrequency[0]++;
                    rotationFrequency[1]++;
                    engineForce *= 1.15f;
                }
                // Hits on arms or eyes never reach this call, so they deal no damage at all.
                base.doDamage(strength, hitSprite, type);
            }
        }

        public override void Draw(SpriteBatch spriteBatch, GameTime gameTime)
        {
            base.Draw(spriteBatch, gameTime);
        }

        public override void destroy(DamageType type)
        {
            // The explosion cloud is spawned at the boss's current position before the base
            // destroy runs.
            manager.spawnEntity(new FXExplosionCloud(manager, null), position);
            base.destroy(type);
        }

        public override void fire()
        {
            base.fire();
        }

        public override bool doesBoundingShapeCollide(Entity target)
        {
            return base.doesBoundingShapeCollide(target);
        }
    }
}
