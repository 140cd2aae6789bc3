/*
 * Puts a settings store in a tab page: a list of every setting, plus name, value and description
 * boxes for editing one setting. The constructor builds the controls first, then applies ReadOnly,
 * then loads the list. If no store is given, it falls back to an XML-backed SettingsUI.
 * tbSettingValue.Tag always holds the Setting being edited: selecting a row, typing a name, or
 * using the drop-down editor replaces it, and the value and description boxes write into it. Save
 * and Delete push changes to Settings. Status messages go into StatusText and StatusError, and are
 * also passed to the host FrmSettings when there is one.
 */
using System;
using System.Windows.Forms;
using IXVEVO.EnterpriseServices.Settings.Properties;

#pragma warning disable 0109 // The new keyword is not required.
#pragma warning disable 1591 // Documentation not required for public/protected members.
#pragma warning disable 1570 // XML comment has badly formed XML.
#pragma warning disable 1572 // XML comment parameter exists but declaration does not contain it.
#pragma warning disable 1573 // XML comment parameter declaration exists but is not in the XML comment.
#pragma warning disable 1587 // XML comment is not placed on a valid language element.

namespace IXVEVO.EnterpriseServices.Settings
{
  // ReSharper disable InconsistentNaming
  // ReSharper disable RedundantNameQualifier
  #pragma warning restore 0109
  using System.Windows.Forms;

  public class SettingsTab : TabPage
  {
    protected internal Button btnSaveSetting;
    protected internal Button btnDeleteSetting;
    protected internal TextBox tbSettingName;
    protected internal TextBox tbSettingValue;
    protected internal PictureBox btnDrop;
    protected internal Label lblSettingValue;
    protected internal Label lblSettingName;

    protected internal TextBox tbSettingDescription;
    protected internal Label lblSettingDescription;
    protected internal ListView lvSettings;
    protected internal ColumnHeader hdrName;
    protected internal ColumnHeader hdrValue;
    protected internal TabControl tabControl;
    #region Configurables

    /// <summary>The settings persistent storage.</summary>
    /// <devdoc>A concrete implementation is utilized: Registry, XML, etc.</devdoc>
    private SettingsIO m_Settings;
    /// <summary>Sets a read-only value indicating if the Settings can be modified.</summary>
    private bool m_ReadOnly;
    #endregion

    /// <summary>The settings persistent storage.</summary>
    /// <devdoc>A concrete implementation is utilized: Registry, XML, etc.</devdoc>
    public virtual SettingsIO Settings
    {
      // Protected setter: only this class and subclasses can swap the store, and the constructor
      // does so once when no store is supplied.
      get
      {
        return m_Settings;
      }
      protected set
      {
        m_Settings = value;
      }
    }

    /// <summary>Sets a read-only value indicating if the Settings can be modified.</summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "ReadOnly", Justification = "Member is extensively implemented elsewhere. Other languages are not supported.")]
    public virtual bool ReadOnly
    {
      get
      {
        return m_ReadOnly;
      }
      set
      {
        // The flag is stored before the controls are touched, so the getter still reports the new
        // value if the control updates below throw.
        m_ReadOnly = value;
        // The catch covers a call made before InitializeComponent has created the controls; only
        // the flag changes then.
        try
        {
          lblSettingName.Visible = !value;
          tbSettingName.Visible = !value;
          lblSettingValue.Visible = !value;
          tbSettingValue.Visible = !value;
          lblSettingDescription.Visible = !value;
          tbSettingDescription.Visible = !value;
          btnDrop.Visible = !value;
          btnDeleteSetting.Visible = !value;
          btnSaveSetting.Visible = !value;

          // Resize the lvSettings list to hide the controls
          if (value)
          {
            // READ_ONLY
            lvSettings.Size = new System.Drawing.Size(lvSettings.Width, btnDeleteSetting.Bottom);
          }
          else
          {
            // READ_WRITE
            lvSettings.Size = new System.Drawing.Size(lvSettings.Width, tbSettingName.Top - 12);
          }
        }
        catch
        {
          // ignored...
        }
      }
    }

