/*
 * Base for behaviours attached to an entity: it keeps the owner and a finished flag that
 * isFinished reports, while Update and Remove are empty hooks for subclasses to fill.
 */
using System;
using Microsoft.Xna.Framework;

namespace Ikaroids
{
    class BaseBehaviour
    {
        protected Entity entity;
        protected Boolean finished = false;
        protected double timer = 0;
        protected Double timerFull = 3;

        public BaseBehaviour(Entity entity)
        {
            this.entity = entity;
        }

        public Boolean isFinished()
        {
            return finished;
        }

        public virtual void Update(GameTime gameTime)
        {
        }

        public virtual void Remove()
        {
        }
    }
}
