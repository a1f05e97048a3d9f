/*
 * Action that spawns every entity of a named prototype wave around a point taken from the stage
 * geometry. execute reads its optional parameters with defaults and picks a base point from a
 * named point list or reference point. It shifts that point by a random offset, then spawns each
 * wave entity at the point plus its own prototype position, either directly or wrapped in an
 * FXSpawn effect. checkIntegrity validates the same parameters ahead of time, including every
 * member wave when the name refers to a wave collection.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Ikaroids {
    class AFSpawnWave : ActionFunction {
        public AFSpawnWave(World world, GameParameters gameParams) : base(world, gameParams) {
        }

        public override void execute(ParameterSet parameters) {
            try {
                // A missing 'wave' leaves null, which makes execute return without spawning
                // anything. A missing 'label' gives the empty label. A missing 'spawnEffect'
                // defaults to 1, so the effect is on unless it is set to zero or less.
                string waveName = parameters.isParameterSet("wave") ? parameters.getParameterAsString("wave") : null;
                string waveLabel = parameters.isParameterSet("label") ? parameters.getParameterAsString("label") : "";
                string spawnPoint = parameters.isParameterSet("spawnPoint") ? parameters.getParameterAsString("spawnPoint") : null;
                float maxSpawnShift = parameters.isParameterSet("maxSpawnShift") ? (float)parameters.getParameterAsDouble("maxSpawnShift") : 0f;
                int spawnEffect = parameters.isParameterSet("spawnEffect") ? parameters.getParameterAsInt("spawnEffect") : 1;
                
                if (waveName == null || !world.getEntityManager().getPrototypeList().containsWave(waveName)) {
                    return;
                }

                Entity[] entities = world.getEntityManager().getPrototypeList().getWaveEntities(waveName);
                Vector2 point = Vector2.Zero;
                Vector2 finalPoint = Vector2.Zero;
                
                // An empty or missing spawnPoint leaves the base point at the origin. A name
                // registered as a list yields a random point from that list; any other name is
                // looked up as a single reference point, which checkIntegrity requires to exist.
                if (spawnPoint != null && spawnPoint.Length > 0) {
                    if (world.getStageGeometry().containsList(spawnPoint)) {
                        point = world.getStageGeometry().getRandomPointFromList(spawnPoint);
                    }
                    else {
                        point = world.getStageGeometry().getReferencePoint(spawnPoint);
                    }
                }

                // The offset has a random direction and a random length in [0, maxSpawnShift), so
                // the default of 0 adds nothing and a negative value skips the shift entirely.
                if (maxSpawnShift >= 0f) {
                    point += Util.RotationToVector2((float)(world.getEntityManager().getRandom().NextDouble() * Math.PI * 2d)) * (float)(world.getEntityManager().getRandom().NextDouble() * maxSpawnShift);
                }

                for (int i = 0; i < entities.Length; i++) {
                    if (entities[i] != null) {
                        entities[i].setWaveLabel(waveLabel);
                        // Prototype positions act as offsets from the shared point, which keeps
                        // the wave's formation: a base point of (100, 200) and an entity at (10,
                        // -5) spawn at (110, 195).
                        finalPoint = point + entities[i].getPosition();
                        // With the effect on, the entity is handed to an FXSpawn through its
                        // 'spawnEntity' parameter, and the effect is what gets placed at
                        // finalPoint.
                        if (spawnEffect > 0) {
                            world.getEntityManager().spawnEntity(new FXSpawn(world.getEntityManager(), new ParameterSet(
                                "spawnEntity", entities[i])), finalPoint);
                        }
                        else {
                            world.getEntityManager().spawnEntity(entities[i], finalPoint);
                        }
                    }
                }
            }
            catch (Exception e) {
                
            }
        }

        /// <summary>
        /// Returns false with integrityMessage set for the first problem found. The checks run in
        /// this order: no wave name; a missing or empty spawnPoint; a spawnPoint that is neither a
        /// list nor a reference point; an undefined wave; and finally a wave that yields no
        /// entities or contains a null entity.
        /// </summary>
        public override bool checkIntegrity(ParameterSet parameters) {
            // Check wave exists.
            string waveName = parameters.isParameterSet("wave") ? parameters.getParameterAsString("wave") : null;
            string spawnPoint = parameters.isParameterSet("spawnPoint") ? parameters.getParameterAsString("spawnPoint") : null;

            if (waveName == null) {
                integrityMessage = "AFSpawnWave requires the 'waveName' parameter.";
                return false;
            }

            if (spawnPoint == null || spawnPoint.Length == 0) {
                integrityMessage = "AFSpawnWave should have a 'spawnPoint' parameter.";
                return false;
            }
            else {
                if (!world.getStageGeometry().containsList(spawnPoint) && !world.getStageGeometry().containsReferencePoint(spawnPoint)) {
                    integrityMessage = "AFSpawnWave cannot find 'spawnPoint' " + spawnPoint + ".";
                    return false;
                }
            }

            if (!world.getEntityManager().getPrototypeList().containsWave(waveName)) {
                integrityMessage = "AFSpawnWave - the wave '" + waveName + "' is not defined.";
                return false;
            }

            // For a collection, each member wave is fetched and checked separately, and the
            // message names both of them as 'collection:member'.
            if (world.getEntityManager().getPrototypeList().containsWaveCollection(waveName)) {
                for (int i = 0; i < world.getEntityManager().getPrototypeList().getWaveCountForCollection(waveName); i++) {
                    string wave = world.getEntityManager().getPrototypeList().getWaveNameFromCollection(waveName, i);
                    Entity[] entities = world.getEntityManager().getPrototypeList().getWaveEntities(wave);

                    if (entities.Length == 0) {
                        integrityMessage = "AFSpawnWave attempted to spawn wave '" + waveName + ":" + wave + "' but created no entities.";
                        return false;
                    }

                    for (int j = 0; j < entities.Length; j++) {
                        if (entities[j] == null) {
                            integrityMessage = "AFSpawnWave spawned at least one null entity in wave '" + waveName + ":" + wave + "'.";
                            return false;
                        }
                    }
                }
            }
            else {
                Entity[] entities = world.getEntityManager().getPrototypeList().getWaveEntities(waveName);
                if (entities.Length == 0) {
                    integrityMessage = "AFSpawnWave attempted to spawn wave '" + waveName + "' but created no entities.";
                    return false;
                }
                for (int j = 0; j < entities.Length; j++) {
                    if (entities[j] == null) {
                        integrityMessage = "AFSpawnWave spawned at least one null entity in wave '" + waveName + "'.";
                        return false;
                    }
                }
            }

            return true;
        }
    }
}
