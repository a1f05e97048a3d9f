using Microsoft.Xna.Framework;

namespace Ikaroids
{
    /// <summary>
    /// Holder for a weapon's firing numbers. Fields are public, so they can be changed after
    /// construction.
    /// </summary>
    class WeaponStatistics
    {
        //time between shots
        public float reloadTime;
        //number of bullets fired at a time
        public int bulletCount;
        //speed of bullets
        public float bulletSpeed;
        //life of bullets
        public float bulletLife;
        public float bulletDamage;

        public float specificValue01;
        public float specificValue02;

        private static float MIN_RELOAD_TIME = 0.035f;

        /// <summary>
        /// The shorter overloads chain here, passing 0 for any missing specific value. For example,
        /// (0.2f, 3, 600f, 1.5f, 10f) gives specificValue01 = specificValue02 = 0.
        /// </summary>
        public WeaponStatistics(float reload, int bullets, float speed, float life, float damage, float specific01, float specific02)
        {
            reloadTime = reload;
            bulletCount = bullets;
            bulletSpeed = speed;
            bulletLife = life;
            bulletDamage = damage;
            specificValue01 = specific01;
            specificValue02 = specific02;
        }

        /// <summary>
        /// This constructor will just give 0 for specValue02
        /// </summary>
        public WeaponStatistics(float reload, int bullets, float speed, float life, float damage, float specific01)
            : this(reload, bullets, speed, life, damage, specific01, 0)
        {
        }

        /// <summary>
        /// This constructor will just give 0 for specValue02 and 0 for specValue01
        /// </summary>
        public WeaponStatistics(float reload, int bullets, float speed, float life, float damage)
            :this(reload, bullets, speed, life, damage, 0, 0)
        {
        }

    }
}
