// Stand-in for the workbench host: commands and undo stack, licensing (never licensed),
// numbered names, short names of object types, the property/variable engine and small utilities.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using IXTADOR.AM.Core.Resources.Workspace;

namespace IXTADOR.AM.Core.Runtime.Command
{
    public interface ICommand
    {
        string Name { get; }
        bool Execute();
        bool Unexecute();
    }

    public interface ICommandFilter
    {
        bool Accept(ICommand cmd);
    }

    /// <summary>An undoable command; Do executes it and pushes it onto the platform's undo stack.</summary>
    public abstract class CommandBase : ICommand
    {
        protected CommandBase(string name) { Name = name; }
        public string Name { get; set; }
        public virtual bool Execute() { return true; }
        public virtual bool Unexecute() { return true; }

        public bool Do()
        {
            bool done = Execute();
            if (done)
                UndoStackUtility.Instance.Push(this);
            return done;
        }
    }

    public class CommandMacro : CommandBase
    {
        private readonly List<CommandBase> commands = new List<CommandBase>();
        public CommandMacro(string name) : base(name) { }
        public void AddCommand(CommandBase command) { commands.Add(command); }

        public override bool Execute()
        {
            foreach (var c in commands)
                c.Execute();
            return true;
        }

        public override bool Unexecute()
        {
            for (int i = commands.Count - 1; i >= 0; i--)
                commands[i].Unexecute();
            return true;
        }
    }

    /// <summary>One undo stack and one redo stack for the whole workbench.</summary>
    public class UndoStackUtility
    {
        public static readonly UndoStackUtility Instance = new UndoStackUtility();
        private readonly List<ICommand> undo = new List<ICommand>();
        private readonly List<ICommand> redo = new List<ICommand>();

        public event EventHandler Changed;
        public bool CanUndo { get { return undo.Count > 0; } }
        public bool CanRedo { get { return redo.Count > 0; } }

        public void Push(ICommand command) { undo.Add(command); redo.Clear(); OnChanged(); }

        public void Undo()
        {
            if (!CanUndo) return;
            var c = undo[undo.Count - 1];
            undo.RemoveAt(undo.Count - 1);
            c.Unexecute();
            redo.Add(c);
            OnChanged();
        }

        public void Redo()
        {
            if (!CanRedo) return;
            var c = redo[redo.Count - 1];
            redo.RemoveAt(redo.Count - 1);
            c.Execute();
            undo.Add(c);
            OnChanged();
        }

        public void ClearAll(ICommandFilter filter)
        {
            undo.RemoveAll(filter.Accept);
            redo.RemoveAll(filter.Accept);
            OnChanged();
        }

        private void OnChanged() { if (Changed != null) Changed(this, EventArgs.Empty); }
    }
}

namespace IXTADOR.AM.Core.Runtime.Licensing
{
    // The licensing kit is not here: no licence is ever found or installed, no trial or
    // evaluation is valid, and authentication always refuses.
    public class EncryptedLicense
    {
        public string ProductInfo { get; set; }
        public string SerialNo { get; set; }
    }

    public class EncryptedLicenseProvider
    {
        public EncryptedLicense GetLicense(string parameters, string licenseFile) { return null; }
        public static bool InstallKey(string key, string licenseFile, string parameters) { return false; }
    }

    public class AuthenticatedLicense
    {
        public EncryptedLicense EncryptedLicense { get; set; }
    }

    public class AuthenticatedLicenseProvider
    {
        public AuthenticatedLicense GetLicense(string parameters, string licenseFile, bool checkOnline) { return null; }
    }

    public interface IAuthentificatedLicenseContext
    {
        AuthenticatedLicense AuthentificateLicense(string productName, string licenseFile, AuthenticatedLicense license);
    }

    public interface IAuthentificatedProductLic
    {
        string ProductName { get; }
        EncryptedLicense GetInfo();
        bool InstallKey(string key);
        AuthenticatedLicense GetAuthentificatedLicInfo();
        bool InstallAuthentificatedKey(IAuthentificatedLicenseContext context);
    }

    public class EvaluationMonitor
    {
        public EvaluationMonitor(string productName) { }
        public int DaysInUse { get { return int.MaxValue; } }
        public bool Invalid { get { return true; } }
    }
}

