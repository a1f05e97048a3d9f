/*
 * Adds a configured amount to a named counter in the shared game parameters, creating the counter
 * at zero if it is absent. checkIntegrity reports whether both the 'counter' and 'mod' parameters
 * are present.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
namespace Ikaroids
{
    class AFModCounter : ActionFunction
    {

        public AFModCounter(World world, GameParameters gameParams)
            : base(world, gameParams)
        {
        }


        public override void execute(ParameterSet parameters)
        {
            // Any exception raised while reading parameters or updating the counter is swallowed,
            // so the action then silently does nothing.
            try
            {
                string cKey = parameters.getParameterAsString("counter");
                int mod = parameters.getParameterAsInt("mod");

                if (cKey == null) return;
                // A mod of zero becomes 1, so a zero amount still adds one.
                if (mod == 0) mod = 1;

                if (!gameParams.counters.ContainsKey(cKey))
                    gameParams.counters[cKey] = 0;

                gameParams.counters[cKey] += mod;
            }

            catch (Exception e)
            {

            }
        }

        public override bool checkIntegrity(ParameterSet parameters)
        {
            if (!parameters.isParameterSet("counter") || !parameters.isParameterSet("mod"))
            {
                integrityMessage = "AFModCounter requires parameters 'counter' and 'mod'.";
                return false;
            }

            return true;
        }
    }
}
