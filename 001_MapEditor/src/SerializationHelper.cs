using System.Xml.Serialization;
using System.IO;

namespace MapEditor
{
    /// <summary>
    /// Saves and loads the level as XML at a single fixed file path.
    /// </summary>
    public class SerializationHelper
    {
        public static void SerializeToXML(Level level)
        {
            // XmlSerializer writes public fields only; those marked XmlIgnore are skipped.
            XmlSerializer serializer = new XmlSerializer(typeof(Level));
            TextWriter writer = new StreamWriter(@"C:\Users\zenmenix\Documents\level1.xml");
            serializer.Serialize(writer, level);
            // If Serialize throws, the writer is not closed.
            writer.Close();
        }

        public static Level DeserializeFromXML()
        {
            XmlSerializer serializer = new XmlSerializer(typeof(Level));
            TextReader reader = new StreamReader(@"C:\Users\zenmenix\Documents\level1.xml");
            Level rez = (Level)serializer.Deserialize(reader);
            reader.Close();
            return rez;
        }

    }
}
