using System;
using System.Xml;
using Microsoft.Win32;
using System.Collections;

namespace nTrap
{
    /// <summary>
    /// Store that game settings, including the list os high scores.
    /// This file is loaded into memory the first time the game is loaded.
    /// </summary>
    public class GameSettings
    {
        /// <summary>
        /// The number of entries each score table keeps. GetAllScores also takes it as the list's
        /// initial capacity.
        /// </summary>
        private const int maxScoresToDisplay = 5;
        private string fileName;
        private mainForm game;
        private XmlDocument document;
        private XmlNode xmlSettingsNode;
        private XmlNode xmlScoresNode;
        /// <summary>
        /// Slots are fixed by position: 0 standard, 1 small, 2 medium, 3 large, matching the switch
        /// in each score method. A scores element with more than four children overflows this array
        /// while loading, which sends the constructor into its default rebuild.
        /// </summary>
        private XmlNode[] scoreArray = new XmlNode[4];



        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="fileName">path to the settings file</param>
        /// <param name="gameHandle">game reference for controller class</param>
        public GameSettings(string fileName, mainForm gameHandle)
        {
            this.fileName = fileName;
            game = gameHandle;
            document = new XmlDocument();
            // With no resolver, loading never fetches external DTDs or entities named in the file.
            document.XmlResolver = null;

            // Any failure from here on, including a missing or malformed file, discards what was
            // read and falls through to the in-memory defaults below. Values already copied to
            // game before the failure keep their new values.
            try
            {
                document.Load(this.fileName);

                // Children are taken by position, not by name, so the environment element must
                // come first and the scores element second. If there is no second child, the null
                // node fails on the next line and triggers the defaults.
                xmlSettingsNode = document.DocumentElement.ChildNodes[0]; // environment
                xmlScoresNode = document.DocumentElement.ChildNodes[1]; // all scores
                for (int x = 0; x < xmlScoresNode.ChildNodes.Count; x++)
                {
                    scoreArray[x] = xmlScoresNode.ChildNodes[x];
                }

                //load settings into memory
                string theme = this.GetSetting("Theme");
                // A missing Theme setting reads back as an empty string, which keeps the game's
                // current theme.
                game.gameTheme = theme == "" ? game.gameTheme : theme;
                // The standard table holds the highest level reached, best first, so its first
                // score doubles as the starting level. GetScore's fallback applies when that table
                // is empty.
                game.level = this.GetScore(Game.GameType.standard, 0);

                // A missing or non-boolean Audio value makes bool.Parse throw, and the catch
                // leaves GameSound as it was.
                try
                {
                    game.GameSound = bool.Parse(GetSetting("Audio"));
                }
                catch
                {
                }

            }
            catch
            {
                //if an error occurred with the xml file, overwrite its contents with the defaults
                document = new XmlDocument();
                // The rebuilt tree exists only in memory until Save writes it over the file.
                XmlNode rootNode = document.AppendChild(document.CreateElement("GameSettings"));

                xmlSettingsNode = rootNode.AppendChild(document.CreateElement("Environment"));//game settings node

                xmlScoresNode = rootNode.AppendChild(document.CreateElement("HighScores"));//scores node
                scoreArray[0] = xmlScoresNode.AppendChild(document.CreateElement("standard"));//standard mode
                scoreArray[1] = xmlScoresNode.AppendChild(document.CreateElement("small"));//small mode
                scoreArray[2] = xmlScoresNode.AppendChild(document.CreateElement("medium"));//medium mode
                scoreArray[3] = xmlScoresNode.AppendChild(document.CreateElement("long"));//large mode
            }

        }


        /// <summary>
        /// saves the xml representation of the current gameSettings
        /// </summary>
        public void Save()
        {
            try
            {
                // Write errors are swallowed. The in-memory document stays current either way.
                document.Save(fileName);
            }
            catch { }
        }

