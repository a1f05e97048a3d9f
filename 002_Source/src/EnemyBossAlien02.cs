/*
 * Defines a boss with four stacked sprites and a five-point collision polygon on its base sprite.
 * Its movement comes from AIEnemyDriftToPlayer, and its five pattern weapons are all given one
 * fire sequence. The sequence widens a three-bullet spread in five steps, uses each step three
 * times, and closes with six null entries.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Ikaroids
{
    class EnemyBossAlien02 : BaseEnemyShip
    {
        public EnemyBossAlien02(EntityManager manager, ParameterSet initParams)
            : base(manager, initParams)
        {
            spriteList.Add(new Sprite(
                    manager.parameters.game.Content.Load<Texture2D>("gfx/enemies/alien02/boss/back"),
                    1, 0.5f));
            spriteList.Add(new Sprite(
                    manager.parameters.game.Content.Load<Texture2D>("gfx/enemies/alien02/boss/base"),
                    1, .4999f));
            spriteList.Add(new Sprite(
                    manager.parameters.game.Content.Load<Texture2D>("gfx/enemies/alien02/boss/pupil"),
                    1, .4998f));
            Sprite coverSprite = new Sprite(
                    manager.parameters.game.Content.Load<Texture2D>("gfx/enemies/alien02/boss/cover"),
                    1, .4997f);
            // The cover is offset 86 units on y from the position the other sprites share.
            coverSprite.setOffsetPosition(new Vector2(0, 86));
            spriteList.Add(coverSprite);

            // Every sprite's bounding shape is cleared first, so the polygon set next on the base
            // sprite is the only shape left.
            for (int i = 0; i < spriteList.Count; i++)
            {
                spriteList[i].setBoundingShape(null);
            }

            // The ten floats are read as five x,y points: (166, 0), (328, 225), (240, 405), (90,
            // 405) and (0, 225).
            spriteList[1].setBoundingShape(new PrimitiveShape(new float[10]{
                166, 0,
                328, 225,
                240, 405,
                90, 405,
                0, 225
                }));


            setRotation(new Vector2(0, 1));
            this.engineForce = 10000;
            aiPackages.Add(new AIEnemyDriftToPlayer(this));
            this.firesForwards = false;

            // Same danger ranking as the first alien boss, but more health (10000) and a higher
            // score (200000).
            dangerRanking = 1000;
            maxHealth = health = 10000;
            rotationSpeed = 0f;
            mass = 50;
            scoreRanking = 200000;
            canCollide = true;
            // scale is set after the sprites and before boundingRadius, which takes the back
            // sprite's width.
            scale = 1.5f;

            this.boundingRadius = spriteList[0].getWidth();

            initWeapons();

            // scaleForDifficulty runs last, after health, score and weapons are set.
            scaleForDifficulty();
        }

        public void initWeapons()
        {
            FirePattern fireEntryCollection = new FirePattern();

            // Create a set of FirePatternEntries
            FirePatternEntry fpe00 = new FirePatternEntry();
            // In each entry the first argument is mirrored: positive with x offset -10, negative
            // with x offset 10, around a middle bullet at 0. The values 600 and 2.5 stay fixed.
            fpe00.bullets.Add(new PatternBullet(0.2f,
                new Vector2(-10, 0), 600, 2.5f));
            fpe00.bullets.Add(new PatternBullet(0f,
                new Vector2(0, 0), 600, 2.5f));
            fpe00.bullets.Add(new PatternBullet(-0.2f,
                new Vector2(10, 0), 600, 2.5f));

            // fpe01 to fpe04 widen the outer value by 0.2 each step: 0.4, 0.6, 0.8, then 1.
            FirePatternEntry fpe01 = new FirePatternEntry();
            fpe01.bullets.Add(new PatternBullet(0.4f,
                new Vector2(-10, 0), 600, 2.5f));
            fpe01.bullets.Add(new PatternBullet(0f,
                new Vector2(0, 0), 600, 2.5f));
            fpe01.bullets.Add(new PatternBullet(-0.4f,
                new Vector2(10, 0), 600, 2.5f));

            FirePatternEntry fpe02 = new FirePatternEntry();
            fpe02.bullets.Add(new PatternBullet(0.6f,
                new Vector2(-10, 0), 600, 2.5f));
            fpe02.bullets.Add(new PatternBullet(0f,
                new Vector2(0, 0), 600, 2.5f));
            fpe02.bullets.Add(new PatternBullet(-0.6f,
                new Vector2(10, 0), 600, 2.5f));

            FirePatternEntry fpe03 = new FirePatternEntry();
            fpe03.bullets.Add(new PatternBullet(0.8f,
                new Vector2(-10, 0), 600, 2.5f));
            fpe03.bullets.Add(new PatternBullet(0f,
                new Vector2(0, 0), 600, 2.5f));
            fpe03.bullets.Add(new PatternBullet(-0.8f,
                new Vector2(10, 0), 600, 2.5f));

            FirePatternEntry fpe04 = new FirePatternEntry();
            fpe04.bullets.Add(new PatternBullet(1f,
                new Vector2(-10, 0), 600, 2.5f));
            fpe04.bullets.Add(new PatternBullet(0f,
                new Vector2(0, 0), 600, 2.5f));
            fpe04.bullets.Add(new PatternBullet(-1f,
                new Vector2(10, 0), 600, 2.5f));

            // Make an attack sequence chart
            fireEntryCollection.entries.Add(fpe00);
            fireEntryCollection.entries.Add(fpe00);
            fireEntryCollection.entries.Add(fpe00);
            fireEntryCollection.entries.Add(fpe01);
            fireEntryCollection.entries.Add(fpe01);
            fireEntryCollection.entries.Add(fpe01);
            fireEntryCollection.entries.Add(fpe02);
            fireEntryCollection.entries.Add(fpe02);
            fireEntryCollection.entries.Add(fpe02);
            fireEntryCollection.entries.Add(fpe03);
            fireEntryCollection.entries.Add(fpe03);
            fireEntryCollection.entries.Add(fpe03);
            fireEntryCollection.entries.Add(fpe04);
            fireEntryCollection.entries.Add(fpe04);
            fireEntryCollection.entries.Add(fpe04);
            fireEntryCollection.entries.Add(null);
            fireEntryCollection.entries.Add(null);
            fireEntryCollection.entries.Add(null);
            fireEntryCollection.entries.Add(null);
            fireEntryCollection.entries.Add(null);
            fireEntryCollection.entries.Add(null);

            // Create left and right beams
            WeaponPattern leftBeam = new WeaponPattern(this);
            // The two beams sit at ±0.6 and reload every 0.25 seconds.
            leftBeam.setReloadTime(0.25f);
            leftBeam.setOffsetRotation(0.6f);
            leftBeam.setFirePattern(fireEntryCollection);
            primaryWeapons.Add(leftBeam);

            WeaponPattern rightBeam = new WeaponPattern(this);
            rightBeam.setReloadTime(0.25f);
            rightBeam.setOffsetRotation(-0.6f);
            rightBeam.setFirePattern(fireEntryCollection);
            primaryWeapons.Add(rightBeam);

            // The side guns sit at ±2.1 and the front gun at -3.14, close to half a turn, and all
            // three reload every 0.15 seconds. All five weapons are handed the same
            // fireEntryCollection.
            WeaponPattern leftGun = new WeaponPattern(this);
            leftGun.setReloadTime(0.15f);
            leftGun.setOffsetRotation(2.1f);
            leftGun.setFirePattern(fireEntryCollection);
            primaryWeapons.Add(leftGun);

            WeaponPattern rightGun = new WeaponPattern(this);
            rightGun.setReloadTime(0.15f);
            rightGun.setOffsetRotation(-2.1f);
            rightGun.setFirePattern(fireEntryCollection);
            primaryWeapons.Add(rightGun);

            WeaponPattern frontGun = new WeaponPattern(this);
            frontGun.setReloadTime(0.15f);
            frontGun.setOffsetRotation(-3.14f);
            frontGun.setFirePattern(fireEntryCollection);
            primaryWeapons.Add(frontGun);
        }

        public override void update(GameTime gameTime)
        {
            base.update(gameTime);
        }

        public override void Draw(SpriteBatch spriteBatch, GameTime gameTime)
        {
            base.Draw(spriteBatch, gameTime);
        }

        public override void destroy(DamageType type)
        {
            // An explosion cloud spawns at the boss position before the base destroy runs.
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
