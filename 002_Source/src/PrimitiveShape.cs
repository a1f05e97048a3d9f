/*
 * A polygon kept in two copies: the untransformed original vertices, and current vertices rebuilt
 * from them by transformOriginalVertices, so repeated transforms never pile up. containsPoint
 * tests the current vertices with a horizontal ray and an even-odd count of edge crossings.
 */
namespace Ikaroids
{
    using System;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Content;

    class PrimitiveShape
    {
        private Vector2[] originalVertices;
        private Vector2[] currentVertices;

        public PrimitiveShape(Vector2[] verts) {
            // Cloning means later changes to the caller's array do not alter the shape.
            this.originalVertices = (Vector2[])verts.Clone();
            this.currentVertices = (Vector2[])verts.Clone();
        }

        public PrimitiveShape(params float[] args) {
            // Numbers are read in pairs as x,y; an odd trailing number is ignored, so 5 arguments
            // give 2 vertices.
            originalVertices = new Vector2[args.Length / 2];
            currentVertices = new Vector2[args.Length / 2];
            for (int i = 0; i < args.Length / 2; i++) {
                originalVertices[i] = new Vector2(args[i * 2], args[i * 2 + 1]);
                currentVertices[i] = new Vector2(args[i * 2], args[i * 2 + 1]);
            }
        }

        public void transformOriginalVertices(Matrix transform) {
            for (int i = 0; i < originalVertices.Length; i++) {
                // Each call starts again from the originals, so applying the same matrix twice
                // gives the same result, not a doubled transform.
                currentVertices[i] = Vector2.Transform(originalVertices[i], transform);
            }
        }

        /// <summary>
        /// Returns the internal array, so changes made by the caller stay in the shape until the
        /// next transform.
        /// </summary>
        public Vector2[] getVertices() {
            return currentVertices;
        }

        public bool containsPoint(Vector2 point) {
            // create a ray starting from the point and extending in the x-direction to the right
            float minX = currentVertices[0].X;
            // Needs at least one vertex, because the bounds start from vertex 0.
            float maxX = currentVertices[0].X;
            for (int i = 1; i < currentVertices.Length; i++) {
                if (currentVertices[i].X < minX) {
                    minX = currentVertices[i].X;
                }
                if (currentVertices[i].X > maxX) {
                    maxX = currentVertices[i].X;
                }
            }
            // The ray runs to the right for twice the shape's width, which passes maxX for any
            // point whose X is greater than minX minus one width.
            Vector2 endPoint2 = new Vector2(point.X + 2 * Math.Abs(maxX - minX), point.Y);

            // count how many times the ray intersects the bounding shape on its way out to infinity
            bool contained = false;
            // Even-odd rule: each crossed edge flips the result, and the modulo closes the polygon
            // from the last vertex back to the first. A point inside a square crosses one edge and
            // gives true.
            for (int i = 0; i < currentVertices.Length; i++) {
                if (Util.DoLinesIntersect(currentVertices[i], currentVertices[(i + 1) % currentVertices.Length], point, endPoint2)) {
                    contained = !contained;
                }
            }

            return contained;
        }
    }
}
