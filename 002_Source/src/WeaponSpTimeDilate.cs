using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Ikaroids {
    /// <summary>
    /// Weapon that slows down time.
    /// </summary>
    class WeaponSpTimeDilate : BaseWeapon {

        /// <summary>
        /// Initialise.
        /// </summary>
        /// <param name="entity"></param>
        public WeaponSpTimeDilate(Entity entity)
            : base(entity) {
            this.icon = new Sprite(entity.getManager().parameters.game.Content.Load<Texture2D>("gfx/icons/secondary/timedilate"), 1);
            this.energyCost = 99;
        }

        /// <summary>
        /// Apply a time curve behaviour to the entity.
        /// </summary>
        public override void fire() {
            // Fires only while time runs at normal speed, so dilations cannot stack. Otherwise
            // neither the behaviour nor base.fire runs.
            if (this.entity.getManager().getWorld().getTimeMultiplier() == 1) {
                this.entity.addBehaviour(new BehaviourTimeCurve(this.entity, 0.4f, 0.3f, 2.5));
                base.fire();
            }
        }

    }
}
