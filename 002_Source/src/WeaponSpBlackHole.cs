/*
 * Special weapon costing 99 energy. Firing it creates a black hole, gives it an expiry behaviour
 * of 10, and spawns it at the owner's position wrapped in an FXSpawn effect.
 */
namespace Ikaroids
{
    class WeaponSpBlackHole : BaseWeapon
    {
        // Constructor //
        public WeaponSpBlackHole(Entity entity) : base(entity)
        {
            this.icon = new Sprite(entity.getManager().parameters.game.Content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("gfx/icons/secondary/black_hole"));
            energyCost = 99;
        }

        public override void fire()
        {
            EnvBlackHole e = new EnvBlackHole(entity.getManager(), null);
            e.addBehaviour(new BehaviourExpires(e, 10));
            // The hole is handed over inside the effect's parameters rather than spawned directly.
            entity.getManager().spawnEntity(new FXSpawn(entity.getManager(), new ParameterSet("spawnEntity", e)), entity.getPosition());
            
            base.fire();
        }
    }
}
