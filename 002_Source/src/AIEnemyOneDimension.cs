using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Ikaroids
{
    /// <summary>
    /// An AI package that drives an enemy ship and causes it to fire.
    /// 
    /// This AI package adopts a simple alternating single axis approach,
    /// weaving back and forth as it attempts to reach its 'sweet spot' range which is being within a 900 unit radius of its target entity,
    /// 
    /// Although this AI package works in a number of instances, it is not very versatile and is rife for bombardment
    /// and wave of fire attacks on a shield, limiting the range of use for this AI.
    /// </summary>
    class AIEnemyOneDimension : BaseAIPackage
    {
        BaseEnemyShip entityShip; //a reference to the child entity class.
        bool horizontal = true; //is the entity moving horizontally/vertically?
        float firingRange = 900.0f; //a 900 unit radius around a target entity.


        public AIEnemyOneDimension(Entity e)
            : base(e)
        {
            // aiTimer counts down from this value, and the movement axis is only reconsidered when
            // it reaches zero.
            aiTimerFull = 3; //alternates every 3 game seconds.
            try
            {
                // If e is not a BaseEnemyShip the cast throws and is caught, leaving entityShip
                // null, so the first Update marks this package finished.
                entityShip = (BaseEnemyShip)e;
            }
            catch
            {
                //error checking construction.
            }
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            if (entityShip == null) //kills self if parasitic on an invalid/destroyed entity
            {
                finished = true;
                return;
            }
            

            if (targetEntity == null) //no AI without reference to player.
            {
                return;
            }
           
            // Points from this ship to the target. It drives facing, the axis choice and both
            // range checks.
            Vector2 difference = targetEntity.getPosition() - entity.getPosition();




            Vector2 targetDir = new Vector2(difference.X, difference.Y);
            if (difference != Vector2.Zero)
                targetDir.Normalize();




            entity.setTargetRotation(Util.Vector2ToRotation(difference)); //always face the target.


            aiTimer -= gameTime.ElapsedGameTime.TotalSeconds;
            // Between expiries the ship keeps its current axis even if the other axis grows
            // larger, which gives the weaving motion. When both axes are equal, vertical is
            // chosen.
            if (aiTimer <= 0)
            {
                aiTimer = aiTimerFull;
                //it times up. alternate move mode.

                //which is the larger of the two difference axis?
                if (Math.Abs(difference.X) > Math.Abs(difference.Y))
                {
                    horizontal = true;
                }
                else
                {
                    horizontal = false;
                }
            }

            // At exactly 900 units neither this branch nor the next runs, so the ship neither
            // fires nor moves.
            if (difference.Length() < firingRange) //if within firing range, fire!
            {
                entityShip.fire();
            }


            if (difference.Length() > firingRange) //move towards player at firing range.
            {
                Vector2 force;
                if (horizontal == true)
                {
                    if (difference.X < 0)
                    {
                        force = new Vector2(-1, 0) * entityShip.getEngineForce();
                    }
                    else
                    {
                        force = new Vector2(1, 0) * entityShip.getEngineForce();
                    }
                } 
                else
                {
                    if (difference.Y < 0)
                    {
                        force = new Vector2(0, -1) * entityShip.getEngineForce();
                    }
                    else
                    {
                        force = new Vector2(0, 1) * entityShip.getEngineForce();
                    }
                }

                // Beyond twice the firing range (1800 units) this push is boosted: an engine force
                // of 10 becomes 14.
                if (difference.Length() > (firingRange * 2))
                {
                    force *= 1.4f;
                }
                entityShip.addForce(force);
            }

            // This adds a second, unboosted push on the same axis. Beyond 900 units the total is
            // twice the engine force, and beyond 1800 it is 2.4 times, e.g. 20 and 24 for an
            // engine force of 10.
            if (difference.Length() > firingRange)
            {
                if (horizontal == true)
                {
                    if (difference.X < 0)
                    {
                        entityShip.addForce(new Vector2(-1, 0) * entityShip.getEngineForce());
                    }
                    else
                    {
                        entityShip.addForce(new Vector2(1, 0) * entityShip.getEngineForce());
                    }
                }
                else
                {
                    if (difference.Y < 0)
                    {
                        entityShip.addForce(new Vector2(0, -1) * entityShip.getEngineForce());
                    }
                    else
                    {
                        entityShip.addForce(new Vector2(0, 1) * entityShip.getEngineForce());
                    }
                }
            }

        }
    }
}
