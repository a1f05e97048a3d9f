/*
 * Action that, when executed, sets the shared GameParameters flag canJumpOut to true and reads
 * nothing from its parameter set; its integrity check always passes, so any parameters, including
 * none, are accepted.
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
    class AFEndLevel : ActionFunction {

        public AFEndLevel(World world, GameParameters gameParams) : base(world, gameParams) {
        }

        public override void execute(ParameterSet parameters) {
            try {
                gameParams.canJumpOut = true;
            }
            catch (Exception e) {
            }
        }

        public override bool checkIntegrity(ParameterSet parameters) {
            return true;
        }
    }
}
