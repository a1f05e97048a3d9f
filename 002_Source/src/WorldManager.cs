/*
 * Builds a World from a stage XML file: it finds the top-level 'stage' element, starts a song,
 * then passes each recognised child section to a loader that fills the world's prototype list,
 * avatar cache, initial entities, events, background layers or stage geometry. Sections are read
 * in file order, so an entity that names a prototype, or a collection that names other prototypes,
 * resolves only if those were loaded earlier. Each section loader swallows its exceptions, so a
 * malformed section stops partway and loading goes on with what was read. Afterwards players are
 * placed on spawn points and every event function is asked to check its parameters; those
 * functions are created by reflection from type names.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Xml;
using System.Reflection;
using System.Globalization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
namespace Ikaroids
{
    class WorldManager
    {
        #region Static methods

        /// <summary>
        /// Loads a world from an XML file.
        /// </summary>
        /// <param name="game">The XNA game.</param>
        /// <param name="rules">Game rules parameter set.</param>
        /// <param name="path">Path to the XML file.</param>
        /// <returns>A world.</returns>
        public static World loadWorld(Game game, GameParameters rules, string path)
        {
            // The world is created before the file is opened, so it is still returned when opening
            // or parsing fails, only without the stage content.
            World world = new World(game, rules);
            Random random = new Random();

            // Declared outside the try so the finally block can close whatever was opened.
            StreamReader file = null;
            XmlTextReader xmlReader = null;
            XmlDocument xmlDoc = null;
            XmlNode worldXml = null;

            try
            {
                file = new StreamReader(path);
                xmlReader = new XmlTextReader(file);
                // Null resolvers keep the reader and the document from fetching external DTDs or
                // entities named in the file.
                xmlReader.XmlResolver = null;
                xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                random = new Random();
                xmlDoc.Load(xmlReader);

                // Locate the world node.
                worldXml = null;
                // Only top-level nodes are searched, case-insensitively; if more than one matches,
                // the last is kept.
                for (int i = 0; i < xmlDoc.ChildNodes.Count; i++)
                    if (xmlDoc.ChildNodes[i].Name.ToLower() == "stage")
                        worldXml = xmlDoc.ChildNodes[i];

                // Returning here skips player placement and the integrity check; the finally block
                // still closes the reader and file.
                if (worldXml == null) return null;


                // Load song.
                if (worldXml.Attributes["song"] != null)
                {
                    string song = worldXml.Attributes["song"].InnerText;
                    // The song starts before any section is parsed.
                    world.loadSongAndPlay(song);
                }
                else
                {
                    // Random.Next(1, 8) yields 1 to 7, so the default song name is one of action01
                    // to action07.
                    string song = "action0" + random.Next(1, 8);
                    world.loadSongAndPlay(song);
                }


                // Load world details. (size, background,...)
                for (int i = 0; i < worldXml.ChildNodes.Count; i++)
                {
                    // A section that appears twice is loaded twice: a second 'world' adds another
                    // world layer, and a second 'events' replaces the first because its loader
                    // clears events.
                    switch (worldXml.ChildNodes[i].Name.ToLower())
                    {
                        case "prototypes": loadPrototypeListFromXmlNode(world, rules, worldXml.ChildNodes[i]); break;
                        case "avatars": loadAvatarsFromXmlNode(world, rules, worldXml.ChildNodes[i]); break;
                        case "entities": loadInitialEntitiesXmlNode(world, rules, worldXml.ChildNodes[i]); break;
                        case "events": loadEventsFromXmlNode(world, rules, worldXml.ChildNodes[i]); break;
                        case "world": loadWorldInfoFromXmlNode(world, rules, worldXml.ChildNodes[i]); break;
                        case "geometry": loadStageGeometryFromXmlNode(world, rules, worldXml.ChildNodes[i]); break;
                    }
                }
                
            }

            catch (Exception e)
            {
            }
            finally
            {
                if (xmlReader != null) xmlReader.Close();
                // The reader is closed before the stream it reads from.
                if (file != null) file.Close();
            }


            // Place player(s)
            for (int i = 0; i < rules.persistent.players; i++)
                world.getEntityManager().placePlayerOnSpawnPoint(i);
            


            // Make sure all assets are loaded and all pieces are in place
            checkWorldIntegrity(world, rules);


            // Never null here; the only null return is the missing 'stage' case above.
            return world;
        }


        /// <summary>
        /// Loads world information from an XML node.
        /// </summary>
        /// <param name="world">The XNA world.</param>
        /// <param name="parameters">Global game parameters.</param>
        /// <param name="worldNode">Node in a world XML to load from.</param>
        public static void loadWorldInfoFromXmlNode(World world, GameParameters parameters, XmlNode worldNode)
        {
            // Layers are gathered first and handed to a single WorldLayer after the loop, so all
            // background layers of one section share one world layer.
            List<BackgroundLayer> layers = new List<BackgroundLayer>();

            try
            {
                // Loop through all child nodes.
                for (int i = 0; i < worldNode.ChildNodes.Count; i++)
                {
                    // Each boundary element replaces the world boundary; missing attributes
                    // default to left 0, top 0, width 2000, height 1600.
                    if (worldNode.ChildNodes[i].Name.ToLower() == "boundary")
                    {
                        // Parsing uses the invariant culture, so "1.5" reads the same whatever the
                        // machine's locale.
                        float left = worldNode.ChildNodes[i].Attributes["left"] != null ? (float)Convert.ToDouble(worldNode.ChildNodes[i].Attributes["left"].InnerText, CultureInfo.InvariantCulture) : 0;
                        float top = worldNode.ChildNodes[i].Attributes["top"] != null ? (float)Convert.ToDouble(worldNode.ChildNodes[i].Attributes["top"].InnerText, CultureInfo.InvariantCulture) : 0;
                        float width = worldNode.ChildNodes[i].Attributes["width"] != null ? (float)Convert.ToDouble(worldNode.ChildNodes[i].Attributes["width"].InnerText, CultureInfo.InvariantCulture) : 2000;
                        float height = worldNode.ChildNodes[i].Attributes["height"] != null ? (float)Convert.ToDouble(worldNode.ChildNodes[i].Attributes["height"].InnerText, CultureInfo.InvariantCulture) : 1600;
                        world.setAbsoluteBoundary(new TRectangleF(left, top, width, height));
                    }
                    
                    if (worldNode.ChildNodes[i].Name.ToLower() == "backgroundlayer")
                    {
                        XmlNode layerNode = worldNode.ChildNodes[i];
                        string type = layerNode.Attributes["type"] != null ? layerNode.Attributes["type"].InnerText : "";
                        // Defaults are parallax 0.5, origin (0, 0) and alpha 1.0; scale defaults
                        // to 0, not 1.
                        float parallaxDistance = layerNode.Attributes["parallaxDistance"] != null ? (float)Convert.ToDouble(layerNode.Attributes["parallaxDistance"].InnerText, CultureInfo.InvariantCulture) : 0.5f;
                        float xOrigin = layerNode.Attributes["originX"] != null ? (float)Convert.ToDouble(layerNode.Attributes["originX"].InnerText, CultureInfo.InvariantCulture) : 0;
                        float yOrigin = layerNode.Attributes["originY"] != null ? (float)Convert.ToDouble(layerNode.Attributes["originY"].InnerText, CultureInfo.InvariantCulture) : 0;
                        float scale = layerNode.Attributes["scale"] != null ? (float)Convert.ToDouble(layerNode.Attributes["scale"].InnerText, CultureInfo.InvariantCulture) : 0;
                        float alpha = layerNode.Attributes["alpha"] != null ? (float)Convert.ToDouble(layerNode.Attributes["alpha"].InnerText, CultureInfo.InvariantCulture) : 1.0f;

                        // Only layers of type 'texture' are built; other types, and texture layers
                        // with no texture path, are skipped.
                        if (type.ToLower() == "texture")
                        {
                            string texturePath = layerNode.Attributes["texture"] != null ? layerNode.Attributes["texture"].InnerText : "";

                            if (texturePath.Length > 0)
                            {
                                // If this load throws, the catch below ends the loop, so later
                                // boundary and layer elements are skipped, while layers gathered
                                // so far are still added.
                                Texture2D tex = world.Content.Load<Texture2D>(texturePath);
                                if (tex != null)
                                {
                                    TextureBackgroundLayer newLayer = new TextureBackgroundLayer(tex, new Vector2(xOrigin, yOrigin), alpha);
                                    newLayer.setParallaxDistance(parallaxDistance);
                                    newLayer.setScale(scale);
                                    layers.Add(newLayer);
                                }
                            }
                        }
                    }
                }
            }

            catch (Exception e)
            {
            }


            // Create a bg layer and add to world
            world.getWorldLayers().Add(new WorldLayer(world, layers));
            // Runs even after an exception, so a world layer is added in every case, possibly with
            // no layers; index 0 is the first world layer added, so a second 'world' section does
            // not become the active one.
            world.setActiveWorldLayerByIndex(0);
        }

        /// <summary>
        /// Loads prototypes from an XML node.
        /// </summary>
        /// <param name="world">The XNA world.</param>
        /// <param name="parameters">Global game parameters.</param>
        /// <param name="prototypesNode">Node in a world XML to load from, containing <prototype> nodes.</param>
        public static void loadPrototypeListFromXmlNode(World world, GameParameters parameters, XmlNode prototypesNode)
        {
            // One bad node throws out of the whole loop, so every later prototype, collection or
            // wave in this section is lost.
            try
            {
                XmlNode prototypeNode = null;

                // Loop through all 'prototype' nodes.
                for (int i = 0; i < prototypesNode.ChildNodes.Count; i++)
                {
                    prototypeNode = prototypesNode.ChildNodes[i];
                    // Element names in this section are matched case-sensitively, unlike the
                    // section names in loadWorld.
                    if (prototypeNode.Name == "prototype")
                    {
                        ParameterSet parameterSet = new ParameterSet();
                        string entityClass = prototypeNode.Attributes["class"] != null ? prototypeNode.Attributes["class"].InnerText : null;
                        string prototypeName = prototypeNode.Attributes["name"] != null ? prototypeNode.Attributes["name"].InnerText : null;

                        // Each child element becomes a parameter keyed by its element name, with
                        // its inner text as the value.
                        for (int c = 0; c < prototypeNode.ChildNodes.Count; c++)
                        {
                            string pKey = prototypeNode.ChildNodes[c].Name;
                            string pData = prototypeNode.ChildNodes[c].InnerText;

                            if (pKey != null && pData != null)
                                parameterSet.setParameter(pKey, pData);
                        }

                        // A prototype missing its name or its class is dropped without notice.
                        if (prototypeName != null && entityClass != null)
                            world.getEntityManager().getPrototypeList().addPrototype(prototypeName, entityClass, parameterSet);
                    }
                    // A collection is built only when no prototype already has its name; each
                    // member must already be a loaded prototype and must differ from the
                    // collection name, so members have to be defined earlier in the file.
                    if (prototypeNode.Name == "collection")
                    {
                        string name = prototypeNode.Attributes["name"] != null ? prototypeNode.Attributes["name"].InnerText : "";
                        if (name.Length > 0 && !world.getEntityManager().getPrototypeList().containsPrototype(name))
                        {
                            for (int j = 0; j < prototypeNode.ChildNodes.Count; j++)
                            {
                                if (prototypeNode.ChildNodes[j].Name == "prototype")
                                {
                                    string protoName = prototypeNode.ChildNodes[j].Attributes["name"] != null ? prototypeNode.ChildNodes[j].Attributes["name"].InnerText : "";
                                    if (protoName.Length > 0 && world.getEntityManager().getPrototypeList().containsPrototype(protoName) && name != protoName)
                                        world.getEntityManager().getPrototypeList().addPrototypeToList(name, protoName);
                                }
                            }
                            
                        }

                    }
                    // A wave records prototype names with x and y offsets that default to 0;
                    // unlike collections, members are not checked to exist at this point.
                    if (prototypeNode.Name == "wave")
                    {
                        string name = prototypeNode.Attributes["name"] != null ? prototypeNode.Attributes["name"].InnerText : "";

                        // A wave is skipped when containsWave already reports its name.
                        if (name.Length > 0 && !world.getEntityManager().getPrototypeList().containsWave(name))
                        {
                            for (int j = 0; j < prototypeNode.ChildNodes.Count; j++)
                            {
                                if (prototypeNode.ChildNodes[j].Name == "prototype")
                                {
                                    string protoName = prototypeNode.ChildNodes[j].Attributes["name"] != null ? prototypeNode.ChildNodes[j].Attributes["name"].InnerText : "";
                                    float x = prototypeNode.ChildNodes[j].Attributes["x"] != null ? Convert.ToSingle(prototypeNode.ChildNodes[j].Attributes["x"].InnerText, CultureInfo.InvariantCulture) : 0;
                                    float y = prototypeNode.ChildNodes[j].Attributes["y"] != null ? Convert.ToSingle(prototypeNode.ChildNodes[j].Attributes["y"].InnerText, CultureInfo.InvariantCulture) : 0;

                                    if (protoName.Length > 0)
                                        world.getEntityManager().getPrototypeList().addPrototypeToWave(name, protoName, x, y);
                                }
                            }
                            

                        }
                    }
                    // Wave collections use the same containsWave check, so one cannot reuse the
                    // name of an existing wave; each member must be a wave loaded earlier and must
                    // not be the collection itself.
                    if (prototypeNode.Name == "wavecollection")
                    {
                        string name = prototypeNode.Attributes["name"] != null ? prototypeNode.Attributes["name"].InnerText : "";
                        if (name.Length > 0 && !world.getEntityManager().getPrototypeList().containsWave(name))
                        {
                            for (int j = 0; j < prototypeNode.ChildNodes.Count; j++)
                            {
                                if (prototypeNode.ChildNodes[j].Name == "wave")
                                {
                                    string waveName = prototypeNode.ChildNodes[j].Attributes["name"] != null ? prototypeNode.ChildNodes[j].Attributes["name"].InnerText : "";
                                    if (waveName.Length > 0 && world.getEntityManager().getPrototypeList().containsWave(waveName) && name != waveName)
                                        world.getEntityManager().getPrototypeList().addWaveToWaveCollection(name, waveName);
                                }
                            }

                        }

                    }
                }
            }

            catch (Exception e)
            {
            }
        }
        

        /// <summary>
        /// Loads player avatars from a world XML node.
        /// </summary>
        /// <param name="world">The XNA world.</param>
        /// <param name="parameters">Global game parameters.</param>
        /// <param name="avatarsNode">Node in a world XML to load from, containing <avatar> nodes.</param>
        public static void loadAvatarsFromXmlNode(World world, GameParameters parameters, XmlNode avatarsNode)
        {
            try
            {
                XmlNode avatarNode = null;

                // Loop through all 'avatar' nodes.
                for (int i = 0; i < avatarsNode.ChildNodes.Count; i++)
                {
                    if (avatarsNode.ChildNodes[i].Name == "avatar")
                    {
                        avatarNode = avatarsNode.ChildNodes[i];
                        string avatarKey = avatarNode.Attributes["key"] != null ? avatarNode.Attributes["key"].InnerText : "";
                        string base64String = avatarNode.InnerText;

                        // Only text whose length lies within 19 characters of 1364 (1345 to 1383,
                        // whitespace included) is decoded; other lengths are skipped, and text
                        // that fails Base64 decoding throws, ending the loop for later avatars.
                        if (avatarKey.Length > 0 && Math.Abs(base64String.Length - 1364) < 20)
                            world.getAvatarManager().cacheAvatar(avatarKey, Convert.FromBase64String(base64String));
                    }
                }
            }

            catch (Exception e)
            {
            }
        }
        

        /// <summary>
        /// Load stage geometry from an XML node.
        /// </summary>
        /// <param name="world">The XNA world.</param>
        /// <param name="parameters">Global game parameters.</param>
        /// <param name="geometryNode">Node in a world XML to load from, containing <point>, <pointList> and <region> nodes.</param>
        public static void loadStageGeometryFromXmlNode(World world, GameParameters parameters, XmlNode geometryNode)
        {
            try
            {
                XmlNode childNode = null;

                for (int i = 0; i < geometryNode.ChildNodes.Count; i++)
                {
                    childNode = geometryNode.ChildNodes[i];

                    // No need for complicated loading here; these nodes are pretty lightweight.

                    if (childNode.Name.ToLower() == "point" && childNode.Attributes["x"] != null && childNode.Attributes["y"] != null && childNode.Attributes["id"] != null)
                    {
                        float x = childNode.Attributes["x"] != null ? (float)Convert.ToDouble(childNode.Attributes["x"].InnerText, CultureInfo.InvariantCulture) : 0;
                        float y = childNode.Attributes["y"] != null ? (float)Convert.ToDouble(childNode.Attributes["y"].InnerText, CultureInfo.InvariantCulture) : 0;

                        string id = childNode.Attributes["id"] != null ? childNode.Attributes["id"].InnerText : "";

                        if (id.Length > 0)
                            world.getStageGeometry().addReferencePoint(id, new Vector2(x, y));

                    }

                    // A point list stores only ids, so the points it names need not be defined
                    // yet; they are resolved whenever a random point is drawn.
                    if (childNode.Name.ToLower() == "pointlist")
                    {
                        string id = childNode.Attributes["id"] != null ? childNode.Attributes["id"].InnerText : "";

                        if (id.Length > 0)
                        {
                            for (int j = 0; j < childNode.ChildNodes.Count; j++)
                            {
                                // Each list member needs an id attribute and a non-empty id; x and
                                // y are not read here.
                                if (childNode.ChildNodes[j].Name.ToLower() == "point" && childNode.ChildNodes[j].Attributes["id"] != null)
                                {
                                    string pointID = childNode.ChildNodes[j].Attributes["id"].InnerText;
                                    if (pointID.Length > 0)
                                        world.getStageGeometry().addReferencePointToList(id, pointID);
                                }
                            }
                        }

                    }


                    if (childNode.Name.ToLower() == "region")
                    {
                        string id = childNode.Attributes["id"] != null ? childNode.Attributes["id"].InnerText : "";

                        if (id.Length > 0)
                        {
                            List<Vector2> points = new List<Vector2>();

                            for (int j = 0; j < childNode.ChildNodes.Count; j++)
                            {
                                // Region vertices are taken in document order from point children
                                // that carry both x and y; others are skipped.
                                if (childNode.ChildNodes[j].Name.ToLower() == "point" && childNode.ChildNodes[j].Attributes["x"] != null && childNode.ChildNodes[j].Attributes["y"] != null)
                                {
                                    float x = Convert.ToSingle(childNode.ChildNodes[j].Attributes["x"].InnerText, CultureInfo.InvariantCulture);
                                    float y = Convert.ToSingle(childNode.ChildNodes[j].Attributes["y"].InnerText, CultureInfo.InvariantCulture);

                                    points.Add(new Vector2(x, y));
                                }
                            }

                            // A region with no usable points reaches addRegion as an empty shape,
                            // which drops it.
                            world.getStageGeometry().addRegion(id, new PrimitiveShape(points.ToArray()));
                        }

                    }
                }

                // Computed once, after all children, so region membership covers every point in
                // this section; it is skipped if any child threw.
                world.getStageGeometry().updatePointsInRegions();
            }

            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// Loads initial entities from an XML node.
        /// </summary>
        /// <param name="world">The XNA world.</param>
        /// <param name="parameters">Global game parameters.</param>
        /// <param name="entitiesNode">Node in a world XML to load from, containing <entity> nodes.</param>
        public static void loadInitialEntitiesXmlNode(World world, GameParameters parameters, XmlNode entitiesNode)
        {
            try
            {
                XmlNode entityNode = null;

                // Loop through all 'entity' nodes.
                for (int i = 0; i < entitiesNode.ChildNodes.Count; i++)
                {
                    // Only child elements named exactly 'entity' are read; other nodes are
                    // ignored.
                    if (entitiesNode.ChildNodes[i].Name == "entity")
                    {
                        entityNode = entitiesNode.ChildNodes[i];
                        ParameterSet parameterSet = new ParameterSet();
                        string entityClass = entityNode.Attributes["class"] != null ? entityNode.Attributes["class"].InnerText : null;
                        string prototypeName = entityNode.Attributes["prototype"] != null ? entityNode.Attributes["prototype"].InnerText : null;
                        // x and y are required: a missing attribute throws, and the catch ends the
                        // loop, so this entity and all later ones are not spawned.
                        float x = (float)Convert.ToDouble(entityNode.Attributes["x"].InnerText, CultureInfo.InvariantCulture);
                        float y = (float)Convert.ToDouble(entityNode.Attributes["y"].InnerText, CultureInfo.InvariantCulture);
                        Entity newEntity = null;

                        // Every child element becomes a parameter for a class-built entity.
                        for (int c = 0; c < entityNode.ChildNodes.Count; c++)
                        {
                            string pKey = entityNode.ChildNodes[c].Name;
                            string pData = entityNode.ChildNodes[c].InnerText;

                            if (pKey != null && pData != null)
                                parameterSet.setParameter(pKey, pData);
                        }

                        // A class attribute takes precedence over a prototype; with neither, no
                        // entity is created. An entity built from a prototype does not receive the
                        // parameters collected above.
                        if (entityClass != null)
                            newEntity = world.getEntityManager().getFactory().createEntityWithClassName(entityClass, parameterSet);

                        else if (prototypeName != null)
                            newEntity = world.getEntityManager().getPrototypeList().getEntityFromPrototype(prototypeName);


                        if (newEntity != null)
                        {
                            // Optional ID.
                            if (entityNode.Attributes["id"] != null)
                                newEntity.setID(entityNode.Attributes["id"].InnerText);

                            // Spawns at the x and y read from the element's attributes.
                            world.getEntityManager().spawnEntity(newEntity, new Vector2(x, y));
                        }
                    }
                }
            }

            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// Loads level events from an XML node.
        /// </summary>
        /// <param name="world">The XNA world.</param>
        /// <param name="parameters">Global game parameters.</param>
        /// <param name="eventsNode">Node in a world XML to load from, containing <event> nodes.</param>
        public static void loadEventsFromXmlNode(World world, GameParameters parameters, XmlNode eventsNode)
        {
            try
            {
                // Clearing first makes a later events section replace an earlier one; if an event
                // below throws, the events added before it remain.
                world.getEventManager().ClearEvents();

                for (int i = 0; i < eventsNode.ChildNodes.Count; i++)
                {
                    if (eventsNode.ChildNodes[i].Name == "event")
                    {
                        XmlNode eventNode = eventsNode.ChildNodes[i];

                        // Defaults are an interval of 1.0 and 1 life.
                        float interval = eventNode.Attributes["interval"] != null ? (float)Convert.ToDouble(eventNode.Attributes["interval"].InnerText, CultureInfo.InvariantCulture) : 1.0f;
                        int lives = eventNode.Attributes["lives"] != null ? Convert.ToInt32(eventNode.Attributes["lives"].InnerText) : 1;

                        GameEvent newEvent = new GameEvent(interval, lives);

                        for (int j = 0; j < eventNode.ChildNodes.Count; j++)
                        {
                            if (eventNode.ChildNodes[j].Name == "condition")
                            {
                                XmlNode conditionNode = eventNode.ChildNodes[j];

                                string functionName = conditionNode.Attributes["function"] != null ? conditionNode.Attributes["function"].InnerText : "";
                                string comparisonTypeString = conditionNode.Attributes["comparison"] != null ? conditionNode.Attributes["comparison"].InnerText : "";

                                // Matching is case-insensitive, and a missing or unknown
                                // comparison falls back to EqualTo.
                                ComparisonType compType = ComparisonType.EqualTo;

                                switch (comparisonTypeString.ToLower())
                                {
                                    case "morethan": compType = ComparisonType.MoreThan; break;
                                    case "lessthan": compType = ComparisonType.LessThan; break;
                                    case "equalto":compType = ComparisonType.EqualTo; break;
                                    case "notequalto":compType = ComparisonType.NotEqualTo; break;
                                }


                                // Returns null when the name does not resolve; the condition is
                                // still added, and checkWorldIntegrity skips it.
                                DataFunction function = createDataFunctionWithName(world, parameters, functionName);

                                // The condition is appended before its child elements are read
                                // because parameters are attached through getLastCondition.
                                newEvent.addCondition(new EventCondition(function, compType));

                                for (int j2 = 0; j2 < conditionNode.ChildNodes.Count; j2++)
                                {
                                    string pKey = conditionNode.ChildNodes[j2].Name;
                                    string pData = conditionNode.ChildNodes[j2].InnerText;

                                    if (pKey != null && pData != null)
                                        newEvent.getLastCondition().parameters.setParameter(pKey, pData);
                                }
                            }

                            if (eventNode.ChildNodes[j].Name == "action")
                            {
                                XmlNode actionNode = eventNode.ChildNodes[j];

                                string functionName = actionNode.Attributes["function"] != null ? actionNode.Attributes["function"].InnerText : "";

                                // As with conditions, an unresolved name yields a null function
                                // that is still added.
                                ActionFunction function = createActionFunctionWithName(world, parameters, functionName);

                                // Appended before reading children so getLastAction refers to this
                                // action.
                                newEvent.addAction(new EventAction(function));

                                for (int j2 = 0; j2 < actionNode.ChildNodes.Count; j2++)
                                {
                                    string pKey = actionNode.ChildNodes[j2].Name;
                                    string pData = actionNode.ChildNodes[j2].InnerText;

                                    if (pKey != null && pData != null)
                                        newEvent.getLastAction().parameters.setParameter(pKey, pData);
                                }
                            }

                        }

                        // Added even with no conditions or actions.
                        world.getEventManager().AddEvent(newEvent);
                    }
                }
            }

            catch (Exception e)
            {
            }
            
        }

        /// <summary>
        /// Checks if entities and events are set up right, and all prototypes are available and assets are loaded.
        /// </summary>
        /// <param name="world">The XNA world being checked.</param>
        /// <param name="parameters">Global game parameters.</param>
        public static void checkWorldIntegrity(World world, GameParameters parameters)
        {
            PrototypeManager prototypeList = world.getEntityManager().getPrototypeList();
            EventManager eventManager = world.getEventManager();

            // Visits every condition and action of every event and passes its own parameter set to
            // checkIntegrity; entries whose function could not be created are skipped.
            for (int i = 0; i < eventManager.GetEventCount(); i++)
            {
                GameEvent evt = eventManager.GetEvent(i);

                for (int j = 0; j < evt.getConditionCount(); j++)
                {
                    if (evt.getCondition(j).function != null)
                        evt.getCondition(j).function.checkIntegrity(evt.getCondition(j).parameters);
                }

                for (int j = 0; j < evt.getActionCount(); j++)
                {
                    if (evt.getAction(j).function != null)
                        evt.getAction(j).function.checkIntegrity(evt.getAction(j).parameters);
                }
            }
        }

        /// <summary>
        /// Create an action function based on its name. Used by the world manager to parse XML.
        /// </summary>
        /// <param name="world">The XNA world.</param>
        /// <param name="parameters">Global game parameters.</param>
        /// <param name="name">Name of the function to create.</param>
        /// <returns>An action function, or null if 'name' was invalid.</returns>
        public static ActionFunction createActionFunctionWithName(World world, GameParameters parameters, string name)
        {

            ActionFunction output = null;

            try
            {
                // Names resolve inside the Ikaroids namespace of this assembly, so 'AFModCounter'
                // in the XML becomes Ikaroids.AFModCounter.
                name = "Ikaroids." + name;


                Assembly a = Assembly.GetExecutingAssembly();
                // With throwOnError true, an unknown name throws, and the catch turns that into a
                // null result.
                Type t = a.GetType(name, true);

                Type[] consParams = new Type[2];
                consParams[0] = typeof(World);
                consParams[1] = typeof(GameParameters);
                // Needs a public constructor taking exactly (World, GameParameters); otherwise
                // GetConstructor returns null and Invoke below throws, which also ends in null.
                ConstructorInfo cons = t.GetConstructor(consParams);


                object[] constructorParams = new object[2];
                constructorParams[0] = world;
                constructorParams[1] = parameters;

                // A type that is not an ActionFunction fails this cast and also yields null.
                output = (ActionFunction)cons.Invoke(constructorParams);
            }

            catch (Exception e)
            {
            }

            return output;

        }

        /// <summary>
        /// Create a data function based on its name. Used by the world manager to parse XML.
        /// </summary>
        /// <param name="world">The XNA world.</param>
        /// <param name="parameters">Global game parameters.</param>
        /// <param name="name">Name of the function to create.</param>
        /// <returns>A data function, or null if 'name' was invalid.</returns>
        public static DataFunction createDataFunctionWithName(World world, GameParameters parameters, string name)
        {

            DataFunction output = null;

            try
            {
                // Same lookup as createActionFunctionWithName: the name is resolved inside the
                // Ikaroids namespace.
                name = "Ikaroids." + name;


                Assembly a = Assembly.GetExecutingAssembly();
                Type t = a.GetType(name, true);

                Type[] consParams = new Type[2];
                consParams[0] = typeof(World);
                consParams[1] = typeof(GameParameters);
                // The same (World, GameParameters) constructor is required; if none exists, the
                // Invoke below throws and the result is null.
                ConstructorInfo cons = t.GetConstructor(consParams);


                object[] constructorParams = new object[2];
                constructorParams[0] = world;
                constructorParams[1] = parameters;

                // A type that is not a DataFunction fails this cast, and the method returns null.
                output = (DataFunction)cons.Invoke(constructorParams);
            }

            catch (Exception e)
            {
            }

            return output;

        }


        #endregion
    }
}
