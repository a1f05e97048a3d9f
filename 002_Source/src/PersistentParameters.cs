using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;
using System.Xml.Serialization;

namespace Ikaroids
{
    /// <summary>
    /// Statistics for one finished level. Public fields and a parameterless constructor let it be
    /// stored through XML serialization.
    /// </summary>
    public class LevelResult
    {
        public GameType gameType;
        public DateTime dateTime;
        public int score;
        public int kills;
        public double levelTime;
        public string comments;

        /// <summary>
        /// Default constructor which is only used for serialization
        /// </summary>
        public LevelResult()
        {
            this.gameType = GameType.Campaign;
            this.score = 0;
            this.kills = 0;
            this.levelTime = 0;
            this.comments = "";
        }

        public LevelResult(GameType gameType, int score, int kills, double time, string comments)
        {
            this.gameType = gameType;
            this.score = score;
            this.kills = kills;
            this.levelTime = time;
            this.comments = comments;
            // Stamped with local time when the result object is built.
            this.dateTime = DateTime.Now;
        }
    }


    /// <summary>
    /// Save data for a player profile. Fields are written out as public values.
    /// </summary>
    [Serializable()]
    public class PersistentParameters
    {
        public string saveName = "Untitled";    //name the player chooses
        public string campaignFolder = "main";           //for campaign mode, the player already defined their ship
        public int players = 1;
        public GameDifficulty difficulty = GameDifficulty.Medium;

        //stuff for making the ship
        public int playerOneShipId;
        public int playerTwoShipId;

        //these are the XML serializable dictionaries that house all the information
        //about the user's accomplishments
        //The purpose of these is the TKey names are what appear in the list of levels and the LevelResult
        //is the statistics attached
        public SerializableDictionary<string, LevelResult> campaignLevelResults;
        public SerializableDictionary<string, LevelResult> survivalLevelResults;

        /// <summary>
        /// Blank initializer for serialization only
        /// </summary>
        public PersistentParameters()
        {
            // Both dictionaries are created here, so a new profile never holds null result tables.
            // They are keyed by level name.
            this.campaignLevelResults = new SerializableDictionary<string, LevelResult>();
            this.survivalLevelResults = new SerializableDictionary<string, LevelResult>();
        }
    }


    [Serializable()]
    public class GameOptions
    {
        public bool playMusic = true;
        public bool vibratePads = true;
        /// <summary>
        /// Volumes run from 0 to 1. effectsVolume is passed straight to SoundEffect.Play.
        /// </summary>
        public float effectsVolume = 1.0f;
        public float musicVolume = 1.0f;

        public GameOptions()
        {
        }
    }
}
