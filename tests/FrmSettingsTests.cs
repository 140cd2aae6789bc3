/*
 * Tests the settings dialog. The first test uses a subclass that catches the multi-line editor as
 * it opens, types lines into it and presses a chosen button. It checks that Cancel leaves the
 * store's values alone and OK replaces them. The second test checks that a second store gets a tab
 * of its own listing its keys, that adding null is refused, and that the value box is hidden. Each
 * test instance owns a temp folder, which Dispose deletes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using IXVEVO.EnterpriseServices.Settings;
using Renravik.Gaming.Utils.Yasm;
using Xunit;

namespace Renravik.Tests
{
    public class FrmSettingsTests : IDisposable
    {
        private readonly TempDir m_temp = new TempDir();

        public void Dispose()
        {
            m_temp.Dispose();
        }

        /// <summary>
        /// The settings dialog whose multi-line editor, once shown, gets its lines typed in and
        /// then OK or Cancel pressed.
        /// </summary>
        private class EditingFrmSettings : FrmSettings
        {
            public string[] Lines;
            /// <summary>
            /// Names the editor button to click when it shows; it starts as OK.
            /// </summary>
            public string Press = "btnOK";

            public EditingFrmSettings(SettingsIO settings) : base(settings) { }

            /// <summary>
            /// Single throws unless exactly one row's text equals the key. The drop and save
            /// handlers are called directly, in the order the buttons would be clicked.
            /// </summary>
            public void EditValues(string key)
            {
                lvSettings.Items.Cast<ListViewItem>().Single(i => i.Text == key).Selected = true;
                btnDrop_Click(btnDrop, EventArgs.Empty);
                btnSaveSetting_Click(btnSaveSetting, EventArgs.Empty);
            }

            /// <summary>
            /// The work is hooked to Shown because ShowDialog blocks until the form closes. Once
            /// the editor is up, the lines go in and the click ends the dialog, so ShowDialog
            /// returns that button's result.
            /// </summary>
            protected override DialogResult ShowFrmMultiLineEdit(FrmMultiLineEdit form)
            {
                form.Shown += delegate
                {
                    // Each array entry becomes one line of the editor, so each becomes one value.
                    form.Controls.Find("tbValues", true).Single().Text = string.Join(Environment.NewLine, Lines);
                    ((Button)form.Controls.Find(Press, true).Single()).PerformClick();
                };
                return form.ShowDialog();
            }
        }

        private Settings NewStore()
        {
            Settings settings = TestForm.NewSettings(m_temp.Path);
            settings.Load();
            // Seeds two pairs, which the tests compare against after Cancel.
            settings.Create(Settings.KeyNames.YASM_FOLDER_PAIRS, new List<Value> { new Value("/a|/b"), new Value("/c|/d") }, "pairs");
            return settings;
        }

        [Fact]
        public void DropButton_EditsASettingsValuesOneALineAndOnlyOkKeepsThem()
        {
            Settings store = NewStore();

            using (EditingFrmSettings dialog = new EditingFrmSettings(store))
            {
                dialog.Show();
                // Lines and Press are read only when the editor shows, so they must be set before
                // EditValues. Three lines against two stored makes any change visible.
                dialog.Lines = new[] { "/a|/b", "/c|/d", "/e|/f" };
                dialog.Press = "btnCancel";
                dialog.EditValues(Settings.KeyNames.YASM_FOLDER_PAIRS);
                Assert.Equal(new[] { "/a|/b", "/c|/d" }, store.GetValues(Settings.KeyNames.YASM_FOLDER_PAIRS));

                dialog.Press = "btnOK";
                dialog.EditValues(Settings.KeyNames.YASM_FOLDER_PAIRS);
                Assert.Equal(dialog.Lines, store.GetValues(Settings.KeyNames.YASM_FOLDER_PAIRS));
            }
        }

        [Fact]
        public void Add_PutsASecondStoreOnATabOfItsOwnAndReadOnlyHidesTheEditBoxes()
        {
            SettingsUI second = new SettingsUI(new SettingsXML { FilePath = m_temp.Sub("second") });
            second.Create("only", "one");

            using (FrmSettings dialog = new FrmSettings(NewStore(), "Program", true))
            {
                Assert.True(dialog.Add(second, "Second", true));
                Assert.False(dialog.Add(null, "None"));
                dialog.Show();

                TabControl tabs = (TabControl)dialog.Controls.Find("tabControl", true).Single();
                Assert.Equal(new[] { "Program", "Second" }, tabs.TabPages.Cast<TabPage>().Select(t => t.Text));
                SettingsTab tab = (SettingsTab)tabs.TabPages[1];
                Assert.Equal(new[] { "only" }, ((ListView)tab.Controls.Find("lvSettings", true).Single()).Items.Cast<ListViewItem>().Select(i => i.Text));

                // The dialog was built with true, so the value box is not visible, while the list
                // stays visible.
                Assert.False(dialog.Controls.Find("tbSettingValue", true).First().Visible);
                Assert.True(dialog.Controls.Find("lvSettings", true).First().Visible);
                tabs.SelectedIndex = 1;
                // After switching tabs, the second tab's top-left corner is at the same screen
                // point as the first's.
                Assert.Equal(tabs.TabPages[0].PointToScreen(Point.Empty), tab.PointToScreen(Point.Empty));
            }
        }
    }
}
