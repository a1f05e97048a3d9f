using System;

namespace Ikaroids
{
    /// <summary>
    /// One stage condition: a data function, the parameters it is given, and how its value is
    /// compared.
    /// </summary>
    class EventCondition
    {
        public DataFunction function = null;
        public ParameterSet parameters = null;
        /// <summary>
        /// Overwritten by the constructor.
        /// </summary>
        public ComparisonType comparison = ComparisonType.EqualTo;

        // Constructor //
        public EventCondition(DataFunction func, ComparisonType comparison)
        {
            this.function = func;
            this.parameters = new ParameterSet();
            this.comparison = comparison;
        }

        // Methods //
        public Boolean evaluate()
        {
            // a function the stage names but the game lacks never holds
            return function != null && function.evaluate(parameters, comparison);
        }
    }
}
