// Stand-in for Keyoti RapidSpell Desktop .NET: finds and loads the main dictionary, handing on
// to WeCantSpell.Hunspell. DictFilePath, when it exists, is a Hunspell .dic (with a .aff beside
// it) or else a plain word list, one word a line. Without it the Hunspell dictionary of the
// parser language is looked up beside this assembly and in Debian's folders (hunspell-en-us).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using WeCantSpell.Hunspell;

namespace Keyoti.RapidSpell
{
    internal static class Dictionaries
    {
        private static readonly Dictionary<string, WordList> Loaded = new Dictionary<string, WordList>();
        private static readonly string[] Folders =
        {
            Path.GetDirectoryName(typeof(Dictionaries).Assembly.Location), "/usr/share/hunspell", "/usr/share/myspell", "/usr/share/myspell/dicts",
        };

        public static WordList Find(string dictFilePath, LanguageType language)
        {
            if (dictFilePath != null && File.Exists(dictFilePath)) return Load(dictFilePath);
            string name = language == LanguageType.German ? "de_DE" : "en_US";
            foreach (string folder in Folders)
            {
                string dic = Path.Combine(folder, name + ".dic");
                if (File.Exists(dic) && File.Exists(Path.ChangeExtension(dic, ".aff"))) return Load(dic);
            }
            return null;
        }

        private static WordList Load(string path)
        {
            if (Loaded.TryGetValue(path, out WordList words)) return words;
            string aff = Path.ChangeExtension(path, ".aff");
            try
            {
                words = File.Exists(aff) ? WordList.CreateFromFiles(path, aff) : WordList.CreateFromWords(ReadWordList(path));
            }
            catch (Exception)
            {
                words = null; // an unreadable dictionary leaves the checker without one
            }
            return Loaded[path] = words;
        }

        // One word a line; a Hunspell-style count line and "/flags" are dropped.
        private static IEnumerable<string> ReadWordList(string path) =>
            File.ReadAllLines(path)
                .Select(line => line.Split('/')[0].Trim())
                .Where(word => word.Length > 0 && !word.All(char.IsDigit));
    }
}
