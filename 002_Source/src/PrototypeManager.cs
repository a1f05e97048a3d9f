using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Ikaroids
{
    /// <summary>
    /// Holds named entity prototypes, collections that pick one prototype at random, waves that
    /// place several prototypes at fixed displacements, and wave collections that pick one wave at
    /// random.
    /// </summary>
    class PrototypeManager
    {
        private EntityManager manager;

        private Dictionary<string, Entity> entities;
        private Dictionary<string, string> entityNames;
        private Dictionary<string, ParameterSet> entityParameters;

        private Dictionary<string, List<string>> prototypeCollections; //a collection of prototypes

        private Dictionary<string, PrototypeWave> prototypeWaves; //a wave is a series of entities
        private Dictionary<string, List<string>> prototypeWaveCollections; //a collection of waves

        public PrototypeManager(EntityManager manager)
        {
            this.manager = manager;

            entities = new Dictionary<string, Entity>();
            entityNames = new Dictionary<string, string>();
            entityParameters = new Dictionary<string, ParameterSet>();

            prototypeCollections = new Dictionary<string, List<string>>();

            prototypeWaveCollections = new Dictionary<string, List<string>>();
            prototypeWaves = new Dictionary<string, PrototypeWave>();
        }

        /// <summary>
        /// Returns an entity according to the static prototype database.
        /// The type of entity returned (it must be a particular, concrete class) is specified at the time the prototype is inserted into the prototype database via addPrototype.
        /// </summary>
        /// <param name="name">the name of the prototype.</param>
        /// <returns>the entity.</returns>
        public Entity getEntityFromPrototype(string name)
        {
            // Collections are checked first, so a collection hides a prototype of the same name.
            // An entry may itself name a collection, which is resolved the same way.
            if (prototypeCollections.ContainsKey(name)==true)
            {
                // Each entry is equally likely. A collection always has at least one entry,
                // because it is only created when an entry is added.
                int randomize = manager.getRandom().Next(0, prototypeCollections[name].Count);
                return getEntityFromPrototype(prototypeCollections[name][randomize]);
            }
            else if (entityNames.ContainsKey(name) && entityParameters.ContainsKey(name))
            {
                // Builds a new entity on every call from the stored class name and parameters.
                return manager.getFactory().createEntityWithClassName(entityNames[name], entityParameters[name]);
            }
            // An unknown name gives null.
            return null;
        }

        /// <summary>
        /// Adds a prototype to the prototype database.
        /// </summary>
        /// <param name="name">name of the prototype.</param>
        /// <param name="entityName">entity type, passed as the name of the concrete class name.</param>
        /// <param name="initParams">parameters to be passed to the entity instantiation.</param>
        public void addPrototype(string name, string entityName, ParameterSet initParams)
        {
            // Adding under an existing name replaces the earlier prototype.
            entityNames[name] = entityName;
            entityParameters[name] = initParams;

            // This instance is only consulted by containsPrototype; getEntityFromPrototype never
            // returns it.
            entities[name] = manager.getFactory().createEntityWithClassName(entityName, initParams);
        }

        /// <summary>
        /// Returns whether a prototype exists.
        /// </summary>
        /// <param name="name">the prototype name.</param>
        /// <returns>whether or not the prototype exists.</returns>
        public bool containsPrototype(string name)
        {
            if (prototypeCollections.ContainsKey(name) == true)
            {
                return true;
            }
            return entities.ContainsKey(name);
        }

        /// <summary>
        /// Adds a prototype name to a prototype collection list.
        /// </summary>
        /// <param name="list">the list to add the prototype to.</param>
        /// <param name="prototypeName">the prototype that will be added.</param>
        public void addPrototypeToList(string list, string prototypeName)
        {
            if (prototypeCollections.ContainsKey(list)==false)
            {
                prototypeCollections[list] = new List<string>();
            }
            // Duplicates are kept, which weights the pick: in [a, a, b], a is chosen two times in
            // three.
            prototypeCollections[list].Add(prototypeName);
        }

        public void addPrototypeToWave(string wave, string prototypeName, float displaceX, float displaceY)
        {
            if (prototypeWaves.ContainsKey(wave)==false)
            {
                prototypeWaves[wave] = new PrototypeWave();
            }
            prototypeWaves[wave].entries.Add(new PrototypeWaveEntry(prototypeName, displaceX, displaceY));
        }

        /// <summary>
        /// Returns whether a wave exists.
        /// </summary>
        /// <param name="wave">the wave name.</param>
        /// <returns>whether or not the wave exists.</returns>
        public bool containsWave(string wave)
        {
            if (prototypeWaveCollections.ContainsKey(wave) == true)
            {
                return true;
            }
            return prototypeWaves.ContainsKey(wave);
        }

        public Entity[] getWaveEntities(string wave)
        {
            // As with prototypes, a wave collection hides a wave of the same name.
            if (prototypeWaveCollections.ContainsKey(wave)==true)
            {
                int randomize = manager.getRandom().Next(0, prototypeWaveCollections[wave].Count);
                return getWaveEntities(prototypeWaveCollections[wave][randomize]);
            }

            if (prototypeWaves.ContainsKey(wave)==false)
            {
                // An unknown wave gives null.
                return null;
            }

            // The array always has one element per wave entry. An unknown prototype leaves a null
            // slot, so callers must skip nulls.
            Entity[] entities = new Entity[prototypeWaves[wave].entries.Count];
            for (int i = 0; i < prototypeWaves[wave].entries.Count; i++)
            {

                entities[i] = getEntityFromPrototype(prototypeWaves[wave].entries[i].prototype);
                if (entities[i] != null)
                {
                    // The displacement becomes the entity's position exactly as given.
                    entities[i].setPosition(new Vector2(prototypeWaves[wave].entries[i].displaceX, prototypeWaves[wave].entries[i].displaceY));
                }
            }

            return entities;
        }


        public void addWaveToWaveCollection(string collection, string wave)
        {
            if (prototypeWaveCollections.ContainsKey(collection) == false)
            {
                prototypeWaveCollections[collection] = new List<string>();
            }
            prototypeWaveCollections[collection].Add(wave);
        }

        public bool containsWaveCollection(string collection)
        {
            return prototypeWaveCollections.ContainsKey(collection);
        }

        public int getWaveCountForCollection(string collection)
        {
            // Throws for an unknown collection, so check containsWaveCollection first.
            return prototypeWaveCollections[collection].Count;
        }

        public string getWaveNameFromCollection(string collection, int index)
        {
            // The index must lie between 0 and getWaveCountForCollection minus one.
            return prototypeWaveCollections[collection][index];
        }

    }
}
