/*
 * Spawns one entity when an action fires, configured entirely by named values in a ParameterSet.
 * execute builds the entity from a prototype name or a class name and resolves a position from
 * stage geometry lists or reference points. It adds an offset and an optional random shift, then
 * hands the entity to the entity manager, optionally wrapped in an FXSpawn effect. checkIntegrity
 * checks ahead of time that the same parameters name things the world has, and records the reason
 * in integrityMessage when they don't.
 */
using System;

using Microsoft.Xna.Framework;

namespace Ikaroids
{
    class AFSpawnEntity : ActionFunction
    {

        public AFSpawnEntity(World world, GameParameters gameParams)
            : base(world, gameParams)
        {

        }

        public override void execute(ParameterSet parameters)
        {
            // Any exception thrown while reading parameters, building or placing the entity is
            // caught and discarded, so a failing spawn stops at that point and the action does
            // nothing further.
            try
            {
                
                // Absent text parameters stay null rather than empty, and the later null checks
                // rely on that to choose between prototype, class name and spawn point sources.
                String entityClass = parameters.isParameterSet("entity") ? parameters.getParameterAsString("entity") : null;
                String proto = parameters.isParameterSet("prototype") ? parameters.getParameterAsString("prototype") : null;
                String id = parameters.isParameterSet("id") ? parameters.getParameterAsString("id") : null;

                float spawnX = parameters.isParameterSet("spawnX") ? parameters.getParameterAsFloat("spawnX") : 0;
                float spawnY = parameters.isParameterSet("spawnY") ? parameters.getParameterAsFloat("spawnY") : 0; 

                String spawnPoint = parameters.isParameterSet("spawnPoint") ? parameters.getParameterAsString("spawnPoint") : null;
                String randomSpawnPoint = parameters.isParameterSet("randomSpawnPoint") ? parameters.getParameterAsString("randomSpawnPoint") : null;
         
                float maxShift = parameters.isParameterSet("maxSpawnShift") ? parameters.getParameterAsFloat ("maxSpawnShift") : 0;
                float minShift = parameters.isParameterSet("minSpawnShift") ? parameters.getParameterAsFloat ("minSpawnShift") : 0;
                
                // spawnEffect defaults to 1, so the spawn effect is shown unless the parameter is
                // set to 0 or less.
                int showEffect = parameters.isParameterSet ("spawnEffect") ? parameters.getParameterAsInt ("spawnEffect") : 1;

                Entity newEntity = null;

                // A prototype wins when both 'prototype' and 'entity' are given; the class name is
                // used only when no prototype is named.
                if (proto != null)
                {
                    newEntity = world.getEntityManager().getPrototypeList().getEntityFromPrototype(proto);
                }
                else if (entityClass != null)
                {
                    newEntity = world.getEntityManager().getFactory().createEntityWithClassName(entityClass, null);
                }

                // If neither source was named, or the lookup returned nothing, nothing is spawned.
                if (newEntity == null) return;

                if (id != null)
                {
                    newEntity.setID(id);
                }



                Vector2 actualSpawn = Vector2.Zero;

                // Position sources are tried in order: the randomSpawnPoint list first, then
                // spawnPoint, otherwise the world origin. spawnPoint may name a list, which gives
                // a random member, or a single reference point; an empty spawnPoint is ignored.
                if (randomSpawnPoint != null)
                {
                    actualSpawn = world.getStageGeometry().getRandomPointFromList(randomSpawnPoint);
                }
                else if (spawnPoint != null && spawnPoint.Length >0)
                {
                    if (world.getStageGeometry().containsList (spawnPoint))
                    {
                        actualSpawn = world.getStageGeometry().getRandomPointFromList(spawnPoint);
                    }
                    else
                    {
                        actualSpawn = world.getStageGeometry().getReferencePoint(spawnPoint);
                    }
                }

                // spawnX and spawnY are added to the resolved point. When no point was named the
                // base is the origin, so they act as absolute coordinates.
                actualSpawn.X += spawnX;
                actualSpawn.Y += spawnY;

                // Optional random displacement: a distance between minShift and maxShift in a
                // random direction. For min 50, max 150 and NextDouble 0.5 the distance is 100.
                // When maxShift is not above minShift, the distance is exactly minShift.
                if (maxShift>0 || minShift>0)
                {
                    double actualShift = 0;
                    if (maxShift > minShift)
                    {
                        actualShift = minShift + world.getEntityManager().getRandom().NextDouble() * (maxShift - minShift);
                    }
                    else
                    {
                        actualShift = minShift;
                    }

                    // The angle is drawn uniformly over 0 to 2π, turned into a direction by
                    // Util.RotationToVector2 and scaled by the chosen distance.
                    actualSpawn += Util.RotationToVector2((float)(world.getEntityManager().getRandom().NextDouble() * Math.PI * 2)) * (float)actualShift;
                }

                // With the effect on, the new entity is not spawned directly. It is passed to an
                // FXSpawn under the 'spawnEntity' key, and the effect is what gets placed at the
                // spawn position.
                if (showEffect > 0)
                {
                    world.getEntityManager().spawnEntity(new FXSpawn(world.getEntityManager(), new ParameterSet("spawnEntity", newEntity)), actualSpawn);
                }
                else
                {
                    world.getEntityManager().spawnEntity(newEntity, actualSpawn);
                }
               

            }
            catch (Exception E)
            {
               
            }
        }

