using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Ikaroids
{
    /// <summary>
    /// This data function evaluates the value of a timer and compares it with a value.
    /// 
    /// parameters are:
    /// --timer the timer name
    /// --compareValue the value to compare the timer with.
    /// </summary>
    class DFTimer : DataFunction
    {
        /// <summary>
        /// Constructs the data function.
        /// </summary>
        /// <param name="world">reference to the world.</param>
        /// <param name="gameParams">data against which to restrict game functions, like score.</param>
        public DFTimer(World world, GameParameters gameParams)
            : base( world,  gameParams)
        {
        }

		/// <summary>
        /// Compare the value of a timer.
        /// </summary>
        /// <param name="parameters">parameters to evaluate.</param>
        /// <param name="comparison">the type of comparison.</param>
        /// <returns>true if the comparison holds for this timer.</returns>
        public override bool evaluate(ParameterSet parameters, ComparisonType comparison)
        {
            try
            {
                string timer = parameters.getParameterAsString("timer");
                double compare = parameters.getParameterAsDouble("compareValue");

                // A null name or a timer that does not exist reads as 0. After AFTimerStop removes
                // a timer, "LessThan 5" holds and "MoreThan 0" does not.
                double value = 0.0;

                if (timer !=null && gameParams.timers.ContainsKey(timer)==true)
                {
                    value = gameParams.timers[timer];
                }

                switch (comparison)
                {
                    // This is exact floating-point equality: the timer only matches if it equals
                    // compareValue exactly.
                    case ComparisonType.EqualTo: return (value == compare);
                    case ComparisonType.LessThan: return (value < compare);
                    case ComparisonType.MoreThan: return (value > compare);
                    case ComparisonType.NotEqualTo: return (value != compare);
                    // An unrecognised comparison type falls through to false, as does any
                    // exception in the block, even for NotEqualTo.
                    default: break;
                }
            }
            catch (Exception e)
            {

            }

            return false;
        }

        /// <summary>
        /// Integrity checks a parameter set.
        /// </summary>
        /// <param name="parameters">the parameters to evaluate.</param>
        /// <returns>whether or not the parameter set is adequately constructed as an instance of this data function.</returns>
        public override bool checkIntegrity(ParameterSet parameters)
        {
            // Only presence is checked; the values themselves are not validated here.
            if (parameters.isParameterSet("compareValue") == false || parameters.isParameterSet("timer") == false)
            {
                integrityMessage = "DFTimer requires parameters 'compareValue' and 'timer'.";
                return false;
            }
            return true;
        }

    }
}
