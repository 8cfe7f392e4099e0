// Stand-in for the workbench host: IXTADOR.AM.Core.Runtime.Preferences, a preference store of
// string values by section and key, kept in an XML file.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace IXTADOR.AM.Core.Runtime.Preferences
{
    public interface IReadOnlyPreferences
    {
        object GetValue(string section, string key);
        object GetValue(string section, string key, object defaultValue);
        string GetValue(string section, string key, string defaultValue);
    }

    public class PreferenceStore : IReadOnlyPreferences
    {
        private readonly string fileName;
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public PreferenceStore(string fileName)
        {
            this.fileName = fileName;
            if (File.Exists(fileName))
                foreach (var e in XDocument.Load(fileName).Root.Elements("value"))
                    values[(string)e.Attribute("section") + "/" + (string)e.Attribute("key")] = e.Value;
        }

        public object GetValue(string section, string key) { return GetValue(section, key, (object)null); }

        public string GetValue(string section, string key, string defaultValue)
        {
            object v = GetValue(section, key, (object)defaultValue);
            return v == null ? null : v.ToString();
        }

        public object GetValue(string section, string key, object defaultValue)
        {
            object v;
            return values.TryGetValue(section + "/" + key, out v) && v != null ? v : defaultValue;
        }

        public void SetValue(string section, string key, object value)
        {
            values[section + "/" + key] = value == null ? null : value.ToString();
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(fileName)));
            new XDocument(new XElement("preferences", values.Where(v => v.Value != null).Select(v =>
                new XElement("value", new XAttribute("section", v.Key.Substring(0, v.Key.IndexOf('/'))),
                    new XAttribute("key", v.Key.Substring(v.Key.IndexOf('/') + 1)), v.Value)))).Save(fileName);
        }
    }
}