    #region Constructors (3)

    public SettingsTab()
      : this(null)
    {
    }

    public SettingsTab(SettingsIO settings)
      : this(settings, null)
    {
    }

    public SettingsTab(SettingsIO settings, string name)
      : this(settings, name, false)
    {
    }

    #endregion Constructors

    #region Members (7)

    protected internal string StatusText = string.Empty;

    public SettingsTab(SettingsIO settings, string name, bool readOnly)
    { 
      // The controls must exist first, because the ReadOnly setter and InsertSettingsListItems
      // below use them.
      InitializeComponent();
      // The edit handlers cast this Tag to Setting and change it, so it must hold an empty Setting
      // before any text is typed.
      tbSettingValue.Tag = new Setting("");
      ReadOnly = readOnly;

      Text = string.IsNullOrEmpty(name) ? "Settings" : name;

      Settings = settings;
      if (Settings == null)
      {
        // No store was given, so an XML-backed SettingsUI is used; failing to create its defaults
        // is ignored, and the tab simply lists whatever it holds.
        var defaultSettings = new SettingsUI(StorageType.XML);
        try
        {
          defaultSettings.CreateDefaultSettings();
        }
        catch
        {
          // ignored...
        }

        Settings = defaultSettings;
      }

      if (Settings != null)
      {
        try
        {
          InsertSettingsListItems();
        }
        catch
        {
          // ignored...
        }
      }

      try
      {
        // Sizes the drop button to match the value box's height and places it on the same row. For
        // example, a 22-pixel box and a 16×16 image give offset 6, so the button is 22×22.
        var size = btnDrop.Image.Size;
        int offset = tbSettingValue.Height - size.Height;
        btnDrop.Size = new System.Drawing.Size(size.Width + offset, size.Height + offset);
        btnDrop.Location = new System.Drawing.Point(btnDrop.Location.X, tbSettingValue.Location.Y);
      }
      catch
      {
        // ignored...
      }

      // Keeps the starting hint in StatusText, because the tab is usually not yet on a form that
      // could show it.
      if (ReadOnly)
      {
        StatusText = "Settings are read-only and may not be modified.";        
      }
      else
      {
        StatusText = "Select an existing setting to modify or create a new setting.";        
      }
    }

    /// <summary>
    /// Rebuilds the list from Settings.AllSettings. Each row shows the key and the value text, and
    /// the row's Tag holds the Setting itself, which the selection handler reads back.
    /// </summary>
    protected internal virtual void InsertSettingsListItems()
    {
      // BeginUpdate and EndUpdate stop the list repainting for every added row; EndUpdate runs
      // in a finally, so an exception while listing does not leave painting suspended.
      lvSettings.BeginUpdate();
      try
      {
        lvSettings.Items.Clear();

        ListViewItem lvItem;
        foreach (var setting in Settings.AllSettings)
        {
          lvItem = new ListViewItem(setting.Key) { Tag = setting };
          lvItem.SubItems.Add(new ListViewItem.ListViewSubItem { Text = setting.Value.Text });
          // Hook for subclasses to style each row before it is added; it does nothing here.
          SetListViewItemProperties(lvItem);
          lvSettings.Items.Add(lvItem);
        }

        // A failure while sizing the columns is swallowed inside TrySizeListViewColumns, so it
        // never stops the list from loading.
        TrySizeListViewColumns();
      }
      finally
      {
        lvSettings.EndUpdate();
      }
      // Forces an immediate repaint of the tab now that the list is filled.
      Update();
    }

    protected internal virtual void SetListViewItemProperties(ListViewItem lvi)
    {
    }

    [System.Diagnostics.DebuggerNonUserCode]
    protected internal virtual DialogResult ShowSaveWarningMessageBox()
    {
      return MessageBox.Show("Setting Name and Value cannot be empty.\nPlease try again.", "Warning",
        MessageBoxButtons.OK, MessageBoxIcon.Warning);
    }

