/*
 * Action that resets a named game timer. execute reads the 'timer' parameter and passes it to
 * GameParameters.resetTimer, and checkIntegrity reports an error when that parameter is missing.
 */
using System;

namespace Ikaroids
{
    class AFTimerRestart : ActionFunction
    {
        public AFTimerRestart(World world, GameParameters gameParams)
            : base(world, gameParams)
        {
        }

        public override void execute(ParameterSet parameters)
        {
            try
            {
                string timer = parameters.getParameterAsString("timer");
                // A missing timer name, or any exception from the lookup or the reset, ends the
                // action silently with nothing changed.
                if (timer == null)
                    return;

                gameParams.resetTimer(timer);
            }
            catch (Exception)
            {
            }
        }

        public override bool checkIntegrity(ParameterSet parameters)
        {
            if (parameters.isParameterSet("timer") == false)
            {
                this.integrityMessage = "AFTimerRestart requires parameter 'timer'.";
                return false;
            }
            else
                return true;
        }
    }
}
