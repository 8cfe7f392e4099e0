// Stand-in for the workbench host's start: Main starts the platform on the workspace folder given
// on the command line, loads the plug-ins from their manifests (plugin.xml in each part folder)
// and runs the main window.
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.GUI.Plugin;
using Path = System.IO.Path;

namespace Desktop
{
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: Desktop.exe <workspace-folder> [<plug-ins-folder>]");
                return 2;
            }
            Start(args[0], args.Length > 1 ? args[1] : null);
            WorkbenchWindow.UserPresent = true;
            // As WinForms on .NET Framework does, an error in an event handler is shown and the program goes on.
            Application.ThreadException += (s, e) =>
            {
                Platform.Log(new Status(StatusSeverities.Error, GUIPlugin.Identifier, 0, e.Exception.Message, e.Exception));
                MessageBox.Show(e.Exception.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            };
            Application.Run(GUIPlugin.OpenWorkbench());
            return 0;
        }

        /// <summary>Starts the platform as Main does, without running the window's message loop.</summary>
        public static Plugin[] Start(string workspaceFolder, string pluginsFolder)
        {
            WorkbenchManifest.RegisterHandlers();
            return PluginLoader.Start(Path.GetFullPath(workspaceFolder), pluginsFolder ?? FindPluginsFolder());
        }

        /// <summary>The nearest folder above the program that has sub-folders with a plugin.xml.</summary>
        public static string FindPluginsFolder()
        {
            for (var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); dir != null; dir = dir.Parent)
                if (dir.GetDirectories().Any(d => File.Exists(Path.Combine(d.FullName, "plugin.xml"))))
                    return dir.FullName;
            throw new DirectoryNotFoundException("No folder with plug-in manifests (plugin.xml) found above " + AppDomain.CurrentDomain.BaseDirectory);
        }
    }
}