    #region Setup (7)
    /// <summary>
    /// Builds every control, sets its layout and anchoring, and wires its handlers. The name, value
    /// and description rows are anchored to the bottom, so they stay below the list when the tab
    /// grows.
    /// </summary>
    protected internal virtual void InitializeComponent()
    {
      btnDrop = new PictureBox();
      btnSaveSetting = new Button();
      tbSettingValue = new TextBox();
      tbSettingName = new TextBox();
      lblSettingValue = new Label();
      lblSettingName = new Label();

      tbSettingDescription = new TextBox();
      lblSettingDescription = new Label();
      lvSettings = new ListView();
      hdrName = new ColumnHeader();
      hdrValue = new ColumnHeader();
      btnDeleteSetting = new Button();
      SuspendLayout();

      ((System.ComponentModel.ISupportInitialize) (btnDrop)).BeginInit();

      BackColor = System.Drawing.SystemColors.Control;
      Controls.Add(tbSettingDescription);
      Controls.Add(lblSettingDescription);
      Controls.Add(lvSettings);
      Controls.Add(btnDrop);
      Controls.Add(tbSettingValue);
      Controls.Add(btnSaveSetting);
      Controls.Add(btnDeleteSetting);
      Controls.Add(tbSettingName);
      Controls.Add(lblSettingValue);
      Controls.Add(lblSettingName);
      Location = new System.Drawing.Point(4, 22);
      Name = "tabSettings";
      Padding = new Padding(3);
      Size = new System.Drawing.Size(471, 327);
      TabIndex = 0;
      Text = "Settings";
      // 
      // lvSettings
      // 
      lvSettings.Anchor = ((AnchorStyles) ((((AnchorStyles.Top | AnchorStyles.Bottom)
                                             | AnchorStyles.Left)
                                            | AnchorStyles.Right)));
      lvSettings.Columns.AddRange(new[]
                                        {
                                            hdrName,
                                            hdrValue
                                        });
      lvSettings.FullRowSelect = true;
      lvSettings.GridLines = true;
      lvSettings.Location = new System.Drawing.Point(3, 6);
      lvSettings.Name = "lvSettings";
      lvSettings.Size = new System.Drawing.Size(465, 198);
      lvSettings.TabIndex = 1;
      lvSettings.UseCompatibleStateImageBehavior = false;
      lvSettings.View = View.Details;
      lvSettings.SelectedIndexChanged += lvSettings_SelectedIndexChanged;
      lvSettings.FontChanged += lvSettings_FontChanged;
      // 
      // hdrName
      // 
      hdrName.Text = "Name";
      hdrName.Width = 45;
      // 
      // hdrValue
      // 
      hdrValue.Text = "Value";
      hdrValue.Width = 45;
      // 
      // btnDrop
      // 
      btnDrop.Anchor = ((AnchorStyles) ((AnchorStyles.Bottom | AnchorStyles.Right)));
      btnDrop.Image = Resources.drop;
      btnDrop.Location = new System.Drawing.Point(450, 240);
      btnDrop.Margin = new Padding(0);
      btnDrop.Name = "btnDrop";
      btnDrop.Size = new System.Drawing.Size(17, 18);
      btnDrop.SizeMode = PictureBoxSizeMode.Zoom;
      btnDrop.TabIndex = 6;
      btnDrop.TabStop = false;
      btnDrop.Click += btnDrop_Click;
      btnDrop.MouseDown += btnDrop_MouseDown;
      btnDrop.MouseEnter += btnDrop_MouseEnter;
      btnDrop.MouseLeave += btnDrop_MouseLeave;
      btnDrop.MouseUp += btnDrop_MouseUp;
      // 
      // tbSettingValue
      // 
      tbSettingValue.Anchor = ((AnchorStyles) (((AnchorStyles.Bottom | AnchorStyles.Left) 
                                               | AnchorStyles.Right)));
      tbSettingValue.Location = new System.Drawing.Point(80, 238);
      tbSettingValue.Name = "tbSettingValue";
      tbSettingValue.Size = new System.Drawing.Size(367, 22);
      tbSettingValue.TabIndex = 5;
      tbSettingValue.TextChanged += tbSettingValue_TextChanged;
      // 
      // btnSaveSetting
      // 
      btnSaveSetting.Anchor = ((AnchorStyles) ((AnchorStyles.Bottom)
                                               | AnchorStyles.Right));
      btnSaveSetting.Image = Resources.disk;
      btnSaveSetting.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
      btnSaveSetting.Location = new System.Drawing.Point(408, 295);
      btnSaveSetting.Name = "btnSaveSetting";
      btnSaveSetting.Size = new System.Drawing.Size(59, 27);
      btnSaveSetting.TabIndex = 10;
      btnSaveSetting.Text = "Save";
      btnSaveSetting.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      btnSaveSetting.UseVisualStyleBackColor = true;
      btnSaveSetting.Click += btnSaveSetting_Click;
      // 
      // btnDeleteSetting
      // 
      btnDeleteSetting.Anchor = ((AnchorStyles) ((AnchorStyles.Bottom)
                                                 | AnchorStyles.Right));
      btnDeleteSetting.Image = Resources.delete;
      btnDeleteSetting.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
      btnDeleteSetting.Location = new System.Drawing.Point(339, 295);
      btnDeleteSetting.Name = "btnDeleteSetting";
      btnDeleteSetting.Size = new System.Drawing.Size(63, 27);
      btnDeleteSetting.TabIndex = 9;
      btnDeleteSetting.Text = "Delete";
      btnDeleteSetting.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      btnDeleteSetting.UseVisualStyleBackColor = true;
      btnDeleteSetting.Click += btnDeleteSetting_Click;
      // 
      // tbSettingName
      // 
      tbSettingName.Anchor = ((AnchorStyles) (((AnchorStyles.Bottom | AnchorStyles.Left)
                                               | AnchorStyles.Right)));
      tbSettingName.Location = new System.Drawing.Point(80, 210);
      tbSettingName.Name = "tbSettingName";
      tbSettingName.Size = new System.Drawing.Size(387, 22);
      tbSettingName.TabIndex = 3;
      tbSettingName.TextChanged += tbSettingName_TextChanged;
      // 
      // lblSettingValue
      // 
      lblSettingValue.Anchor = ((AnchorStyles) ((AnchorStyles.Bottom | AnchorStyles.Left)));
      lblSettingValue.AutoSize = true;
      lblSettingValue.Location = new System.Drawing.Point(38, 241);
      lblSettingValue.Name = "lblSettingValue";
      lblSettingValue.Size = new System.Drawing.Size(36, 13);
      lblSettingValue.TabIndex = 4;
      lblSettingValue.Text = "Value";
      // 
      // lblSettingName
      // 
      lblSettingName.Anchor = ((AnchorStyles) ((AnchorStyles.Bottom | AnchorStyles.Left)));
      lblSettingName.AutoSize = true;
      lblSettingName.Location = new System.Drawing.Point(38, 213);
      lblSettingName.Name = "lblSettingName";
      lblSettingName.Size = new System.Drawing.Size(36, 13);
      lblSettingName.TabIndex = 2;
      lblSettingName.Text = "Name";
      // 
      // tbSettingDescription
      // 
      tbSettingDescription.Anchor = ((AnchorStyles) (((AnchorStyles.Bottom | AnchorStyles.Left) 
                                                     | AnchorStyles.Right)));
      tbSettingDescription.Location = new System.Drawing.Point(80, 266);
      tbSettingDescription.Name = "tbSettingDescription";
      tbSettingDescription.Size = new System.Drawing.Size(387, 22);
      tbSettingDescription.TabIndex = 8;
      tbSettingDescription.TextChanged += tbSettingDescription_TextChanged;
      // 
      // lblSettingDescription
      // 
      lblSettingDescription.Anchor = ((AnchorStyles) ((AnchorStyles.Bottom | AnchorStyles.Left)));
      lblSettingDescription.AutoSize = true;
      lblSettingDescription.Location = new System.Drawing.Point(8, 269);
      lblSettingDescription.Name = "lblSettingDescription";
      lblSettingDescription.Size = new System.Drawing.Size(66, 13);
      lblSettingDescription.TabIndex = 7;
      lblSettingDescription.Text = "Description";
      ResumeLayout(false);
    }


