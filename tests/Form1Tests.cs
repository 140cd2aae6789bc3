/*
 * Drives the main window through TestForm, built on a settings folder under a temporary directory.
 * Controls are reached by name and status text is read back, and the form is refreshed, scanned
 * and waited on. Each test first writes settings or folders, then starts the form, acts through
 * controls or helpers, and checks rows, status, the settings store or files on disk. SavePairs
 * stores saved pairs as "source|target" values before Start so the form loads them. Rows sorts
 * rows by their first column so checks don't depend on directory order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BrightIdeasSoftware;
using IXVEVO.EnterpriseServices.Settings;
using Renravik.Gaming.Utils.Yasm;
using Renravik.Monitor.Core.Utilities;
using Xunit;

namespace Renravik.Tests
{
    public class Form1Tests : IDisposable
    {
        private readonly TempDir m_temp = new TempDir();
        private readonly string m_settingsDir;
        private readonly string m_source;
        private readonly string m_target;

        public Form1Tests()
        {
            m_settingsDir = m_temp.Sub("settings");
            m_source = m_temp.Sub("source");
            m_target = m_temp.Sub("target");
        }

        public void Dispose()
        {
            m_temp.Dispose();
        }

        private TestForm Start()
        {
            // Show returns at once, so the test keeps running on this thread with the form already
            // loaded.
            TestForm form = new TestForm(m_settingsDir);
            form.Show();
            return form;
        }

        private void SavePairs(params string[] pairs)
        {
            Settings settings = TestForm.NewSettings(m_settingsDir);
            // Loaded first so Save writes back what the folder already holds along with the new
            // title and pairs.
            settings.Load();
            settings.AppTitle = "Folder Mover Test";
            // One value per pair, source and target joined by '|', the same form a good refresh
            // stores.
            settings.Create(Settings.KeyNames.YASM_FOLDER_PAIRS, pairs.Select(p => new Value(p)).ToList(), "pairs");
            settings.Save();
        }

        private static List<OLVListItem> Rows(TestForm form)
        {
            // Sorted by first-column text so rows[0] is Game1 whatever order the folders were
            // listed in.
            return form.Find<ObjectListView>("lvFolders").Items.Cast<OLVListItem>().OrderBy(r => r.Text).ToList();
        }

        [Fact]
        public void Start_LoadsTitleAndSavedSourceFoldersFromTheSettingsFile()
        {
            SavePairs("/games/a|/disk/a", "/games/b|/disk/b");

            using (TestForm form = Start())
            {
                Assert.Equal("Folder Mover Test", form.Text);
                // Only the source half of each saved pair appears in the combo box.
                Assert.Equal(new[] { "/games/a", "/games/b" }, form.Find<ComboBox>("cbSourceFolder").Items.Cast<string>());
                Assert.Equal("Application completed loading process successfully.", form.Status);
                Assert.Contains(form.Find<ListBox>("lbLogWindow").Items.Cast<string>(), l => l.EndsWith("Starting 'Renravik.WinForms.exe'"));
            }
        }

        [Fact]
        public void Refresh_ListsOneRowPerSubfolderWithItsFolderPair()
        {
            File.WriteAllText(Path.Combine(m_temp.Sub("source", "Game1"), "save.dat"), "12345");
            m_temp.Sub("source", "Game2");

            using (TestForm form = Start())
            {
                form.RefreshFolders(m_source, m_target);

                List<OLVListItem> rows = Rows(form);
                Assert.Equal(2, rows.Count);
                FolderPair first = (FolderPair)rows[0].RowObject;
                Assert.Equal(Path.Combine(m_source, "Game1"), first.SourceFolder.Path);
                Assert.Equal(Path.Combine(m_target, "Game1"), first.DestinationFolder);
                // Column texts of the row. Index 2 is the link target, empty for a plain folder,
                // and 5 bytes is the length of "12345".
                Assert.Equal(new[] { "Game1", "", "", "5 bytes" }, rows[0].SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text));
                Assert.Equal(Path.Combine(m_source, "Game2"), ((FolderPair)rows[1].RowObject).SourceFolder.Path);
            }
        }

        [Fact]
        public void Refresh_GivesEachRowTheImageOfTheMoveButtonItEnables()
        {
            m_temp.Sub("source", "Plain");
            // Linked becomes a link into the target before the form starts, so a refresh sees one
            // plain and one linked folder.
            JunctionPoint.Create(Path.Combine(m_source, "Linked"), m_temp.Sub("target", "Linked"), false);

            using (TestForm form = Start())
            {
                form.RefreshFolders(m_source, m_target);

                Dictionary<string, OLVListItem> rows = Rows(form).ToDictionary(r => r.Text);
                // right marks a plain folder that can move to the target, and left marks a linked
                // one that can move back.
                Assert.Equal("right", rows["Plain"].ImageKey);
                Assert.Equal("left", rows["Linked"].ImageKey);
                Assert.Equal(Path.Combine(m_target, "Linked"), rows["Linked"].SubItems[2].Text);

                foreach (OLVListItem row in rows.Values)
                {
                    row.Selected = true;
                    // DoEvents delivers the selection change first; then only the move button
                    // matching the row's image is enabled.
                    Application.DoEvents();
                    Assert.Equal(row.ImageKey == "right", form.Tool("tspBtnJunctionRight").Enabled);
                    Assert.Equal(row.ImageKey == "left", form.Tool("tspBtnJunctionLeft").Enabled);
                    row.Selected = false;
                }
            }
        }

        [Fact]
        public void Refresh_RefusesBadInputAndSavesTheGoodPair()
        {
            string missing = Path.Combine(m_temp.Path, "missing");

            using (TestForm form = Start())
            {
                // Each bad input only sets a status message, in this order of checks, and none
                // saves a pair, as the Assert.Empty below shows.
                form.RefreshFolders("", m_target);
                Assert.Equal("You must enter a valid source folder path.", form.Status);
                form.RefreshFolders(m_source, "");
                Assert.Equal("You must enter a valid destination folder path.", form.Status);
                form.RefreshFolders(m_source, m_source);
                Assert.Equal("Source and target paths cannot be the same.", form.Status);
                form.RefreshFolders(missing, m_target);
                Assert.Equal("Source folder does not exist: " + missing, form.Status);
                form.RefreshFolders(m_source, missing);
                Assert.Equal("Destination folder does not exist: " + missing, form.Status);
                Assert.Empty(form.Store.GetValues(Settings.KeyNames.YASM_FOLDER_PAIRS));

                form.RefreshFolders(m_source, m_target);
                // Only a refresh that passes every check stores the pair.
                Assert.Equal(new[] { m_source + "|" + m_target }, form.Store.GetValues(Settings.KeyNames.YASM_FOLDER_PAIRS));
                Assert.StartsWith("Refreshed source directory. Found 0 folders", form.Status);

                // Scanning a missing source reports the failure as status text starting "Error - "
                // and leaves Refresh enabled for another try.
                form.Scan(missing, m_target);
                Assert.StartsWith("Error - ", form.Status);
                Assert.True(form.Tool("tspBtnRefresh").Enabled);
            }
        }

        [Fact]
        public void PickingASavedSource_FillsItsTargetAndRefreshes()
        {
            string otherTarget = m_temp.Sub("other");
            m_temp.Sub("source", "Game1");
            // Two saved pairs, so the pick must fill in its own target rather than the first
            // pair's.
            SavePairs(m_temp.Path + "|" + otherTarget, m_source + "|" + m_target);

            using (TestForm form = Start())
            {
                ComboBox sources = form.Find<ComboBox>("cbSourceFolder");
                sources.SelectedIndex = sources.Items.IndexOf(m_source);
                // Wait lets the refresh started by the pick finish before rows are read.
                form.Wait();

                Assert.Equal(m_target, form.Find<TextBox>("txtTargetFolder").Text);
                Assert.Equal("Game1", Rows(form).Single().Text);
            }
        }

        [Fact]
        public void Cancel_StopsTheMoveBetweenFilesAndLeavesTheSource()
        {
            string game = m_temp.Sub("source", "Game1");
            File.WriteAllText(Path.Combine(game, "a.dat"), "a");
            File.WriteAllText(Path.Combine(game, "b.dat"), "b");

            using (TestForm form = Start())
            {
                form.RefreshFolders(m_source, m_target);
                Rows(form).Single().Selected = true;
                // Cancels as the first file copy begins, so the move stops after one file of two.
                form.CancelOnFirstCopy = true;
                form.Tool("tspBtnJunctionRight").PerformClick();
                form.Wait();

                // The source stays a plain folder with both files, one file reached the target,
                // and the row shows no link target.
                Assert.False(JunctionPoint.Exists(game));
                Assert.Equal(2, Directory.GetFiles(game).Length);
                Assert.Single(Directory.GetFiles(Path.Combine(m_target, "Game1")));
                Assert.Equal("", ((FolderPair)Rows(form).Single().RowObject).SourceFolder.JunctionPointTarget);
            }
        }

        [Fact]
        public void LogMenu_ClearEmptiesTheLogAndOpenWritesItToALogFile()
        {
            using (TestForm form = Start())
            {
                ListBox log = form.Find<ListBox>("lbLogWindow");
                string[] lines = log.Items.Cast<string>().ToArray();
                // The log file is found as the newest *.tmp.log written since this moment, less a
                // second of slack.
                DateTime before = DateTime.Now.AddSeconds(-1);

                // Mono cannot then hand the file to the desktop, so only the file is checked.
                ToolStripItemCollection menu = ((ToolStripDropDownItem)form.Tool("toolStripDropDownButton1")).DropDownItems;
                Record.Exception(() => menu["openLogFileToolStripMenuItem"].PerformClick());
                FileInfo file = new DirectoryInfo(Path.GetTempPath()).GetFiles("*.tmp.log")
                    .Where(f => f.LastWriteTime >= before).OrderBy(f => f.LastWriteTime).Last();
                Assert.Equal(lines, File.ReadAllLines(file.FullName));
                file.Delete();
                // ChangeExtension with null strips ".log", so the matching .tmp file is deleted as
                // well.
                File.Delete(Path.ChangeExtension(file.FullName, null));

                // Cleared only after the file was checked against the lines captured before.
                menu["clearLogWindowToolStripMenuItem"].PerformClick();
                Assert.Empty(log.Items);
            }
        }

        [Fact]
        public void Close_SavesWindowPlacementAndTheNextStartRestoresIt()
        {
            using (TestForm form = Start())
            {
                form.Location = new System.Drawing.Point(40, 30);
                form.Size = new System.Drawing.Size(600, 500);
                // Closed inside the using, so placement is saved before the form is disposed.
                form.Close();
            }

            // Placement is stored as width,height,x,y: 600,500,40,30 from the size and location
            // set above.
            Assert.Contains("value=\"600,500,40,30\"", File.ReadAllText(Path.Combine(m_settingsDir, "settings.xml")));

            using (TestForm form = Start())
            {
                Assert.Equal(new System.Drawing.Size(600, 500), form.Size);
                Assert.Equal(new System.Drawing.Point(40, 30), form.Location);
                // The saved bounds come back on a normal window, not a maximized or minimized one.
                Assert.Equal(FormWindowState.Normal, form.WindowState);
            }
        }

        [Fact]
        public void SettingsButton_EditsAndDeletesSettingsInTheDialog()
        {
            using (TestForm form = Start())
            using (Timer timer = new Timer { Interval = 100 })
            {
                // PerformClick below does not return until the settings dialog closes, so a timer
                // tick, running while the dialog is open, does the editing.
                timer.Tick += delegate
                {
                    // Stopped at once so the edits run a single time.
                    timer.Stop();
                    Form dialog = Application.OpenForms.OfType<FrmSettings>().Single();
                    ListView list = (ListView)dialog.Controls.Find("lvSettings", true).Single();
                    Func<string, ListViewItem> item = key => list.Items.Cast<ListViewItem>().Single(i => i.Text == key);

                    // UIFONTCOLOR is set to Blue through the dialog's own controls, then the font
                    // face setting is deleted.
                    item(SettingsUI.UIKeyNames.UIFONTCOLOR).Selected = true;
                    dialog.Controls.Find("tbSettingValue", true).Single().Text = "Blue";
                    ((Button)dialog.Controls.Find("btnSaveSetting", true).Single()).PerformClick();

                    item(Settings.KeyNames.YASM_LISTVIEW_FONT_FACE).Selected = true;
                    ((Button)dialog.Controls.Find("btnDeleteSetting", true).Single()).PerformClick();
                    dialog.Close();
                };
                timer.Start();

                form.Tool("tspBtnSettings").PerformClick();

                // Checked after the dialog closed: the edit reached the store and the deleted key
                // is gone.
                Assert.Equal("Blue", form.Store.UiFontColor);
                Assert.False(form.Store.TryGet(Settings.KeyNames.YASM_LISTVIEW_FONT_FACE));
            }
        }
    }
}
