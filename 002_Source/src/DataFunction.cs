/*
 * Base for condition functions. It holds the world and game parameters, evaluate defaults to false
 * and checkIntegrity to true, and subclasses override both, setting integrityMessage when
 * validation fails.
 */
using System;

namespace Ikaroids
{
    class DataFunction
    {
        protected World world;
        protected GameParameters gameParams;
        protected string integrityMessage;
        /// <summary>
        /// Read-only view of the last validation message a subclass stored.
        /// </summary>
        public string IntegrityMessage
        {
            get { return this.integrityMessage; }
        }

        // Constructor //
        public DataFunction(World world, GameParameters gameParams)
        {
            this.world = world;
            this.gameParams = gameParams;
        }

        // Methods //
        public virtual Boolean evaluate(ParameterSet parameters, ComparisonType comparison)
        {
            // Overridden by subclasses
            return false;
        }

        public virtual Boolean checkIntegrity(ParameterSet parameters)
        {
            // Overridden by subclasses
            return true;
        }
    }
}
