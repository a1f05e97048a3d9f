/*
 * Defines a large boss built from a body sprite and two three-part arms. Through sprite parenting,
 * each arm chains an upper arm, a gun and an invisible muzzle point. The constructor builds the
 * sprites first, because initWeapons reads scale and attaches two of its weapons to the muzzle
 * sprites. On each update the boss steers its left arm toward the first AI package's target,
 * swings its right arm on a sine wave, fires, and pushes player bullets away from a point offset
 * from the body.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace Ikaroids
{
    class EnemyBossAlien01 : BaseEnemyShip
    {
        Sprite mainBody;
        Sprite repellerLocation;
        List<Sprite> leftArm;
        List<Sprite> rightArm;
        Vector2 leftArmPosition;
        Vector2 rightArmPosition;
        /// <summary>
        /// These are base offset rotations in radians, indexed like leftArm and rightArm. Update
        /// adds the controller or wobble times the matching deviation, so each array needs an entry
        /// for every arm sprite.
        /// </summary>
        float[] leftArmRotations;
        float[] rightArmRotations;
        /// <summary>
        /// This is the largest extra rotation each arm sprite gets when its driver is at plus or
        /// minus 1. Only as many entries are read as the arm has sprites.
        /// </summary>
        float[] leftArmMaxDeviations;
        float[] rightArmMaxDeviations;
        /// <summary>
        /// The left arm's aim driver, which update keeps within [-1, 1]. It carries over between
        /// frames, so the arm holds its pose when there is no target.
        /// </summary>
        float leftArmController;
        float leftArmTurnSpeed = 1f;

        public EnemyBossAlien01(EntityManager manager, ParameterSet initParams)
            : base(manager, initParams)
        {
            setRotation(new Vector2(0, 1));
            this.engineForce = 45000;
            buildSprite();
            aiPackages.Add(new AIEnemyKeepDistance(this));
            this.firesForwards = true;
            
            dangerRanking = 1000;
            maxHealth = health = 8000;
            rotationSpeed = 0.6f;
            mass = 100;
            scoreRanking = 150000;
            canCollide = true;

            this.boundingRadius = mainBody.getWidth() *2;

            // initWeapons must run after buildSprite, because it reads scale and the third sprite
            // of each arm.
            initWeapons();
            scaleForDifficulty();
        }

        public void buildSprite()
        {
            Game game = manager.parameters.game;

            // Load the body of the boss
            mainBody = new Sprite(game.Content.Load<Texture2D>("gfx/enemies/alien01/boss/body"),
                    1, 0.4999f);
            // scale must be set before the arm offsets below, which multiply by it. For example,
            // the left shoulder at (60, -40) becomes (108, -72).
            scale = 1.8f;

            // Create the parenting system so the arms can have infinite hierarchy levels.
            leftArm = new List<Sprite>();
            rightArm = new List<Sprite>();

            leftArmController = 0;
            leftArmPosition = new Vector2(60, -40);
            rightArmPosition = new Vector2(-60, -40);

            leftArmRotations = new float[]{
                1.9f, 
                0.2f,
                0.0f};

            rightArmRotations = new float[] {
                -1.9f, 
                -1.2f,
                0.0f};

            leftArmMaxDeviations = new float[] {
                0.4f,
                0.65f,
                0.0f,
                0.0f};

            rightArmMaxDeviations = new float[] {
                -0.4f,
                -0.6f,
                0.0f,
                0.0f};

            Sprite spriteTemp = new Sprite(game.Content.Load<Texture2D>("gfx/enemies/alien01/boss/upperarm-left"),
                        1, 0.50005f);
            spriteTemp.setParent(mainBody);
            // The upper arm's origin is the top centre of its texture, which is the point the
            // shoulder offset places.
            spriteTemp.setSpriteOrigin(new Vector2(spriteTemp.getWidth() / 2, 0));
            spriteTemp.setOffsetPosition(leftArmPosition * scale);
            spriteTemp.setOffsetRotation(leftArmRotations[0]);
            leftArm.Add(spriteTemp);

            spriteTemp = new Sprite(game.Content.Load<Texture2D>("gfx/enemies/alien01/boss/gun-left"),
                        1, 0.50003f);
            // The gun is parented to the upper arm, and its offset of (-20, -110) scales to (-36,
            // -198).
            spriteTemp.setParent(leftArm[0]);
            spriteTemp.setSpriteOrigin(new Vector2(spriteTemp.getWidth() / 2, 10));
            spriteTemp.setOffsetPosition(new Vector2(-20, -110) * scale);
            spriteTemp.setOffsetRotation(leftArmRotations[1]);
            spriteTemp.setShouldIgnoreInPhysicsCollisions(true);
            leftArm.Add(spriteTemp);

            // A 1x1 transparent sprite placed 150 units along the gun (270 after scaling) marks
            // the muzzle. It has no bounding shape and is ignored in physics collisions, and
            // initWeapons hangs the barrage on it.
            spriteTemp = new Sprite(game.Content.Load<Texture2D>("gfx/enemies/alien01/boss/1x1transparent"),
                        1, 0.50003f);
            spriteTemp.setParent(leftArm[1]);
            spriteTemp.setOffsetPosition(new Vector2(0, -150) * scale);
            spriteTemp.setOffsetRotation(leftArmRotations[2]);
            spriteTemp.setShouldIgnoreInPhysicsCollisions(true);
            spriteTemp.setBoundingShape(null);
            leftArm.Add(spriteTemp);

            spriteTemp = new Sprite(game.Content.Load<Texture2D>("gfx/enemies/alien01/boss/upperarm-right"),
                        1, 0.50005f);
            spriteTemp.setParent(mainBody);
            spriteTemp.setSpriteOrigin(new Vector2(spriteTemp.getWidth() / 2, 0));
            spriteTemp.setOffsetPosition(rightArmPosition * scale);
            spriteTemp.setOffsetRotation(rightArmRotations[0]);
            rightArm.Add(spriteTemp);

            spriteTemp = new Sprite(game.Content.Load<Texture2D>("gfx/enemies/alien01/boss/gun-right"),
                        1, 0.50003f);
            spriteTemp.setParent(rightArm[0]);
            spriteTemp.setSpriteOrigin(new Vector2(spriteTemp.getWidth() / 2, 10));
            spriteTemp.setOffsetPosition(new Vector2(10, -115) * scale);
            spriteTemp.setOffsetRotation(rightArmRotations[1]);
            spriteTemp.setShouldIgnoreInPhysicsCollisions(true);
            rightArm.Add(spriteTemp);

            spriteTemp = new Sprite(game.Content.Load<Texture2D>("gfx/enemies/alien01/boss/1x1transparent"),
                        1, 0.50003f);
            spriteTemp.setParent(rightArm[1]);
            spriteTemp.setOffsetPosition(new Vector2(0, -150) * scale);
            spriteTemp.setOffsetRotation(rightArmRotations[2]);
            spriteTemp.setShouldIgnoreInPhysicsCollisions(true);
            spriteTemp.setBoundingShape(null);
            rightArm.Add(spriteTemp);

            for (int i = 0; i < leftArm.Count; i++)
            {
                spriteList.Add(leftArm[i]);
            }

            for (int i = 0; i < rightArm.Count; i++)
            {
                spriteList.Add(rightArm[i]);
            }

            // Create the repellerLocation sprite
            // This is an invisible sprite that is used to apply an impulse away to push the player ship
            // if he is too close to the boss.
            repellerLocation = new Sprite(game.Content.Load<Texture2D>("gfx/enemies/alien01/boss/1x1transparent"),
                        1, 0.50005f);
            repellerLocation.setParent(mainBody);
            repellerLocation.setOffsetPosition(new Vector2(0, -250));

            // Add the main body and repellerLocation Sprite to the spritelist last.
            // This way it is the "Top" sprite (because Entities take the first sprite as the "Top")
            spriteList.Add(mainBody);
            spriteList.Add(repellerLocation);
        }

        public void initWeapons()
        {
            // Big Frag Cannon
            WeaponMultiShot multishot = new WeaponMultiShot(this);
            // Fired from the body with an offset of (0, 150), which scales to (0, 270). It reloads
            // every 2 seconds.
            multishot.setWeaponLevel(6);
            multishot.setReloadTime(2f);
            multishot.setOffset(new Vector2(0, 150) * scale);
            primaryWeapons.Add(multishot);

            // Minigun
            WeaponFanningShot fanningShot = new WeaponFanningShot(this);
            fanningShot.setWeaponLevel(8);
            fanningShot.setReloadTime(0.18f);
            // Attached to the right muzzle sprite and turned half a turn relative to it.
            fanningShot.setParentSprite(rightArm[2]);
            fanningShot.setOffsetRotation((float)Math.PI);
            primaryWeapons.Add(fanningShot);

            // Barrage weapon
            WeaponBarrage barrage = new WeaponBarrage(this);
            barrage.setWeaponLevel(16);
            barrage.setReloadTime(1.5f);
            // Attached to the left muzzle, so it follows the aimed left arm.
            barrage.setParentSprite(leftArm[2]);
            barrage.setOffsetRotation((float)Math.PI);
            primaryWeapons.Add(barrage);
        }

        public override void update(GameTime gameTime)
        {
            // The sine of the level timer, between -1 and 1 with a period of about 7.85 seconds,
            // which drives the right arm.
            float wobble = (float)Math.Sin(manager.parameters.levelTimer * 0.8f);

            // The first AI package is the AIEnemyKeepDistance added in the constructor. Without a
            // target, leftArmController keeps its last value.
            if (aiPackages[0].getTargetEntity() != null)
            {
                Entity target = aiPackages[0].getTargetEntity();

                // The direction from the left gun's world position to the target, compared below
                // with the gun's current final rotation.
                Vector2 sourceDistance = target.getPosition() - (leftArm[1].getCalculatedOffsetPosition() + position);
                float sourceAngle = Util.Vector2ToRotation(sourceDistance);
                float mySourceRotation = leftArm[1].getCalculatedFinalRotation();

                // In C#, % keeps the sign of the left operand, so negative results are moved into
                // [0, 2π). The two values are the turn needed going one way and going the other
                // way round the circle, for example 0.5 and 5.78.
                float deltaRotation = (mySourceRotation - sourceAngle) % MathHelper.TwoPi;
                float deltaRotation2 = (sourceAngle - mySourceRotation) % MathHelper.TwoPi;

                if (deltaRotation < 0)
                {
                    deltaRotation += MathHelper.TwoPi;
                }
                if (deltaRotation2 < 0)
                {
                    deltaRotation2 += MathHelper.TwoPi;
                }

                // Steering happens only when the unwrapped angle gap exceeds one frame's step,
                // about 0.0167 at 60 frames per second. The controller then moves the way with the
                // shorter wrapped turn.
                if (Math.Abs(sourceAngle - mySourceRotation) > leftArmTurnSpeed * (float)gameTime.ElapsedGameTime.TotalSeconds)
                {
                    if (deltaRotation < deltaRotation2)
                    {
                        leftArmController += leftArmTurnSpeed * (float)gameTime.ElapsedGameTime.TotalSeconds;
                    }
                    else
                    {
                        leftArmController -= leftArmTurnSpeed * (float)gameTime.ElapsedGameTime.TotalSeconds;
                    }
                }
                
                // The clamp keeps the left gun within 0.2 ± 0.65 radians, that is -0.45 to 0.85,
                // and the upper arm within 1.9 ± 0.4.
                if (leftArmController > 1f)
                    leftArmController = 1f;
                if (leftArmController < -1f)
                    leftArmController = -1f;
                
            }

            for (int i = 0; i < leftArm.Count; i++)
            {
                leftArm[i].setOffsetRotation(
                    leftArmRotations[i] + (leftArmController * leftArmMaxDeviations[i])
                    );
            }

            // As wobble swings, the right upper arm ranges over -1.9 ± 0.4 and the right gun over
            // -1.2 ± 0.6. The muzzle's deviation is 0, so it stays fixed relative to the gun.
            for (int i = 0; i < rightArm.Count; i++)
            {
                rightArm[i].setOffsetRotation(
                    rightArmRotations[i] + (wobble * rightArmMaxDeviations[i])
                    );
           }



            fire();

            // The force is centred on the repeller sprite, with 230 and 1000000 as its further
            // arguments, and it applies to EntityType.PlayerBullet entities.
            manager.applyLinearForce(position + repellerLocation.getCalculatedOffsetPosition(), 230, 1000000, EntityType.PlayerBullet);
            base.update(gameTime);
        }

        public override void doDamage(float strength, Sprite hitSprite, DamageType type)
        {
            // Hits on the arms, guns, muzzles or the repeller are ignored; only hits on the body
            // pass damage on to the base class.
            if (hitSprite == mainBody)
            {
                base.doDamage(strength, hitSprite, type);
            }
        }

        public override void Draw(SpriteBatch spriteBatch, GameTime gameTime)
        {
            base.Draw(spriteBatch, gameTime);
        }

        public override void destroy(DamageType type)
        {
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
