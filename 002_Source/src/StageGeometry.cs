/*
 * Keeps named stage points, named lists of point keys and named regions, and answers lookups on
 * them, returning Vector2.Zero, null or false for unknown keys. Lists hold point keys rather than
 * positions, so a random pick is resolved through the point table when it is made.
 * updatePointsInRegions rebuilds, for each region, the keys of the points inside it; the add
 * methods do not refresh that table, so it must be called again after points or regions change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
namespace Ikaroids
{
    class StageGeometry
    {
        Dictionary<string, Vector2> referencePoints;
        /// <summary>
        /// Maps a list name to point keys; a key may appear more than once and need not have a
        /// matching point.
        /// </summary>
        Dictionary<string, List<string>> referenceCollections;

        Dictionary<string, PrimitiveShape> regions;
        /// <summary>
        /// Region key to the keys of reference points inside that region, filled only by
        /// updatePointsInRegions.
        /// </summary>
        Dictionary<string, List<string>> regionPoints;

        Random random;

        public StageGeometry()
        {
            referencePoints = new Dictionary<string, Vector2>();
            referenceCollections = new Dictionary<string, List<string>>();

            regions = new Dictionary<string, PrimitiveShape>();
            regionPoints = new Dictionary<string, List<string>>();

            random = new Random();
        }

        public void addReferencePoint(string key, Vector2 point)
        {
            // Adding under an existing key replaces the earlier point.
            referencePoints[key] = point;
        }
        public bool containsReferencePoint(string key)
        {
            return referencePoints.ContainsKey(key);
        }
        public Vector2 getReferencePoint(string key)
        {
            if (referencePoints.ContainsKey(key))
                return referencePoints[key];
            else
                return Vector2.Zero;
        }

        public void addReferencePointToList(string list, string point)
        {
            if (!referenceCollections.ContainsKey(list))
                referenceCollections[list] = new List<string>();

            // A key added twice is stored twice, which doubles its chance in
            // getRandomPointFromList.
            referenceCollections[list].Add(point);
        }
        public bool containsList(string list)
        {
            return referenceCollections.ContainsKey(list);
        }
        public Vector2 getRandomPointFromList(string list)
        {
            if (!referenceCollections.ContainsKey(list))
                return Vector2.Zero;

            if (referenceCollections[list].Count == 0)
                return Vector2.Zero;

            // Picks an index uniformly from 0 to Count-1; a key with no matching point resolves to
            // Vector2.Zero through getReferencePoint.
            return getReferencePoint(referenceCollections[list][random.Next(referenceCollections[list].Count)]);
        }

        public void addRegion(string key, PrimitiveShape shape)
        {
            // A shape with no vertices is ignored, leaving any earlier region under the same key
            // in place.
            if (shape.getVertices().Length > 0)
                regions[key] = shape;
        }
        public PrimitiveShape getRegion(string key)
        {
            if (regions.ContainsKey(key))
                return regions[key];
            else
                return null;
        }
        public bool doesRegionExist(string key)
        {
            return regions.ContainsKey(key);
        }
        public bool doesRegionContainPoint(string key, Vector2 point)
        {
            if (!regions.ContainsKey(key))
                return false;

            return regions[key].containsPoint(point);
        }

        public void updatePointsInRegions()
        {
            regionPoints.Clear();

            // Tests every region against every point; a region containing no points gets no entry
            // in regionPoints.
            for (int i = 0; i < regions.Count; i++)
            {
                for (int j = 0; j < referencePoints.Count; j++)
                {
                    // ElementAt enumerates the dictionary from its start on each call, so indices
                    // i and j follow the dictionary's enumeration order.
                    if (regions.ElementAt(i).Value.containsPoint(referencePoints.ElementAt(j).Value))
                    {
                        if (!regionPoints.ContainsKey(regions.ElementAt(i).Key))
                            regionPoints[regions.ElementAt(i).Key] = new List<string>();

                        regionPoints[regions.ElementAt(i).Key].Add(referencePoints.ElementAt(j).Key);
                    }
                }
            }
        }


    }
}
