/*
 * Sets off a series of small ship explosions at random points within a radius of the cloud's
 * position, optionally dropping a random pickup at each, until its expiry behaviour ends it.
 * Explosions come at most once every 0.1 s. Each success cuts the chance of the next by 15%, so
 * the bursts thin out over the cloud's life.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Ikaroids
{
    class FXExplosionCloud : Entity
    {
        private BehaviourExpires expiresPackage;
        private float radius;
        private bool spawnPickups;
        private double chance;

        private double minNextExplosionTimer;
        private double minNextExplosionTimerMax = 0.1;

        public FXExplosionCloud(EntityManager manager, ParameterSet initParams)
            : base(manager, initParams)
        {
            float life = 3.0f;
            radius = 500f;

            chance = 0.9;
            spawnPickups = true;
            minNextExplosionTimer = 0;

            if (initParams != null)
            {
                // When parameters are given, missing entries fall back to a 5 s life and no
                // pickups, unlike the 3 s life with pickups used for null parameters.
                life = (initParams.isParameterSet("life")) ? initParams.getParameterAsFloat("life") : 5.0f;
                radius = (initParams.isParameterSet("radius")) ? initParams.getParameterAsFloat("radius") : 500f;
                spawnPickups = (initParams.isParameterSet("pickups")) ? initParams.getParameterAsBool("pickups") : false;
            }
            expiresPackage = new BehaviourExpires(this, life);
            behaviours.Add(expiresPackage);
        }

        public override void update(GameTime updateTime)
        {
            // Count down the minimum explosion timer
            if (minNextExplosionTimer > 0)
            {
                minNextExplosionTimer -= updateTime.ElapsedGameTime.TotalSeconds;
            }

            // If the the minimum explosion timer is zero then try and make the minimum explosion
            if (minNextExplosionTimer <= 0)
            {
                // A failed roll leaves the timer at or below zero, so another attempt is made next
                // frame.
                if (manager.getRandom().NextDouble() < chance)
                {
                    // The distance is uniform from 0 to radius, so explosions gather toward the
                    // centre instead of spreading evenly over the disc.
                    float dist = (float)manager.getRandom().NextDouble() * radius;
                    float ang = (float)(manager.getRandom().NextDouble() * Math.PI * 2);
                    Vector2 explosionPos = position + Util.RotationToVector2(ang) * dist;

                    manager.getFactory().StandardShipExplosion(explosionPos, 5, 50f);
                    if (spawnPickups)
                    {
                        manager.getFactory().spawnRandomPickup(explosionPos);
                    }
                    minNextExplosionTimer = minNextExplosionTimerMax;
                    // The chance decays geometrically: 0.9, 0.765, 0.65, and so on, falling to
                    // about 0.18 after ten explosions.
                    chance *= 0.85f;
                }
            }

            base.update(updateTime);
        }
    }
}
