/*
 * Static geometry helpers used by collision and weapon code: a segment crossing test, point-on and
 * point-near segment tests, and conversions between an angle and a direction vector, where angle 0
 * gives (0, -1) and π/2 gives (1, 0). TRectangleF is a plain float rectangle.
 * SerializableDictionary writes and reads its entries as XML item elements, each holding a key and
 * a value element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework;
using System.Xml.Serialization;
using System.Xml.Schema;

namespace Ikaroids
{
    class Util
    {
        public static bool DoLinesIntersect(Vector2 a, Vector2 b, Vector2 c, Vector2 d)
        {
	        double U1X = b.X - a.X;
	        double U1Y = b.Y - a.Y;
	        double U3X = d.X - c.X;
	        double U3Y = d.Y - c.Y;
            // Solves a + s(b - a) = c + t(d - c) with 2D cross products. A zero denominator means
            // parallel, collinear or zero-length segments, which are reported as not crossing even
            // when they overlap.
            double denom = (U1X*U3Y - U1Y*U3X);
	        if(denom == 0) 
                return false;

	        double U2X = c.X - a.X;
	        double U2Y = c.Y - a.Y;
	        double s = (U2X*U3Y - U2Y*U3X) / denom;
	        double t = (U2X*U1Y - U2Y*U1X) / denom;
	        // Both parameters must lie in [0, 1] with the ends included, so touching endpoints
	        // count. For example, a(0,0), b(2,0), c(1,-1), d(1,1) give denom 4 and s = t = 0.5, a
	        // crossing at (1,0).
	        if(s < 0 || s > 1 || t < 0 || t > 1)
                return false;

            return true;
        }

        public static bool IsPointOnLine(Vector2 a, Vector2 b, Vector2 p)
        {
            // The box test on each axis works whichever way the segment runs.
            if (b.X > a.X) 
            { 
                if (p.X < a.X || p.X > b.X) 
                { 
                    return false; 
                } 
            } 
            else if (p.X > a.X || p.X < b.X) 
            { 
                return false; 
            }

            if (b.Y > a.Y) 
            { 
                if (p.Y < a.Y || p.Y > b.Y) 
                { 
                    return false; 
                } 
            } 
            else if (p.Y > a.Y || p.Y < b.Y) 
            { 
                return false; 
            }

            // a vertical segment holds every point of its box; off one, only the start point has its X
            if (b.X - a.X == 0 || p.X - a.X == 0) { return b.X == a.X || p.Y == a.Y; }

            double s1 = (b.X == a.X) ? 0 : (b.Y - a.Y) / (b.X - a.X); // shouldn't happen, already returned above if 0 
            double s2 = (p.X == a.X) ? 0 : (p.Y - a.Y) / (p.X - a.X);

            // Slopes are compared exactly, so a point even a rounding error off the line fails.
            if (s1 == s2)
            {
                return true;
            }

            return false;
        }

        public static bool IsPointNearLine(Vector2 a, Vector2 b, Vector2 p, double threshold)
        {
            if (b.X > a.X)
            {
                // The segment's box is widened by threshold on every side before the distance
                // test.
                if (p.X < a.X - threshold || p.X > b.X + threshold)
                {
                    return false;
                }
            }
            else if (p.X > a.X + threshold || p.X < b.X - threshold)
            {
                return false;
            }

            if (b.Y > a.Y)
            {
                if (p.Y < a.Y - threshold || p.Y > b.Y + threshold)
                {
                    return false;
                }
            }
            else if (p.Y > a.Y + threshold || p.Y < b.Y - threshold)
            {
                return false;
            }

            // distance from the line through a and b
            double length = Vector2.Distance(a, b);
            // The cross product over length gives the perpendicular distance. For example, a(0,0),
            // b(10,0), p(5,3) give 30 / 10 = 3, which passes a threshold of 4. A zero-length
            // segment falls back to distance from a.
            double distance = (length == 0) ? Vector2.Distance(a, p) : Math.Abs((b.X - a.X) * (p.Y - a.Y) - (b.Y - a.Y) * (p.X - a.X)) / length;

            if (distance < threshold)
            {
                return true;
            }

            return false;
        }

        public static float Vector2ToRotation(Vector2 v)
        {
            if (v == Vector2.Zero)
            {
                return 0.0f;
            }

            Vector2 normalized =new Vector2(v.X, v.Y);
            normalized.Normalize();

            // The result lies in (-π/2, 3π/2] and is not wrapped: (-1, 0) gives π + π/2 = 3π/2,
            // and (0, -1) gives 0.
            double rotation =(float)Math.Atan2(normalized.Y, normalized.X) + (float)(Math.PI / 2);
            return (float)rotation;
        }

        public static Vector2 RotationToVector2(float rotation)
        {
            Vector2 vector = new Vector2();
            rotation %= (float)(Math.PI * 2);
            if (rotation < 0.0f) { rotation += (float)(2 * Math.PI); }
            vector.X = (float)Math.Sin(rotation);
            vector.Y = -(float)Math.Cos(rotation);

            return vector;
        }

        public static Vector2 PerpendicularVector(Vector2 a)
        {
            // Turns (x, y) into (-y, x): for example, (0, -1) becomes (1, 0), which is angle π/2
            // in the convention above.
            return new Vector2(a.Y * -1, a.X);
        }

    }

    struct TRectangleF
    {
        public float X;
        public float Y;
        public float Width;
        public float Height;

        /// <summary>
        /// The edges derive from X, Y, Width and Height with no check, so a negative Width gives
        /// Right below X.
        /// </summary>
        public float Right
        {
            get
            {
                return X + Width;
            }
        }

        public float Bottom
        {
            get
            {
                return Y + Height;
            }
        }

        public TRectangleF(float x, float y, float w, float h)
        {
            X = x;
            Y = y;
            Width = w;
            Height = h;
        }

        public override string ToString()
        {
            var sb = new StringBuilder();

            sb.Append("X:"); sb.Append(X);
            sb.Append(", Y:"); sb.Append(Y);
            sb.Append(", Width:"); sb.Append(Width);
            sb.Append(", Height:"); sb.Append(Height);
            return sb.ToString();
        }

    }
}

[XmlRoot("dictionary")]
public class SerializableDictionary<TKey, TValue>
: Dictionary<TKey, TValue>, IXmlSerializable
{
    public XmlSchema GetSchema() { return null; }

    /// <summary>
    /// Entries are added to whatever the dictionary already holds, and Dictionary.Add throws on a
    /// key that is already present, whether it came from the XML or from before.
    /// </summary>
    public void ReadXml(System.Xml.XmlReader reader)
    {
        XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
        XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));

        // An empty element has no end tag, so after reading past it there is nothing more to
        // consume.
        bool wasEmpty = reader.IsEmptyElement;
        reader.Read();

        if (wasEmpty)
            return;

        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            reader.ReadStartElement("item");

            reader.ReadStartElement("key");
            TKey key = (TKey)keySerializer.Deserialize(reader);
            reader.ReadEndElement();

            reader.ReadStartElement("value");
            TValue value = (TValue)valueSerializer.Deserialize(reader);
            reader.ReadEndElement();

            this.Add(key, value);

            reader.ReadEndElement();
            // MoveToContent skips whitespace, so the loop test sees the next item or the closing
            // tag.
            reader.MoveToContent();
        }
        // Consumes the wrapper's closing tag, leaving the reader just after it.
        reader.ReadEndElement();
    }

    public void WriteXml(System.Xml.XmlWriter writer)
    {
        XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
        XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));

        // Only item elements are written here; the enclosing element is written by the caller's
        // serializer.
        foreach (TKey key in this.Keys)
        {
            writer.WriteStartElement("item");

            writer.WriteStartElement("key");
            keySerializer.Serialize(writer, key);
            writer.WriteEndElement();

            writer.WriteStartElement("value");
            TValue value = this[key];
            valueSerializer.Serialize(writer, value);
            writer.WriteEndElement();

            writer.WriteEndElement();
        }
    }
}
