/*
 * Plays a spawn-in effect that precedes an entity's arrival. It copies that entity's type, wave
 * label, tag, mass and danger ranking, grows two sprites from nothing over the spawn time, then on
 * its first fade update passes the real entity to manager.spawnEntity at its own position. It
 * fades out over 0.5 seconds and then marks itself garbage. Without a spawnEntity parameter it
 * marks itself garbage immediately.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Ikaroids
{
    class FXSpawn : Entity
    {
        private Entity entityToSpawn;
        private double totalSpawnTime;
        private double timeToSpawn;
        private double totalFadeTime;
        private double timeToFade;
        private float fgMaxAlpha;
        private float bgMaxAlpha;
        private bool childSpawned;

        public FXSpawn(EntityManager manager, ParameterSet initParams) : base(manager, initParams)
        {
            spriteList.Add(new Sprite(
                manager.parameters.game.Content.Load<Texture2D>("gfx/fx/spawn_bg"), 1, 0.901f));
            spriteList.Add(new Sprite(
                manager.parameters.game.Content.Load<Texture2D>("gfx/fx/spawn_fg"), 1, 0.900f));

            spriteList[0].setColor(Color.Transparent);
            spriteList[0].setScale(0);
            // Only the background gets a random starting rotation between 0 and 2π.
            spriteList[0].setRotation((float)(manager.getRandom().NextDouble() * System.Math.PI * 2));
            spriteList[1].setColor(Color.Transparent);
            spriteList[1].setScale(0);
            if (initParams != null)
            {
                entityToSpawn = (initParams.isParameterSet("spawnEntity")) ? (Entity)initParams.getParameterAsObject("spawnEntity") : null;
                // The spawn time defaults to 1.2 seconds when no life parameter is given.
                totalSpawnTime = timeToSpawn = (initParams.isParameterSet("life")) ? initParams.getParameterAsDouble("life") : 1.2;
            }
            else
            {
                // With no parameters, the effect is hidden and marked garbage. The fade total is
                // overwritten with 0.5 just below, and the null entity then takes the early
                // return.
                totalSpawnTime = 999;
                totalFadeTime = 999;
                this.shouldDraw = false;
                shouldGarbage();
            }
            totalFadeTime = timeToFade = 0.5;
            fgMaxAlpha = 1f;
            bgMaxAlpha = 0.6f;
            hasPhysics = false;
            canCollide = false;

            if (entityToSpawn == null)
            {
                shouldGarbage();
                // A large timeToSpawn keeps update in the growing branch, so the fade branch that
                // calls spawnEntity is never reached for a missing entity.
                timeToSpawn = 100;
                return;
            }

            // Copies the pending entity's identity onto the effect, so code that reads these
            // values sees it as that entity while it waits.
            entityType = entityToSpawn.getEntityType();
            waveLabel = entityToSpawn.getWaveLabel();
            tag = entityToSpawn.getTag();
            mass = entityToSpawn.getMass();
            dangerRanking = entityToSpawn.getDangerRanking();

            this.canCollide = false;
            this.invulnerable = true;
            this.childSpawned = false;


        }

        public override void update(GameTime gameTime)
        {
            if (timeToSpawn > 0)
            {
                // A zero life is raised to 0.01 to avoid dividing by zero.
                if (totalSpawnTime == 0) totalSpawnTime = 0.01f;
                timeToSpawn -= gameTime.ElapsedGameTime.TotalSeconds;
                // Runs from 0 toward 1. With a life of 1.2, after 0.3 seconds perc is 0.25, giving
                // a scale of 0.25, background alpha 0.15 and foreground alpha 0.25.
                float perc = (float)((totalSpawnTime - timeToSpawn) / totalSpawnTime);
                spriteList[0].setScale(perc);
                spriteList[0].setColor(new Color(Color.White, bgMaxAlpha * perc));
                spriteList[1].setScale(perc);
                spriteList[1].setColor(new Color(Color.White, fgMaxAlpha * perc));
            }
            else if (timeToFade > 0)
            {
                if (totalFadeTime == 0) totalFadeTime = 0.01f;
                timeToFade -= gameTime.ElapsedGameTime.TotalSeconds;
                // During the fade, the background scale grows from 1 to 2 while the foreground
                // scale shrinks to 0, and both fade to transparent. Halfway through a 0.5-second
                // fade, perc is 0.5, so the background is at scale 1.5 and alpha 0.3, and the
                // foreground is at scale 0.5.
                float perc = (float)((totalFadeTime - timeToFade) / totalFadeTime);
                float oposite = System.Math.Max(1 - perc, 0);
                spriteList[0].setColor(new Color(Color.White, oposite * bgMaxAlpha));
                spriteList[1].setColor(new Color(Color.White, oposite * fgMaxAlpha));
                spriteList[0].setScale(1 + perc);
                spriteList[1].setScale(oposite);

                // The flag makes the real entity spawn exactly once, on the first frame of the
                // fade.
                if (!childSpawned)
                {
                    manager.spawnEntity(entityToSpawn, position);
                    childSpawned = true;
                }

            }
            else
            {
                // Reached only after both timers have run out.
                shouldGarbage();
            }
            base.update(gameTime);
        }
        /// <summary>
        /// Draws the background sprite first and then the foreground, both centred on the effect's
        /// position.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch, GameTime gameTime)
        {
            for (int i = 0; i < spriteList.Count; i++)
            {
                spriteList[i].draw(spriteBatch, position);
            }
        }
    }
}
