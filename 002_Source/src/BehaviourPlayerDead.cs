/*
 * Behaviour attached when a player ship dies. It takes the ship out of play at once and waits the
 * given time. Then it either respawns the ship at its player's spawn point, using up a life, or
 * flags that player as game over. After a respawn the ship stays invulnerable and unable to
 * collide for four seconds while flickering; the behaviour then restores it and marks itself
 * finished.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Ikaroids {
    class BehaviourPlayerDead: BaseBehaviour {
        private double remainingTime;
        private double invulnerableTime;
        private bool respawned;
        private float flashFrequency = 10f;

        /// <summary>
        /// The ship-specific steps are wrapped so that a failure in them still lets the generic
        /// death state below be applied. These steps turn control off, remove time-curve
        /// behaviours, drop each primary weapon's level and show the new level as floating text. A
        /// failure could be, for example, an entity that is not a BasePlayerShip.
        /// </summary>
        public BehaviourPlayerDead(Entity e, double time) : base(e) {
            try {
                BasePlayerShip ship = (BasePlayerShip)e;
                ship.setCanControl(false);

                for (int i = 0; i < e.getBehaviourCount(); i++) {
                    if (e.getBehaviourAt(i).GetType() == typeof(BehaviourTimeCurve)) {
                        e.getBehaviourAt(i).Remove();
                    }
                }

                for (int i = 0; i < ship.getPrimaryWeaponCount(); i++) {
                    ship.getPrimaryWeapon(i).dropWeaponLevelOnDeath();
                }

                // The level is shown as (level - 10) * 10 percent, so a level of 15 reads 'WEAPON
                // LEVEL: 50%'.
                string text = "WEAPON LEVEL: " + ((ship.getPrimaryWeapon(0).getWeaponLevel() - 10) * 10) + "%";

                e.getManager().spawnEntity(new FXPoints(e.getManager(),
                    new ParameterSet(
                        "points", text
                        )), e.getPosition());
                
            }
            catch (Exception ex) {
            }

            this.remainingTime = time;
            this.invulnerableTime = 4d;

            e.setVelocity(Vector2.Zero);
            e.setEnergy(-1f);
            e.setShouldDraw(false);
            e.setCanCollide(false);
            e.setInvulnerable(true);
            e.setHasPhysics(false);
            e.getManager().parameters.resetScorePickups();
        }

        public override void Update(GameTime gameTime) {
            remainingTime -= gameTime.ElapsedGameTime.TotalSeconds;

            if (remainingTime < 0d && !respawned) {
                // The player's slot is this ship's position in the player-ship list, defaulting to
                // 0. The slot selects the entry in playerParameters and the 'spawnPlayerN'
                // reference point, where N is slot + 1. If that point is missing, the ship
                // respawns at the origin.
                int index = 0;
                for (int i = 0; i < entity.getManager().entityByType[(int)EntityType.PlayerShip].Count; i++) {
                    if (entity == entity.getManager().entityByType[(int)EntityType.PlayerShip][i]) {
                        index = i;
                    }
                }

                // Restore entity health and respawn.
                try {
                    BasePlayerShip ship = (BasePlayerShip)entity;

                    if (entity.getManager().parameters.lives > 0) {
                        entity.getManager().parameters.lives--;

                        entity.getManager().parameters.playerParameters[index].gameOver = false;
                        this.respawned = true;
                        ship.setCanControl(true);

                        Vector2 position = Vector2.Zero;
                        if (entity.getManager().getWorld().getStageGeometry().containsReferencePoint("spawnPlayer" + (index + 1))) {
                            position = entity.getManager().getWorld().getStageGeometry().getReferencePoint("spawnPlayer" + (index + 1));
                        }
                        
                        entity.setPosition(position);
                        ship.setHasPhysics(true);
                        entity.setShouldDraw(true);

                        // Respawn flare
                        entity.getManager().spawnEntity(new FXShockwave(entity.getManager(), new ParameterSet(
                            "life", 0.6f,
                            "strength", 10000,
                            "ignoreEntity", entity)), entity.getPosition());
                    }
                    else {
                        // With no lives left, respawned stays false, so this branch runs again on
                        // every frame after the timer expires and keeps gameOver set.
                        entity.getManager().parameters.playerParameters[index].gameOver = true;
                    }
                }
                catch (Exception e) {
                }
            }

            // Finish dead-to-alive transition
            if (respawned) {
                invulnerableTime -= gameTime.ElapsedGameTime.TotalSeconds;
                // Invulnerability and no-collide are reasserted on every frame until the timer
                // ends, then released together.
                this.entity.setInvulnerable(true);
                this.entity.setCanCollide(false);
                // Visibility toggles every 0.1 s. At 3.75 s left, 37.5 % 2 = 1.5 truncates to 1
                // and the ship is hidden; at 3.85 s, 38.5 % 2 = 0.5 truncates to 0 and the ship is
                // drawn.
                if ((int)(invulnerableTime * flashFrequency % 2) == 1) {
                    this.entity.setShouldDraw(false);
                }
                else {
                    this.entity.setShouldDraw(true);
                }

                if (invulnerableTime < 0d) {
                    this.entity.setCanCollide(true);
                    this.entity.setShouldDraw(true);
                    this.entity.setInvulnerable(false);
                    finished = true;
                }
            }

            base.Update(gameTime);
        }
    }
}
