using System;
using System.IO;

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
    }
}
