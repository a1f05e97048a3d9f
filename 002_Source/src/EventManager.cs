/*
 * Owns the list of active game events, advances every one of them on each Update, and drops each
 * event that reports itself finished.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Ikaroids {
    class EventManager {

        private World world;
        private GameParameters parameters;

        private List<GameEvent> events;
        
        public EventManager(World world, GameParameters gameParams) {
            this.parameters = gameParams;
            this.world = world;
            this.events = new List<GameEvent>();
        }

        public void AddEvent(GameEvent e) {
            this.events.Add(e);
        }

        public int GetEventCount() {
            return this.events.Count;
        }

        /// <summary>
        /// An index at or past the end returns null instead of throwing; a negative index still
        /// goes to the list indexer and throws there.
        /// </summary>
        public GameEvent GetEvent(int i) {
            if (i < events.Count)
                return events[i];
            return null;
        }

        public void ClearEvents() {
            this.events.Clear();
        }

        /// <summary>
        /// Every event is updated before any is removed, so an event that finishes this frame still
        /// gets its update. The removal pass steps i back after each RemoveAt so that no element is
        /// skipped.
        /// </summary>
        public void Update(GameTime gameTime) {
            for (int i = 0; i < events.Count; i++) {
                this.events[i].update(gameTime);
            }

            for (int i = 0; i < events.Count; i++) {
                if (events[i].isFinished()) {
                    this.events.RemoveAt(i);
                    i--;
                }
            }
        }
    }
}
