// Stand-in for the workbench host: IXTADOR.AM.Core.Runtime (status, logging, messages, progress,
// adapters, plug-in base and registry, platform services).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Resources;
using IXTADOR.AM.Core.Runtime.Properties;
using IXTADOR.AM.Core.Runtime.Registry;
using IXTADOR.AM.Core.Runtime.Preferences;
using IXTADOR.AM.Core.Runtime.ProgressMonitors;

namespace IXTADOR.AM.Core.Runtime
{
    public enum StatusSeverities { OK = 0, Information = 1, Warning = 2, Error = 4 }

    public interface IStatus
    {
        bool IsOK { get; }
        bool IsMultiStatus { get; }
        IStatus[] Children { get; }
        string Message { get; }
        StatusSeverities Severity { get; }
        string PluginId { get; }
        int Code { get; }
        Exception Exception { get; }
    }

    public class Status : IStatus
    {
        public static readonly IStatus OK = new Status(StatusSeverities.OK, "IXTADOR.AM.Core.Runtime", 0, "OK", null);

        public Status(StatusSeverities severity, string pluginId, int code, string message, Exception exception)
        {
            Severity = severity; PluginId = pluginId; Code = code; Message = message; Exception = exception;
        }

        public StatusSeverities Severity { get; protected set; }
        public string PluginId { get; private set; }
        public int Code { get; private set; }
        public string Message { get; private set; }
        public Exception Exception { get; private set; }
        public virtual bool IsOK { get { return Severity == StatusSeverities.OK; } }
        public virtual bool IsMultiStatus { get { return false; } }
        public virtual IStatus[] Children { get { return new IStatus[0]; } }

        public static IStatus CreateError(string message) { return new Status(StatusSeverities.Error, "IXTADOR.AM.Core.Runtime", 0, message, null); }
        public static IStatus CreateWarning(string message) { return new Status(StatusSeverities.Warning, "IXTADOR.AM.Core.Runtime", 0, message, null); }

        public override string ToString() { return Severity + ": " + Message + (Exception == null ? "" : " (" + Exception.Message + ")"); }
    }

    public class MultiStatus : Status
    {
        private readonly List<IStatus> children = new List<IStatus>();

        public MultiStatus(string pluginId, int code, string message, Exception exception)
            : base(StatusSeverities.OK, pluginId, code, message, exception) { }

        public override bool IsMultiStatus { get { return true; } }
        public override IStatus[] Children { get { return children.ToArray(); } }

        public void Add(IStatus status)
        {
            children.Add(status);
            if (status.Severity > Severity)
                Severity = status.Severity;
        }

        public void Merge(IStatus status)
        {
            if (status.IsMultiStatus)
                foreach (IStatus child in status.Children)
                    Add(child);
            else
                Add(status);
        }
    }

    public class CoreException : Exception
    {
        public CoreException(IStatus status) : base(status.Message, status.Exception) { Status = status; }
        public IStatus Status { get; private set; }
    }

    public class OperationCancelledException : Exception { }

    public delegate void PropertyChangedHandler(object sender, PropertyChangedArgs args);

    public class PropertyChangedArgs : EventArgs
    {
        public PropertyChangedArgs(string name, object oldValue, object newValue) { Name = name; OldValue = oldValue; NewValue = newValue; }
        public string Name { get; private set; }
        public object OldValue { get; private set; }
        public object NewValue { get; private set; }
    }

    public interface IPropertyPublisher
    {
        event PropertyChangedHandler PropertyChanged;
    }

    /// <summary>A resource manager over a plug-in's embedded message bundle; unknown keys give null.</summary>
    public class MessageResourceManager : ResourceManager
    {
        public MessageResourceManager(string baseName, System.Reflection.Assembly assembly) : base(baseName, assembly) { }

        public override string GetString(string name)
        {
            try { return base.GetString(name); }
            catch (MissingManifestResourceException) { return null; }
        }

        public string Format(string key, params object[] args)
        {
            string text = GetString(key);
            return text == null ? null : string.Format(text, args);
        }
    }

    public interface IProgressMonitor
    {
        void BeginTask(string name, int totalWork);
        void AddWorked(int work);
        void Done();
        bool IsDone { get; set; }
        bool IsCancelled { get; set; }
        string TaskName { get; }
    }

    /// <summary>A progress monitor that counts work and forwards a share of it to a parent.</summary>
    public class NullProgressMonitor : IProgressMonitor
    {
        private readonly IProgressMonitor parent;
        private readonly int parentWork;
        private int total, worked, forwarded;

        public NullProgressMonitor() { }
        public NullProgressMonitor(IProgressMonitor parent, int parentWork) { this.parent = parent; this.parentWork = parentWork; }

        public string TaskName { get; private set; }
        public bool IsCancelled { get { return cancelled || (parent != null && parent.IsCancelled); } set { cancelled = value; } }
        private bool cancelled;
        public bool IsDone { get { return done || (total > 0 && worked >= total); } set { done = value; } }
        private bool done;

        public virtual void BeginTask(string name, int totalWork) { TaskName = name; total = totalWork; worked = 0; }

