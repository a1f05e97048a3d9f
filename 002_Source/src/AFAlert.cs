/*
 * Triggers an alert: it sets a three-second alert timer, gives each player ship a five-second
 * invulnerability behaviour and marks every white hole in the environment list for garbage. It
 * then plays the alarm at the effects volume. All steps share one try block, so an exception in
 * any step silently skips the steps after it.
 */
using System;
using Microsoft.Xna.Framework.Audio;

namespace Ikaroids
{
	/// <summary>
	/// Turns on the red alert music and shield on player.
	/// Removes all white holes as well.
	/// </summary>
	class AFAlert : ActionFunction
	{
		private SoundEffect alarm;

		/// <summary>
		/// The alarm sound is loaded once here, so execute only has to play it.
		/// </summary>
		public AFAlert(World world, GameParameters gameParams) : 
			base(world, gameParams)
		{
			alarm = gameParams.game.Content.Load<SoundEffect>("sfx/misc/alarm");
		}
		
		public override void execute(ParameterSet parameters)
		{
			try
			{
				gameParams.alertTimer = 3.0;
				for (int i = 0; i < gameParams.persistent.players; i++)
				{
					world.getEntityManager().getPlayerShip(i).addBehaviour(
					  new BehaviourInvulnerable(world.getEntityManager().getPlayerShip(i), 5.0, 18));
				}
				for (int i = 0; i < world.getEntityManager().entityByType[(int)EntityType.Environment].Count; i++)
				{
					if (world.getEntityManager().entityByType[(int)EntityType.Environment][i].GetType() == typeof(EnvWhiteHole))
					{
						world.getEntityManager().entityByType[(int)EntityType.Environment][i].shouldGarbage();
					}
				}
				alarm.Play(world.getEntityManager().parameters.gameOptions.effectsVolume, 0f, 0f);
			}
			catch (Exception)
			{
			}
		}
		
		public override bool checkIntegrity(ParameterSet parameters)
		{
			return true;
		}
	}
}
