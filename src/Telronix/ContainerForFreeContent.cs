using System.IO;
using System.Text.Json;
using UnityEngine;

namespace Telronix
{
    /// <summary>The free content count per language, kept in a JSON file under Application.persistentDataPath.</summary>
    public class ContainerForFreeContent
    {
        private const string fileName = "freecontent.json";
        private static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public int de, en, ru, ja, fr, es, it, ko, zh, tr, pt;

        private static string path
        {
            get { return Path.Combine(Application.persistentDataPath, fileName); }
        }

        /// <summary>The saved counts; null when nothing was saved yet.</summary>
        public static ContainerForFreeContent LoadFromFile()
        {
            return File.Exists(path) ? JsonSerializer.Deserialize<ContainerForFreeContent>(File.ReadAllText(path), options) : null;
        }

        public void SaveToFile()
        {
            File.WriteAllText(path, JsonSerializer.Serialize(this, options));
        }
    }
}