        /// <summary>
        /// Grabs a setting from the settings file
        /// </summary>
        /// <param name="section">The name of the setting required</param>
        /// <returns>value of the setting requested</returns>
        public string GetSetting(string section)
        {
            // The first element with a matching name wins. An empty string means the setting is
            // absent.
            foreach (XmlNode nd in xmlSettingsNode.ChildNodes)
                if (nd.Name == section)
                    return nd.InnerText;
            return "";
        }

        /// <summary>
        /// gets a particular score
        /// </summary>
        /// <param name="gameType">the gameType of this score</param>
        /// <param name="id">the index of the score in the list</param>
        /// <returns>the stored score, or 999999 if it can't be read</returns>
        public int GetScore(Game.GameType gameType, int id)
        {
            XmlNode typeNode = null;
            switch (gameType)
            {
                case Game.GameType.standard:
                    typeNode = scoreArray[0];
                    break;
                case Game.GameType.small:
                    typeNode = scoreArray[1];
                    break;
                case Game.GameType.medium:
                    typeNode = scoreArray[2];
                    break;
                case Game.GameType.large:
                    typeNode = scoreArray[3];
                    break;
            }

            int returnThis;
            // An unknown type, an index past the end, or a missing or non-numeric attribute all
            // land in the catch.
            try
            {
                returnThis = int.Parse(typeNode.ChildNodes[id].Attributes.GetNamedItem("score").Value);
            }
            catch
            {
                returnThis = 999999;
            }

            return returnThis;
        }

        /// <summary>
        /// Get's a formatted list of high scores
        /// </summary>
        /// <param name="gameType">gameType being request</param>
        /// <returns>A list of string arrays holding name, level and score</returns>
        public ArrayList GetAllScores(Game.GameType gameType)
        {
            ArrayList list = new ArrayList(maxScoresToDisplay);
            XmlNode typeNode = null;
            switch (gameType)
            {
                case Game.GameType.standard:
                    typeNode = scoreArray[0];
                    break;
                case Game.GameType.small:
                    typeNode = scoreArray[1];
                    break;
                case Game.GameType.medium:
                    typeNode = scoreArray[2];
                    break;
                case Game.GameType.large:
                    typeNode = scoreArray[3];
                    break;

            }
            string[] content;
            // Entries come back in stored order, which InsertScore keeps highest first. Each array
            // is {name, level, score}, all as stored text.
            foreach (XmlNode nd in typeNode.ChildNodes)
            {
                content = new string[]{nd.Attributes.GetNamedItem("name").Value,
                                       nd.Attributes.GetNamedItem("level").Value,
                                       nd.Attributes.GetNamedItem("score").Value};

                list.Add(content);
            }
            return list;
        }

        /// <summary>
        /// Resets the standard mode high scores.
        /// </summary>
        public void ResetHighLevel()
        {
            // RemoveAll drops every entry from the standard table. Nothing reaches the file until
            // Save.
            scoreArray[0].RemoveAll();
        }

        /// <summary>
        /// return the lowest score
        /// </summary>
        /// <param name="gameType">gameType being requested</param>
        /// <returns>the lowest score</returns>
        public int GetLowestScore(Game.GameType gameType)
        {
            XmlNode typeNode = null;
            switch (gameType)
            {
                case Game.GameType.standard:
                    typeNode = scoreArray[0];
                    break;
                case Game.GameType.small:
                    typeNode = scoreArray[1];
                    break;
                case Game.GameType.medium:
                    typeNode = scoreArray[2];
                    break;
                case Game.GameType.large:
                    typeNode = scoreArray[3];
                    break;
            }

            int lastIndex = typeNode.ChildNodes.Count;

            // With fewer than five entries any score qualifies, and -1 signals that.
            if (lastIndex < maxScoresToDisplay)//if there's less than 5 items stored
                return -1;

            // The table is kept highest first and capped at five, so the last entry is the lowest.
            return int.Parse(typeNode.ChildNodes[lastIndex - 1].Attributes.GetNamedItem("score").Value);
        }

