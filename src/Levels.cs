using System.Xml;
using System.Collections;

namespace nTrap
{
    /// <summary>
    /// Control the game's level generation via an xml file
    /// </summary>
    public class  Levels
    {
        private string fileName;
        private string gameType;
        private XmlDocument document;
        private XmlNode xmlLevelNode;
        private int noLevels;

        /// <summary>
        /// Number of level elements under this game type, counted once when loading.
        /// </summary>
        public int NoLevels
        {
            get { return noLevels; }
        }
       

        /// <summary>
        /// Our constructor
        /// </summary>
        /// <param name="fileName">Name of levels.xml</param>
        /// <param name="gameType">type of level, standard, small, large, medium</param>
        public Levels(string fileName, string gameType)
        {
            this.fileName = fileName;
            this.gameType = gameType;

            document = new XmlDocument();
            document.XmlResolver = null;

            //find our xml file
            document.Load(this.fileName);
            // A missing or unreadable file throws out of the constructor. The root must hold a
            // child named exactly as gameType; otherwise GetNode returns null and the next line
            // throws.
            xmlLevelNode = this.GetNode(document.DocumentElement, gameType);
            noLevels = xmlLevelNode.ChildNodes.Count;
        }

        /// <summary>
        /// Saves the xml representation of this class
        /// </summary>
        public void Save()
        {
            try
            {
                // Write errors are swallowed.
                document.Save(fileName);
            }
            catch { }
        }

        /// <summary>
        /// Seaches the xml file for a particular node
        /// </summary>
        /// <param name="parent">XmlNode to base to search off</param>
        /// <param name="target">Element you are searching for</param>
        /// <returns>Xml element else null</returns>
        public XmlNode GetNode(XmlNode parent, string target)
        {
            foreach(XmlNode child in parent.ChildNodes)
                if (child.Name == target)
                    return child;
            return null;
        }

        /// <summary>
        /// Gets a particular level
        /// </summary>
        /// <param name="number">The level required</param>
        /// <returns>An array full of arrays of containing the content of the board</returns>
        public ArrayList GetLevel(int number)
        {

            ArrayList board = new ArrayList();

            try
            {
                // Levels are numbered from 1, so level 1 reads the first child. A level that
                // doesn't exist yields an empty board. A tile with a missing or non-integer
                // attribute ends the loop, and the board keeps only the tiles parsed before it.
                foreach (XmlNode tile in xmlLevelNode.ChildNodes[number - 1])
                {
                    // Each tile is stored as {x, y, type, orient}.
                    int[] item = new int[4];
                    item[0] = int.Parse(tile.Attributes.GetNamedItem("x").Value);
                    item[1] = int.Parse(tile.Attributes.GetNamedItem("y").Value);
                    item[2] = int.Parse(tile.Attributes.GetNamedItem("type").Value);
                    item[3] = int.Parse(tile.Attributes.GetNamedItem("orient").Value);
                    board.Add(item);
                }
            }
            catch { }

            return board;
        }

    }
}
