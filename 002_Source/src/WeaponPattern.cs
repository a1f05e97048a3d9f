/*
 * A weapon that steps through a list of volleys. Each fire() call plays the next entry and wraps
 * back to the start, and a null entry is a silent step. Each bullet in a volley is placed and
 * aimed relative to the shooter's spawn position and facing. The preset methods clear the list and
 * refill it, and setFirePattern swaps in a whole pattern.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Ikaroids
{
    /// <summary>
    /// One bullet in a volley. The rotation is added to the shooter's facing angle, and the offset
    /// is in the shooter's frame, with Y along the facing and X sideways. Speed and life are passed
    /// to SimpleBullet.
    /// </summary>
    class PatternBullet
    {
        public float rotation;
        public Vector2 offset;
        public float speed;
        public float life;

        public PatternBullet(float rotation, Vector2 offset, float speed, float life)
        {
            this.rotation = rotation;
            this.offset = offset;
            this.speed = speed;
            this.life = life;
        }
    }

    class FirePatternEntry
    {
        public List<PatternBullet> bullets;

        public FirePatternEntry()
        {
            bullets = new List<PatternBullet>();
        }
    }

    /// <summary>
    /// Entries play in list order and wrap around; null entries are allowed and fire nothing.
    /// </summary>
    class FirePattern
    {
        public List<FirePatternEntry> entries;

        public FirePattern()
        {
            entries = new List<FirePatternEntry>();
        }
    }

    class WeaponPattern : BaseWeapon
    {
        /// <summary>
        /// Index of the entry the next fire() call will use; it persists between calls.
        /// </summary>
        private int currentPatternEntry;
        private FirePattern firePattern;
        private Texture2D txBullet;

        public WeaponPattern(Entity entity)
            : base(entity)
        {
            firePattern = new FirePattern();
            currentPatternEntry = 0;
            // Laser bolts are the default bullet texture; setBulletTexture can replace it.
            txBullet = entity.getManager().parameters.game.Content.Load<Texture2D>("gfx/bullets/laserbolt");
        }

        public void setBulletTexture(Texture2D texture)
        {
            txBullet = texture;
        }

        public void setDefaultFirePattern()
        {
            // The list is cleared first, so the preset replaces the old entries instead of being
            // appended to them.
            firePattern.entries.Clear();
            FirePatternEntry f1 = new FirePatternEntry();
            f1.bullets.Add(new PatternBullet(0, new Vector2(-50, 0), 500.0f, 1.5f));
            f1.bullets.Add(new PatternBullet(0, new Vector2(50, 0), 500.0f, 1.5f));
            FirePatternEntry f2 = new FirePatternEntry();
            f2.bullets.Add(new PatternBullet(0, new Vector2(0, 0), 500.0f, 1.5f));

            // The same f1 and f2 objects are reused. Six calls give a pair 50 units either side,
            // one centre bullet, the pair again, one centre bullet, then two silent steps: 6
            // bullets over 4 shots.
            firePattern.entries.Add(f1);
            firePattern.entries.Add(f2);
            firePattern.entries.Add(f1);
            firePattern.entries.Add(f2);
            firePattern.entries.Add(null);
            firePattern.entries.Add(null);
        }

        public void setStandardFirePattern01()
        {
            firePattern.entries.Clear();
            FirePatternEntry f1 = new FirePatternEntry();
            f1.bullets.Add(new PatternBullet(0, new Vector2(-50, 0), 500.0f, 1.5f));
            f1.bullets.Add(new PatternBullet(0, new Vector2(50, 0), 500.0f, 1.5f));
            FirePatternEntry f2 = new FirePatternEntry();
            f2.bullets.Add(new PatternBullet(0, new Vector2(0, 0), 500.0f, 1.5f));

            // The same alternation as the default pattern, but without the silent steps, so it
            // fires on every call.
            firePattern.entries.Add(f1);
            firePattern.entries.Add(f2);
            firePattern.entries.Add(f1);
            firePattern.entries.Add(f2);
        }

        /// <summary>
        /// fire pattern in spray format
        /// </summary>
        public void setStandardFirePattern02()
        {
            firePattern.entries.Clear();
            FirePatternEntry spray = new FirePatternEntry();
            spray.bullets.Add(new PatternBullet(-2.5f, new Vector2(0, 0), 800.0f, 1.9f));
            spray.bullets.Add(new PatternBullet(-2.0f, new Vector2(0, 0), 800.0f, 1.9f));
            spray.bullets.Add(new PatternBullet(-1.8f, new Vector2(0, 0), 800.0f, 1.9f));
            spray.bullets.Add(new PatternBullet(-1.0f, new Vector2(0, 0), 800.0f, 1.9f));
            spray.bullets.Add(new PatternBullet(-0.5f, new Vector2(0, 0), 800.0f, 1.9f));
            spray.bullets.Add(new PatternBullet( 0.0f, new Vector2(0, 0), 800.0f, 1.9f));
            spray.bullets.Add(new PatternBullet(0.5f, new Vector2(0, 0), 800.0f, 1.9f));
            spray.bullets.Add(new PatternBullet(1.0f, new Vector2(0, 0), 800.0f, 1.9f));
            spray.bullets.Add(new PatternBullet(1.8f, new Vector2(0, 0), 800.0f, 1.9f));
            spray.bullets.Add(new PatternBullet(2.0f, new Vector2(0, 0), 800.0f, 1.9f));
            spray.bullets.Add(new PatternBullet(2.5f, new Vector2(0, 0), 800.0f, 1.9f));
            FirePatternEntry spray2 = new FirePatternEntry();
            spray2.bullets.Add(new PatternBullet(-2.5f, new Vector2(0, 0), 800.0f, 1.9f));
            spray2.bullets.Add(new PatternBullet(-1.8f, new Vector2(0, 0), 800.0f, 1.9f));
            spray2.bullets.Add(new PatternBullet(-1.0f, new Vector2(0, 0), 800.0f, 1.9f));
            spray2.bullets.Add(new PatternBullet(-0.5f, new Vector2(0, 0), 800.0f, 1.9f));
            spray2.bullets.Add(new PatternBullet( 0.0f, new Vector2(0, 0), 800.0f, 1.9f));
            spray2.bullets.Add(new PatternBullet(0.5f, new Vector2(0, 0), 800.0f, 1.9f));
            spray2.bullets.Add(new PatternBullet(1.8f, new Vector2(0, 0), 800.0f, 1.9f));
            spray2.bullets.Add(new PatternBullet(2.5f, new Vector2(0, 0), 800.0f, 1.9f));

            // Spray has 11 bullets and spray2 has 8. The cycle is three sprays, a pause, three
            // spray2, then two pauses: 57 bullets over 9 calls.
            firePattern.entries.Add(spray);
            firePattern.entries.Add(spray);
            firePattern.entries.Add(spray);
            firePattern.entries.Add(null);
            firePattern.entries.Add(spray2);
            firePattern.entries.Add(spray2);
            firePattern.entries.Add(spray2);
            firePattern.entries.Add(null);
            firePattern.entries.Add(null);
        }

        public void setFirePattern(FirePattern pattern)
        {
            firePattern = pattern;
        }

        /// <summary>
        /// fire the weapon
        /// </summary>
        public override void fire()
        {
            // With no firing direction, the method returns without advancing the pattern or
            // calling base.fire.
            if (entity.getFiringDirection() == Vector2.Zero)
            {
                return;
            }

            // The current entry is read before the index advances. With 6 entries, index 5 wraps
            // to 0.
            FirePatternEntry e = firePattern.entries[currentPatternEntry];
            currentPatternEntry = (currentPatternEntry + 1) % firePattern.entries.Count;

            // fire iff the pattern allows it
            if (e != null)
            {
                // the variable to determine if this is friendly or enemy ship
                bool isFriendly = entity.getEntityType() == EntityType.PlayerShip ? true : false;
                Vector2 spawnPos = getSpawnPosition();
                Vector2 spawnDir = getSpawnFacing();

                // An ArgumentException stops the rest of this volley, but base.fire still runs
                // afterward.
                try
                {
                    for (int i = 0; i < e.bullets.Count; i++)
                    {
                        // determine the offset
                        Vector2 n = new Vector2((spawnDir.Y), (-spawnDir.X));

                        // The offset is mapped into world space. Facing (1,0) gives n = (0,-1), so
                        // offset (-50,0) lands at (0,50) and (50,0) at (0,-50), placing a pair 100
                        // apart across the line of fire.
                        Vector2 o = e.bullets[i].offset.Y * spawnDir + e.bullets[i].offset.X * n;
                        Vector2 p = spawnPos + o;
                        // The bullet's angle is the facing angle plus its pattern rotation, turned
                        // back into a direction vector.
                        Vector2 q = Util.RotationToVector2(Util.Vector2ToRotation(spawnDir) + e.bullets[i].rotation);
                        SimpleBullet b = new SimpleBullet(entity.getManager(), isFriendly, txBullet,
                            q, e.bullets[i].speed, e.bullets[i].life, 10.0f);

                        b.setRotation(q);

                        // Each bullet inherits 20% of the shooter's velocity; a shooter moving at
                        // (100,0) adds (20,0).
                        b.setVelocity(b.getVelocity() + entity.getVelocity() * 0.2f);
                        if (!isFriendly)
                        {
                            // Enemy bullets are tinted red and given danger ranking 1.
                            b.getSpriteAt(0).setColor(new Color(1, 0.2f, 0.3f));
                            b.setDangerRanking(1);
                        }
                        entity.getManager().spawnEntity(b, p);
                    }
                }
                catch (ArgumentException)
                {
                    // ignore exception
                }

                // Only non-null entries reach base.fire; silent steps skip it.
                base.fire();
            }
        }
    }
}