namespace IXTADOR.AM.Core.Runtime
{
    /// <summary>Numbered names in the style of the desktop: Windows for plain names, WindowsFile for file names.</summary>
    public static class NumberedName
    {
        /// <summary>Gives a name not in the list: the base name, else "base (2)", "base (3)"...</summary>
        public static class Windows
        {
            public static string GetName(string baseName, string[] existing)
            {
                var taken = new HashSet<string>(existing ?? new string[0], StringComparer.OrdinalIgnoreCase);
                if (!taken.Contains(baseName))
                    return baseName;
                for (int i = 2; ; i++)
                {
                    string name = baseName + " (" + i + ")";
                    if (!taken.Contains(name))
                        return name;
                }
            }
        }

        /// <summary>As Windows, for file names: the number goes before the extension.</summary>
        public static class WindowsFile
        {
            public static string GetName(string fileName, string[] existing)
            {
                var taken = new HashSet<string>(existing ?? new string[0], StringComparer.OrdinalIgnoreCase);
                if (!taken.Contains(fileName))
                    return fileName;
                string ext = System.IO.Path.GetExtension(fileName);
                string stem = fileName.Substring(0, fileName.Length - ext.Length);
                for (int i = 2; ; i++)
                {
                    string name = stem + " (" + i + ")" + ext;
                    if (!taken.Contains(name))
                        return name;
                }
            }
        }
    }
}

namespace IXTADOR.AM.Core.Runtime
{
    /// <summary>A process-model object type known by a short id (e.g. "Activity").</summary>
    public class ShortNameType : IComparable
    {
        public ShortNameType(string id, string label, Type type) { Id = id; Label = label; Type = type; }
        public string Id { get; private set; }
        public string Label { get; private set; }
        public Type Type { get; private set; }
        public ShortNameType[] Ancestors { get { return new ShortNameType[0]; } }
        public ShortNameType[] Children { get { return new ShortNameType[0]; } }
        public int CompareTo(object obj) { return string.Compare(Label, ((ShortNameType)obj).Label, StringComparison.CurrentCulture); }
        public override string ToString() { return Label; }
    }

    public class ShortNameManager
    {
        public static readonly ShortNameManager Instance = new ShortNameManager();
        private readonly List<ShortNameType> types = new List<ShortNameType>();

        public ShortNameType[] ShortNameTypes { get { return types.ToArray(); } }
        public void Register(ShortNameType type) { types.Add(type); }

        /// <summary>The full type name for a short id.</summary>
        public string GetTypeById(string id)
        {
            var t = types.FirstOrDefault(s => s.Id == id);
            return t == null ? null : t.Type.FullName;
        }

        public string GetLabelById(string id)
        {
            var t = types.FirstOrDefault(s => s.Id == id);
            return t == null ? id : t.Label;
        }
    }

    /// <summary>Base of the prefix managers: answers "Prefix.Type.Name" properties; predefined values
    /// set in the context win.</summary>
    public class PropertiesPrefixManager
    {
        public virtual string[] Prefixes { get { return new string[0]; } }

        public static void SetPredefinedProperty(Dictionary<string, object> context, string propertyName, string value)
        {
            context[propertyName] = value;
        }

        public virtual object GetValue(Dictionary<string, object> context, string propertyName, object source)
        {
            object value;
            return context != null && context.TryGetValue(propertyName, out value) ? value : null;
        }

        public string GetPropertyPrefix(string propertyName)
        {
            int dot = propertyName.IndexOf('.');
            return dot < 0 ? propertyName : propertyName.Substring(0, dot);
        }

        /// <summary>The name after "Prefix.Type." (it may hold dots, e.g. "SOX.*.Risks.Names");
        /// with fewer dots, the part after the last one.</summary>
        public string GetPropertyName(string propertyName)
        {
            int first = propertyName.IndexOf('.');
            int dot = first < 0 ? -1 : propertyName.IndexOf('.', first + 1);
            if (dot < 0) dot = propertyName.LastIndexOf('.');
            return dot < 0 ? propertyName : propertyName.Substring(dot + 1);
        }

        public virtual IFile GetFile(Dictionary<string, object> context, object source)
        {
            object file;
            if (source is IFile)
                return (IFile)source;
            return context != null && context.TryGetValue("File", out file) ? file as IFile : null;
        }

