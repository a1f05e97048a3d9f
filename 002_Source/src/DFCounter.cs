/*
 * Compares a named game counter with an integer parameter using the requested comparison type,
 * giving a boolean condition.
 */
namespace Ikaroids {
	/// <summary>
	/// Counter comparison data function. Allows checking counters.
	/// </summary>
	class DFCounter : DataFunction {

		public DFCounter(World world, GameParameters gameParams) : base(world, gameParams) { }


		public override bool evaluate(ParameterSet parameters, ComparisonType comparison) {
			try {
				string counterName = parameters.getParameterAsString("counter");

				int compareValue = parameters.getParameterAsInt("compareValue");

				// A counter that was never set counts as 0, so EqualTo with compareValue 0 is true
				// for an unknown name.
				int counterValue = 0;

				if(counterName != null && this.gameParams.counters.ContainsKey(counterName)) {
					counterValue = gameParams.counters[counterName];
				}

				// Comparison types not listed here fall through to false, and so does any
				// exception raised while reading parameters.
				switch (comparison) {
					case ComparisonType.EqualTo:
						return counterValue == compareValue;

					case ComparisonType.LessThan:
						return counterValue < compareValue;

					case ComparisonType.MoreThan:
						return counterValue > compareValue;

					case ComparisonType.NotEqualTo:
						return counterValue != compareValue;
				}
			    return false;

			} catch (System.Exception) { return false; }
		}

		public override bool checkIntegrity(ParameterSet parameters) {
			if (!parameters.isParameterSet("counter") || !parameters.isParameterSet("compareValue")) {
				this.integrityMessage = "DFCounter requires parameters 'compareValue' and 'counter'.";
				return false;
			}

			return true;
		}

	}
}
