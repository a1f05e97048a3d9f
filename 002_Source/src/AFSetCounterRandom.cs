/*
 * Sets a named game counter to a random integer from an inclusive range. The random source comes
 * from the world's entity manager. checkIntegrity insists on all three parameters, but execute
 * falls back to 0 and 1 when a bound is missing.
 */
namespace Ikaroids{
	/// <summary>
	/// Action Function to set a named counter to a random value.
	/// </summary>
	class AFSetCounterRandom : ActionFunction {

		public AFSetCounterRandom(World world, GameParameters gameParams) : base(world, gameParams) { }

		public override void execute(ParameterSet parameters) {
			try {
			   	string counterName = parameters.getParameterAsString("counter");

				int minValue = parameters.isParameterSet("min") ? parameters.getParameterAsInt("min") : 0;
				int maxValue = parameters.isParameterSet("max") ? parameters.getParameterAsInt("max") : 1;

				if (counterName == null) return;

				// Next excludes its upper bound, hence max + 1: min 2 and max 5 give 2, 3, 4 or 5.
				// If min exceeds max + 1, Next throws, the catch swallows it, and the counter is
				// left untouched.
				gameParams.counters[counterName] = world.getEntityManager().getRandom().Next(minValue, maxValue + 1);

			} catch (System.Exception) { }
		}

		public override bool checkIntegrity(ParameterSet parameters) {
			if (!parameters.isParameterSet("counter") || !parameters.isParameterSet("min") || !parameters.isParameterSet("max")) {
				integrityMessage = "AFSetCounterRandom requires parameters 'counter', 'min' and 'max'.";
				return false;
			}

			return true;
		}
	}
}
