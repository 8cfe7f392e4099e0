using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using IXTADOR.AM.GUI.Actions;
using IXTADOR.AM.GUI.Viewers;
using IXTADOR.AM.GUI.Views.Navigator;

// One platform, one workspace, one undo stack and one WinForms thread state for all tests: run them one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Starts the platform once, as the program's Main does (without the message loop),
    /// on a fresh workspace with one project.</summary>
    public static class TestPlatform
    {
        private static readonly object gate = new object();
        private static string workspace;

        public static string Workspace
        {
            get
            {
                lock (gate)
                {
                    if (workspace == null)
                    {
                        string folder = Path.Combine(Path.GetTempPath(), "ws-" + Guid.NewGuid().ToString("N"));
                        Directory.CreateDirectory(Path.Combine(folder, "Project"));
                        Desktop.Program.Start(folder, null);
                        workspace = folder;
                    }
                    return workspace;
                }
            }
        }

        public static string ProjectFolder { get { return Path.Combine(Workspace, "Project"); } }

        /// <summary>An object action as the navigator's context menu runs it.</summary>
        public static void Run<T>(object element) where T : ObjectActionDelegate, new()
        {
            var action = new T();
            typeof(ObjectActionDelegate).GetProperty("Part").SetValue(action, ResourceNavigator.Instance);
            action.SelectionChanged(null, new StructuredSelection(element));
            action.Run(null);
        }

        /// <summary>Clicks an entry of the main window's menu bar, e.g. "File", "Save", as the user does
        /// (each menu on the way is opened first, so that it fills itself).</summary>
        public static void ClickMenu(params string[] path)
        {
            ToolStripItemCollection items = ((Form)IXTADOR.AM.GUI.Plugin.GUIPlugin.Workbench).MainMenuStrip.Items;
            var opened = new List<ToolStripMenuItem>();
            foreach (string label in path)
            {
                opened.Add(items.OfType<ToolStripMenuItem>().First(i => i.Text.Replace("&", "") == label));
                if (opened.Count < path.Length)
                    opened.Last().ShowDropDown();
                items = opened.Last().DropDownItems;
            }
            for (int i = opened.Count - 2; i >= 0; i--)
                opened[i].HideDropDown();
            opened.Last().PerformClick();
        }

        /// <summary>Runs the job while a timer answers each modal dialog it shows, once; a dialog
        /// still open at the next tick is closed, so the run cannot hang.</summary>
        public static void WithDialog(System.Action<Form> answer, System.Action job)
        {
            var seen = new HashSet<Form>();
            Exception error = null;
            using (var timer = new Timer { Interval = 100 })
            {
                timer.Tick += delegate
                {
                    foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToArray())
                    {
                        timer.Stop();
                        StopThumbnails(f);
                        timer.Start();
                        if (!seen.Add(f))
                            f.Close();
                        else
                            try { answer(f); } catch (Exception e) { error = e; f.Close(); }
                    }
                };
                timer.Start();
                job();
            }
            if (error != null)
                throw error;
        }

        /// <summary>Mono's file dialog makes thumbnails on a thread that holds a lock while it waits
        /// for the UI thread, and closing the dialog waits for that lock: a dialog closed at that
        /// moment hangs. So the thumbnails are stopped, and the thread let go, before an answer.</summary>
        private static void StopThumbnails(Control control)
        {
            const System.Reflection.BindingFlags any = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
            foreach (Control child in control.Controls)
                StopThumbnails(child);
            var field = control.GetType().GetField("thumbCreator", any);
            object creator = field == null ? null : field.GetValue(control);
            if (creator == null)
                return;
            creator.GetType().GetField("stopped", any).SetValue(creator, true);
            object held = creator.GetType().GetField("lockobject", any).GetValue(creator);
            for (int i = 0; i < 2; i++)
            {
                while (!System.Threading.Monitor.TryEnter(held))
                    Application.DoEvents();
                System.Threading.Monitor.Exit(held);
                System.Threading.Thread.Sleep(20);
            }
        }
    }
}
