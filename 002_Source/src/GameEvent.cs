using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;

namespace Ikaroids
{
    // Represents a game event that can trigger one or more actions.
    class GameEvent
    {
        protected List<EventCondition> conditions; // The conditions for this event.
        protected List<EventAction> actions; // The actions to perform should the conditions be met.

        private double interval; // The interval at which this event checks for conditions.
        private double timeRemaining; // The time remaining until next interval.
        private int lives;
        private bool finished;

        // Accessors...
        public int getConditionCount() { return conditions.Count; }
        public EventCondition getCondition(int i) { return conditions[i]; }
        public EventCondition getLastCondition() { return conditions[conditions.Count - 1]; }
        public int getActionCount() { return actions.Count; }
        public EventAction getAction(int i) { return actions[i]; }
        public EventAction getLastAction() { return actions[actions.Count - 1]; }
        public bool isFinished() { return finished; }

        public GameEvent(double interval, int lives)
        {
            this.interval = interval;
            this.timeRemaining = interval;
            this.lives = lives;
            this.finished = false;

            this.conditions = new List<EventCondition>();
            this.actions = new List<EventAction>();
        }

        public void update(GameTime gameTime)
        {
            // Interval and timeRemaining are in seconds.
            timeRemaining -= gameTime.ElapsedGameTime.TotalSeconds;

            if (timeRemaining <= 0)
            {
                bool execute = true;

                // Reset to the full interval whether or not the conditions pass, and overshoot is
                // dropped: with interval 1.0 and a 1.3 s frame, the next check comes 1.0 s later,
                // not 0.7 s.
                timeRemaining = interval;

                // Check all conditions...
                for (int i = 0; i < conditions.Count; i++)
                {
                    if (conditions[i].evaluate() == false)
                    {
                        execute = false;
                        break;
                    }
                }

                if (execute)
                {
                    // Check life count...
                    if (lives > -1)
                    {
                        lives--; // Lives of minus 1 represent running forever...
                        if (lives <= 0)
                            finished = true;
                    }

                    // Execute all actions...
                    for (int i = 0; i < actions.Count; i++)
                    {
                        actions[i].execute();
                    }
                }
            }
        }

        public void addAction(EventAction action)
        {
            actions.Add(action);
        }

        public void addCondition(EventCondition condition)
        {
            conditions.Add(condition);
        }
    }
}
