/*
 * A straight-flying bullet used by player and enemy weapons. The constructor sets its sprite,
 * speed and damage and, for enemy bullets, adjusts speed and life by game difficulty. collideWith
 * applies damage to the opposing side and removes the bullet.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Ikaroids
{
    class SimpleBullet : BaseBullet
    {

        public SimpleBullet(EntityManager manager, Boolean isPlayer, Texture2D texture,
            Vector2 facing,float initialVelocity,float life, float damage)
            : base(manager, isPlayer, life, 0.2f)
        {
            Sprite newSprite = null;

            if (isPlayer)
            {
                newSprite = new Sprite(texture, 1, 0.3f);
            }
            else
            {
                newSprite = new Sprite(texture, 1, 0.4f);
            }

            spriteList.Add(newSprite);


            scale = 1.5f;
            mass = 2;
            this.damage = damage;
            // Collision radius is half the sprite width.
            boundingRadius = spriteList[0].getWidth() * 0.5f;

            facingVector = facing;
            velocity = facing * initialVelocity;

            // Enemy bullets only. On Easy, speed drops to 80% and life rises by 10%. The base
            // constructor already received the original life, so the first behaviour is replaced
            // with a BehaviourExpires built on the longer value. Hard raises speed by 15%.
            if (!isPlayer)
            {
                switch (manager.parameters.persistent.difficulty)
                {
                    case GameDifficulty.Easy: velocity *= 0.8f; life *= 1.1f; behaviours[0] = new BehaviourExpires(this, life, 0.2f); break;
                    case GameDifficulty.Medium: break;
                    case GameDifficulty.Hard: velocity *= 1.15f; break;
                }
            }
        }

        public override void collideWith(Entity target, Sprite ownerSprite, Sprite targetSprite)
        {        
            // Player bullets damage enemy ships and asteroids, and are used up by either.
            if(entityType == EntityType.PlayerBullet)
            {
                if (target.getEntityType() == EntityType.EnemyShip)
                {
                    target.doDamage(damage, targetSprite,DamageType.Basic);
                    shouldGarbage();
                }

                if (target.getEntityType() == EntityType.Asteroid)
                {
                    target.doDamage(damage, targetSprite, DamageType.Basic);
                    shouldGarbage();
                }
            }


            // Enemy bullets damage the player ship; asteroids use them up without taking damage.
            if (entityType == EntityType.EnemyBullet)
            {
                if (target.getEntityType() == EntityType.PlayerShip)
                {
                    target.doDamage(damage,targetSprite, DamageType.Basic);
                    shouldGarbage();
                }

                if (target.getEntityType() == EntityType.Asteroid)
                {
                    shouldGarbage();
                }

            }

            base.collideWith(target, ownerSprite, targetSprite);
        }

    }
}
