/*
 * Action that, once triggered, reads a 'counter' name and an integer 'value' from its parameters
 * and writes that value under the name in the shared game parameters' counters. checkIntegrity
 * reports any definition that lacks either parameter.
 */
using System;

namespace Ikaroids
{
    class AFSetCounter : ActionFunction
    {
        public AFSetCounter(World world, GameParameters gameParams) : base (world, gameParams) { }

        public override void execute(ParameterSet parameters)
        {
            try
            {
                String counter = parameters.getParameterAsString("counter");
                int value = parameters.getParameterAsInt("value");
                // A missing counter name ends the action without touching any counter.
                if (counter == null)
                    return;
                // Assigning through the indexer replaces any earlier value stored under the same
                // name.
                gameParams.counters[counter] = value;
            }
            catch (System.Exception)
            {
                // Failures while reading the parameters or storing the value are swallowed, so a
                // bad action does nothing instead of propagating an exception.
                return;
            }
        }

        public override bool checkIntegrity(ParameterSet parameters)
        {
            // Make sure everything is set
            if (!parameters.isParameterSet("counter")
                 || !parameters.isParameterSet("value"))
            {
                integrityMessage = "AFSetCounter requires parameters 'counter' and 'value'.";
                return false;
            }

            // Success
            return true;
        }
    }
}
