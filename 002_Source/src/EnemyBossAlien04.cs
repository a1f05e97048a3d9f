/*
 * Boss enemy built from a head sprite and four jointed arms, each a parented chain of five sprites
 * whose joints swing on sine curves every update. Each arm has its own health, and its role works
 * only while its tool sprite still has a bounding shape. Arm 2 fires bursts of mines, arm 3 spins
 * a saw and launches saw blades, arm 1 applies forces to player bullets and ships, and arm 0
 * carries a blade with no behaviour of its own. doDamage sends hits either to an arm's health or,
 * for the head, to the ship's health. destroyArm strips a dead arm, damages the head and speeds up
 * the remaining attacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;


namespace Ikaroids {
    /// <summary>
    /// A giant boss alien. Has a central head and four arms.
    /// The fight speeds up as more arms are destroyed.
    /// </summary>
    class EnemyBossAlien04 : BaseEnemyShip {
        /// <summary>
        /// The number of arms still standing; destroyArm counts it down and adds a bullet pattern
        /// when it reaches 1.
        /// </summary>
        private int armCount = 4;
        private SoundEffect sfxWhoosh;
        private Sprite head;
        private List<Sprite[]> arms;
        /// <summary>
        /// Per-arm attachment point on the head before scaling. Index order matches the arms list
        /// and every per-arm array below.
        /// </summary>
        private Vector2[] armStarts;
        private float[] armJoint1Rotates;
        /// <summary>
        /// Maximum swing for joint indices 0 to 4, shared by all arms. Index 4 is 0, and the joint
        /// loop never reaches it.
        /// </summary>
        private float[] armDigitMaxRotation;
        /// <summary>
        /// A random phase per arm and joint, in [0, 1). For joint 0 it is added after the sine,
        /// which shifts the arm's centre angle; for the inner joints it shifts the sine's phase.
        /// </summary>
        private float[][] armPhaseShifts;
        /// <summary>
        /// Kept separate from the ship's own health. An arm is destroyed when its value reaches 0
        /// or below, and after that it ignores further hits.
        /// </summary>
        private float[] armHealth;
        /// <summary>
        /// A random swing speed for each arm's first joint, in [1, 2.5).
        /// </summary>
        private float[] armRotationFrequencies;
        private double spawnTimer;
        private double spawnTimerMax;
        private int spawnCount;
        private double sawTimer;
        private double sawTimerMax;
        private int sawCount;
        /// <summary>
        /// The saw's shape is saved so that it can be reattached after update hides the saw by
        /// nulling its shape.
        /// </summary>
        private PrimitiveShape sawArmBoundingShape;

        public EnemyBossAlien04(EntityManager manager, ParameterSet initParams) : base(manager, initParams) {
            // initialise properties
            Game game = manager.parameters.game;
            this.sfxWhoosh = game.Content.Load<SoundEffect>("sfx/misc/whoosh");

            this.head = new Sprite(game.Content.Load<Texture2D>("gfx/enemies/alien04/boss/head"), 1, 0.5f);
            // scale is set after the head is created, and every arm offset below is multiplied by
            // it, so changing it rescales the whole arm layout.
            this.scale = 1.5f;

            this.spawnTimer = this.spawnTimerMax = 4;
            this.sawTimer = this.sawTimerMax = 4.5;
            this.sawCount = 0;

            this.armStarts = new Vector2[4];
            this.armStarts[0] = new Vector2(60, 50);
            this.armStarts[1] = new Vector2(60, -30);
            this.armStarts[2] = new Vector2(-60, -30);
            this.armStarts[3] = new Vector2(-60, 50);
            this.armJoint1Rotates = new float[4];
            this.armJoint1Rotates[0] = 2f;
            this.armJoint1Rotates[1] = 0.5f;
            this.armJoint1Rotates[2] = -0.5f;
            this.armJoint1Rotates[3] = -2f;
            this.armDigitMaxRotation = new float[5];
            this.armDigitMaxRotation[0] = 0.4f;
            this.armDigitMaxRotation[1] = 0.7f;
            this.armDigitMaxRotation[2] = 1.9f;
            this.armDigitMaxRotation[3] = 1.2f;
            this.armDigitMaxRotation[4] = 0.0f;
            this.armHealth = new float[4];
            this.armHealth[0] = 2500f;
            this.armHealth[1] = 2500f;
            this.armHealth[2] = 2500f;
            this.armHealth[3] = 2500f;
            this.armRotationFrequencies = new float[4];
            this.armRotationFrequencies[0] = 1f + (float)(manager.getRandom().NextDouble() * 1.5);
            this.armRotationFrequencies[1] = 1f + (float)(manager.getRandom().NextDouble() * 1.5);
            this.armRotationFrequencies[2] = 1f + (float)(manager.getRandom().NextDouble() * 1.5);
            this.armRotationFrequencies[3] = 1f + (float)(manager.getRandom().NextDouble() * 1.5);

            this.armPhaseShifts = new float[4][];
            for (int i = 0; i < this.armPhaseShifts.Length; i++) {
                this.armPhaseShifts[i] = new float[5];
                for (int j = 0; j < 5; j++) {
                    this.armPhaseShifts[i][j] = (float)(manager.getRandom().NextDouble());
                }
            }

            // Set up arms.
            this.arms = new List<Sprite[]>();
            for (int i = 0; i < 4; i++) {
                this.arms.Add(new Sprite[5]);
                // Each segment is parented to the previous one, with its origin at the top centre,
                // so it pivots at the joint and inherits its parent's rotation. The first joint's
                // starting rotation set here is replaced on the first update.
                this.arms[i][0] = new Sprite(game.Content.Load<Texture2D>("gfx/enemies/alien04/boss/armsegment"), 1, 0.50001f);
                this.arms[i][0].setParent(this.head);
                this.arms[i][0].setSpriteOrigin(new Vector2(this.arms[i][0].getWidth() / 2, 0f));
                this.arms[i][0].setOffsetPosition(this.armStarts[i] * this.scale);
                this.arms[i][0].setOffsetRotation(this.armJoint1Rotates[i] * this.scale);
                
                this.arms[i][1] = new Sprite(game.Content.Load<Texture2D>("gfx/enemies/alien04/boss/armsegment"), 1, 0.50002f);
                this.arms[i][1].setParent(this.arms[i][0]);
                this.arms[i][1].setSpriteOrigin(new Vector2(this.arms[i][1].getWidth() / 2, 0f));
                this.arms[i][1].setOffsetPosition(new Vector2(0f, -110f) * this.scale);

                this.arms[i][2] = new Sprite(game.Content.Load<Texture2D>("gfx/enemies/alien04/boss/armsegment"), 1, 0.50003f);
                this.arms[i][2].setParent(this.arms[i][1]);
                this.arms[i][2].setSpriteOrigin(new Vector2(this.arms[i][2].getWidth() / 2, 0f));
                this.arms[i][2].setOffsetPosition(new Vector2(0f, -110f) * this.scale);

                // Slot 3 holds the arm's tool: arm 1 the mace, arm 2 the generator, arm 3 the saw
                // holder and arm 0 the blade. update selects each arm's attack by these indices.
                switch (i) {
                    case 1:
                        this.arms[i][3] = new Sprite(game.Content.Load<Texture2D>("gfx/enemies/alien04/boss/mace"), 1, 0.50004f);
                        break;
                    case 2:
                        this.arms[i][3] = new Sprite(game.Content.Load<Texture2D>("gfx/enemies/alien04/boss/generator"), 1, 0.50004f);
                        break;
                    case 3:
                        this.arms[i][3] = new Sprite(game.Content.Load<Texture2D>("gfx/enemies/alien04/boss/sawholder"), 1, 0.50004f);
                        break;
                    default:
                        this.arms[i][3] = new Sprite(game.Content.Load<Texture2D>("gfx/enemies/alien04/boss/blade"), 1, 0.50004f);
                        break;
                }

                this.arms[i][3].setParent(this.arms[i][2]);
                this.arms[i][3].setSpriteOrigin(new Vector2(this.arms[i][3].getWidth() / 2, 0f));
                this.arms[i][3].setOffsetPosition(new Vector2(0f, -120f) * this.scale);

                // Only arm 3 gets a real fifth sprite, the saw. The other arms get a 1x1
                // transparent marker with no bounding shape, which is ignored in physics
                // collisions.
                if (i == 3) {
                    this.arms[i][4] = new Sprite(game.Content.Load<Texture2D>("gfx/enemies/alien04/boss/saw"), 1, 0.50005f);
                    this.arms[i][4].setParent(this.arms[i][3]);
                    this.arms[i][4].setOffsetPosition(new Vector2(0f, -60f) * this.scale);
                    this.arms[i][4].setShouldDraw(true);
                    this.sawArmBoundingShape = this.arms[i][4].getBoundingShape();
                }
                else {
                    this.arms[i][4] = new Sprite(game.Content.Load<Texture2D>("gfx/enemies/alien04/boss/1x1transparent"), 1, 0.50003f);
                    this.arms[i][4].setParent(this.arms[i][3]);
                    this.arms[i][4].setOffsetPosition(new Vector2(0f, -60f) * this.scale);
                    this.arms[i][4].setBoundingShape(null);
                    this.arms[i][4].setShouldIgnoreInPhysicsCollisions(true);
                }
            }

            // The head is added first, so spriteList[0] is the head and boundingRadius below is
            // four head widths. The twenty arm sprites follow in arm order.
            this.spriteList.Add(this.head);
            for (int i = 0; i < this.arms.Count; i++) {
                for (int j = 0; j < this.arms[i].Length; j++) {
                    this.spriteList.Add(this.arms[i][j]);
                }
            }

            // Set ship properties
            this.setRotation(new Vector2(0f, 1f));
            this.engineForce = 24000f;
            this.aiPackages.Add(new AIEnemyDriftToPlayer(this));
            this.firesForwards = false;
            this.dangerRanking = 1000;
            this.maxHealth = this.health = 20000f;
            this.rotationSpeed = 0.2f;
            this.mass = 50f;
            this.scoreRanking = 250000;
            this.canCollide = true;
            this.boundingRadius = this.spriteList[0].getWidth() * 4;

            initWeapons();
            scaleForDifficulty();
        }

        public void initWeapons() {
        }

        /// <summary>
        /// Custom update. Arm joints move in various ways.
        /// </summary>
        /// <param name="gameTime"></param>
        public override void update(GameTime gameTime) {
            base.update(gameTime);

            // Update the arms.
            float rotation;
            for (int i = 0; i < this.arms.Count; i++) {

                // First joint doesn't modify a function phase shift, but instead
                // all arms get moved with the same rotation function but to
                // differing amounts.
                rotation = (float)(Math.Sin(manager.parameters.levelTimer * this.armRotationFrequencies[i]) + this.armPhaseShifts[i][0]);
                this.arms[i][0].setOffsetRotation(this.armJoint1Rotates[i] + rotation * this.armDigitMaxRotation[0]);

                // The last joint (the saw, or a marker) has no digit rotation: the saw spins on its own below.
                for (int j = 1; j < this.arms[i].Length - 1; j++) {
                    // Inner joints 1 to 3 all swing at the level time's own rate, each offset by
                    // its own phase and limited by armDigitMaxRotation.
                    rotation = (float)Math.Sin(manager.parameters.levelTimer + this.armPhaseShifts[i][j]);
                    this.arms[i][j].setOffsetRotation(rotation * this.armDigitMaxRotation[j]);
                }
            }

            // Spawn mines from arm 2 every so often.
            this.spawnTimer -= gameTime.ElapsedGameTime.TotalSeconds;
            // A null generator shape means destroyArm has removed arm 2, which stops the mines.
            // Spawn counts 1 to 5 wait 0.5 s and every sixth waits spawnTimerMax, so mines come in
            // runs of six half a second apart, followed by a pause.
            if (this.arms[2][3].getBoundingShape() != null && this.spawnTimer < 0d) {
                this.spawnCount++;
                if (this.spawnCount % 6 == 0) {
                    this.spawnTimer = this.spawnTimerMax;
                }
                else {
                    this.spawnTimer = 0.5;
                }

                // Direction from the body out through the arm.
                Vector2 armPos = this.position + this.arms[2][3].getCalculatedOffsetPosition();
                // The direction is the generator's offset from the body, so mines fly outward
                // along the arm at 1400.
                Vector2 direction = armPos - this.position;
                direction.Normalize();

                // Spawn mine.
                EnemyMine mine = new EnemyMine(this.manager, new ParameterSet(
                    "engineForce", 14000));
                mine.setVelocity(direction * 1400f);
                this.manager.spawnEntity(mine, this.position + this.arms[2][3].getCalculatedOffsetPosition());
            }

            // Start spawning saw blades from the saw arm.
            this.sawTimer -= gameTime.ElapsedGameTime.TotalSeconds;
            // This runs only while the saw holder stands. The saw spins at 6 rad per second, and a
            // hidden saw is shown again with its saved shape while a countdown is between 1.6 s
            // and 0.3 s.
            if (this.arms[3][3].getBoundingShape() != null) {

                this.arms[3][4].setOffsetRotation(this.arms[3][4].getOffsetRotation() + (float)(gameTime.ElapsedGameTime.TotalSeconds * 6));
                if (this.sawTimer > 0.3 && this.sawTimer < 1.6 && this.arms[3][4].getBoundingShape() == null) {
                    this.arms[3][4].setShouldDraw(true);
                    this.arms[3][4].setBoundingShape(this.sawArmBoundingShape);
                }

                // Every expiry launches one blade. The first two of each three also hide the saw,
                // play the whoosh and rearm after 0.2 s, which is too short to reach the reappear
                // window; the third rearms with sawTimerMax. From the start, blades come at
                // roughly 4.5 s, 4.7 s and 4.9 s, and the saw reappears during the next long wait.
                if (this.sawTimer < 0d) {
                    this.sawTimer = this.sawTimerMax;
                    this.sawCount++;
                    if (this.sawCount % 3 == 0) {
                        this.sawTimer = this.sawTimerMax;
                    }
                    else {
                        this.sfxWhoosh.Play(manager.parameters.gameOptions.effectsVolume, 0f, 0f);
                        this.sawTimer = 0.2;
                        this.arms[3][4].setShouldDraw(false);
                        this.arms[3][4].setBoundingShape(null);
                    }
                    
                    // Direction the saw arm points in.
                    Vector2 armPos = this.position + this.arms[3][4].getCalculatedOffsetPosition();
                    // Blades start at the saw and fly at 1200 along the body's rotation plus the
                    // saw holder's final rotation; they are scaled like the boss.
                    Vector2 direction = Util.RotationToVector2(this.rotation + this.arms[3][3].getCalculatedFinalRotation());
                    direction.Normalize();

                    // Spawn saw blade.
                    EnemySawBlade blade = new EnemySawBlade(manager, null);
                    blade.setScale(this.scale);
                    blade.setVelocity(direction * 1200f);
                    this.manager.spawnEntity(blade, armPos);
                }
            }

            // Forces around the mace arm, while it stands.
            if (this.arms[1][3].getBoundingShape() != null) {
                this.manager.applyLinearForce(this.position + arms[1][3].getCalculatedOffsetPosition(), 600f, 1000000f, EntityType.PlayerBullet);
                this.manager.applyLinearForce(this.position + arms[1][3].getCalculatedOffsetPosition(), 1200f, -1000000f, EntityType.PlayerShip);
            }
        }

        /// <summary>
        /// Removes every sprite of the given arm from spriteList, nulling each sprite's bounding
        /// shape and spawning an explosion at it. The nulled shapes are what switch off that arm's
        /// attack in update. Setting j to 999 ends the inner scan, and i-- revisits the slot that
        /// the removal shifted into. On a repeat call for an arm that is already gone, affectedArm
        /// stays false, so the penalties below apply once per arm.
        /// </summary>
        public void destroyArm(int arm) {
            bool affectedArm = false;
            for (int i = 0; i < spriteList.Count; i++) {
                for (int j = 0; j < arms[arm].Length; j++) {
                    if (spriteList[i] == arms[arm][j]) {
                        arms[arm][j].setBoundingShape(null);
                        manager.getFactory().StandardShipExplosion(position + spriteList[i].getCalculatedOffsetPosition(), 3, 10f);
                        spriteList.RemoveAt(i);
                        j = 999;
                        i--;
                        affectedArm = true;
                    }
                }
            }

            // Each lost arm shortens both attack pauses by 1 s and raises engine force by 5000;
            // after three arms, spawnTimerMax is 1 s and sawTimerMax is 1.5 s. The 3000 damage is
            // aimed at the head, so it reaches the ship's own health.
            if (affectedArm) {
                // Update spawn mine speed.
                spawnTimerMax--;
                sawTimerMax--;
                engineForce += 5000f;
                armCount--;
                doDamage(3000f, head, DamageType.Explosion);

                // With one arm left, the boss gains a bullet pattern that reloads every 0.16 s.
                if (armCount == 1) {
                    WeaponPattern pattern = new WeaponPattern(this);
                    pattern.setStandardFirePattern02();
                    pattern.setReloadTime(0.16f);
                    this.primaryWeapons.Add(pattern);
                }
            }
        }

        /// <summary>
        /// Damage with no hit sprite is ignored. A hit on a sprite of a live arm drains only that
        /// arm's health; for example, three hits of 1000 take 2500 to -500 and destroy the arm.
        /// Only hits on the head reach the base health, so the arms absorb fire without hurting the
        /// body.
        /// </summary>
        public override void doDamage(float strength, Sprite hitSprite, DamageType type) {
            if (hitSprite != null) {
                for (int i = 0; i < this.arms.Count; i++) {
                    if (this.armHealth[i] > 0) {
                        for (int j = 0; j < this.arms[i].Length; j++) {
                            if (this.arms[i][j] == hitSprite) {
                                this.armHealth[i] -= strength;
                                if (this.armHealth[i] <= 0f) {
                                    this.destroyArm(i);
                                }
                            }
                        }
                    }
                }

                if (hitSprite == this.head) {
                    base.doDamage(strength, hitSprite, type);
                }
            }
        }

        public override void Draw(SpriteBatch spriteBatch, GameTime gameTime) {
            // Draw the entity.
            base.Draw(spriteBatch, gameTime);
        }

        public override void destroy(DamageType type) {
            // Handle explosions here.
            FXExplosionCloud explosion = new FXExplosionCloud(this.manager, null);
            this.manager.spawnEntity(explosion, this.position);
            base.destroy(type);
        }

        public override void fire() {
            base.fire();
        }

        public override bool doesBoundingShapeCollide(Entity target) {
            return base.doesBoundingShapeCollide(target);
        }
    }
}
