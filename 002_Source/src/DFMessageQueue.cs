/*
 * Tests the HUD's message queue size against the 'compareValue' parameter using the requested
 * comparison. checkIntegrity only verifies that the parameter is present. evaluate returns false
 * for an unknown comparison, or if reading the parameter or the queue size throws.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Ikaroids
{
    class DFMessageQueue : DataFunction
    {
        public DFMessageQueue(World world, GameParameters gameParams) : base(world, gameParams) { }

        public override bool evaluate(ParameterSet parameters, ComparisonType comparison)
        {
            try
            {
                // The parameter is truncated to an integer, so 2.7 compares as 2; with MoreThan, a
                // queue of 3 then passes.
                double compareValue = (int)parameters.getParameterAsDouble("compareValue");
                double currentValue = world.getHudReference().getMessageQueueSize();

                switch (comparison)
                {
                    case ComparisonType.EqualTo: return currentValue == compareValue;
                    case ComparisonType.LessThan: return currentValue < compareValue;
                    case ComparisonType.MoreThan: return currentValue > compareValue;
                    case ComparisonType.NotEqualTo: return currentValue != compareValue;
                    default: return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        public override bool checkIntegrity(ParameterSet parameters)
        {
            if (!parameters.isParameterSet("compareValue"))
            {
                // The message is stored for the caller to read when this returns false.
                integrityMessage = "DFMessageQueue requires parameters 'compareValue'.";
                return false;
            }

            return true;
        }
    }
}