        public virtual IProject GetProject(Dictionary<string, object> context, object source)
        {
            if (source is IProject)
                return (IProject)source;
            IFile file = GetFile(context, source);
            object project;
            if (file != null)
                return file.Project;
            return context != null && context.TryGetValue("Project", out project) ? project as IProject : null;
        }
    }

    public class PropertyVariable
    {
        public string Label { get; set; }
        public string LongId { get; set; }
        public bool NeedSource { get; set; }
    }

    /// <summary>The property engine: hands each "Prefix.…" name to the manager of its prefix.</summary>
    public class PropertiesManager
    {
        public static readonly PropertiesManager Instance = new PropertiesManager();
        private readonly List<PropertiesPrefixManager> managers = new List<PropertiesPrefixManager>();
        private readonly List<PropertyVariable> variables = new List<PropertyVariable>();

        public void Register(PropertiesPrefixManager manager) { managers.Add(manager); }
        /// <summary>A variable "Prefix.Type.Name" for the variables menus, as a plug-in's manifest declares it.</summary>
        public void Declare(PropertyVariable variable) { variables.Add(variable); }

        public object GetValue(Dictionary<string, object> context, string propertyName, object source)
        {
            int dot = propertyName.IndexOf('.');
            string prefix = dot < 0 ? propertyName : propertyName.Substring(0, dot);
            foreach (var m in managers)
                if (m.Prefixes.Any(p => string.Equals(p, prefix, StringComparison.OrdinalIgnoreCase)))
                {
                    object value = m.GetValue(context, propertyName, source);
                    if (value != null)
                        return value;
                }
            object predefined;
            return context != null && context.TryGetValue(propertyName, out predefined) ? predefined : null;
        }

        public string GetValueAsString(Dictionary<string, object> context, string propertyName, object source)
        {
            object value = GetValue(context, propertyName, source);
            if (value is System.Collections.IEnumerable && !(value is string))
                return string.Join(", ", ((System.Collections.IEnumerable)value).Cast<object>());
            return value == null ? null : Convert.ToString(value);
        }

        public string[] GetVariablesPrefixes() { return managers.SelectMany(m => m.Prefixes).Distinct().ToArray(); }
        public string GetPrefixLabel(string prefix) { return prefix; }
        public string[] GetVariablesTypes(string prefix) { return variables.Where(v => v.LongId.StartsWith(prefix + ".")).Select(v => v.LongId.Split('.')[1]).Distinct().ToArray(); }
        public PropertyVariable[] GetVariableObjects(string prefix, string type) { return variables.Where(v => v.LongId.StartsWith(prefix + "." + type + ".")).ToArray(); }
    }
}

namespace IXTADOR.AM.Util
{
    public static class Assert
    {
        public static void IsNotNull(object value) { IsNotNull(value, "Value must not be null."); }
        public static void IsNotNull(object value, string message) { if (value == null) throw new InvalidOperationException(message); }
        public static void IsValid(bool condition) { IsValid(condition, "Assertion failed."); }
        public static void IsValid(bool condition, string message) { if (!condition) throw new InvalidOperationException(message); }
    }

    /// <summary>Shows the wait cursor while it lives.</summary>
    public class WaitOperation : IDisposable
    {
        private readonly Cursor previous = Cursor.Current;
        public WaitOperation() { Cursor.Current = Cursors.WaitCursor; }
        public void Dispose() { Cursor.Current = previous; }
    }
}

namespace IXTADOR.AM.Util.Win32Api
{
    public static class Shell
    {
        /// <summary>Opens a file or address with the program the desktop associates with it.</summary>
        public static IntPtr ShellExecute(IntPtr hwnd, string verb, string file, string parameters, string directory, int showCommand)
        {
            try
            {
                // The hwnd, verb and showCommand arguments are ignored here, so the associated
                // program always opens in its default way; the Win32 ShellExecute call of the same
                // shape uses the verb to pick the action (such as open or print) and the show
                // command to set the window state.
                var info = new System.Diagnostics.ProcessStartInfo(file, parameters ?? "") { UseShellExecute = true };
                if (!string.IsNullOrEmpty(directory)) info.WorkingDirectory = directory;
                System.Diagnostics.Process.Start(info);
                return new IntPtr(33);
            }
            catch (Exception)
            {
                return IntPtr.Zero;
            }
        }
    }
}