        public virtual void AddWorked(int work)
        {
            worked += work;
            if (parent != null && total > 0)
            {
                int share = (int)((long)parentWork * Math.Min(worked, total) / total);
                parent.AddWorked(share - forwarded);
                forwarded = share;
            }
        }

        public virtual void Done() { if (total > 0) AddWorked(total - worked); }
    }

    public static class ProgressMonitor
    {
        public static IProgressMonitor MonitorFor(IProgressMonitor monitor) { return monitor ?? new NullProgressMonitor(); }

        public static IProgressMonitor SubMonitorFor(IProgressMonitor monitor, int work) { return new NullProgressMonitor(monitor, work); }

        public static IProgressMonitor StreamSubMonitorFor(IProgressMonitor monitor, int work, Stream stream) { return SubMonitorFor(monitor, work); }

        public static IProgressMonitor Associated(object target) { return new NullProgressMonitor(); }

        public static DisposableTask Task(IProgressMonitor monitor, string name) { return Task(monitor, name, 1); }

        public static DisposableTask Task(IProgressMonitor monitor, string name, int totalWork)
        {
            monitor = MonitorFor(monitor);
            monitor.BeginTask(name, totalWork);
            return new DisposableTask(monitor);
        }

        public static void CheckCancelled(IProgressMonitor monitor)
        {
            if (monitor != null && monitor.IsCancelled)
                throw new OperationCancelledException();
        }
    }

    public interface IAdaptable
    {
        object GetAdapter(Type adapterType);
    }

    public interface IAdapterFactory
    {
        Type[] GetAdapterList();
        object GetAdapter(object adaptable, Type adapterType);
    }

    public interface IAdapterManager
    {
        object GetAdapter(object adaptable, Type adapterType);
        void RegisterAdapters(IAdapterFactory factory, Type adaptableType);
        void UnregisterAdapters(IAdapterFactory factory);
    }

    /// <summary>Adapters registered per adaptable type; lookup walks the type's base classes and interfaces.</summary>
    public class AdapterManager : IAdapterManager
    {
        private readonly List<KeyValuePair<Type, IAdapterFactory>> factories = new List<KeyValuePair<Type, IAdapterFactory>>();

        public object GetAdapter(object adaptable, Type adapterType)
        {
            if (adaptable == null)
                return null;
            if (adapterType.IsInstanceOfType(adaptable) && !(adaptable is IAdaptable && adapterType == typeof(object)))
                return adaptable;
            for (int i = factories.Count - 1; i >= 0; i--)
            {
                var entry = factories[i];
                if (entry.Key.IsInstanceOfType(adaptable) && entry.Value.GetAdapterList().Any(t => adapterType.IsAssignableFrom(t)))
                {
                    object adapter = entry.Value.GetAdapter(adaptable, adapterType);
                    if (adapter != null)
                        return adapter;
                }
            }
            return null;
        }

        public void RegisterAdapters(IAdapterFactory factory, Type adaptableType)
        {
            factories.Add(new KeyValuePair<Type, IAdapterFactory>(adaptableType, factory));
        }

        public void UnregisterAdapters(IAdapterFactory factory)
        {
            factories.RemoveAll(e => e.Value == factory);
        }
    }

    /// <summary>Hands out one adapter object for the registered adaptable types.</summary>
    public class AdapterFactory : IAdapterFactory
    {
        private readonly Type[] adapterTypes;
        private readonly Type[] adaptableTypes;

        public AdapterFactory(object adapter, Type adapterType, Type adaptableType) : this(adapter, new[] { adapterType }, new[] { adaptableType }) { }
        public AdapterFactory(object adapter, Type[] adapterTypes, Type adaptableType) : this(adapter, adapterTypes, new[] { adaptableType }) { }
        public AdapterFactory(object adapter, Type adapterType, Type[] adaptableTypes) : this(adapter, new[] { adapterType }, adaptableTypes) { }

        public AdapterFactory(object adapter, Type[] adapterTypes, Type[] adaptableTypes)
        {
            Adapter = adapter;
            this.adapterTypes = adapterTypes;
            this.adaptableTypes = adaptableTypes;
        }

        public object Adapter { get; private set; }

        public Type[] GetAdapterList() { return adapterTypes; }

        public virtual object GetAdapter(object adaptable, Type adapterType) { return adapterType.IsInstanceOfType(Adapter) ? Adapter : null; }

        public void Register()
        {
            foreach (Type t in adaptableTypes)
                Platform.AdapterManager.RegisterAdapters(this, t);
        }

        public void Unregister() { Platform.AdapterManager.UnregisterAdapters(this); }
    }

    public interface ITreeAdapter
    {
        object GetParent(object element);
        bool HasChildren(object element);
        object[] GetChildren(object element);
        string GetLabel(object element);
    }

    /// <summary>A tree adapter whose children may be computed later.</summary>
    public interface IDelayedTreeAdapter : ITreeAdapter { }

    public abstract class TreeAdapter : IDelayedTreeAdapter
    {
        public static readonly object[] EmptyChildren = new object[0];
        public virtual object GetParent(object element) { return null; }
        public virtual bool HasChildren(object element) { return GetChildren(element).Length > 0; }
        public virtual object[] GetChildren(object element) { return EmptyChildren; }
        public virtual string GetLabel(object element) { return element == null ? "" : element.ToString(); }
    }

