/*
 * A Windows Forms editor for a SettingsIO store. The first tab lists every entry as a name/value
 * row and edits one entry through the name, value and description boxes, and Add appends further
 * SettingsTab pages. The entry being edited is held in tbSettingValue.Tag as a Setting. Selecting
 * a row loads it, the text-changed handlers write into it or replace it, and Save passes its
 * Values to Settings.Create and then rebuilds the list. Column widths and the status-bar text are
 * both fitted by measuring strings in pixels through GetTextLengthInPixels. The first tab's status
 * is cached in StatusText and StatusError, so switching back to that tab restores its message.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO;
using System.Management;
using System.Windows.Forms;
using System.Xml.Linq;

namespace IXVEVO.EnterpriseServices.Settings
{
    public partial class FrmSettings : System.Windows.Forms.Form
    {
        /// <summary>
        /// Backing field for Settings; when the constructor receives null, it replaces it with an
        /// XML-backed SettingsUI.
        /// </summary>
        private SettingsIO m_Settings;

        private bool m_ReadOnly;

        /// <summary>
        /// Full status message, including its leading space and never truncated, so
        /// TruncateStatusTextToFit can refit it after the strip is resized.
        /// </summary>
        protected internal string m_lastStatusText = "";

        public virtual SettingsIO Settings
        {
            get
            {
                return m_Settings;
            }

            protected set
            {
                m_Settings = value;
            }
        }

        /// <summary>
        /// Receives wrapped exceptions from status truncation and from TryGetTextLengthInPixels
        /// instead of letting them propagate.
        /// </summary>
        public virtual Exception LastException { get; set; }


        [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "ReadOnly", Justification = "Member is extensively implemented elsewhere. Other languages are not supported.")]
        public virtual bool ReadOnly
        {
            get
            {
                return m_ReadOnly;
            }

            // The flag is stored first, so it holds even if the layout below throws and is
            // swallowed.
            set
            {
                m_ReadOnly = value;

                try
                {
                    this.lblSettingName.Visible = !value;
                    this.tbSettingName.Visible = !value;
                    this.lblSettingValue.Visible = !value;
                    this.tbSettingValue.Visible = !value;
                    this.lblSettingDescription.Visible = !value;
                    this.tbSettingDescription.Visible = !value;
                    this.btnDrop.Visible = !value;
                    this.btnDeleteSetting.Visible = !value;
                    this.btnSaveSetting.Visible = !value;

                    // Read-only mode stretches the list down to the bottom of the hidden Delete
                    // button, taking over the editor area; editable mode ends the list 12 pixels
                    // above the name box.
                    if (value)
                    {
                        this.lvSettings.Size = new Size(this.lvSettings.Width, this.btnDeleteSetting.Bottom);
                    }
                    else
                    {
                        this.lvSettings.Size = new Size(this.lvSettings.Width, this.tbSettingName.Top - 12);
                    }
                }
                catch { }
            }
        }


        /// <summary>
        /// Status of the first tab only; SetSuccessStatus and SetErrorStatus update these when
        /// firstTab is true, and tabControl_SelectedIndexChanged restores them.
        /// </summary>
        protected internal string StatusText = string.Empty;

        protected internal bool StatusError = false;

        /// <summary>
        /// Every constructor overload ends in the four-argument one, defaulting to no store, the
        /// default caption and editable mode.
        /// </summary>
        public FrmSettings()
            : this(null)
        { }

        public FrmSettings(SettingsIO settings)
            : this(settings, null)
        { }

        public FrmSettings(SettingsIO settings, string name)
            : this(settings, name, false)
        { }

        public FrmSettings(SettingsIO settings, string name, bool readOnly)
            : base()
        {
            // InitializeComponent must run before anything else here, because ReadOnly and every
            // later step touch the designer's controls.
            InitializeComponent();

            // Seeds the tag with an empty Setting, so the text-changed handlers have an object to
            // write into before any row is selected.
            this.tbSettingValue.Tag = new Setting("");

            this.ReadOnly = readOnly;
            Settings = settings;
            this.tabSettings.Text = string.IsNullOrEmpty(name) ? "Settings" : name;

            // With no store given, an XML-backed SettingsUI is created; a failure while creating
            // its defaults is ignored and the factory is used anyway.
            if (Settings == null)
            {
                var factory = new SettingsUI(StorageType.XML);

                try
                {
                    factory.CreateDefaultSettings();
                }
                catch { }

                Settings = factory;
            }

            if (Settings != null)
            {
                // A failure while filling the list is swallowed so the form still opens.
                try
                {
                    InsertSettingsListItems();
                }
                catch {  }
            }

            // Makes the drop button as tall as the value box: padding is the box height minus the
            // image height. For example, a 22-pixel box and a 16×16 image give padding 6 and a
            // 22×22 button, aligned to the box's top.
            try
            {
                var imageSize = this.btnDrop.Image.Size;
                var padding = this.tbSettingValue.Height - imageSize.Height;

                this.btnDrop.Size = new Size(imageSize.Width + padding, imageSize.Height + padding);
                this.btnDrop.Location = new Point(this.btnDrop.Location.X, this.tbSettingValue.Location.Y);
            }
            catch { }

            if (this.ReadOnly)
            {
                SetSuccessStatus("Settings are read-only and may not be modified.", true);
            }
            else
            {
                SetSuccessStatus("Select an existing setting to modify or create a new setting.", true);
            }
        }


        public virtual bool Add(SettingsIO settings, string name)
        {
            return Add(settings, name, false);
        }


        /// <summary>
        /// Returns false and adds nothing when settings is null; an empty name becomes "Settings".
        /// Layout is suspended while the tab is added and its columns are sized.
        /// </summary>
        public virtual bool Add(SettingsIO settings, string name, bool immutable)
        {
            if (settings == null)
            {
                return false;
            }

            if (string.IsNullOrEmpty(name))
            {
                name = "Settings";
            }

            this.tabControl.SuspendLayout();
            this.SuspendLayout();

            var tab = new SettingsTab(settings, name, immutable);
            this.tabControl.Controls.Add(tab);
            tab.TrySizeListViewColumns();

            this.tabControl.ResumeLayout(true);
            this.ResumeLayout(true);

            return true;
        }


        /// <summary>
        /// Rebuilds the list from scratch. Sort reorders the store's own AllSettings list in place.
        /// Each row keeps its entry in Tag, so selecting the row can load that same object.
        /// </summary>
        protected internal virtual void InsertSettingsListItems()
        {
            this.lvSettings.Items.Clear();

            this.Settings.AllSettings.Sort();

            foreach (var setting in this.Settings.AllSettings)
            {
                var item = new ListViewItem(setting.Key);
                item.Tag = setting;
                item.SubItems.Add(new ListViewItem.ListViewSubItem()
                    {
                        Text = setting.Value.Text
                    });

                SetListViewItemProperties(item);

                this.lvSettings.Items.Add(item);
            }

            TrySizeListViewColumns();
        }


        /// <summary>
        /// Per-row hook called before each row is added; it does nothing here.
        /// </summary>
        protected internal virtual void SetListViewItemProperties(ListViewItem lvi)
        {

        }


        [DebuggerNonUserCode]
        protected internal virtual DialogResult ShowSaveWarningMessageBox()
        {
            // The only save validation is a non-empty name.
            return MessageBox.Show("Setting Name cannot be empty.\nPlease try again.",
                "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }


        protected internal virtual bool TrySizeListViewColumns()
        {
            Exception exception;
            return TrySizeListViewColumns(out exception);
        }


        /// <summary>
        /// Reports failure through the return value and the out exception instead of throwing.
        /// </summary>
        protected internal virtual bool TrySizeListViewColumns(out Exception exception)
        {
            bool result = false;

            exception = null;
            
            try
            {
                SizeListViewColumns();
                result = true;
            }
            catch (Exception e)
            {
                exception = e;
            }

            return result;
        }


        /// <summary>
        /// Each column becomes as wide as the widest of its header and all of its cells, plus 10
        /// pixels. For example, a header measuring 33 gives 43, and a key measuring 120 then raises
        /// the width to 130. A failed measurement leaves the width reached so far.
        /// </summary>
        protected internal virtual void SizeListViewColumns()
        {
            var nameColumnLength = this.lvSettings.Columns[0].Width;
            var valueColumnLength = this.lvSettings.Columns[1].Width;
            int length = 0;

            if (TryStringLengthInPixels(hdrName.Text, this.lvSettings.Font, out length))
            {
                nameColumnLength = length + 10;
            }

            if (TryStringLengthInPixels(hdrValue.Text, this.lvSettings.Font, out length))
            {
                valueColumnLength = length + 10;
            }

            foreach (ListViewItem item in this.lvSettings.Items)
            {
                if (TryStringLengthInPixels(item.SubItems[0].Text, this.lvSettings.Font, out length))
                {
                    nameColumnLength = Math.Max(nameColumnLength, length + 10);
                }

                if (TryStringLengthInPixels(item.SubItems[1].Text, this.lvSettings.Font, out length))
                {
                    valueColumnLength = Math.Max(valueColumnLength, length + 10);
                }
            }

            this.lvSettings.Columns[0].Width = nameColumnLength;
            this.lvSettings.Columns[1].Width = valueColumnLength;
        }


        protected internal virtual bool TryStringLengthInPixels(string text, Font font, out int length)
        {
            Exception exception;
            return TryStringLengthInPixels(text, font, out length, out exception);
        }


        /// <summary>
        /// Wraps StringLengthInPixels; on failure, length is 0 and the return value is false.
        /// </summary>
        protected internal virtual bool TryStringLengthInPixels(string text, Font font, out int length, out Exception exception)
        {
            bool result = false;

            length = 0;
            exception = null;
            
            try
            {
                length = StringLengthInPixels(text, font);
                result = true;
            }
            catch (Exception e)
            {
                exception = e;
            }

            return result;
        }


        /// <summary>
        /// Empty or null text is reported as zero pixels without creating a Graphics object; any
        /// other text is measured by GetTextLengthInPixels.
        /// </summary>
        protected internal virtual int StringLengthInPixels(string text, Font font)
        {
            int length = 0;

            if (string.IsNullOrEmpty(text))
            {
                return length;
            }

            length = GetTextLengthInPixels(text, font);

            return length;
        }


        /// <summary>
        /// Shows the info icon. A null message becomes empty, and one space is prepended unless the
        /// message already starts with a space. When firstTab is true, the message is cached as the
        /// first tab's status and the error flag is cleared; when false, the message is only
        /// displayed.
        /// </summary>
        protected internal virtual void SetSuccessStatus(string message, bool firstTab = true)
        {
            this.tspStatusLabel.Image = Properties.Resources.info;

            if (message == null)
            {
                message = string.Empty;
            }

            if (!message.StartsWith(" ", StringComparison.InvariantCulture))
            {
                message = message.Insert(0, " ");
            }

            this.m_lastStatusText = message;

            if (firstTab)
            {
                this.StatusText = message;
                this.StatusError = false;
            }

            this.tspStatusLabel.Text = message;

            TruncateStatusTextToFit();
        }


        /// <summary>
        /// Same steps as SetSuccessStatus, but it shows the error icon and marks the cached
        /// first-tab status as an error.
        /// </summary>
        protected internal virtual void SetErrorStatus(string message, bool firstTab = true)
        {
            this.tspStatusLabel.Image = Properties.Resources.error;

            if (message == null)
            {
                message = string.Empty;
            }

            if (!message.StartsWith(" ", StringComparison.InvariantCulture))
            {
                message = message.Insert(0, " ");
            }

            this.m_lastStatusText = message;

            if (firstTab)
            {
                this.StatusText = message;
                this.StatusError = true;
            }

            this.tspStatusLabel.Text = message;

            TruncateStatusTextToFit();
        }


        /// <summary>
        /// A new font can change the value box's height, so the drop button is resized as in the
        /// constructor and the columns are re-measured.
        /// </summary>
        protected internal virtual void lvSettings_FontChanged(object sender, System.EventArgs e)
        {
            try
            {
                var imageSize = this.btnDrop.Image.Size;
                var padding = this.tbSettingValue.Height - imageSize.Height;

                this.btnDrop.Size = new Size(imageSize.Width + padding, imageSize.Height + padding);
                this.btnDrop.Location = new Point(this.btnDrop.Location.X, this.tbSettingValue.Location.Y);
            }
            catch { }

            TrySizeListViewColumns();
        }

        protected internal virtual void lvSettings_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Every selected row is applied in turn, so with several rows selected the last one
            // wins.
            foreach (ListViewItem item in this.lvSettings.Items)
            {
                if (!item.Selected)
                {
                    continue;
                }

                // Setting the name replaces the tag with a new Setting, and setting the value then
                // writes into that new object. The row's own entry is assigned last, so loading a
                // row does not overwrite the stored value.
                this.tbSettingName.Text = item.SubItems[0].Text;
                this.tbSettingValue.Text = item.SubItems[1].Text;
                this.tbSettingValue.Tag = item.Tag;

                if (this.tbSettingValue.Tag is Setting)
                {
                    var setting = this.tbSettingValue.Tag as Setting;

                    this.tbSettingDescription.Text = setting.Description;

                    // A non-empty description is shown as the status; otherwise the default
                    // message for the current mode is shown.
                    if (!string.IsNullOrEmpty(setting.Description))
                    {
                        SetSuccessStatus(setting.Description, true);
                    }
                    else if (this.ReadOnly)
                    {
                        SetSuccessStatus("Settings are read-only and may not be modified.");
                    }
                    else
                    {
                        SetSuccessStatus("Select an existing setting to modify or create a new setting.");
                    }
                }
            }
        }


        protected internal virtual void btnSaveSetting_Click(object sender, EventArgs e)
        {
            // An empty name shows the warning and saves nothing.
            if (string.IsNullOrEmpty(this.tbSettingName.Text))
            {
                ShowSaveWarningMessageBox();
                return;
            }

            var setting = this.tbSettingValue.Tag as Setting;
            this.Settings.Create(this.tbSettingName.Text, setting.Values);
            InsertSettingsListItems();
            // The status text is built before the boxes are cleared below. Clearing the name fires
            // tbSettingName_TextChanged, whose Setting is then replaced by the fresh one on the
            // next line.
            SetSuccessStatus(string.Format("Applied setting {0}: {1}", this.tbSettingName.Text, this.tbSettingValue.Text), true);

            this.tbSettingName.Text = string.Empty;
            this.tbSettingValue.Tag = new Setting("");
            this.tbSettingValue.Text = string.Empty;
            this.tbSettingDescription.Text = string.Empty;
        }


        protected internal virtual void btnDeleteSetting_Click(object sender, EventArgs e)
        {
            // The loop runs backwards so that removing an item does not shift the indices of items
            // not yet visited. Each entry is removed from the store by its row text, which is the
            // key.
            for (int i = this.lvSettings.Items.Count-1; i >= 0; i--)
            {
                var item = this.lvSettings.Items[i];

                if (item.Selected)
                {
                    this.Settings.Remove(item.Text);
                    this.lvSettings.Items.Remove(item);
                }
            }

            // The message reports the boxes' contents, which hold the last row that was loaded
            // into the editor.
            SetSuccessStatus(string.Format("Deleted setting {0}: {1}", this.tbSettingName.Text, this.tbSettingValue.Text), true);

            this.tbSettingName.Text = string.Empty;
            this.tbSettingValue.Tag = new Setting("");
            this.tbSettingValue.Text = string.Empty;
            this.tbSettingDescription.Text = string.Empty;
        }

        protected internal virtual void tbSettingValue_TextChanged(object sender, EventArgs e)
        {
            var setting = this.tbSettingValue.Tag as Setting;
            // Value edits go straight into the tagged Setting, which is the object whose Values
            // Save passes to Create.
            setting.Value.Text = this.tbSettingValue.Text;
        }


        protected internal virtual void tbSettingDescription_TextChanged(object sender, EventArgs e)
        {
            var setting = this.tbSettingValue.Tag as Setting;
            setting.Description = this.tbSettingDescription.Text;
        }


        protected internal virtual void tbSettingName_TextChanged(object sender, EventArgs e)
        {
            // Renaming builds a new Setting from the name and current value, so later edits no
            // longer touch the entry loaded from the list.
            this.tbSettingValue.Tag = new Setting(this.tbSettingName.Text, this.tbSettingValue.Text);
        }


        protected internal virtual void tabControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            var index = this.tabControl.SelectedIndex;

            // Out-of-range indices, including -1 when no tab is selected, are ignored.
            if (index < 0 || index >= this.tabControl.TabCount)
            {
                return;
            }

            // The first tab restores its cached status. Other SettingsTab pages pass firstTab
            // false so the cache is kept, and pages of any other type leave the status as it is.
            if (index == 0)
            {
                if (this.StatusError)
                {
                    SetErrorStatus(this.StatusText, true);
                }
                else
                {
                    SetSuccessStatus(this.StatusText, true);
                }

                return;
            }

            var tab = this.tabControl.TabPages[index] as SettingsTab;

            if (tab != null)
            {
                if (tab.StatusError)
                {
                    SetErrorStatus(tab.StatusText, false);
                }
                else
                {
                    SetSuccessStatus(tab.StatusText, false);
                }
            }
        }


        protected internal virtual void statusStrip1_Resize(object sender, EventArgs e)
        {
            TruncateStatusTextToFit();
        }


        /// <summary>
        /// Returns quietly when the strip, the label or the text is null, and stores any failure in
        /// LastException, since this runs from the Resize handler.
        /// </summary>
        protected internal virtual void TruncateStatusTextToFit()
        {
            try
            {
                if (this.statusStrip1 == null)
                {
                    return;
                }

                if (this.tspStatusLabel == null)
                {
                    return;
                }

                if (this.m_lastStatusText == null)
                {
                    return;
                }

                TruncateStatusTextToFit(this.m_lastStatusText, this.statusStrip1, this.tspStatusLabel);
            }
            catch (Exception e)
            {
                this.LastException = new Exception("Error while truncating text to fit within the status bar: " + e.Message, e);
            }
        }


        /// <summary>
        /// Available width is the strip width minus the icon width, the size grip width and 4, with
        /// a floor of 0. For example, 300 − 16 − 12 − 4 gives 268. Characters are dropped one at a
        /// time, with trailing spaces trimmed, until the text plus "..." fits or the text is empty.
        /// Truncated text gets "..." and a tooltip holding the full text.
        /// </summary>
        protected internal virtual void TruncateStatusTextToFit(string fullText, StatusStrip statusStrip, ToolStripStatusLabel statusLabel)
        {
            var text = fullText;

            statusStrip.ShowItemToolTips = false;
            var textLength = GetTextLengthInPixels(text, statusLabel.Font);

            int gripLength = statusStrip.SizeGripBounds.Width;

            var iconLength = statusLabel.Image == null ? 0 : statusLabel.Image.Width;

            int availableLength = statusStrip.Size.Width - iconLength - gripLength - 4;

            if (availableLength < 0)
            {
                availableLength = 0;
            }

            bool truncated = false;

            while ((textLength > availableLength) && (text.Length > 0) )
            {
                text = text.Substring(0, text.Length - 1);
                text = text.TrimEnd();
                truncated = true;

                textLength = GetTextLengthInPixels(text + "...", this.tspStatusLabel.Font);
            }

            if (truncated)
            {
                text += "...";
                statusStrip.ShowItemToolTips = true;
                statusLabel.ToolTipText = fullText;
            }

            statusLabel.Text = text;
        }


        protected internal virtual bool TryGetTextLengthInPixels(string text, Font font, out int length)
        {
            length = 0;
            Exception e = null;

            return TryGetTextLengthInPixels(text, font, out length, out e);
        }


        /// <summary>
        /// Like TryStringLengthInPixels, but a failure is also stored in LastException together
        /// with the text that was measured.
        /// </summary>
        protected internal virtual bool TryGetTextLengthInPixels(string text, Font font, out int length, out Exception exception)
        {
            bool result = false;

            length = 0;
            exception = null;

            try
            {
                length = GetTextLengthInPixels(text, font);
                result = true;
            }
            catch (Exception e)
            {
                exception = e;

                this.LastException = new Exception(
                    "Error getting the width in pixels for '" + text + "': " + e.Message, e);
            }

            return result;
        }


        /// <summary>
        /// Measures with a Graphics object created from the form and disposed afterwards; the width
        /// is truncated to an int.
        /// </summary>
        protected internal virtual int GetTextLengthInPixels(string text, Font font)
        {
            using (var g = this.CreateGraphics())
            {
                return (int)g.MeasureString(text, font).Width;
            }
        }


        protected internal virtual void btnDrop_MouseEnter(object sender, EventArgs e)
        {
            this.btnDrop.Image = Properties.Resources.drophover;
        }


        protected internal virtual void btnDrop_MouseLeave(object sender, EventArgs e)
        {
            this.btnDrop.Image = Properties.Resources.drop;
        }


        /// <summary>
        /// Update repaints at once, so the pressed image appears without waiting for the next paint
        /// message.
        /// </summary>
        protected internal virtual void btnDrop_MouseDown(object sender, MouseEventArgs e)
        {
            this.btnDrop.Image = Properties.Resources.dropclick;
            this.btnDrop.Update();
        }


        protected internal virtual void btnDrop_MouseUp(object sender, MouseEventArgs e)
        {
            this.btnDrop.Image = Properties.Resources.drop;
            this.btnDrop.Update();
        }


        /// <summary>
        /// Opens the multi-line editor on the Setting being edited. On OK, the value text is set
        /// first, which writes into the old tag through the value handler, and then the editor's
        /// Setting becomes the tag.
        /// </summary>
        protected internal virtual void btnDrop_Click(object sender, EventArgs e)
        {
            this.btnDrop.Image = Properties.Resources.drop;
            this.btnDrop.Update();
            this.tbSettingValue.Focus();

            var setting = tbSettingValue.Tag as Setting;

            using (var frmMultiLineEdit = new FrmMultiLineEdit(setting))
            {
                frmMultiLineEdit.Font = this.Font;
                var result = ShowFrmMultiLineEdit(frmMultiLineEdit);

                if (result == System.Windows.Forms.DialogResult.OK)
                {
                    tbSettingValue.Text = frmMultiLineEdit.Setting.Value.Text;
                    tbSettingValue.Tag = frmMultiLineEdit.Setting;
                }
            }
        }


        /// <summary>
        /// Returns Cancel without showing anything when form is null; otherwise it shows the form
        /// modally.
        /// </summary>
        [DebuggerNonUserCode]
        protected internal virtual DialogResult ShowFrmMultiLineEdit(FrmMultiLineEdit form)
        {
            if (form == null)
            {
                return System.Windows.Forms.DialogResult.Cancel;
            }

            return form.ShowDialog();
        }
    }
}
