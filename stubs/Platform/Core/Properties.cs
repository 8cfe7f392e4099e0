// Stand-in for the workbench host: IXTADOR.AM.Core.Runtime.Properties (persistent and session
// properties of platform objects, and their <properties> XML form).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;

namespace IXTADOR.AM.Core.Runtime.Properties
{
    public interface IPersistentPropertiesHolder
    {
        string GetPersistentProperty(string name, string defaultValue);
        void SetPersistentProperty(string name, string value);
    }

    public interface ISessionPropertiesHolder
    {
        object GetSessionProperty(string name);
        void SetSessionProperty(string name, object value);
    }

    public class SessionPropertiesHolder : ISessionPropertiesHolder
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public object GetSessionProperty(string name) { object v; return values.TryGetValue(name, out v) ? v : null; }
        public virtual void SetSessionProperty(string name, object value) { if (value == null) values.Remove(name); else values[name] = value; }
    }

    /// <summary>Persistent properties kept as typed values; optionally saved to an XML file.</summary>
    public class PersistentPropertiesHolder : IPersistentPropertiesHolder
    {
        public static readonly byte[] EmptyBytes = new byte[0];

        internal readonly SortedDictionary<string, object> values = new SortedDictionary<string, object>();

        public event PropertyChangedHandler PropertyChanged;

        /// <summary>When set, every change is saved to this file.</summary>
        protected string PropertiesFile { get; set; }

        public virtual object GetPersistentProperty(string name) { object v; return values.TryGetValue(name, out v) ? v : null; }
        public virtual string GetPersistentProperty(string name, string defaultValue) { return GetPersistentProperty(name) as string ?? defaultValue; }
        public virtual bool GetPersistentProperty(string name, bool defaultValue) { object v = GetPersistentProperty(name); return v is bool ? (bool)v : defaultValue; }
        public virtual double GetPersistentProperty(string name, double defaultValue) { object v = GetPersistentProperty(name); return v is double ? (double)v : defaultValue; }
        public virtual byte[] GetPersistentProperty(string name, byte[] defaultValue) { return GetPersistentProperty(name) as byte[] ?? defaultValue; }

        public virtual void SetPersistentProperty(string name, string value) { Set(name, value); }
        public virtual void SetPersistentProperty(string name, bool value) { Set(name, value); }
        public virtual void SetPersistentProperty(string name, double value) { Set(name, value); }
        public virtual void SetPersistentProperty(string name, byte[] value) { Set(name, value); }
        public virtual void SetPersistentProperty(string name, object value) { Set(name, value); }

        private void Set(string name, object value)
        {
            object old = GetPersistentProperty(name);
            if (value == null) values.Remove(name); else values[name] = value;
            if (PropertiesFile != null)
                SaveProperties();
            if (PropertyChanged != null && !Equals(old, value))
                PropertyChanged(this, new PropertyChangedArgs(name, old, value));
        }

        protected void LoadProperties()
        {
            if (PropertiesFile == null || !File.Exists(PropertiesFile))
                return;
            using (var reader = XmlReader.Create(PropertiesFile))
            {
                reader.MoveToContent();
                PersistentPropertiesReader.ReadInto(values, reader);
            }
        }

        protected void SaveProperties()
        {
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(PropertiesFile));
            using (var writer = XmlWriter.Create(PropertiesFile, new XmlWriterSettings { Indent = true }))
                PersistentPropertiesWriter.WriteFrom(values, writer);
        }
    }

    /// <summary>A platform object with persistent and session properties, adaptable through the platform.</summary>
    public class PropertiesPlatformObject : PersistentPropertiesHolder, ISessionPropertiesHolder, IAdaptable
    {
        private readonly SessionPropertiesHolder session = new SessionPropertiesHolder();
        public virtual object GetSessionProperty(string name) { return session.GetSessionProperty(name); }
        public virtual void SetSessionProperty(string name, object value) { session.SetSessionProperty(name, value); }
        public virtual object GetAdapter(Type adapterType) { return Platform.AdapterManager.GetAdapter(this, adapterType); }
    }

    public class SessionPropertiesPlatformObject : SessionPropertiesHolder, IAdaptable
    {
        public virtual object GetAdapter(Type adapterType) { return Platform.AdapterManager.GetAdapter(this, adapterType); }
    }

    public class PersistablePropertiesHolderImpl
    {
        private readonly Dictionary<string, string> values = new Dictionary<string, string>();
        public string GetPersistableProperty(string name) { string v; return values.TryGetValue(name, out v) ? v : null; }
        public void SetPersistableProperty(string name, string value) { values[name] = value; }
    }

    /// <summary>Adapts objects to the value of one of their session properties when it is of the given type.</summary>
    public class SessionPropertyAdapterFactory : IAdapterFactory
    {
        private readonly string propertyName;
        private readonly Type adapterType;

        public SessionPropertyAdapterFactory(string propertyName, Type adapterType) { this.propertyName = propertyName; this.adapterType = adapterType; }

        public Type[] GetAdapterList() { return new[] { adapterType }; }

        public object GetAdapter(object adaptable, Type type)
        {
            var holder = adaptable as ISessionPropertiesHolder;
            if (holder == null || !type.IsAssignableFrom(adapterType))
                return null;
            object adapter = holder.GetSessionProperty(propertyName);
            if (adapter == null)
            {
                adapter = CreateAdapter(adaptable, type);
                if (adapter != null)
                    holder.SetSessionProperty(propertyName, adapter);
            }
            return adapter;
        }

        protected virtual object CreateAdapter(object adaptable, Type adapterType) { return null; }
    }

    /// <summary>Reads a &lt;properties&gt; element: &lt;property name type&gt;value&lt;/property&gt;.</summary>
    public class PersistentPropertiesReader
    {
        private readonly object target;
        public PersistentPropertiesReader(object target) { this.target = target; }

        public void Read(XmlReader reader, IProgressMonitor monitor)
        {
            var read = new SortedDictionary<string, object>();
            ReadInto(read, reader);
            var holder = target as PersistentPropertiesHolder;
            if (holder != null)
                foreach (var entry in read)
                    holder.SetPersistentProperty(entry.Key, entry.Value);
        }

        internal static void ReadInto(IDictionary<string, object> values, XmlReader reader)
        {
            bool empty = reader.IsEmptyElement;
            reader.ReadStartElement("properties");
            if (empty)
                return;
            while (reader.MoveToContent() == XmlNodeType.Element)
            {
                string name = reader.GetAttribute("name");
                string type = reader.GetAttribute("type");
                string text = reader.ReadElementString();
                object value;
                switch (type)
                {
                    case "bool": value = XmlConvert.ToBoolean(text); break;
                    case "double": value = XmlConvert.ToDouble(text); break;
                    case "bytes": value = Convert.FromBase64String(text); break;
                    default: value = text; break;
                }
                if (name != null)
                    values[name] = value;
            }
            reader.ReadEndElement();
        }
    }

    public class PersistentPropertiesWriter
    {
        private readonly object target;
        public PersistentPropertiesWriter(object target) { this.target = target; }

        public void Write(XmlWriter writer, IProgressMonitor monitor)
        {
            var holder = target as PersistentPropertiesHolder;
            WriteFrom(holder == null ? new SortedDictionary<string, object>() : holder.values, writer);
        }

        internal static void WriteFrom(IDictionary<string, object> values, XmlWriter writer)
        {
            writer.WriteStartElement("properties");
            foreach (var entry in values)
            {
                writer.WriteStartElement("property");
                writer.WriteAttributeString("name", entry.Key);
                object v = entry.Value;
                if (v is bool) { writer.WriteAttributeString("type", "bool"); writer.WriteString(XmlConvert.ToString((bool)v)); }
                else if (v is double) { writer.WriteAttributeString("type", "double"); writer.WriteString(XmlConvert.ToString((double)v)); }
                else if (v is byte[]) { writer.WriteAttributeString("type", "bytes"); writer.WriteString(Convert.ToBase64String((byte[])v)); }
                else writer.WriteString(Convert.ToString(v, CultureInfo.InvariantCulture));
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
    }
}
