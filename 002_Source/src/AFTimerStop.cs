using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Ikaroids
{
    /// <summary>
    /// Stops a timer.
    /// 
    /// Parameters:
    /// --timer the name of the timer to stop. This should be a globally unique timer name.
    /// </summary>
    class AFTimerStop : ActionFunction
    {
		/// <summary>
        /// Constructs the action function.
        /// </summary>
        /// <param name="world">reference to the world.</param>
        /// <param name="gameParams">reference to the game state.</param>
        public AFTimerStop(World world, GameParameters gameParams)
            : base(world, gameParams)
        {
        }

	
        /// <summary>
        /// Stops a timer.
        /// </summary>
        /// <param name="parameters">parameters to evaluate. A timer parameter should be supplied.</param>
		public override void execute(ParameterSet parameters)
        {
            // Any exception from reading the parameter or removing the timer is swallowed, so a
            // failed stop never reaches the caller.
            try
            {
                string timer = parameters.getParameterAsString("timer");
                // A missing timer name makes this a no-op instead of an error.
                if (timer == null)
                {
                    return;
                }

                //stop the timer.
                gameParams.removeTimer(timer); //it will just reset, so remove it. can't let it go past the max number!
				
            }
            catch (Exception e)
            {

            }
        }


       /// <summary>
        /// Integrity checks a parameter set.
        /// </summary>
        /// <param name="parameters">the parameters to evaluate.</param>
        /// <returns>whether or not the parameter set is adequately constructed.</returns>
        public override bool checkIntegrity(ParameterSet parameters)
        {
            // Only presence is checked here; execute still guards against a null value.
            if (parameters.isParameterSet("timer") == false)
            {
                integrityMessage = "AFTimerStop requires parameter 'timer'.";
                return false;
            }
            return true;
        }

    }
}
