/*
 * Condition function that compares the current level timer with a double 'compareValue' from the
 * parameters, treating any exception or unlisted comparison as false.
 */
using System;

namespace Ikaroids
{
    class DFLevelTimer : DataFunction
    {
        // Constructor //
        public DFLevelTimer(World world, GameParameters gameParams) : base(world, gameParams) { }

        // Methods //
        public override Boolean evaluate(ParameterSet parameters, ComparisonType comparison)
        {
            Boolean value;

            try
            {
                double compareValue = parameters.getParameterAsDouble("compareValue");
                // The timer is read fresh on each call, so the result follows the running clock,
                // e.g. compareValue 30 makes LessThan true before 30 and MoreThan true after it.
                double parameterValue = gameParams.levelTimer;
                switch (comparison)
                {
                    case ComparisonType.EqualTo:
                        value = (parameterValue == compareValue);
                        break;
                    case ComparisonType.LessThan:
                        value = (parameterValue < compareValue);
                        break;
                    case ComparisonType.MoreThan:
                        value = (parameterValue > compareValue);
                        break;
                    case ComparisonType.NotEqualTo:
                        value = (parameterValue != compareValue);
                        break;
                    default:
                        value = false;
                        break;
                }
            }
            catch (Exception)
            {
                // A failed read or conversion gives false rather than an exception.
                value = false;
            }
 
            return value;
        }

        public override Boolean checkIntegrity(ParameterSet parameters)
        {
            // Only 'compareValue' is needed because the compared value comes from gameParams.
            if (!parameters.isParameterSet("compareValue"))
            {
                this.integrityMessage = "DFLevelTimer requires parameters 'compareValue'.";
                return false;
            }

            return true;
        }
    }
}
