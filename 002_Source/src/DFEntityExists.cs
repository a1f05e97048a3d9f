/*
 * Condition test that checks whether an entity with a given ID is registered in the world's entity
 * manager, then compares that yes/no answer with the boolean 'compareValue' parameter.
 * checkIntegrity requires both 'entityID' and 'compareValue' to be set.
 */
using System;

namespace Ikaroids
{
    class DFEntityExists : DataFunction
    {
        public DFEntityExists(World world, GameParameters gameParams)
            : base(world, gameParams)
        {
        }

        public override bool evaluate(ParameterSet parameters, ComparisonType comparison)
        {
            try
            {
                string entityID = parameters.getParameterAsString("entityID");
                bool compareValue = parameters.getParameterAsBool("compareValue");
                bool result = false;

                // A null ID counts as "does not exist", so the dictionary lookup is never reached
                // with a null key.
                if (entityID != null && world.getEntityManager().entityByID.ContainsKey(entityID))
                    result = true;

                switch (comparison)
                {
                    case ComparisonType.EqualTo:
                        return (result == compareValue);
                    // For booleans, LessThan and MoreThan give the same answer as NotEqualTo. For
                    // example, if the entity is present and compareValue is false, all three
                    // return true and EqualTo returns false.
                    case ComparisonType.LessThan:
                        return (result != compareValue);
                    case ComparisonType.MoreThan:
                        return (result != compareValue);
                    case ComparisonType.NotEqualTo:
                        return (result != compareValue);
                    default:
                        return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        public override bool checkIntegrity(ParameterSet parameters)
        {
            if (parameters.isParameterSet("compareValue") == false || parameters.isParameterSet("entityID") == false)
            {
                this.integrityMessage = "DFEntityExists requires parameters 'compareValue' and 'entityID'.";
                return false;
            }
            else
                return true;
        }
    }
}
