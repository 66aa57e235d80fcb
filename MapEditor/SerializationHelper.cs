/*
 * Writes a Level as XML to a single fixed path and reads it back from there. Writing replaces any
 * earlier file. Reading throws if the file does not exist. The using declarations close each
 * stream when the method returns, after the serializer has finished.
 */
using System.Xml.Serialization;
using System;
using System.IO;

namespace MapEditor
{
    public class SerializationHelper
    {
        /// <summary>
        /// level1.xml in the current user's Documents folder, which is made if missing.
        /// </summary>
        public static string LevelPath()
        {
            string documents = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Documents");
            Directory.CreateDirectory(documents);
            return Path.Combine(documents, "level1.xml");
        }

        public static void SerializeToXML(Level level)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(Level));
            using TextWriter writer = new StreamWriter(LevelPath());
            serializer.Serialize(writer, level);
        }

        /// <summary>
        /// A Level read this way has its ground tiles but no graphics objects, so GroundLevel.Init
        /// has to run before it is drawn.
        /// </summary>
        public static Level DeserializeFromXML()
        {
            XmlSerializer serializer = new XmlSerializer(typeof(Level));
            using TextReader reader = new StreamReader(LevelPath());
            return (Level)serializer.Deserialize(reader);
        }

    }
}
