/*
 * Builds a boss enemy from a body sprite and two arm sprites. It uses one simple-bullet weapon and
 * the turret AI, which keeps the ship turned toward the nearest visible player and has it fire
 * within range. All per-frame behaviour is left to the base ship.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;

namespace Ikaroids
{
    class EnemyISBoss01 : BaseEnemyShip
    {
        public EnemyISBoss01(EntityManager manager, ParameterSet initParams)
            : base(manager, initParams)
        {
            Sprite s1 = new Sprite(manager.parameters.game.Content.Load<Texture2D>("gfx/enemies/alien01/boss01_body"), 1, 0.5f);
            spriteList.Add(s1);

            s1 = new Sprite(manager.parameters.game.Content.Load<Texture2D>("gfx/enemies/alien01/boss01_arm_r"), 1, 0.49f);
            // The right and left arms sit 180 units on either side of the body, but the bounding
            // radius below is half the body sprite's width only.
            s1.setOffsetPosition(new Vector2(-180, 0));
            spriteList.Add(s1);

            s1 = new Sprite(manager.parameters.game.Content.Load<Texture2D>("gfx/enemies/alien01/boss01_arm_l"), 1, 0.48f);
            s1.setOffsetPosition(new Vector2(180, 0));
            spriteList.Add(s1);

            boundingRadius = spriteList[0].getWidth() * 0.5f;

            aiPackages.Add(new AIEnemyTurret(this));

            WeaponSimpleBullet w = new WeaponSimpleBullet(this);
            primaryWeapons.Add(w);

            dangerRanking = 100;
            maxHealth = health = 500;
            mass = 100;
            scoreRanking = 500;

            scaleForDifficulty();
        }

        public override void update(GameTime gameTime)
        {
            base.update(gameTime);
        }
    }
}
