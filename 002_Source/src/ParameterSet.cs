/*
 * Holds named values of any type for actions, conditions and entity construction. They are stored
 * in a Hashtable and read back through typed getters, each of which returns a default (0, empty
 * string, null or false) when the name is missing.
 */
using System;
using System.Collections;
using Microsoft.Xna.Framework;

namespace Ikaroids
{
    class ParameterSet
    {
        Hashtable parameters;

        public ParameterSet()
        {
            parameters = new Hashtable();
        }

        /// <summary>
        /// Takes alternating name and value arguments, e.g. new ParameterSet("points", msg). A pair
        /// is stored only when the name is a string and both name and value are non-null; other
        /// pairs are skipped.
        /// </summary>
        public ParameterSet(params object[] args)
        {
            parameters = new Hashtable();

            for (int i = 0; i < args.Length; i += 2)
            {
                if (args[i] != null && args[i + 1] != null && args[i].GetType() == typeof(String))
                {
                    this.setParameter(args[i].ToString(), args[i + 1]);
                }
            }

        }

        public void setParameter(String name, Object value)
        {

            // Hashtable.Add throws ArgumentException if the name is already present, so each name
            // can be set only once.
            parameters.Add(name, value);
        }

        public Boolean isParameterSet(String name)
        {
            return parameters.ContainsKey(name);
        }

        public float getParameterAsFloat(String name)
        {
            if (parameters.ContainsKey(name))
            {
                // Float and double reads convert with the invariant culture, so a string value
                // such as "1.5" parses the same in every locale.
                return (float)(Convert.ToDouble(parameters[name], System.Globalization.CultureInfo.InvariantCulture));
            }
            return 0;
        }

        public double getParameterAsDouble(String name)
        {
            if (parameters.ContainsKey(name))
            {
                return Convert.ToDouble(parameters[name], System.Globalization.CultureInfo.InvariantCulture);
            }
            return 0;
        }

        public int getParameterAsInt(String name)
        {
            if (parameters.ContainsKey(name))
            {
                // Int and bool reads use Convert without a culture argument. A floating-point
                // value is rounded to the nearest integer, with halves going to the even one.
                return Convert.ToInt32(parameters[name]);
            }
            return 0;
        }

        public String getParameterAsString(String name)
        {
            if (parameters.ContainsKey(name))
            {
                return parameters[name].ToString();
            }
            return "";
        }

        public Object getParameterAsObject(String name)
        {
            if (parameters.ContainsKey(name))
            {
                return parameters[name];
            }
            return null;
        }


        public Boolean getParameterAsBool(string name)
        {
            if (parameters.ContainsKey(name))
            {
                return (Convert.ToBoolean(parameters[name]));
            }
            return false;
        }
        
    }
}
