/*
 * Defines a large boss ship that drifts toward its target using three laser weapons and carries
 * four turrets on its body. The turrets are spawned on the first update. After that, each frame
 * moves them to fixed offsets that are rotated by the boss's facing and scaled by its size. While
 * any turret survives, the boss cannot collide. Once every turret is gone, it becomes collidable,
 * its weapons gain three levels and reload faster, and it turns and accelerates harder. Destroying
 * the boss adds an explosion cloud.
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

namespace Ikaroids
{
    class EnemyBossRebel : BaseEnemyShip
    {
        private List<Entity> subEntities;
        private List<Vector2> subEntityPositions;
        private bool spawnedTurrets;

        public EnemyBossRebel(EntityManager manager, ParameterSet initParams)
            : base(manager, initParams)
        {
            engineForce = 8000f;
            Sprite newSprite = new Sprite(manager.parameters.game.Content.Load<Texture2D>("gfx/enemies/rebel/boss/body"), 2, 0.5f);
            newSprite.setFramePerSecond(12f);
            spriteList.Add(newSprite);
            aiPackages.Add(new AIEnemyDriftToPlayer(this));
            dangerRanking = 100;
            maxHealth = health = 4000;
            rotationSpeed = 0.5f;
            mass = 50;
            scoreRanking = 100000;
            canCollide = false;
            scale = 2f;
            // The collision radius comes from the sprite height, 1.5 times it.
            boundingRadius = newSprite.getHeight() * 1.5f;

            BaseWeapon legLaser = new WeaponMultiShot(this);
            legLaser.setWeaponLevel(14);
            legLaser.setReloadTime(0.3f);
            // Weapon offsets are multiplied by scale so they match the body drawn at double size;
            // the 150 offset becomes 300.
            legLaser.setOffset(new Vector2(0, 150) * scale);
            primaryWeapons.Add(legLaser);

            BaseWeapon handLaser = new WeaponMultiShot(this);
            handLaser.setWeaponLevel(5);
            handLaser.setReloadTime(0.4f);
            handLaser.setOffset(new Vector2(-110, 3) * scale);
            // The two hand lasers are turned a quarter turn in opposite directions.
            handLaser.setOffsetRotation((float)Math.PI * 0.5f);
            primaryWeapons.Add(handLaser);

            BaseWeapon handLaser2 = new WeaponMultiShot(this);
            handLaser2.setWeaponLevel(5);
            handLaser2.setReloadTime(0.4f);
            handLaser2.setOffset(new Vector2(115, 3) * scale);
            handLaser2.setOffsetRotation(-(float)Math.PI * 0.5f);
            primaryWeapons.Add(handLaser2);

            // Add turrets
            subEntities = new List<Entity>();
            // subEntities and subEntityPositions are paired by index and must keep the same length
            // and order.
            subEntities.Add(new EnemyBossRebelTurret(manager, null));
            subEntities.Add(new EnemyBossRebelTurret(manager, null));
            subEntities.Add(new EnemyBossRebelTurret(manager, null));
            subEntities.Add(new EnemyBossRebelTurret(manager, null));

            subEntityPositions = new List<Vector2>();
            subEntityPositions.Add(new Vector2(24, 82));
            subEntityPositions.Add(new Vector2(-27, 82));
            subEntityPositions.Add(new Vector2(24, 31));
            subEntityPositions.Add(new Vector2(-27, 31));

            scaleForDifficulty();
        }

        public override void update(GameTime gameTime)
        {
            // Hack to init boss after spawn
            if (!spawnedTurrets)
            {
                spawnedTurrets = true;
                for (int i = 0; i < subEntities.Count; i++)
                {
                    // Turrets start at the boss's centre; the positioning loop below moves them
                    // onto their offsets.
                    manager.spawnEntity(subEntities[i], position);
                }
            }

            spriteList[0].updateAnimation(gameTime);
            // The base update runs before the turrets are placed, so they follow this frame's
            // position and facing.
            base.update(gameTime);

            // Turrets update
            for (int i = 0; i < subEntities.Count; i++)
            {
                Vector2 posDelta = subEntityPositions[i];
                // tangent is facing turned a quarter turn; an offset's Y runs along facing and its
                // X along tangent. With facing (1,0), tangent is (0,-1), so offset (24,82) becomes
                // (82,-24), then (164,-48) after scale 2.
                Vector2 tangent = new Vector2(facingVector.Y, -facingVector.X);
                Vector2 deltaDelta = (posDelta.Y * facingVector + posDelta.X * tangent);
                Vector2 newPos = position + deltaDelta * scale;
                subEntities[i].setPosition(newPos);
            }

            // Turrets garbage check
            for (int i = 0; i < subEntities.Count; i++)
            {
                if (subEntities[i].isGarbage())
                {
                    // Both lists drop the same index so the remaining turrets keep their offsets;
                    // i-- revisits the slot that now holds the next turret.
                    subEntities.RemoveAt(i);
                    subEntityPositions.RemoveAt(i);
                    i--;
                }
            }

            // Because canCollide is set true inside, the upgrade runs only once.
            if (subEntities.Count == 0 && canCollide == false)
            {
                canCollide = true;
                for (int i = 0; i < primaryWeapons.Count; i++)
                {
                    primaryWeapons[i].setWeaponLevel(primaryWeapons[i].getWeaponLevel() + 3);
                    primaryWeapons[i].setReloadTime(0.3f);
                    rotationSpeed = 1.0f;
                }
                // Engine force rises by half, e.g. from 8000 to 12000 if it is unchanged since
                // construction.
                engineForce *= 1.5f;
            }
        }

        public override void Draw(SpriteBatch spriteBatch, GameTime gameTime)
        {
            base.Draw(spriteBatch, gameTime);
        }

        public override void destroy(DamageType type)
        {
            // With null parameters, the cloud uses its defaults: 3 s life, a 500 radius, and
            // pickups on.
            manager.spawnEntity(new FXExplosionCloud(manager, null), position);
            base.destroy(type);
        }

        public override void fire()
        {
            base.fire();
        }

        public override bool doesBoundingShapeCollide(Entity target)
        {
            return base.doesBoundingShapeCollide(target);
        }
    }
}
