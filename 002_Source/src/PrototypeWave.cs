/*
 * Describes a wave as plain data: an ordered list of entries, each naming a prototype by string
 * and giving an x and y offset for it. A new wave starts with an empty list.
 */
using System.Collections.Generic;
namespace Ikaroids
{
    class PrototypeWaveEntry
    {
        public string prototype;
        public float displaceX;
        public float displaceY;

        public PrototypeWaveEntry(string prototype, float x, float y)
        {
            this.prototype = prototype;
            this.displaceX = x;
            this.displaceY = y;
        }
    }
    class PrototypeWave
    {
        public List<PrototypeWaveEntry> entries;
        public PrototypeWave()
        {
            entries = new List<PrototypeWaveEntry>();
        }
    }
}
