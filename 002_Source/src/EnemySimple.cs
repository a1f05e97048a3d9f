/*
 * Builds a basic enemy ship from default values that an optional parameter set can override:
 * sprite, engine force, health, one weapon and up to three AI packages. The current difficulty
 * then scales weapon level, reload time, health and engine force. Finally it sizes the bounding
 * circle from the sprite and sets danger and score rankings.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;


namespace Ikaroids
{
	class EnemySimple : BaseEnemyShip
	{
		public EnemySimple(EntityManager manager, ParameterSet initParams)
			: base(manager, initParams)
		{


			// defaults
			String spriteFile = "gfx/enemies/alien01/grunt01";
			engineForce = 12000;
			// Starting health of 50; the difficulty scaling further down resets health to the
			// final maxHealth.
			maxHealth = health = 50;

			

			// apply params
			if (initParams != null)
			{
				if (initParams.isParameterSet("sprite"))
				{
					spriteFile = initParams.getParameterAsString("sprite");
				}

				


				if (initParams.isParameterSet("engineForce"))
				{
					engineForce = initParams.getParameterAsFloat("engineForce");
				}



				if (initParams.isParameterSet("health"))
				{
					maxHealth = health = initParams.getParameterAsFloat("health");
				}



				if (initParams.isParameterSet("weapon"))
				{
					String weaponClass = initParams.getParameterAsString("weapon");
					// Weapons are created from a class name through the factory; when it returns
					// null, all weapon setup is skipped.
					BaseWeapon weapon = manager.getFactory().createWeaponWithClassName(weaponClass, this);



					if (weapon != null)
					{
						if (initParams.isParameterSet("weaponLevel"))
						{
							int weaponLevel = initParams.getParameterAsInt("weaponLevel");

							// Worked example: level 10 becomes 7 on Easy and 13 on Hard. Level 1
							// on Easy truncates to 0 and is then raised to 1 by the clamp below.
							switch (manager.parameters.persistent.difficulty)
							{
								case GameDifficulty.Easy:
									weaponLevel = (int)((float)weaponLevel * 0.7f);
									break;

								case GameDifficulty.Hard:
									weaponLevel = (int)((float)weaponLevel * 1.3f);
									break;
							}

							if (weaponLevel < 1) weaponLevel = 1;
							weapon.setWeaponLevel(weaponLevel);
						}


						// Reload time defaults to 1 and is scaled by difficulty even when not
						// given. Easy multiplies it by 1.5 and Hard by 0.85; a value of 0.1 on
						// Hard gives 0.085, which the floor raises back to 0.1.
						float weaponReloadSpeed = 1;

						if (initParams.isParameterSet("weaponReloadTime"))
						{
							weaponReloadSpeed = initParams.getParameterAsFloat("weaponReloadTime");
						}


						switch (manager.parameters.persistent.difficulty)
						{
							case GameDifficulty.Easy:
								weaponReloadSpeed *= 1.5f;
								break;

							case GameDifficulty.Hard:
								weaponReloadSpeed *= 0.85f;
								break;
						}


						if (weaponReloadSpeed < 0.1f) weaponReloadSpeed = 0.1f;
						weapon.setReloadTime(weaponReloadSpeed);
						primaryWeapons.Add(weapon);
					}
				}



				// Up to three AI packages are added in slot order ai1, ai2, ai3.
				if (initParams.isParameterSet("ai1"))
				{
					String aiClass = initParams.getParameterAsString("ai1");
					BaseAIPackage ai = manager.getFactory().createAIPackageWithClassName(aiClass, this);
					aiPackages.Add(ai);
				}
				
				if (initParams.isParameterSet("ai2"))
				{
					String aiClass = initParams.getParameterAsString("ai2");
					BaseAIPackage ai = manager.getFactory().createAIPackageWithClassName(aiClass, this);
					aiPackages.Add(ai);
				}
				
				if (initParams.isParameterSet("ai3"))
				{
					String aiClass = initParams.getParameterAsString("ai3");
					BaseAIPackage ai = manager.getFactory().createAIPackageWithClassName(aiClass, this);
					aiPackages.Add(ai);
				}
			}



			// Applied after the parameters. For example, health 50 becomes 32.5 on Easy and 62.5
			// on Hard, and engine force 12000 becomes 10800 or 12960.
			switch (manager.parameters.persistent.difficulty)
			{
				case GameDifficulty.Easy:
					maxHealth *= 0.65f;
					engineForce *= 0.9f;
					break;

				case GameDifficulty.Hard:
					maxHealth *= 1.25f;
					engineForce *= 1.08f;
					break;
			}
			if (maxHealth < 1) maxHealth = 1;
			health = maxHealth;



			Sprite spr = new Sprite(manager.parameters.game.Content.Load<Texture2D>(spriteFile), 1);
			spriteList.Add(spr);


			// The bounding radius is half the larger sprite dimension, so the circle covers the
			// sprite's longest side.
			if (spriteList[0].getWidth() > spriteList[0].getHeight())
			{
				boundingRadius = (float)spriteList[0].getWidth() * 0.5f;
			}
			else
			{
				boundingRadius = (float)spriteList[0].getHeight() * 0.5f;
			}


			// The drift-to-player AI is the fallback only when no ai parameter was given.
			if (aiPackages.Count == 0)
			{
				aiPackages.Add(new AIEnemyDriftToPlayer(this));
			}


			// The stop-overlap package is always appended, after any other AI.
			aiPackages.Add(new AIEnemyStopOverlap(this));

			// With maxHealth 62.5, danger is 62 and score is 620.
			dangerRanking = (int)maxHealth;
			scoreRanking = (int)health * 10;
		}
	}
}
