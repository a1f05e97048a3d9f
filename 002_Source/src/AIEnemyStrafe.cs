/*
 * Steers an enemy ship to keep facing its target while thrusting along a direction offset from it,
 * and fires its first weapon when the target is close. The thrust direction is re-picked every
 * aiTimerFull seconds and applied every frame in between.
 */
using Microsoft.Xna.Framework;

namespace Ikaroids
{
    class AIEnemyStrafe : BaseAIPackage
    {
        BaseEnemyShip entityShip;
        Vector2 currentForce;

        float firingRange = 900f;

        public AIEnemyStrafe(Entity e)
            : base(e)
        {
            this.aiTimerFull = 4.0f;
            try
            {
                // If e is not a BaseEnemyShip the cast throws, the empty catch swallows it, and
                // entityShip stays null, so Update marks the package finished.
                this.entityShip = (BaseEnemyShip)e;
            }
            catch { }
        }


        public override void Update(GameTime gameTime)
        {
            // Keep track of our own statistics!
            base.Update(gameTime);

            if (entityShip == null)
            {
                finished = true;
                return;
            }

            if (targetEntity == null)
                return;

            Vector2 facing = targetEntity.getPosition() - entityShip.getPosition();
            

            // Make a decision!
            aiTimer -= gameTime.ElapsedGameTime.TotalSeconds;
            if (aiTimer <= 0)
            {
                this.aiTimer = this.aiTimerFull;

                // Adds 0.5 to the angle toward the target, so the thrust runs partly sideways;
                // before the first expiry currentForce keeps its default zero.
                currentForce = Util.RotationToVector2(Util.Vector2ToRotation(facing) + 0.5f);
                


            }

            entity.setTargetRotation(Util.Vector2ToRotation(facing));
            entityShip.addForce(entityShip.getEngineForce() * currentForce);

            // Fires only within 900 units and once the time since the last shot exceeds the reload
            // time of weapon 0.
            if (facing.Length() < firingRange && entityShip.getTimeSinceFired() > entityShip.getWeapon(0).getReloadTime())
            {
                entityShip.getWeapon(0).fire();
                entityShip.resetShotTimer();
            }
        }
    }
}
