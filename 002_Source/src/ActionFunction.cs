namespace Ikaroids
{
    /**
     * implements runnable tasks with IDs that can be named to be triggered
     * by the event/task framework
     */
    class ActionFunction
    {
        /**
         * Reference to the world class
         */
        protected World            world;

        /*
         * Refenence to the active game parameters
         */
        protected GameParameters gameParams;

        /*
         * Store parameter integrity message
         */
        protected string integrityMessage;

        /*
         * Getter for parameter integrity message
         */
        public string IntegrityMessage
        {
            // Stays null until an override of checkIntegrity assigns it. AFSetCounter assigns it
            // only on the path that returns false.
            get { return integrityMessage; }
        }

        /**
         * Constructor
         */
        public ActionFunction(World world, GameParameters gameParams)
        {
            this.world         = world;
            this.gameParams   = gameParams;
        }

        /*
         * Method to execute when the action is triggered.
         */
        public virtual void execute(ParameterSet parameters)
        {
        }

        /*
         * This function is for use by the event manager to ensure that the
         * action functions are being supplied the correct parameters.  It
         * is defined here to make future parameter checking explicit.
         */
        public virtual bool checkIntegrity(ParameterSet parameters)
        {
            // The base accepts any parameter set. Overrides that need parameters return false and
            // set integrityMessage to explain why.
            return true;
        }
    }
}
