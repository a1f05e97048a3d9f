/*
 * Holds the state of one game as it passes from screen to screen: the stage's score, combo, lives,
 * kills and timers, the chosen campaign and ships, and the options and save data written to player
 * one's storage device. The stage values are put back to their start by
 * resetParametersBeforeLevel, and updateTimers advances the clocks once per frame. Scoring goes
 * through advanceScore, which multiplies by a combo that pickups raise and resetScorePickups
 * drops. Saves and options are serialized as XML through one pair of private helpers, writeFile
 * and readFile, that open the same titled container.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;

namespace Ikaroids
{
    /// <summary>
    /// The rules, progress and saves of one game. Handed on from screen to screen.
    /// </summary>
    class GameParameters : Object
    {
        #region Fields

        const string titleName = "Ikaroids";
        const int startingLives = 3;
        /// <summary>
        /// Seconds the jump-out countdown starts from; it only runs while canJumpOut is set.
        /// </summary>
        const double autoJumpTime = 10.0;
        /// <summary>
        /// Upper bound for comboMultiplier: starting from 1, fourteen pickups reach it and later
        /// pickups add nothing.
        /// </summary>
        const int maxComboMultiplier = 15;

        public IkaroidsGame game;
        public PlayerParameters[] playerParameters;
        public GameOptions gameOptions;
        public PersistentParameters persistent;

        public GameType gameType;
        public StageInfo currentStage;
        public int saveSlot;

        public double levelTimer;
        public double alertTimer;
        public double autoJumpTimer;
        public bool canJumpOut;

        public int lives;
        public int kills;
        public int dangerRanking;
        public int comboMultiplier;

        public Dictionary<string, int> counters;
        public Dictionary<string, double> timers;

        /// <summary>
        /// Set by setCampaign or by LoadGame from the saved folder; may stay null until one of them
        /// runs.
        /// </summary>
        CampaignInfo currentCampaign;
        int score;

        #endregion

        public GameParameters(IkaroidsGame game) : base()
        {
            this.game = game;
            // Two slots, one per player; the save code reads index 0 as player one and index 1 as
            // player two.
            playerParameters = new PlayerParameters[] { new PlayerParameters(), new PlayerParameters() };
            gameOptions = new GameOptions();
            persistent = new PersistentParameters();
            counters = new Dictionary<string, int>();
            timers = new Dictionary<string, double>();
            comboMultiplier = 1;
            autoJumpTimer = autoJumpTime;
            lives = startingLives;
        }

        /// <summary>
        /// Sets everything that belongs to one stage back to its start.
        /// </summary>
        public void resetParametersBeforeLevel()
        {
            // Only stage state is cleared here; options, saved data, the campaign and the chosen
            // ships are kept.
            score = 0;
            kills = 0;
            levelTimer = 0;
            alertTimer = 0;
            dangerRanking = 0;
            counters.Clear();
            timers.Clear();
            canJumpOut = false;
            autoJumpTimer = autoJumpTime;
            comboMultiplier = 1;
            // Lives go back to the full count at every stage, not carried over from the last one.
            lives = startingLives;

            for (int i = 0; i < playerParameters.Length; i++)
            {
                playerParameters[i].gameOver = false;
                playerParameters[i].leftGameAlive = false;
            }
        }

        #region Score

        public int getScore()
        {
            return score;
        }

        public void advanceScore(int points)
        {
            // Points are scaled by the current combo, so 50 points at multiplier 4 add 200.
            score += points * comboMultiplier;
        }

        public void advanceScorePickups()
        {
            if (comboMultiplier < maxComboMultiplier)
            {
                comboMultiplier++;
            }
        }

        public void resetScorePickups()
        {
            comboMultiplier = 1;
        }

        #endregion

        #region Timers

        /// <summary>
        /// Advances the level timer and every running timer by the real time passed.
        /// </summary>
        public void updateTimers(GameTime gameTime)
        {
            double elapsed = gameTime.ElapsedGameTime.TotalSeconds;
            levelTimer += elapsed;

            // The keys are copied to a list first, so values are written through the indexer while
            // looping over a snapshot rather than the live key collection.
            foreach (string name in new List<string>(timers.Keys))
            {
                timers[name] += elapsed;
            }

            if (canJumpOut)
            {
                // Counts down only once jumping out is allowed, and is held at zero instead of
                // going negative.
                autoJumpTimer = Math.Max(0, autoJumpTimer - elapsed);
            }
        }

        public void startTimer(string name)
        {
            // A timer that already exists keeps running from its current value; use resetTimer to
            // start it again from zero.
            if (!timers.ContainsKey(name))
            {
                timers[name] = 0;
            }
        }

        public void resetTimer(string name)
        {
            // Creates the timer when it is missing, so this also starts one.
            timers[name] = 0;
        }

        public void removeTimer(string name)
        {
            // Removing a name that is not there does nothing.
            timers.Remove(name);
        }

        #endregion

        #region Campaign

        public void setCampaign(CampaignInfo campaign)
        {
            currentCampaign = campaign;
            // The identifier is copied into the save data so that the next SaveGame records which
            // campaign to reload.
            persistent.campaignFolder = campaign.identifier;
        }

        public CampaignInfo getCurrentCampaign()
        {
            return currentCampaign;
        }

        #endregion

        #region Saving and loading

        /// <summary>
        /// Writes the persistent parameters to player one's storage device, in the current slot.
        /// </summary>
        public void SaveGame()
        {
            // Quietly does nothing unless player one is saving and has a storage device, since
            // writeFile needs that device.
            if (!playerParameters[0].isSaving || playerParameters[0].storageDevice == null)
            {
                return;
            }

            // A slot with no ship keeps the id already in the save data.
            if (playerParameters[0].ship != null) persistent.playerOneShipId = playerParameters[0].ship.id;
            if (playerParameters[1].ship != null) persistent.playerTwoShipId = playerParameters[1].ship.id;

            // The name comes from the player count and slot, so 2 players in slot 1 write
            // save2p_1.xml.
            writeFile(getSaveFileName(persistent.players, saveSlot), persistent);
        }

        /// <summary>
        /// Reads a slot's save and restores its campaign and ships. A fresh save is used when there is none.
        /// </summary>
        public bool LoadGame(int players, int slot)
        {
            // The slot is remembered even if loading fails, so a later SaveGame writes to it.
            saveSlot = slot;

            if (!loadPersistentParameters(players, slot))
            {
                // No save yet: start fresh for this player count, keeping the campaign already
                // chosen if there is one.
                persistent = new PersistentParameters();
                persistent.players = players;
                if (currentCampaign != null) persistent.campaignFolder = currentCampaign.identifier;
            }

            currentCampaign = CampaignManager.loadCampaignFromFolder(persistent.campaignFolder);
            // Without a campaign folder that loads, the game cannot start, so false is returned
            // and the ships are left untouched.
            if (currentCampaign == null)
            {
                return false;
            }

            ShipManager shipManager = new ShipManager(game);
            playerParameters[0].ship = shipManager.getShipWithId(persistent.playerOneShipId);
            playerParameters[1].ship = shipManager.getShipWithId(persistent.playerTwoShipId);
            return true;
        }

        /// <summary>
        /// Reads one slot's persistent parameters. Returns false when there is no such save.
        /// </summary>
        public bool loadPersistentParameters(int players, int slot)
        {
            PersistentParameters loaded = (PersistentParameters)readFile(getSaveFileName(players, slot), typeof(PersistentParameters));
            if (loaded == null)
            {
                return false;
            }

            // Replaces the whole save object only on success; on failure the old one stays.
            persistent = loaded;
            return true;
        }

        public void deleteSaveFile(int players, int slot)
        {
            if (playerParameters[0].storageDevice == null)
            {
                return;
            }

            using (StorageContainer container = playerParameters[0].storageDevice.OpenContainer(titleName))
            {
                // File.Delete does not throw when the file is missing, so deleting an empty slot
                // is harmless.
                File.Delete(Path.Combine(container.Path, getSaveFileName(players, slot)));
            }
        }

        public void saveGameOptions()
        {
            if (playerParameters[0].storageDevice != null)
            {
                // One options file serves every slot and player count.
                writeFile("options.xml", gameOptions);
            }
        }

        public void loadGameOptionsIfPresent()
        {
            GameOptions loaded = (GameOptions)readFile("options.xml", typeof(GameOptions));
            if (loaded != null)
            {
                // When there is no file the current options stay, so defaults survive a first run.
                gameOptions = loaded;
            }
        }

        string getSaveFileName(int players, int slot)
        {
            return "save" + players + "p_" + slot + ".xml";
        }

        void writeFile(string fileName, object data)
        {
            // Callers must check that player one has a storage device first, since it is used here
            // without a check.
            using (StorageContainer container = playerParameters[0].storageDevice.OpenContainer(titleName))
            using (FileStream stream = File.Create(Path.Combine(container.Path, fileName)))
            {
                // Serialized by the object's runtime type, which readFile must be given again to
                // read it back.
                new XmlSerializer(data.GetType()).Serialize(stream, data);
            }
        }

        /// <summary>
        /// Reads a file from player one's storage device, or null when there is no device, no file or no readable file.
        /// </summary>
        object readFile(string fileName, Type type)
        {
            if (playerParameters[0].storageDevice == null)
            {
                return null;
            }

            object data = null;
            using (StorageContainer container = playerParameters[0].storageDevice.OpenContainer(titleName))
            {
                string path = Path.Combine(container.Path, fileName);
                if (File.Exists(path))
                {
                    using (FileStream stream = File.OpenRead(path))
                    {
                        try
                        {
                            // XmlSerializer reports malformed or mismatched XML as
                            // InvalidOperationException.
                            data = new XmlSerializer(type).Deserialize(stream);
                        }
                        catch (InvalidOperationException)
                        {
                            // a corrupt file reads as no file
                        }
                    }
                }
            }
            return data;
        }

        #endregion
    }
}
