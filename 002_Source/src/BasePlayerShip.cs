/*
 * Player ship base that holds two weapon lists with a current index into each, a shield shown by
 * two tinted sprites, an energy pool that recharges in update, and a timed dark matter mode that
 * switches every weapon into dark matter and back. Primary fire is gated by reload against the
 * level timer, and special fire also needs more energy than the weapon costs. Incoming damage is
 * ignored while the ship is invulnerable. A raised shield absorbs a hit whole, then drops and
 * emits a shockwave; otherwise the hit starts the death sequence once. Subclasses must fill both
 * weapon lists, since the current-weapon accessors index them directly.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace Ikaroids
{
    class BasePlayerShip : Entity
    {
        /// <summary>
        /// Alpha values for the under and over shield sprites, used in every tint the constructor
        /// picks.
        /// </summary>
        public const float maxShieldOverAlpha = 0.5f;
        public const float maxShieldUnderAlpha = 0.9f;

        protected float engineForce = 18000;
        /// <summary>
        /// Both timers start high so the ship reads as long since firing until the first reset.
        /// </summary>
        protected float timeSinceFired = 100.0f;
        protected float timeSinceSpecial = 100.0f;
        /// <summary>
        /// Energy gained per second in update; at 60 frames per second that is about 0.042 per
        /// frame.
        /// </summary>
        protected float energyRechargePerSecond = 2.5f;
        protected float energyShieldDrainPerSecond = 20.0f;
        private SoundEffect explosion;

        private Boolean canControl = true;

        protected List<BaseWeapon> primaryWeapons;
        /// <summary>
        /// Index into primaryWeapons; it starts at 0 and is wrapped by the advance methods.
        /// </summary>
        protected int currentPrimaryWeapon;

        protected List<BaseWeapon> secondaryWeapons;
        protected int currentSecondaryWeapon;

        protected Sprite shieldUnderSprite;
        protected Sprite shieldOverSprite;

        private Boolean shieldEnabled;

        protected double darkMatterTimer;
        protected Boolean darkMatterMode;

        private SoundEffect sfxSecondaryFail;
        private SoundEffect sfxWeaponChange;

        // Constructor //
        public BasePlayerShip(EntityManager manager, ParameterSet initParams)
            : base(manager, initParams)
        {

            explosion = manager.parameters.game.Content.Load<SoundEffect>("sfx/explosions/explosion02");

            // Shield sprites //
            shieldUnderSprite = new Sprite(manager.parameters.game.Content.Load<Texture2D>("gfx/playerships/shield_under"), 1, 0.201f);
            shieldOverSprite = new Sprite(manager.parameters.game.Content.Load<Texture2D>("gfx/playerships/shield_over"), 1, 0.199f);
            sfxSecondaryFail = manager.parameters.game.Content.Load<SoundEffect>("sfx/shoot/fail");
            sfxWeaponChange = manager.parameters.game.Content.Load<SoundEffect>("sfx/misc/weaponchange");

            darkMatterTimer = 0;
            darkMatterMode = false;

            // Next(1,4) returns 1 to 3, so one of the blue, red or magenta tints is always applied
            // and the default branch is never reached.
            switch (manager.getRandom().Next(1,4))
            {
                case 1:
                    shieldUnderSprite.setColor(new Color(0.2f, 0.2f, 1.0f, maxShieldUnderAlpha));
                    shieldOverSprite.setColor(new Color(0.2f, 0.2f, 1.0f, maxShieldOverAlpha));
                    break;
                case 2:
                    shieldUnderSprite.setColor(new Color(1.0f, 0.2f, 0.2f, maxShieldUnderAlpha));
                    shieldOverSprite.setColor(new Color(1.0f, 0.2f, 0.2f, maxShieldOverAlpha));
                    break;
                case 3:
                    shieldUnderSprite.setColor(new Color(1.0f, 0.2f, 1.0f, maxShieldUnderAlpha));
                    shieldOverSprite.setColor(new Color(1.0f, 0.2f, 1.0f, maxShieldOverAlpha));
                    break;
                default:
                    break;
            }


            // These are added in the base constructor, so they come before any sprite a subclass
            // constructor adds to spriteList.
            spriteList.Add(shieldUnderSprite);
            spriteList.Add(shieldOverSprite);

            // The shield starts lowered, which also keeps both shield sprites from drawing.
            disableShield();

            firesForwards = false;

            // This is a squared cap, so the speed limit is about 31,623, the square root of 10^9.
            maxVelocityLengthSquared = 1000000000;
            mass = 5;
            friction = 0.065f;
            maxHealth = health = 100;
            entityType = EntityType.PlayerShip;
            boundingRadius = 40;
            rotationSpeed = 10;

            primaryWeapons = new List<BaseWeapon>();
            secondaryWeapons = new List<BaseWeapon>();
            setScale(1.12f);
            // Facing starts along negative Y.
            facingVector = new Vector2(0.0f, -1.0f);
        }

        // Methods //
        public float getEngineForce()
        {
            return engineForce;
        }

        public void resetShotTimer()
        {
            timeSinceFired = 0;
        }

        public float getTimeSinceFired()
        {
            return timeSinceFired;
        }

        public void resetSpecialTimer()
        {
            timeSinceSpecial = 0;
        }

        public float getTimeSinceSpecial()
        {
            return timeSinceSpecial;
        }

        public BaseWeapon getPrimaryWeapon(int index)
        {
            return primaryWeapons[index];
        }

        public int getPrimaryWeaponCount()
        {
            return primaryWeapons.Count;
        }

        public BaseWeapon getCurrentPrimaryWeapon()
        {
            return primaryWeapons[currentPrimaryWeapon];
        }

        public void advancePrimaryWeapon()
        {
            // Wraps forward with modulo, e.g. index 1 of 2 weapons becomes 0; the list must not be
            // empty.
            currentPrimaryWeapon = (currentPrimaryWeapon + 1) % primaryWeapons.Count;
            sfxWeaponChange.Play(manager.parameters.gameOptions.effectsVolume, 0, 0);
        }

        public void advancePrimaryWeaponBack()
        {
            // Decrements first and wraps to the last weapon when the index goes below 0, e.g. 0 of
            // 3 becomes 2.
            if (--currentPrimaryWeapon < 0)
            {
                currentPrimaryWeapon = primaryWeapons.Count - 1;
            }
            sfxWeaponChange.Play(manager.parameters.gameOptions.effectsVolume, 0, 0);
        }

        public BaseWeapon getSecondaryWeapon(int index)
        {
            return secondaryWeapons[index];
        }

        public int getSecondaryWeaponCount()
        {
            return secondaryWeapons.Count;
        }

        public BaseWeapon getCurrentSecondaryWeapon()
        {
            return secondaryWeapons[currentSecondaryWeapon];
        }

        public void advanceSecondaryWeapon()
        {
            // Same forward wrap as the primary list, applied to secondaryWeapons.
            currentSecondaryWeapon = (currentSecondaryWeapon + 1) % secondaryWeapons.Count;
            sfxWeaponChange.Play(manager.parameters.gameOptions.effectsVolume, 0, 0);
        }

        public void advanceSecondaryWeaponBack()
        {
            if (--currentSecondaryWeapon < 0)
            {
                currentSecondaryWeapon = secondaryWeapons.Count - 1;
            }
            sfxWeaponChange.Play(manager.parameters.gameOptions.effectsVolume, 0, 0);
        }

        public Boolean isShieldEnabled()
        {
            return shieldEnabled;
        }

        public Boolean getCanControl()
        {
            return canControl;
        }

        public void setCanControl(Boolean value)
        {
            canControl = value;
        }

        // Update //
        public override void update(GameTime gameTime)
        {
            // Both timers and energy grow by the frame's elapsed seconds; energy is then clamped
            // to maxEnergy.
            timeSinceFired += (float)gameTime.ElapsedGameTime.TotalSeconds;
            timeSinceSpecial += (float)gameTime.ElapsedGameTime.TotalSeconds;
            energy += energyRechargePerSecond * (float)gameTime.ElapsedGameTime.TotalSeconds;

            if (energy > maxEnergy)
            {
                energy = maxEnergy;
            }

            // Dark Matter Mode
            if(darkMatterMode)
            {
                // The timer counts down, and the mode ends on the first frame it drops below 0,
                // e.g. a duration of 5 ends after just over 5 seconds of frames.
                darkMatterTimer -= gameTime.ElapsedGameTime.TotalSeconds;
                
                if(darkMatterTimer < 0)
                {
                    stopDarkMatterMode();
                }
            }

            base.update(gameTime);
        }

        public override void doDamage(float strength, Sprite hitSprite, DamageType type)
        {
            // Invulnerability blocks everything, including using up the shield.
            if (invulnerable)
            {
                return;
            }

            // One raised shield fully absorbs a hit of any strength. The shockwave is told to
            // ignore this ship, and the shield must be raised again before it protects again.
            if (shieldEnabled)
            {
                // FLASH //
                manager.spawnEntity(new FXShockwave(manager, new ParameterSet(
                    "life", 0.5f,
                    "strength", 20000000,
                    "scale", 2.0f,
                    "ignoreEntity", this,
                    "sprite", "gfx/fx/ring",
                    "radius", 1200.0f)),this.getPosition());
                disableShield();
                return;
            }

            // Otherwise, destroy ship.
            Boolean playerDead = false;

            // If we've already added BehaviourPlayerDead, abort (so that particle effects aren't repeatably spawned, causing lag)
            for(int i = 0; i < behaviours.Count; i++)
            {
                // Exact type match against each behaviour already on the ship.
                if(behaviours[i].GetType() == typeof(BehaviourPlayerDead))
                {
                    playerDead = true;
                }
            }

            if(!playerDead)
            {
                // Zeroing the timer makes the next update push it below 0 and call
                // stopDarkMatterMode, so dark matter ends with the death.
                if(inDarkMatterMode())
                {
                    darkMatterTimer = 0;
                }

                explosion.Play(manager.parameters.gameOptions.effectsVolume, 0, 0);
                manager.getFactory().StandardShipExplosion(position, 20, 100);

                behaviours.Add(new BehaviourPlayerDead(this, 2.0));
                // Energy is refilled to maximum as the death sequence starts.
                energy = maxEnergy;
            }
        }

        /// <summary>
        /// Shield state and sprite visibility change together, so the drawn shield matches what
        /// doDamage checks.
        /// </summary>
        public void disableShield()
        {
            shieldEnabled = false;
            shieldUnderSprite.setShouldDraw(false);
            shieldOverSprite.setShouldDraw(false);
        }

        public void enableShield()
        {
            shieldEnabled = true;
            shieldUnderSprite.setShouldDraw(true);
            shieldOverSprite.setShouldDraw(true);
        }

        public void toggleShield()
        {
            if (shieldEnabled)
            {
                disableShield();
            }
            else
            {
                enableShield();
            }
        }

        public void fire()
        {
            // Same strict reload rule as enemy ships; the shot timer resets only when the weapon
            // actually fires.
            if (getCurrentPrimaryWeapon().lastFired + getCurrentPrimaryWeapon().getReloadTime() < manager.parameters.levelTimer)
            {
                getCurrentPrimaryWeapon().fire();
                resetShotTimer();
                getCurrentPrimaryWeapon().lastFired = manager.parameters.levelTimer; 
            }
        }

        public void fireSpecial()
        {
            // Reload is checked first, so a special that is still reloading does nothing and plays
            // no fail sound.
            if ((getCurrentSecondaryWeapon().lastFired + getCurrentSecondaryWeapon().getReloadTime() < manager.parameters.levelTimer))
            {
                // The comparison is strict, so energy must exceed the cost, e.g. cost 99 with
                // energy 99 plays the fail sound instead.
                if (getCurrentSecondaryWeapon().getEnergyCost() < energy)
                {
                    modEnergy(-getCurrentSecondaryWeapon().getEnergyCost());
                    getCurrentSecondaryWeapon().fire();
                    resetSpecialTimer();
                    getCurrentSecondaryWeapon().lastFired = manager.parameters.levelTimer;
                }
                else {
                    sfxSecondaryFail.Play(manager.parameters.gameOptions.effectsVolume, 0, 0);
                }
            }
        }

        public void startDarkMatterMode(double duration)
        {
            // Weapons switch only on entry into the mode; calling again while it is active just
            // extends it.
            if (!darkMatterMode)
            {
                for (int i = 0; i < primaryWeapons.Count; i++)
                {
                    primaryWeapons[i].enableDarkMatter();
                }

                for (int i = 0; i < secondaryWeapons.Count; i++)
                {
                    secondaryWeapons[i].enableDarkMatter();
                }
            }

            darkMatterMode = true;
            // Durations add up, e.g. 4 seconds left plus a new 10 gives 14.
            darkMatterTimer += duration;
        }

        public void stopDarkMatterMode()
        {
            if (darkMatterMode)
            {
                for (int i = 0; i < primaryWeapons.Count; i++)
                {
                    primaryWeapons[i].disableDarkMatter();
                }

                for (int i = 0; i < secondaryWeapons.Count; i++)
                {
                    secondaryWeapons[i].disableDarkMatter();
                }
            }

            // Clearing the timer stops a leftover negative value from shortening the next start.
            darkMatterTimer = 0;
            darkMatterMode = false;
        }

        public Boolean inDarkMatterMode()
        {
            return darkMatterMode;
        }
    }
}
