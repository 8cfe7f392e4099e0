// Stand-in for the workbench host: IXTADOR.AM.GUI.Dialogs (list selection dialog, progress monitor
// dialog) and IXTADOR.AM.GUI.Progress (runnables that report to a progress monitor), as plain WinForms.
using System;
using System.Drawing;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.GUI.Progress;
using IXTADOR.AM.GUI.Viewers;

namespace IXTADOR.AM.GUI.Progress
{
    public delegate void RunnableWithProgressDelegate(IProgressMonitor monitor);

    public class RunnableWithProgressAdapter
    {
        private readonly RunnableWithProgressDelegate runnable;
        public RunnableWithProgressAdapter(RunnableWithProgressDelegate runnable) { this.runnable = runnable; }
        public void Run(IProgressMonitor monitor) { runnable(monitor); }
    }
}

namespace IXTADOR.AM.GUI.Dialogs
{
    /// <summary>Lets the user tick some of the input's elements; Result holds the ticked ones after OK.</summary>
    public class ListSelectionDialog : Form
    {
        private readonly CheckedListBox list = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true, IntegralHeight = false };

        public ListSelectionDialog(object input, IStructuredContentProvider contentProvider, IBaseLabelProvider labelProvider, string title, string message)
        {
            Text = title;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(420, 320);
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;

            foreach (object element in contentProvider.GetElements(input) ?? new object[0])
                list.Items.Add(new Item(element, labelProvider != null ? labelProvider.GetText(element) : Convert.ToString(element)));

            var label = new Label { Text = message, Dock = DockStyle.Top, AutoSize = false, Height = 40, Padding = new Padding(4) };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36, Padding = new Padding(4) };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            var none = new Button { Text = "Deselect All", AutoSize = true };
            var all = new Button { Text = "Select All", AutoSize = true };
            all.Click += delegate { SetAll(true); };
            none.Click += delegate { SetAll(false); };
            ok.Click += delegate { Result = list.CheckedItems.Cast<Item>().Select(it => it.Element).ToArray(); };
            buttons.Controls.AddRange(new Control[] { cancel, ok, none, all });
            Controls.Add(list);
            Controls.Add(label);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        /// <summary>The elements ticked when the dialog opens.</summary>
        public object[] InitialSelection
        {
            set
            {
                for (int i = 0; i < list.Items.Count; i++)
                {
                    object element = ((Item)list.Items[i]).Element;
                    list.SetItemChecked(i, value != null && value.Any(v => Equals(v, element)));
                }
            }
        }

        public object[] Result { get; private set; }

        private void SetAll(bool check)
        {
            for (int i = 0; i < list.Items.Count; i++)
                list.SetItemChecked(i, check);
        }

        private class Item
        {
            public Item(object element, string text) { Element = element; Text = text; }
            public object Element { get; private set; }
            public string Text { get; private set; }
            public override string ToString() { return Text; }
        }
    }

    /// <summary>Runs a runnable while showing its progress: on the UI thread (fork false, the
    /// dialog updates as work is reported) or on a worker thread (fork true, the dialog is modal).
    /// An exception of the runnable is thrown again from Run after the dialog closes.</summary>
    public class ProgressMonitorDialog : Form
    {
        private readonly Label task = new Label { Dock = DockStyle.Top, Height = 24, AutoEllipsis = true };
        private readonly ProgressBar bar = new ProgressBar { Dock = DockStyle.Top, Height = 20 };
        private readonly Button cancel = new Button { Text = "Cancel", Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
        private DialogMonitor monitor;

        public ProgressMonitorDialog()
        {
            Text = "Progress Information";
            StartPosition = FormStartPosition.CenterScreen;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ClientSize = new Size(400, 90);
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            Padding = new Padding(8);
            cancel.Location = new Point(ClientSize.Width - cancel.Width - 8, ClientSize.Height - cancel.Height - 8);
            cancel.Click += delegate { if (monitor != null) monitor.IsCancelled = true; cancel.Enabled = false; };
            Controls.Add(cancel);
            Controls.Add(bar);
            Controls.Add(task);
        }

        public void Run(bool fork, bool cancelable, RunnableWithProgressAdapter runnable)
        {
            cancel.Visible = cancelable;
            monitor = new DialogMonitor(this, fork);
            Exception error = null;
            if (fork)
            {
                var worker = new Thread(() =>
                {
                    try { runnable.Run(monitor); }
                    catch (Exception e) { error = e; }
                    finally { BeginInvoke(new MethodInvoker(Close)); }
                });
                Shown += delegate { worker.Start(); };
                ShowDialog();
                worker.Join();
            }
            else
            {
                Show();
                Application.DoEvents();
                try { runnable.Run(monitor); }
                catch (Exception e) { error = e; }
                finally { Close(); }
            }
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
        }

        private void Report(string name, int total, int worked)
        {
            if (name != null)
                task.Text = name;
            bar.Maximum = Math.Max(1, total);
            bar.Value = Math.Max(0, Math.Min(bar.Maximum, worked));
        }

        private class DialogMonitor : IProgressMonitor
        {
            private readonly ProgressMonitorDialog dialog;
            private readonly bool fork;
            private int total, worked;

            public DialogMonitor(ProgressMonitorDialog dialog, bool fork) { this.dialog = dialog; this.fork = fork; }

            public string TaskName { get; private set; }
            public bool IsCancelled { get; set; }
            public bool IsDone { get { return done || (total > 0 && worked >= total); } set { done = value; } }
            private bool done;

            public void BeginTask(string name, int totalWork) { TaskName = name; total = totalWork; worked = 0; Show(); }
            public void AddWorked(int work) { worked += work; Show(); }
            public void Done() { worked = total; Show(); }

            private void Show()
            {
                string name = TaskName;
                int t = total, w = worked;
                if (fork)
                {
                    if (dialog.IsHandleCreated)
                        dialog.BeginInvoke(new MethodInvoker(() => dialog.Report(name, t, w)));
                }
                else if (!dialog.IsDisposed)
                {
                    dialog.Report(name, t, w);
                    Application.DoEvents();
                }
            }
        }
    }
}
