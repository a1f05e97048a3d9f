/*
 * Records one collision between two entities, together with the sprite of each, and answers
 * whether a given pair took part in it.
 */
namespace Ikaroids
{
    class CollisionRecord
    {
        public Entity entity1;
        public Sprite sprite1;
        public Entity entity2;
        public Sprite sprite2;

        public CollisionRecord(Entity e1, Sprite s1, Entity e2, Sprite s2) {
            entity1 = e1;
            sprite1 = s1;
            entity2 = e2;
            sprite2 = s2;
        }

        public bool isCollisionBetween(Entity e1, Entity e2)
        {
            // Matches the pair in either order.
            if ((entity1 == e1 && entity2 == e2)
                || (entity1 == e2 && entity2 == e1))
            {
                return true;
            }
            return false;
        }
    }

}
