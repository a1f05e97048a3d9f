/*
 * Acts as a data-driven rule condition: it totals the mass of every live asteroid and every
 * asteroid still waiting in the spawn list, then compares the total with the float parameter
 * compareValue using the requested comparison. checkIntegrity reports only whether compareValue is
 * set, so rule data can be checked before evaluate is ever called.
 */
using System;
namespace Ikaroids
{
    class DFAsteroidMass : DataFunction
    {
        
        public DFAsteroidMass(World world, GameParameters gameParams)
            : base(world, gameParams)
        {
        }


        public override bool evaluate(ParameterSet parameters, ComparisonType comparison)
        {
            try
            {
                float compareValue = parameters.getParameterAsFloat("compareValue");

                float totalAsteroidMass = 0.0f;

                for (int i = 0; i < world.getEntityManager().entityByType[(int)EntityType.Asteroid].Count; i++)
                {
                    totalAsteroidMass += world.getEntityManager().entityByType[(int)EntityType.Asteroid][i].getMass();
                }

                // Entities queued but not yet added to the world are counted too, so their mass is
                // included before they appear.
                for (int i = 0; i < world.getEntityManager().spawnList.Count; i++)
                {
                    if (world.getEntityManager().spawnList[i].getEntityType() == EntityType.Asteroid)
                    {
                        totalAsteroidMass += world.getEntityManager().spawnList[i].getMass();
                    }
                }

                // EqualTo uses exact float equality; masses 1.5 and 2.5 match a compareValue of 4.
                // Any comparison type not listed falls through to false.
                switch (comparison)
                {
                    case ComparisonType.EqualTo:
                        return (totalAsteroidMass == compareValue);
                    case ComparisonType.LessThan:
                        return (totalAsteroidMass < compareValue);
                    case ComparisonType.MoreThan:
                        return (totalAsteroidMass > compareValue);
                    case ComparisonType.NotEqualTo:
                        return (totalAsteroidMass != compareValue);
                }
                return false;
            }
            catch (Exception e)
            {
                return false;
            }
        }

        public override bool checkIntegrity(ParameterSet parameters)
        {
            if (!parameters.isParameterSet("compareValue"))
            {
                this.integrityMessage = "DFAsteroidMass requires parameters 'compareValue'.";
                return false;
            }
            return true;
        }
    }
}