    protected internal virtual bool TrySizeListViewColumns()
    {
      Exception ex;
      return TrySizeListViewColumns(out ex);
    }

    /// <summary>
    /// Wraps SizeListViewColumns: returns false and hands back the exception instead of throwing
    /// it.
    /// </summary>
    protected internal virtual bool TrySizeListViewColumns(out Exception exception)
    {
      bool retval = false;
      exception = null;
      try
      {
        SizeListViewColumns();
        retval = true;
      }
      catch (Exception ex)
      {
        exception = ex;
      }
      return retval;
    }

    /// <summary>
    /// Each column gets the widest of its header text and all of its cell texts, plus 10 pixels.
    /// The current width is used only when the header cannot be measured. For example, "Name"
    /// measuring 35 gives 45, and a key measuring 80 raises the first column to 90. Columns can
    /// therefore shrink as well as grow. Every row must have a second subitem; if one does not, the
    /// exception reaches TrySizeListViewColumns.
    /// </summary>
    protected internal virtual void SizeListViewColumns()
    {
      var maxwidth1 = lvSettings.Columns[0].Width;
      var maxwidth2 = lvSettings.Columns[1].Width;
      var width = 0;
      if (TryStringLengthInPixels(hdrName.Text, lvSettings.Font, out width))
      {
        maxwidth1 = width + 10;
      }
      if (TryStringLengthInPixels(hdrValue.Text, lvSettings.Font, out width))
      {
        maxwidth2 = width + 10;
      }
      foreach (ListViewItem item in lvSettings.Items)
      {
        if (TryStringLengthInPixels(item.SubItems[0].Text, lvSettings.Font, out width))
        {
          maxwidth1 = System.Math.Max(maxwidth1, width + 10);
        }
        if (TryStringLengthInPixels(item.SubItems[1].Text, lvSettings.Font, out width))
        {
          maxwidth2 = System.Math.Max(maxwidth2, width + 10);
        }
      }
      lvSettings.Columns[0].Width = maxwidth1;
      lvSettings.Columns[1].Width = maxwidth2;
    }