        /// <summary>
        /// Inserts a new score into the xml
        /// </summary>
        /// <param name="gameType">the gameType of the inserting score</param>
        /// <param name="name">the name of the player</param>
        /// <param name="level">the level the player reached</param>
        /// <param name="score">the score the player reached</param>
        public void InsertScore(Game.GameType gameType, string name, int level, int score)
        {
            XmlNode typeNode = null;
            switch (gameType)
            {
                case Game.GameType.standard:
                    typeNode = scoreArray[0];
                    break;
                case Game.GameType.small:
                    typeNode = scoreArray[1];
                    break;
                case Game.GameType.medium:
                    typeNode = scoreArray[2];
                    break;
                case Game.GameType.large:
                    typeNode = scoreArray[3];
                    break;
            }

            int lastIndex = typeNode.ChildNodes.Count;

            // An empty table always takes the new entry, in every mode.
            if (lastIndex < 1)//empty
            {
                XmlNode newNode = typeNode.AppendChild(document.CreateElement("Score"));
                XmlAttributeCollection satts = newNode.Attributes;

                XmlAttribute att = document.CreateAttribute("name");
                att.Value = name;
                satts.Append(att);

                att = document.CreateAttribute("level");
                att.Value = level.ToString();
                satts.Append(att);

                att = document.CreateAttribute("score");
                att.Value = score.ToString();
                satts.Append(att);

                return;
            }

            // Inserting into a full table leaves six entries, and the trim at the end drops the
            // lowest. The append branch returns before that trim because it only runs below five.
            bool done = false;
            // Keeps the table sorted highest first. The new entry goes before the first strictly
            // lower score, so ties rank after existing equals. For example, with 900, 700, 500, a
            // new 700 lands at index 2. Only the first five entries are checked.
            for (int x = 0; (x < lastIndex & x < maxScoresToDisplay); x++)
            {
                if (GetScore(gameType, x) < score)//better than this one
                {
                    XmlNode newNode = typeNode.InsertBefore(document.CreateElement("Score"), typeNode.ChildNodes[x]);
                    XmlAttributeCollection satts = newNode.Attributes;

                    XmlAttribute att = document.CreateAttribute("name");
                    att.Value = name;
                    satts.Append(att);

                    att = document.CreateAttribute("level");
                    att.Value = level.ToString();
                    satts.Append(att);

                    att = document.CreateAttribute("score");
                    att.Value = score.ToString();
                    satts.Append(att);
                    done = true;
                    break;
                }
            }

            // Appending at the end is skipped for standard mode. Its table therefore grows only
            // when empty or when the new score beats a stored one.
            if (!done & typeNode.ChildNodes.Count < maxScoresToDisplay & gameType != Game.GameType.standard)//there's room, add it to the end
            {
                XmlNode newNode = typeNode.AppendChild(document.CreateElement("Score"));
                XmlAttributeCollection satts = newNode.Attributes;

                XmlAttribute att = document.CreateAttribute("name");
                att.Value = name;
                satts.Append(att);

                att = document.CreateAttribute("level");
                att.Value = level.ToString();
                satts.Append(att);

                att = document.CreateAttribute("score");
                att.Value = score.ToString();
                satts.Append(att);
                return;
            }

            //remove items on the end until there's appropriate
            while (typeNode.ChildNodes.Count > maxScoresToDisplay)
                typeNode.RemoveChild(typeNode.LastChild);
        }

        /// <summary>
        /// Sets a setting to the settings file
        /// </summary>
        /// <param name="section">Setting name</param>
        /// <param name="theValue">Setting's value</param>
        public void SetSetting(string section, string theValue)
        {

            // Every element with that name is updated, and a new one is appended only when none
            // exists. The name must be a valid XML element name for CreateElement. Changes stay in
            // memory until Save.
            bool found = false;
            foreach (XmlNode nd in xmlSettingsNode.ChildNodes)
                if (nd.Name == section)
                {
                    nd.InnerText = theValue;
                    found = true;
                }

            if (!found)
            {
                XmlNode newSettingsNode = xmlSettingsNode.AppendChild(document.CreateElement(section));
                newSettingsNode.InnerText = theValue;
            }
        }

    }
}