    /// <summary>What the host knows of one plug-in: its manifest's folder, its state folder, its
    /// resource strings and its persistent properties (kept in the state folder).</summary>
    public class PluginDescriptor : IPersistentPropertiesHolder, IPluginDescriptor
    {
        private readonly Dictionary<string, string> resources;
        private readonly PreferenceStore properties;

        public PluginDescriptor(string identifier, IPath installLocation, IPath stateLocation, Dictionary<string, string> resources)
        {
            Identifier = identifier; InstallLocation = installLocation; StateLocation = stateLocation;
            this.resources = resources ?? new Dictionary<string, string>();
            properties = new PreferenceStore(stateLocation.Append("plugin.properties.xml").ToOSString());
        }

        public string Identifier { get; private set; }
        public IPath InstallLocation { get; private set; }
        public IPath StateLocation { get; private set; }
        public Plugin Plugin { get; internal set; }

        public event PropertyChangedHandler PropertyChanged;

        public string GetPersistentProperty(string name, string defaultValue) { return (string)properties.GetValue("properties", name, defaultValue); }

        public void SetPersistentProperty(string name, string value)
        {
            string old = GetPersistentProperty(name, null);
            properties.SetValue("properties", name, value);
            if (PropertyChanged != null && old != value)
                PropertyChanged(this, new PropertyChangedArgs(name, old, value));
        }

        public string GetResourceString(string key)
        {
            if (key != null && key.StartsWith("pr:"))
                key = key.Substring(3);
            string value;
            return key != null && resources.TryGetValue(key, out value) ? value : key;
        }
    }

    public class PluginRegistry : IPluginRegistry
    {
        internal readonly List<PluginDescriptor> descriptors = new List<PluginDescriptor>();
        public IPluginDescriptor GetPluginDescriptor(string identifier) { return descriptors.FirstOrDefault(d => d.Identifier == identifier); }
        public IPluginDescriptor[] PluginDescriptors { get { return descriptors.ToArray(); } }
        public void Add(PluginDescriptor descriptor) { descriptors.Add(descriptor); }
    }

    public abstract class Plugin
    {
        private MessageResourceManager messageManager;

        public PluginDescriptor Descriptor { get; internal set; }
        public IPath InstallLocation { get { return Descriptor.InstallLocation; } }
        public IPath StateLocation { get { return Descriptor.StateLocation; } }
        public MessageResourceManager MessageManager { get { return messageManager; } }

        public virtual void Startup() { }

        protected void SetMessageBaseName(string baseName) { messageManager = new MessageResourceManager(baseName, GetType().Assembly); }

        public string GetResourceString(string key) { return Descriptor.GetResourceString(key); }

        public void Log(IStatus status) { Platform.Log(status); }

        public void Initialize(PluginDescriptor descriptor) { Descriptor = descriptor; descriptor.Plugin = this; }
    }

    /// <summary>The platform: plug-in registry, adapter manager, log and path variables.</summary>
    public static class Platform
    {
        public static readonly AdapterManager AdapterManager = new AdapterManager();
        public static readonly PluginRegistry PluginRegistry = new PluginRegistry();
        public static readonly List<IStatus> LogEntries = new List<IStatus>();

        public static CultureInfo UICulture { get { return CultureInfo.CurrentUICulture; } }

        public static void Log(IStatus status)
        {
            LogEntries.Add(status);
            Console.Error.WriteLine("[log] " + status);
            if (status.Exception != null)
                Console.Error.WriteLine(status.Exception);
        }

        /// <summary>Expands ${uiCulture} into the culture's name, its parent's name and nothing, most specific first.</summary>
        public static IPath[] ExpandPathVariables(IPath path)
        {
            string text = path.ToString();
            if (!text.Contains("${uiCulture}"))
                return new[] { path };
            var names = new List<string>();
            for (var c = UICulture; c != null && c.Name.Length > 0; c = c.Parent)
                names.Add(c.Name);
            names.Add("");
            return names.Select(n => (IPath)new Path(text.Replace("${uiCulture}/", n.Length == 0 ? "" : n + "/").Replace("${uiCulture}", n))).ToArray();
        }
    }
}

namespace IXTADOR.AM.Core.Runtime.Registry
{
    public interface IPluginDescriptor
    {
        string Identifier { get; }
        IPath InstallLocation { get; }
        IPath StateLocation { get; }
        Plugin Plugin { get; }
        string GetResourceString(string key);
    }

    public interface IPluginRegistry
    {
        IPluginDescriptor GetPluginDescriptor(string identifier);
        IPluginDescriptor[] PluginDescriptors { get; }
    }

}

namespace IXTADOR.AM.Core.Runtime.ProgressMonitors
{
    public class DisposableTask : IDisposable
    {
        private readonly IProgressMonitor monitor;
        public DisposableTask(IProgressMonitor monitor) { this.monitor = monitor; }
        public void Dispose() { monitor.Done(); }
    }
}