    protected internal virtual bool TryStringLengthInPixels(string text, System.Drawing.Font font,
      out int length)
    {
      length = 0;
      Exception ex;
      return TryStringLengthInPixels(text, font, out length, out ex);
    }

    /// <summary>
    /// Never throws: on failure it returns false with length 0 and passes the exception back.
    /// </summary>
    protected internal virtual bool TryStringLengthInPixels(string text, System.Drawing.Font font, 
      out int length, out Exception exception)
    {
      bool retval = false;
      exception = null;
      length = 0;
      try
      {
        length = StringLengthInPixels(text, font);
        retval = true;
      }
      catch (Exception ex)
      {
        exception = ex;
      }
      return retval;
    }

    protected internal virtual int StringLengthInPixels(string text, System.Drawing.Font font)
    {
      int length = 0;
      // A null or empty string measures as 0 and is never passed to the renderer.
      if (string.IsNullOrEmpty(text))
      {
        return length;
      }
      // Measured without a window handle, so the tab's window is not created before it sits on the dialog.
      length = TextRenderer.MeasureText(text, font).Width;
      return length;
    }
    #endregion
    #region Interactions
    #region lvSettings (3)
    /// <summary>
    /// A font change alters the value box height and the text widths, so the drop button and the
    /// columns are both sized again, as in the constructor.
    /// </summary>
    protected internal virtual void lvSettings_FontChanged(object sender, EventArgs e)
    {
      try
      {
        var size = btnDrop.Image.Size;
        var offset = tbSettingValue.Height - size.Height;
        btnDrop.Size = new System.Drawing.Size(size.Width + offset, size.Height + offset);
        btnDrop.Location = new System.Drawing.Point(btnDrop.Location.X, tbSettingValue.Location.Y);
      }
      catch
      {
        // ignored...
      }

      TrySizeListViewColumns();
    }