        /// <summary>
        /// Validates the parameters up front: either 'entity' or 'prototype' must be present, and
        /// any named list, point, prototype or class must exist in the current world. It returns
        /// false with integrityMessage set at the first failing check, in the order below.
        /// </summary>
        public override bool checkIntegrity(ParameterSet parameters)
        {
    
            String entityClass = parameters.isParameterSet("entity") ? parameters.getParameterAsString("entity") : null;
            String proto = parameters.isParameterSet("prototype") ? parameters.getParameterAsString("prototype") : null;
            String spawnPoint = parameters.isParameterSet("spawnPoint") ? parameters.getParameterAsString("spawnPoint") : null;
            String randomSpawnPoint = parameters.isParameterSet("randomSpawnPoint") ? parameters.getParameterAsString("randomSpawnPoint") : null;

            if (!parameters.isParameterSet("entity") && !parameters.isParameterSet ("prototype"))
            {
                integrityMessage = "AFSpawnEntity requires either an 'entity' or 'prototype' parameter.";
                return false;
            }

            if (randomSpawnPoint != null)
            {
                // randomSpawnPoint must be a list, which matches execute, where it is only ever
                // used to draw a random point.
                if (!world.getStageGeometry().containsList(randomSpawnPoint))
                {
                    integrityMessage = "AFSpawnEntity refers to a randomSpawnPoint list '" + randomSpawnPoint + "' that doesn't exist!";
                    return false;
                }
            }

            if (spawnPoint != null)
            {
                // An empty spawnPoint passes, since execute ignores it; a non-empty one may be
                // either a list or a reference point.
                if (spawnPoint.Length > 0)
                {
                    if (!world.getStageGeometry().containsList(spawnPoint) && !world.getStageGeometry().containsReferencePoint (spawnPoint))
                    {
                        integrityMessage = "AFSpawnEntity refers to spawnPoint '" + spawnPoint + "' that doesn't exist!";
                        return false;
                    }
                }
            }

            if (proto != null)
            {
                if (!world.getEntityManager().getPrototypeList().containsPrototype(proto))
                {
                    integrityMessage = "AFSpawnEntity refers to a prototype ("+proto +") that doesn't exist.";
                    return false;
                }
            }

            if (entityClass != null)
            {
                Entity testEntity = null;
                // The class name is checked by building a throwaway instance; that instance is
                // discarded and never spawned.
                testEntity = world.getEntityManager().getFactory().createEntityWithClassName(entityClass, null);

                if (testEntity == null)
                {
                    integrityMessage = "AFSpawnEntity cannot create entity (" + entityClass + ")."; 
                    return false;
                }

                
            }

            return true;
        }

    }
}
