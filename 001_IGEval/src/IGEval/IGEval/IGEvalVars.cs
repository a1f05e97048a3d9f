/*
 * Selects which gamepad buttons toggle the overlay and change its size.
 */
namespace IGEval
{
    public enum IGEvalControlScheme
    {
        ControlSchemeShoulderButtons = 1,
        ControlSchemeDPad = 2
    }
}