    /// <summary>
    /// Copies the selected row into the edit boxes; if several rows are selected, the last one
    /// wins. Setting the name and value boxes fires their TextChanged handlers, which rebuild and
    /// change the Tag. So the row's own Setting is put into the Tag only after both boxes are
    /// filled, or it would be replaced.
    /// </summary>
    protected internal virtual void lvSettings_SelectedIndexChanged(object sender, EventArgs e)
    {
      Setting setting;
      foreach (ListViewItem item in lvSettings.Items)
      {
        if (!item.Selected)
        {
          continue;
        }
        tbSettingName.Text = item.SubItems[0].Text;
        tbSettingValue.Text = item.SubItems[1].Text;
        tbSettingValue.Tag = item.Tag;
        if (tbSettingValue.Tag is Setting)
        {
          setting = tbSettingValue.Tag as Setting;
          // Setting this text fires tbSettingDescription_TextChanged, which writes the same
          // description back into the row's Setting.
          tbSettingDescription.Text = setting.Description;
          if (!string.IsNullOrEmpty(setting.Description))
          {
            SetSuccessStatus(setting.Description);
          }
          else if (ReadOnly)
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

    /// <summary>
    /// Only the name is checked for emptiness. The Setting in the Tag was rebuilt for the current
    /// name by tbSettingName_TextChanged, and its Values are stored under that name.
    /// </summary>
    protected internal virtual void btnSaveSetting_Click(object sender, EventArgs e)
    {
      if (string.IsNullOrEmpty(tbSettingName.Text))
      {
        ShowSaveWarningMessageBox();
        return;
      }

      var setting = tbSettingValue.Tag as Setting;
      Settings.Create(tbSettingName.Text, setting.Values);

      InsertSettingsListItems();

      // The status is built before the boxes are cleared, so it shows the name and value just
      // saved.
      SetSuccessStatus(string.Format("Applied setting {0}: {1}", tbSettingName.Text, tbSettingValue.Text));
      tbSettingName.Text = string.Empty;
      // Clearing the name box first makes a throwaway Setting. The fresh empty Setting then
      // receives the value box's cleared text.
      tbSettingValue.Tag = new Setting("");
      tbSettingValue.Text = string.Empty;
      tbSettingDescription.Text = string.Empty;

    }

    protected internal virtual void btnDeleteSetting_Click(object sender, EventArgs e)
    {
      // Walks backwards so that removing an item does not shift the indexes of items not yet
      // visited. Each selected row is removed from the store by its key text and from the list.
      for (var i = lvSettings.Items.Count-1; i >= 0; i--)
      {
        var item = lvSettings.Items[i];
        if (!item.Selected)
        {
          continue;
        }
        Settings.Remove(item.Text);
        lvSettings.Items.Remove(item);
      }
      // The message uses the edit boxes, which hold the last selected row, not necessarily every
      // deleted key.
      SetSuccessStatus(
        string.Format("Deleted setting {0}: {1}", tbSettingName.Text, tbSettingValue.Text));
      tbSettingName.Text = string.Empty;
      tbSettingValue.Tag = new Setting("");
      tbSettingValue.Text = string.Empty;
      tbSettingDescription.Text = string.Empty;
    }

    /// <summary>
    /// Keeps the Tag's value in step with every edit; this relies on the Tag always holding a
    /// Setting.
    /// </summary>
    protected internal virtual void tbSettingValue_TextChanged(object sender, EventArgs e)
    {
      var setting = tbSettingValue.Tag as Setting;
      setting.Value.Text = tbSettingValue.Text;
    }

    protected internal virtual void tbSettingDescription_TextChanged(object sender, EventArgs e)
    {
      var setting = tbSettingValue.Tag as Setting;
      setting.Description = tbSettingDescription.Text;
    }

    /// <summary>
    /// Any change to the name starts a new Setting with the current value text, so renaming creates
    /// another entry on Save instead of changing the selected one.
    /// </summary>
    protected internal virtual void tbSettingName_TextChanged(object sender, EventArgs e)
    {
      tbSettingValue.Tag = new Setting(tbSettingName.Text, tbSettingValue.Text);
    }

    protected internal virtual void btnDrop_MouseEnter(object sender, EventArgs e)
    {
      btnDrop.Image = Resources.drophover;
    }

    protected internal virtual void btnDrop_MouseLeave(object sender, EventArgs e)
    {
      btnDrop.Image = Resources.drop;
    }

    protected internal virtual void btnDrop_MouseDown(object sender, MouseEventArgs e)
    {
      btnDrop.Image = Resources.dropclick;
      // Update repaints at once, so the pressed image shows without waiting for the message loop.
      btnDrop.Update();
    }

    protected internal virtual void btnDrop_MouseUp(object sender, MouseEventArgs e)
    {
      btnDrop.Image = Resources.drop;
      btnDrop.Update();
    }

    /// <summary>
    /// Opens the multi-line editor on the Setting in the Tag. On OK, the value box text is set
    /// first, which its handler writes into the old Tag. Then the editor's Setting becomes the Tag,
    /// so all of its Values are what Save stores.
    /// </summary>
    protected internal virtual void btnDrop_Click(object sender, EventArgs e)
    {
      btnDrop.Image = Resources.drop;
      btnDrop.Update();
      tbSettingValue.Focus();
      var setting = tbSettingValue.Tag as Setting;
      using (var mle = new FrmMultiLineEdit(setting))
      {
        mle.Font = Font;
        var result = ShowFrmMultiLineEdit(mle);
        mle.Font = Font;
        if (result == DialogResult.OK)
        {
          tbSettingValue.Text = mle.Setting.Value.Text;
          tbSettingValue.Tag = mle.Setting;
        }
      }
    }

    [System.Diagnostics.DebuggerNonUserCode]
    protected internal virtual DialogResult ShowFrmMultiLineEdit(FrmMultiLineEdit form)
    {
      // A null form counts as a cancelled dialog. Being virtual, the modal call can be replaced by
      // overriding it.
      if (form == null)
      {
        return DialogResult.Cancel;
      }
      return form.ShowDialog();
    }

    #endregion
    #region StatusBar (2)

    /// <summary>
    /// Records the message and a success flag. It also forwards to the host form; when the tab is
    /// not on a FrmSettings, the cast yields null and the resulting exception is swallowed, so only
    /// the two fields keep the message.
    /// </summary>
    protected internal virtual void SetSuccessStatus(string message)
    {
      StatusText = message;
      StatusError = false;
      try
      {
        var settings = FindForm() as FrmSettings;
        settings.SetSuccessStatus(message, false);
      }
      catch
      {
        // ignored...
      }
    }

    protected internal virtual void SetErrorStatus(string message)
    {
      StatusText = message;
      StatusError = true;
      try
      {
        var settings = FindForm() as FrmSettings;
        settings.SetErrorStatus(message, false);
      }
      catch
      {
        // ignored...
      }
    }
    #endregion
    #endregion
    /// <summary>
    /// True after SetErrorStatus and false after SetSuccessStatus, so it always matches the message
    /// in StatusText.
    /// </summary>
    protected internal bool StatusError;
    #endregion
  }
  // ReSharper restore RedundantNameQualifier
  // ReSharper restore InconsistentNaming
}
