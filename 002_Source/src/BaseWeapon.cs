/*
 * Holds the state every weapon shares: a spawn offset and extra rotation relative to an Entity or
 * an optional parent sprite, an energy cost, a level, an icon and a WeaponStatistics record with
 * reload time and bullet values. Subclasses override fire to spawn projectiles from
 * getSpawnPosition and getSpawnFacing. They override setWeaponLevel to rebuild the statistics for
 * a level. Every level change goes through the virtual setWeaponLevel, whether it comes from the
 * constructor, advanceWeaponLevel, dropWeaponLevelOnDeath or the dark matter toggles, so a
 * subclass sees each one.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;

namespace Ikaroids
{
    /* 
     * This is a template class for a weapon. 
     * Do not instantiate directly, but rather inherit from it.
     */
    class BaseWeapon
    {
        protected Entity entity;
        protected Vector2 offset;
        protected float offsetRotation;
        protected Sprite parentSprite;
        protected float energyCost;
        protected bool inDarkMatterMode;
        protected int weaponLevel;
        protected Sprite icon;
        
        public double lastFired;

        protected bool isPlayer;
        protected SoundEffect seShoot;
        protected WeaponStatistics weaponStatistics;

        // Accessors
        public void setOffsetRotation(float value)
        {
            offsetRotation = value;
        }

        public float getReloadTime()
        {
            if (weaponStatistics != null)
            {
                return weaponStatistics.reloadTime;
            }
            return 0.5f; // default
        }

        public void setReloadTime(float value)
        {
            // Edits the current statistics object in place. A subclass whose setWeaponLevel builds
            // a new WeaponStatistics, as WeaponSimpleBullet does, discards this value on the next
            // level change.
            if (weaponStatistics != null)
            {
                weaponStatistics.reloadTime = value;
            }
        }

        public void setParentSprite(Sprite value)
        {
            parentSprite = value;
        }

        public float getEnergyCost()
        {
            return energyCost;
        }
        public void setEnergyCost(float value)
        {
            energyCost = value;
        }

        public int getWeaponLevel()
        {
            return weaponLevel;
        }

        public void advanceWeaponLevel()
        {
            // Caps the level at 20; at 20 the call does nothing.
            if (weaponLevel < 20)
            {
                setWeaponLevel(weaponLevel + 1);
            }
        }

        public void dropWeaponLevelOnDeath()
        {
            // Only levels above 15 drop. Levels 19 and 20 lose two (20 becomes 18), and levels 16
            // to 18 lose one (16 becomes 15), so this path never takes a weapon below 15.
            if (weaponLevel > 15)
            {
                int newLevel;

                if (weaponLevel > 18)
                {
                    newLevel = weaponLevel - 2;
                }
                else
                {
                    newLevel = weaponLevel - 1;
                }

                setWeaponLevel(newLevel);
            }
        }

        public Sprite getIcon()
        {
            return icon;
        }

        // Constructor
        public BaseWeapon(Entity entity)
        {
            parentSprite = null;
            // The entity's manager and its content loader must already exist, since the shoot
            // sound is loaded here.
            seShoot = entity.getManager().parameters.game.Content.Load<SoundEffect>("sfx/shoot/shoot01");
            this.entity = entity;
            offset = new Vector2();
            offsetRotation = 0.0f;
            isPlayer = (entity.getEntityType() == EntityType.PlayerShip);

            // Initial values
            weaponStatistics = new WeaponStatistics(0.5f, 1, 800.0f, 1.0f, 5.0f);
            
            // setWeaponLevel is virtual, so a subclass override runs here before that subclass's
            // own constructor body and must not rely on fields that body sets. Players start at
            // level 10 and everything else at 2.
            if (isPlayer)
            {
                setWeaponLevel(10);
            }
            else
            {
                setWeaponLevel(2);
            }
        }

        // Set the offset! For example, (-5,0) fires one bullet from the left, and (5,0) one from the right.
        public void setOffset(Vector2 v)
        {
            offset.X = v.X;
            offset.Y = v.Y;
        }

        // This method generates the actual bullet parameters to use when firing.
        public Vector2 getSpawnPosition()
        {
            Vector2 facingRight, spawnPosition;

            if (parentSprite == null)
            {
                // facingRight holds the forward direction. It comes from the entity's facing or,
                // for a mounted weapon, from the parent sprite's computed rotation alone.
                facingRight = entity.getFacingVector();
            }
            else
            {
                facingRight = Util.RotationToVector2(parentSprite.getCalculatedOffsetRotation());
            }
            Vector2 facingUp = new Vector2(facingRight.Y, -facingRight.X);


            // offset.Y moves the spawn point along the forward direction, and offset.X moves it
            // along the perpendicular facingUp.
            spawnPosition = facingRight * offset.Y + facingUp * offset.X;

            if (parentSprite != null)
            {
                spawnPosition += parentSprite.getCalculatedOffsetPosition();
            }

            return entity.getPosition() + spawnPosition;
        }

        // This method generates the actual bullet parameters to use when firing.
        public Vector2 getSpawnFacing()
        {
            float offsetRotationCombined = 0.0f;

            if (parentSprite != null)
            {
                offsetRotationCombined = offsetRotation + parentSprite.getCalculatedOffsetRotation();
            }
            else
            {
                offsetRotationCombined = offsetRotation;
            }

            // The entity's firing direction is turned into an angle, the weapon and parent sprite
            // rotations are added, and the sum goes back to a vector. For example, firing
            // direction (1, 0) gives angle π/2, and with no offsets the result is (1, 0) again.
            return Util.RotationToVector2(Util.Vector2ToRotation(entity.getFiringDirection()) + offsetRotationCombined);
        }

        // Base method, should be overridden
        public virtual void setWeaponLevel(int value)
        {
            weaponLevel = value;
        }


        // Base method, should be overridden
        public virtual void fire()
        {

        }

        public virtual void enableDarkMatter()
        {
            // Re-applying the current level lets a subclass rebuild its statistics for the new
            // mode. A repeat call with the mode already set does nothing.
            if (!inDarkMatterMode)
            {
                inDarkMatterMode = true;
                setWeaponLevel(weaponLevel);
            }
        }

        public virtual void disableDarkMatter()
        {
            if (inDarkMatterMode)
            {
                inDarkMatterMode = false;
                setWeaponLevel(weaponLevel);
            }
        }
    }
}
