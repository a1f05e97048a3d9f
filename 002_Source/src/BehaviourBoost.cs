/*
 * Launches an entity along the direction it faced at creation, making it invulnerable and
 * non-colliding while it pushes nearby enemy ships away and damages enemy ships and asteroids
 * around it. Once the duration ends, collision returns. One second later invulnerability ends and
 * the behaviour finishes.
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
    class BehaviourBoost : BaseBehaviour
    {
        private double duration;
        private float force;
        private Vector2 boostDirection;

        public BehaviourBoost(Entity e, double duration, float force) : base(e)
        {
            this.duration = duration;
            this.force = force;
            // The direction is captured once, so turning during the boost does not change the
            // push.
            this.boostDirection = e.getFacingVector();
            boostDirection.Normalize();
            entity.setInvulnerable(true);
            entity.setCanCollide(false);

            timer = 0;
        }

        public override void Update(GameTime gameTime)
        {
            timer += gameTime.ElapsedGameTime.TotalSeconds;

            if (timer < duration)
            {
                entity.addForce(boostDirection * force);
                entity.getManager().applyLinearForce(entity.getPosition(), 300f, 10000f, EntityType.EnemyShip);
                entity.getManager().dealLinearExplosionDamage(entity.getPosition(), 200f, 500f, EntityType.EnemyShip, DamageType.Basic);
                entity.getManager().dealLinearExplosionDamage(entity.getPosition(), 200f, 500f, EntityType.Asteroid, DamageType.Basic);
            }
            else
            {
                entity.setCanCollide(true);
            }

            // The extra second keeps the entity invulnerable after it can collide again; with
            // duration 0.5, collision returns after 0.5 s and the behaviour finishes just past 1.5
            // s.
            if (timer > duration + 1)
            {
                entity.setInvulnerable(false);
                finished = true;
            }

            base.Update(gameTime);
        }
    }
}
