/*
 * Gives enemy ships shared sounds, physics defaults and ranking values, and fires every primary
 * weapon whose reload has elapsed against the level timer. Each hit makes the ship flash red, and
 * contact with a player ship deals heavy damage. Destruction plays an explosion, counts a kill,
 * may drop a pickup and spawns a points effect before the base entity's own destroy runs.
 * scaleForDifficulty rescales health and engine force and then refills health, so it belongs after
 * maxHealth is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace Ikaroids
{
    class BaseEnemyShip : Entity
    {
        /// <summary>
        /// Starts high so the ship reads as long since firing until resetShotTimer is first called.
        /// </summary>
        protected float timeSinceFired = 100.0f;

        protected float engineForce = 8000f;

        protected List<BaseWeapon> primaryWeapons;

        protected SoundEffect seExplosion;
        protected SoundEffect seHit;

        public BaseEnemyShip(EntityManager manager, ParameterSet initParams) : base(manager,initParams)
        {
            // Random.Next excludes its upper bound, so this picks one of eight suffixes, 1 through
            // 8.
            String explosionFilename = "sfx/explosions/explosion0" + manager.getRandom().Next(1, 9);
            seExplosion = manager.parameters.game.Content.Load<SoundEffect>(explosionFilename);
            seHit = manager.parameters.game.Content.Load<SoundEffect>("sfx/hit/hit01");

            scoreRanking = 100;
            dangerRanking = 10;

            friction = 0.04f;
            mass = 10.0f;

            rotationSpeed = 5;

            primaryWeapons = new List<BaseWeapon>();
            entityType = EntityType.EnemyShip;

            if (initParams != null && initParams.isParameterSet("tag"))
            {
                setTag(initParams.getParameterAsString("tag"));
            }
        }

        public override void update(GameTime gameTime)
        {
            timeSinceFired += (float) gameTime.ElapsedGameTime.TotalSeconds;
           
            base.update(gameTime);
        }

        public void resetShotTimer()
        {
            timeSinceFired = 0;
        }

        public float getTimeSinceFired()
        {
            return timeSinceFired;
        }

        public float getEngineForce()
        {
            return engineForce;
        }

        public virtual void fire()
        {
            for (int i = 0; i < primaryWeapons.Count; i++)
            {
                // Each weapon keeps its own lastFired. Because the comparison is strict, a weapon
                // with lastFired 2.0 and reload 0.5 fires once levelTimer passes 2.5, not at 2.5
                // itself.
                if (primaryWeapons[i].lastFired + primaryWeapons[i].getReloadTime() < manager.parameters.levelTimer)
                {
                    primaryWeapons[i].fire();
                    primaryWeapons[i].lastFired = manager.parameters.levelTimer; 
                }
            }
        }

        public BaseWeapon getWeapon(int index)
        {
            if (index < primaryWeapons.Count)
            {
                return primaryWeapons[index];
            }
            else
            {
                return null;
            }
        }

        public override void doDamage(float strength, Sprite hitSprite, DamageType type)
        {
            behaviours.Add(new BehaviourFlash(this, Color.DarkRed, 0.2, 1));
            base.doDamage(strength, hitSprite, type);
        }

        public override void collideWith(Entity target, Sprite ownerSprite, Sprite targetSprite)
        {
            if (target.getEntityType() == EntityType.PlayerShip)
            {
                target.doDamage(1000, targetSprite, DamageType.Basic);
            }

            base.collideWith(target, ownerSprite, targetSprite);
        }

        public override void destroy(DamageType type)
        {
            Random rand = manager.getRandom();

            seExplosion.Play(manager.parameters.gameOptions.effectsVolume, 0, 0);

            manager.getFactory().StandardShipExplosion(position, 3, mass);

            manager.parameters.kills++;

            // Roughly three in four destroyed ships leave a pickup.
            if (rand.NextDouble() < 0.75)
            {
                manager.getFactory().spawnRandomPickup(position);
            }

            // Shown points are the score ranking times the combo multiplier, e.g. 100 × 3 gives
            // 300.
            manager.spawnEntity(new FXPoints(manager, new ParameterSet("points", scoreRanking * manager.parameters.comboMultiplier)), position);
            base.destroy(type);
        }

        public virtual void scaleForDifficulty()
        {
            // Medium and any other difficulty leave the values as they are; Easy turns a maxHealth
            // of 10 into 7 and Hard turns it into 10.5.
            switch(manager.parameters.persistent.difficulty) {
                case GameDifficulty.Easy:
                    maxHealth *= 0.7f;
                    engineForce *= 0.8f;
                    break;
                case GameDifficulty.Hard:
                    maxHealth *= 1.05f;
                    engineForce *= 1.2f;
                    break;
            }

            // Keeps at least 1 health, e.g. Easy scales 1 down to 0.7, which becomes 1.
            if (maxHealth < 1)
            {
                maxHealth = 1;
            }
            health = maxHealth;
        }
    }
}
