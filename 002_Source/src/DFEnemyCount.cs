/*
 * Answers a trigger condition about how many enemy ships exist. It counts EnemyShip entities,
 * optionally only those with a given tag and/or wave label, and compares the count to
 * 'compareValue' using the requested ComparisonType. checkIntegrity only requires compareValue to
 * be present.
 */
using System;

namespace Ikaroids
{
    class DFEnemyCount : DataFunction
    {
        public DFEnemyCount(World world, GameParameters gameParams)
            : base(world, gameParams)
        {
        }

        public override bool evaluate(ParameterSet parameters, ComparisonType comparison)
        {
            try
            {
                // An absent tag or waveLabel becomes the empty string, which turns that filter
                // off; with both set, a ship must match both to count.
                String tag = parameters.isParameterSet("tag") ? parameters.getParameterAsString("tag"): "";
                String waveLabel = parameters.isParameterSet("waveLabel") ? parameters.getParameterAsString("waveLabel") : "";
                float compareValue = parameters.getParameterAsFloat("compareValue");

                float actualCount = 0;
                bool addThis;
                // Counts the ships held in the manager's per-type EnemyShip list.
                for (int i = 0; i < world.getEntityManager().entityByType[(int)EntityType.EnemyShip].Count;i++)
                {
                    addThis = true;
                    if (tag.Length > 0)
                    {
                        if (world.getEntityManager().entityByType[(int)EntityType.EnemyShip][i].getTag() != tag)
                        {
                            addThis = false;
                        }
                    }
                    if (waveLabel.Length > 0)
                    {
                        if (world.getEntityManager().entityByType[(int)EntityType.EnemyShip][i].getWaveLabel() != waveLabel)
                        {
                            addThis = false;
                        }
                    }
                   
                    if (addThis)
                    {
                        actualCount++;
                    }
                }

                // Entities in the manager's spawnList also count when they are enemy ships and
                // pass the same filters. Example: 3 matching ships in the type list plus 1 in
                // spawnList give 4, and EqualTo with compareValue 4 returns true.
                for (int i = 0; i < world.getEntityManager().spawnList.Count; i++)
                {
                    if (world.getEntityManager().spawnList[i].getEntityType() == EntityType.EnemyShip)
                    {
                        addThis = true;
                        if (tag.Length > 0)
                        {
                            if (world.getEntityManager().spawnList[i].getTag() != tag)
                            {
                                addThis = false;
                            }
                        }
                        if (waveLabel.Length > 0)
                        {
                            if (world.getEntityManager().spawnList[i].getWaveLabel() != waveLabel)
                            {
                                addThis = false;
                            }
                        }

                        if (addThis)
                        {
                            actualCount++;
                        }
                    }
                }
                

                // The count is kept as a float so it compares directly with compareValue; any
                // comparison type not handled here yields false.
                switch (comparison)
                {
                    case ComparisonType.EqualTo: return actualCount == compareValue;
                    case ComparisonType.LessThan: return actualCount < compareValue;
                    case ComparisonType.MoreThan: return actualCount > compareValue;
                    case ComparisonType.NotEqualTo: return (actualCount != compareValue);
                    default: return false;
                }

            }
            catch (Exception E)
            {
                // Any exception while reading parameters or counting makes the condition false.
                return false;
            }
        }

        public override bool checkIntegrity(ParameterSet parameters)
        {
            if (!parameters.isParameterSet("compareValue"))
            {
                integrityMessage = "DFEnemyCount requires parameters 'compareValue'.";
                return false;
            }


            return true;
        }
    }
}
