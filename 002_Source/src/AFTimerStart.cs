/*
 * Starts a game timer named by the 'timer' parameter. A null name or any exception does nothing,
 * and checkIntegrity only checks that the parameter is present.
 */
namespace Ikaroids{
	/// <summary>
	/// Action Function to start a named timer.
	/// </summary>
	class AFTimerStart : ActionFunction {

		public AFTimerStart(World world, GameParameters gameParams) : base(world, gameParams) { }

		public override void execute(ParameterSet parameters) {
			try {
			   	string timerName = parameters.getParameterAsString("timer");

				if (timerName == null) return;

				gameParams.startTimer(timerName);

			} catch (System.Exception) { }
		}

		public override bool checkIntegrity(ParameterSet parameters) {
			if (!parameters.isParameterSet("timer")) {
				integrityMessage = "AFTimerStart requires parameter 'timer'.";
				return false;
			}

			return true;
		}
	 
	}
}
