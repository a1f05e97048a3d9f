/*
 * Condition that compares the health of the entity registered under 'entityID' with
 * 'compareValue', using the requested comparison type; checkIntegrity only requires that both
 * parameters are present.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Ikaroids {
    class DFGetEntityHealth : DataFunction {

        public DFGetEntityHealth(World world, GameParameters gameParams) : base(world, gameParams) {
        }

        public override bool evaluate(ParameterSet parameters, ComparisonType comparison) {
            try {
                string id = parameters.getParameterAsString("entityID");
                float value = parameters.getParameterAsFloat("compareValue");

                // A null or unknown ID leaves health at 0, so a removed entity is tested like one
                // with no health: LessThan 1 is true for it. Any exception, or a comparison type
                // not handled below, makes evaluate return false.
                float entityHealth = 0f;
                
                if (id != null && world.getEntityManager().entityByID.ContainsKey(id)) {
                    entityHealth = ((Entity)world.getEntityManager().entityByID[id]).getHealth();
                }

                switch (comparison) {
                    case ComparisonType.EqualTo: return entityHealth == value;
                    case ComparisonType.LessThan: return entityHealth < value;
                    case ComparisonType.MoreThan: return entityHealth > value;
                    case ComparisonType.NotEqualTo: return entityHealth != value;
                    default: return false;
                }
            }
            catch (Exception e) {
            }

            return false;
        }

        public override bool checkIntegrity(ParameterSet parameters) {
            if (!parameters.isParameterSet("compareValue") || !parameters.isParameterSet("entityID")) {
                integrityMessage = "DFGetEntityHealth requires parameters 'compareValue' and 'entityID'.";
                return false;
            }

            return true;
        }
    }
}
