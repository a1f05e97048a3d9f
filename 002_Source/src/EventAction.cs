/*
 * Binds an ActionFunction to its own ParameterSet so the pair can run later through execute; with
 * a null function, execute does nothing.
 */
namespace Ikaroids
{
    class EventAction
    {
        public ActionFunction function;
        public ParameterSet parameters;

        public EventAction(ActionFunction action) {
            function = action;
            parameters = new ParameterSet();
        }

        public void execute() {
            if (function != null)
                function.execute(parameters);
        }
    }
}
