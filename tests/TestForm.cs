using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using IXVEVO.EnterpriseServices.Settings;
using Renravik.Gaming.Utils.Yasm;
using Renravik.WinForms;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Renravik.Tests
{
    /// <summary>
    /// The main window as the program builds it, with its settings in an XML store in a folder of
    /// the test's own, and the handful of reaches a test needs into its protected members.
    /// </summary>
    public class TestForm : Form1
    {
        public bool CancelOnFirstCopy;

        public TestForm(string settingsDir)
        {
            Settings = NewSettings(settingsDir);
        }

        public static Settings NewSettings(string settingsDir)
        {
            Settings settings = new Settings();
            ((SettingsXML)settings.Factory).FilePath = settingsDir;
            return settings;
        }

        public Settings Store
        {
            get { return Settings; }
        }

        public string Status
        {
            get { return m_lastStatusText.Trim(); }
        }

        public T Find<T>(string name) where T : Control
        {
            return (T)Controls.Find(name, true).Single();
        }

        public ToolStripItem Tool(string name)
        {
            return Find<ToolStrip>("toolStrip1").Items[name];
        }

        /// <summary>
        /// Pumps the window's messages until no refresh or move is running.
        /// </summary>
        public void Wait()
        {
            Stopwatch watch = Stopwatch.StartNew();
            do
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            while ((RefreshThreadRunning || DirectoryCloningInProgress) && watch.Elapsed < TimeSpan.FromSeconds(30));
        }

        public void RefreshFolders(string source, string target)
        {
            Find<ComboBox>("cbSourceFolder").Text = source;
            Find<TextBox>("txtTargetFolder").Text = target;
            Tool("tspBtnRefresh").PerformClick();
            Wait();
        }

        /// <summary>
        /// Scans the folders past the checks a refresh makes first, as when the source goes away
        /// after them.
        /// </summary>
        public void Scan(string source, string target)
        {
            Find<ComboBox>("cbSourceFolder").Text = source;
            Find<TextBox>("txtTargetFolder").Text = target;
            BeginRefreshListView();
            Wait();
        }

        protected override void FileCloneTaskStarted(object sender, DirectoryCloneEventArgs e)
        {
            base.FileCloneTaskStarted(sender, e);

            if (CancelOnFirstCopy && !InvokeRequired && e.Message.StartsWith("Copy"))
                Tool("tspBtnCancel").PerformClick();
        }
    }

    /// <summary>
    /// A folder of the test's own under the temp folder, removed afterwards.
    /// </summary>
    public class TempDir : IDisposable
    {
        public readonly string Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "renravik-" + Guid.NewGuid().ToString("N"));

        public TempDir()
        {
            Directory.CreateDirectory(Path);
        }

        public string Sub(params string[] parts)
        {
            string path = System.IO.Path.Combine(new[] { Path }.Concat(parts).ToArray());
            Directory.CreateDirectory(path);
            return path;
        }

        public void Dispose()
        {
            Directory.Delete(Path, true);
        }
    }
}
