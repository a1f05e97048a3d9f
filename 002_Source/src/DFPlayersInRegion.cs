/*
 * Counts how many player ships are inside a named stage region and compares that count with an
 * integer parameter, giving a boolean condition.
 */
namespace Ikaroids {
	/// <summary>
	/// Data function, which compares the number of players within a region.
	/// </summary>
	class DFPlayersInRegion : DataFunction {

		public DFPlayersInRegion(World world, GameParameters gameParams) : base(world, gameParams) { }

		public override bool evaluate(ParameterSet parameters, ComparisonType comparison) {
			try {
				string regionName = parameters.getParameterAsString("region");
				int compareValue = parameters.getParameterAsInt("compareValue");
				int playersInRegion = 0;

				// An unknown region makes the check false whatever the comparison, so even
				// NotEqualTo or LessThan cannot succeed on a missing region.
				if (!this.world.getStageGeometry().doesRegionExist(regionName)) return false;

				//find out how many players are here
				for (int i = 0; i < this.gameParams.persistent.players; i++) {
					// Ships are read by index for the first persistent.players entries of the
					// player-ship list. Any error reaching one of them lands in the catch and
					// yields false.
					if (this.world.getStageGeometry().doesRegionContainPoint(regionName, this.world.getEntityManager().entityByType[(int)EntityType.PlayerShip][i].getPosition()))
						playersInRegion++;
				}

				// Example: two players, one inside the region, compareValue 1. EqualTo is true and
				// MoreThan is false; unlisted comparison types give false.
				switch (comparison) {
					case ComparisonType.EqualTo:
						return playersInRegion == compareValue;

					case ComparisonType.LessThan:
						return playersInRegion < compareValue;

					case ComparisonType.MoreThan:
						return playersInRegion > compareValue;

					case ComparisonType.NotEqualTo:
						return playersInRegion != compareValue;
				}
			    return false;

			} catch (System.Exception) { return false; }
		}

		public override bool checkIntegrity(ParameterSet parameters) {
			if (!parameters.isParameterSet("compareValue") || !parameters.isParameterSet("region")) {
				this.integrityMessage = "DFPlayersInRegion requires parameters 'compareValue' and 'region'.";
				return false;
			}

			return true;
		}

	}
}
