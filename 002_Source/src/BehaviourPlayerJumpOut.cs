/*
 * Behaviour that removes a player ship from play while recording that the player left the game
 * alive. It turns control off, sets leftGameAlive for the ship's slot in the player-ship list
 * (slot 0 if the ship is not found), then hides the ship and makes it invulnerable and unable to
 * collide. Its Update does nothing beyond the base behaviour.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Ikaroids;

namespace Ikaroids {
    class BehaviourPlayerJumpOut : BaseBehaviour {

        public BehaviourPlayerJumpOut(Entity e) : base(e) {
            try {
                BasePlayerShip ship = (BasePlayerShip)e;
                ship.setCanControl(false);

                int index = 0;
                for (int i = 0; i < e.getManager().entityByType[(int)EntityType.PlayerShip].Count; i++) {
                    if (e.getManager().entityByType[(int)EntityType.PlayerShip][i] == e) {
                        index = i;
                    }
                }

                e.getManager().parameters.playerParameters[index].leftGameAlive = true;
            }
            catch (Exception ex) {
            }

            e.setEnergy(-1f);
            e.setShouldDraw(false);
            e.setCanCollide(false);
            e.setInvulnerable(true);
        }

        public override void Update(GameTime gameTime) {
            base.Update(gameTime);
        }
    }
}
