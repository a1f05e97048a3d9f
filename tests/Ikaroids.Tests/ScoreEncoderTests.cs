/*
 * Checks that ScoreEncoder gives the same readable code for the same record, and a different code
 * when any single field of the record changes.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace Ikaroids
{
    public class ScoreEncoderTests
    {
        static string code(string gamertag, int score, int seconds, string stage)
        {
            return ScoreEncoder.EncodeScoreRecord(new ScoreRecord(gamertag, score, seconds, stage));
        }

        [Fact]
        public void theSameResultGivesTheSameReadableCodeAndAnyChangedValueAnother()
        {
            string c = code("Player 1", 123456, 300, "v01");
            Assert.Equal(c, code("Player 1", 123456, 300, "v01"));
            // The code is four groups of four uppercase letters or digits joined by hyphens, 19
            // characters in all.
            Assert.Matches(new Regex("^[0-9A-Z]{4}(-[0-9A-Z]{4}){3}$"), c);

            // Each of these changes one field by its smallest step: tag, score by 1, seconds by 1,
            // stage.
            Assert.NotEqual(c, code("Player 2", 123456, 300, "v01"));
            Assert.NotEqual(c, code("Player 1", 123457, 300, "v01"));
            Assert.NotEqual(c, code("Player 1", 123456, 301, "v01"));
            Assert.NotEqual(c, code("Player 1", 123456, 300, "v02"));
        }
    }
}
