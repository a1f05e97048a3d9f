/*
 * Defines a boss turret that uses one sprite drawn at double scale and AIEnemyTurretSpray. It
 * fires a level 6 simple bullet every 0.175 seconds and has physics turned off.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Ikaroids
{
    class EnemyBossRebelTurret : BaseEnemyShip
    {   
        public EnemyBossRebelTurret(EntityManager manager, ParameterSet initParams)
            : base(manager, initParams)
        {
            Sprite spriteBase = new Sprite(
                    manager.parameters.game.Content.Load<Texture2D>("gfx/enemies/rebel/boss/turret"),
                    1, .4999f);
            spriteList.Add(spriteBase);

            aiPackages.Add(new AIEnemyTurretSpray(this));
            setScale(2);

            // The radius is 1.4 times the sprite width, taken after setScale(2).
            this.boundingRadius = spriteBase.getWidth() * 1.4f;
            
            BaseWeapon weapon = new WeaponSimpleBullet(this);
            weapon.setWeaponLevel(6);
            weapon.setReloadTime(0.175f);
            primaryWeapons.Add(weapon);

            dangerRanking = 100;
            maxHealth = health = 1500;
            mass = 10;
            scoreRanking = 10000;
            this.hasPhysics = false;

            // scaleForDifficulty runs after health and the weapon are set, so it sees their final
            // values.
            scaleForDifficulty();
        }

        public override void update(GameTime gameTime)
        {
            base.update(gameTime);
        }
    }
}
