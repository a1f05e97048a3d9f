using System;
using System.Text;

namespace Ikaroids
{
    /// <summary>
    /// Turns a score record into a code a player can read off the screen and type into the website.
    /// The code holds the score and the time, and a check over all four values of the record,
    /// so that a mistyped or altered code can be told from a real one.
    /// </summary>
    class ScoreEncoder
    {
        // No I, L, O or U: nothing a player can mistake for a digit
        const string alphabet = "0123456789ABCDEFGHJKMNPQRSTVWXYZ";

        public static string EncodeScoreRecord(ScoreRecord record)
        {
            // FNV-1a over the UTF-8 bytes of the four fields, joined with '|'. The multiply wraps
            // at 32 bits. Whoever checks a code must rebuild the same string, including gamertag
            // and stageId, which are not stored in the code.
            uint check = 2166136261;
            foreach (byte b in Encoding.UTF8.GetBytes(record.gamertag + "|" + record.stageId + "|" + record.score + "|" + record.seconds))
            {
                check = (check ^ b) * 16777619;
            }

            // 32 bits of score, 24 of seconds, 24 of check: 80 bits, 16 characters of 5 bits
            UInt128 value = ((UInt128)(uint)record.score << 48) | ((UInt128)(record.seconds & 0xFFFFFF) << 24) | (check & 0xFFFFFF);

            StringBuilder code = new StringBuilder();
            for (int i = 15; i >= 0; i--)
            {
                code.Append(alphabet[(int)((value >> (i * 5)) & 31)]);
                // Adds a dash after every fourth character except the last, giving
                // XXXX-XXXX-XXXX-XXXX.
                if (i % 4 == 0 && i > 0) code.Append('-');
            }
            return code.ToString();
        }
    }
}
