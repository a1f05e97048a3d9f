/*
 * Gives an entity a timed stretch of invulnerability with a blinking sprite, and merges with any
 * invulnerability behaviour already on the entity instead of stacking a second one. The
 * constructor either extends the existing behaviour's timer and marks itself finished, or starts
 * its own countdown. Update counts down each frame, keeps the entity invulnerable and
 * non-colliding, and toggles drawing. Once time drops below zero it calls Remove, which clears
 * invulnerability and, for a controllable player ship, restores collision and drawing.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Ikaroids;

namespace Ikaroids
{
    class BehaviourInvulnerable : BaseBehaviour
    {
        /// <summary>
        /// Seconds of invulnerability left; it can be extended while running.
        /// </summary>
        double remainingTime;
        BasePlayerShip playerShip;

        //The frequency at which it flashes
        float flashFrequency = 10;

        public BehaviourInvulnerable(Entity e, double time, int flashFrequency)
            : base(e)
        {
            entity = e;

            // A non-ship entity makes the cast throw, and playerShip stays null, so the flashing
            // and the restore of collision and drawing are skipped for it.
            try
            {
                playerShip = (BasePlayerShip)entity;
            }
            catch(Exception)
            {
            }

            //See if we already have an invulnerability behaviour. If so,
            //extend it, then end.
            for (int i = 0; i < entity.getBehaviourCount(); i++)
            {
                if (entity.getBehaviourAt(i).GetType() == typeof(BehaviourInvulnerable))
                {
                    ((BehaviourInvulnerable)entity.getBehaviourAt(i)).extendInvulnerability(time);
                    // The existing behaviour takes the extra time and does the counting, so this
                    // instance sets no timer and leaves the entity untouched.
                    finished = true;
                }
            }

            if (!finished)
            {
                remainingTime = time;
                this.flashFrequency = flashFrequency;
                entity.setInvulnerable(true);
            }
        }

        public void extendInvulnerability(double time)
        {
            remainingTime += time;
        }

        public override void Update(GameTime gameTime)
        {
            remainingTime -= gameTime.ElapsedGameTime.TotalSeconds;

            //Flashing
            if (remainingTime > 0)
            {
                entity.setInvulnerable(true);
                entity.setCanCollide(false);
            }
            if (remainingTime > 0)
            {
                // Visibility flips every 1/flashFrequency seconds: with frequency 10, 1.15 s left
                // gives 11 (odd, drawn) and 1.25 s gives 12 (even, hidden).
                if ((int)(remainingTime * flashFrequency) % 2 == 1)
                {
                    if (playerShip != null && playerShip.getCanControl()) entity.setShouldDraw(true);
                }
                else
                {
                    if (playerShip != null && playerShip.getCanControl()) entity.setShouldDraw(false);
                }
            }
            // A value of exactly zero ends nothing this frame; the next frame's subtraction makes
            // it negative.
            if (remainingTime < 0)
            {
                Remove();
            }
            base.Update(gameTime);
        }

        public override void Remove()
        {
            if (playerShip != null && playerShip.getCanControl())
            {
                entity.setCanCollide(true);
                entity.setShouldDraw(true);
            }
            entity.setInvulnerable(false);

            finished = true;

            base.Remove();
        }
    }
}
