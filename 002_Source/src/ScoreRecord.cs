using System;

namespace Ikaroids
{
    /// <summary>
    /// One survival result, as it is uploaded to the game's website through a score code.
    /// </summary>
    class ScoreRecord
    {
        /// <summary>
        /// The encoder hashes these as gamertag, stageId, score, seconds, not in the order they are
        /// declared.
        /// </summary>
        public string gamertag;
        public int score;
        public int seconds;
        public string stageId;

        public ScoreRecord(string gamertag, int score, int seconds, string stageId)
        {
            this.gamertag = gamertag;
            this.score = score;
            this.seconds = seconds;
            this.stageId = stageId;
        }
    }
}
