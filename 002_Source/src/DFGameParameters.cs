/*
 * Condition function that compares one of three game values (the player count, danger ranking or
 * lives) with a float 'compareValue', using the requested comparison. Any exception while reading
 * parameters counts as false, and checkIntegrity checks that the name is one evaluate understands.
 */
using System;


namespace Ikaroids
{
    class DFGameParameters : DataFunction
    {
        // Constructor //
        public DFGameParameters(World world, GameParameters gameParams) : base(world, gameParams) { }
        
        // Methods //
        public override Boolean evaluate(ParameterSet parameters, ComparisonType comparison)
        {
            Boolean value;

            try
            {
                string parameter = parameters.getParameterAsString("parameter");
                float compareValue = parameters.getParameterAsFloat("compareValue");

                // An unrecognised name leaves 0 to be compared, though checkIntegrity rejects such
                // names.
                float parameterValue = 0;

                switch (parameter)
                {
                    case "players":
                        parameterValue = gameParams.persistent.players;
                        break;

                    case "dangerRanking":
                        parameterValue = gameParams.dangerRanking;
                        break;

                    case "lives":
                        parameterValue = gameParams.lives;
                        break;

                    default:
                        break;
                }

                switch (comparison)
                {
                    case ComparisonType.EqualTo:
                        // Values are compared as floats, e.g. 3 lives against compareValue 3 makes
                        // EqualTo true and MoreThan false.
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
                        // Comparison types not listed here never hold.
                        value = false;
                        break;
                }
            }
            catch (Exception)
            {
                // Any exception raised while reading or converting the parameters makes the
                // condition false instead of propagating.
                value = false;
            }

            return value;
        }

        public override Boolean checkIntegrity(ParameterSet parameters)
        {
            // Both keys are needed; the message is kept for callers through IntegrityMessage.
            if (!parameters.isParameterSet("compareValue") || !parameters.isParameterSet("parameter"))
            {
                this.integrityMessage = "DFGameParameters requires parameters 'compareValue' and 'parameter'.";
                return false;
            }

            string p = parameters.getParameterAsString("parameter");

            // The name must match one of the three cases evaluate handles exactly, including case.
            if (p != "players" && p != "dangerRanking" && p != "lives")
            {
                this.integrityMessage = "DFGameParameters requires parameter 'parameter' to be 'players', 'dangerRanking' or 'lives'";
                return false;
            }

            return true;
        }
    }
}
