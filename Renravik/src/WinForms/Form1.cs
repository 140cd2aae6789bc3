/*
 * Provides the main window of a tool that lists the subfolders of a source folder, shows which of
 * them are junction points, and starts a DirectoryCloner on a selected folder pair. A refresh
 * validates the two paths, stores the pair in Settings, and scans the source on a new thread. The
 * scan reports back through the ListViewRefreshed event, whose handler moves onto the UI thread
 * and fills the list. Clone progress comes back through three DirectoryCloner events, and each one
 * is re-invoked on the UI thread before it writes to the log tab and the status bar. Settings are
 * loaded in SetupForm during Load, before fonts, folder pairs and window bounds are applied, and
 * they are saved again on closing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Renravik.Gaming.Utils.Yasm;
using Renravik.Monitor.Core.Utilities;
using BrightIdeasSoftware;
using IXVEVO.EnterpriseServices.Settings;

namespace Renravik.WinForms
{
  public class Form1 : Form
  {
    #region Private Fields

    /// <summary>
    /// Holds the cloner created by the most recent StartCloning call, or null until the first
    /// clone. Cancel and closing reach only this instance.
    /// </summary>
    private DirectoryCloner _directoryCloner = null;
    /// <summary>
    /// Created in InitializeComponent, so it is non-null once the constructor has run. StartCloning
    /// resets and starts it, and FileCloneTaskCompleted stops it and logs the elapsed time.
    /// </summary>
    private Stopwatch _stopwatch = null;

    #endregion

    #region Public Constructors

    /// <summary>
    /// The ListViewRefreshed subscription made here is removed again in OnFormClosing.
    /// </summary>
    public Form1()
    {
      // Required for Windows Form Designer support
      InitializeComponent();

      // Hookup the event
      this.ListViewRefreshed += OnListViewRefreshed;
    }

    #endregion Public Constructors

    #region Public Properties

    /// <summary>
    /// Keeps the full, untruncated status text, including its added leading space. Each resize
    /// truncates again from this copy rather than from the label, so a window that grows back shows
    /// more of the message.
    /// </summary>
    protected internal string m_lastStatusText = string.Empty;

    /// <summary>
    /// Can be assigned before the form loads. SetupForm creates a new Settings only when this is
    /// still null, and loads it in both cases.
    /// </summary>
    protected internal Settings Settings;

    #endregion Public Properties

    #region Public Methods

    /// <summary>
    /// Raised by RefreshListView on the scan thread, not on the UI thread, so handlers must marshal
    /// before they touch controls.
    /// </summary>
    public event RefreshEventHandler ListViewRefreshed;

    #endregion Public Methods

    #region Protected Properties

    /// <summary>
    /// Set true by StartCloning and false by FileCloneTaskCompleted. Within this form it only
    /// drives which buttons are enabled.
    /// </summary>
    protected internal virtual bool DirectoryCloningInProgress { get; set; }

    /// <summary>
    /// Set true when a scan starts and false when its result arrives in OnListViewRefreshed.
    /// </summary>
    protected internal virtual bool RefreshThreadRunning { get; set; }

    #endregion Protected Properties

    #region Protected Methods

    /// <summary>
    /// Disables Refresh and both browse buttons so the paths can't change mid-scan, and enables
    /// Cancel. OnListViewRefreshed reverses the same four controls.
    /// </summary>
    protected internal virtual void BeginRefreshListView()
    {
      RefreshThreadRunning = true;
      tspBtnRefresh.Enabled = !RefreshThreadRunning;
      tspBtnCancel.Enabled = RefreshThreadRunning;
      btnBrowseSource.Enabled = !RefreshThreadRunning;
      btnBrowseTarget.Enabled = !RefreshThreadRunning;

      SetSuccessStatus("Started fetching source folder directory entries.");

      // Copies the two paths out of the controls here on the UI thread, because the scan thread
      // must not read controls itself.
      RefreshListViewArgs args = new RefreshListViewArgs(cbSourceFolder.Text, txtTargetFolder.Text);
      // A new Thread is a foreground thread by default, so the process keeps running until the
      // scan finishes, even if the window closes.
      Thread thread = new Thread(() => this.RefreshListView(args));

      thread.Start();
    }

    [DebuggerNonUserCode]
    protected internal virtual void BrowseForDestinationFolder()
    {
      // The using block disposes the dialog whether or not the user confirms.
      using (FolderBrowserDialog dialog = new FolderBrowserDialog())
      {
        // Show the FolderBrowserDialog. Set the properites from settings, using defaults
        // when settings are blank.
        dialog.Description = "Select the destination (HDD) folder.";
        dialog.ShowNewFolderButton = false;

        // Set the currently selected folder as the initially selected path.
        if (!string.IsNullOrEmpty(txtTargetFolder.Text))
          dialog.SelectedPath = txtTargetFolder.Text;

        // Passing this makes the dialog modal to the form. The text box is only updated on OK with
        // a non-empty path, so Cancel leaves the old value.
        DialogResult result = dialog.ShowDialog(this);

        // Process the result and do things useful to the world.
        if (result == DialogResult.OK)
          if (!string.IsNullOrEmpty(dialog.SelectedPath))
            txtTargetFolder.Text = dialog.SelectedPath;
      }
    }

    [DebuggerNonUserCode]
    protected internal virtual void BrowseForSourceFolder()
    {
      // Follows the same steps as BrowseForDestinationFolder, but reads from and writes to the
      // source combo box.
      using (FolderBrowserDialog dialog = new FolderBrowserDialog())
      {
        // Show the FolderBrowserDialog. Set the properites from settings, using defaults
        // when settings are blank.
        dialog.Description = "Select the source (SSD) folder.";
        dialog.ShowNewFolderButton = false;

        // Set the currently selected folder as the initially selected path.
        if (!string.IsNullOrEmpty(cbSourceFolder.Text))
          dialog.SelectedPath = cbSourceFolder.Text;

        // On Cancel or an empty selection, cbSourceFolder keeps its previous text.
        DialogResult result = dialog.ShowDialog(this);

        // Process the result and do things useful to the world.
        if (result == DialogResult.OK)
          if (!string.IsNullOrEmpty(dialog.SelectedPath))
            cbSourceFolder.Text = dialog.SelectedPath;
      }
    }

    /// <summary>
    /// The cloner can raise this event from another thread. Invoke re-enters this same method on
    /// the UI thread and blocks the caller until the UI has handled it.
    /// </summary>
    protected internal virtual void FileCloneErrorOccurred(object sender, FileCloneErrorEventArgs e)
    {
      if (lbLogWindow.InvokeRequired)
        lbLogWindow.Invoke(new MethodInvoker(() => FileCloneErrorOccurred(sender, e)));
      else
      {
        // Puts the exception message in the status bar with the error icon, and adds a prefixed
        // copy to the log tab.
        SetErrorStatus(e.Exception.Message);
        LogMessageToWindow("Error - " + e.Exception.Message);
      }
    }

    /// <summary>
    /// Re-runs itself on the UI thread in the same way as FileCloneErrorOccurred.
    /// </summary>
    protected internal virtual void FileCloneTaskCompleted(object sender, DirectoryCloneEventArgs e)
    {
      if (lbLogWindow.InvokeRequired)
        lbLogWindow.Invoke(new MethodInvoker(() => FileCloneTaskCompleted(sender, e)));
      else
      {
        if (_stopwatch != null)
        {
          _stopwatch.Stop();
          LogMessageToWindow(string.Format("Thread exited successfully. The thread executed for a duration of: '{0}'.", _stopwatch.Elapsed));
        }

        // Returns to the folder list tab (index 0) and re-enables the controls that StartCloning
        // disabled.
        SetSuccessStatus(e.Message);
        tabControl1.SelectedIndex = 0;
        DirectoryCloningInProgress = false;
        tspBtnRefresh.Enabled = !DirectoryCloningInProgress;
        tspBtnCancel.Enabled = DirectoryCloningInProgress;
        btnBrowseSource.Enabled = !DirectoryCloningInProgress;
        btnBrowseTarget.Enabled = !DirectoryCloningInProgress;
        // Enabling Refresh first is needed here: ToolStripItem.PerformClick raises Click only on
        // an enabled item. The click then re-validates the paths and rescans, so the list shows
        // each folder's new junction state.
        tspBtnRefresh.PerformClick();
      }
    }

    /// <summary>
    /// Re-runs on the UI thread, then shows the cloner's message in both the log and the status
    /// bar.
    /// </summary>
    protected internal virtual void FileCloneTaskStarted(object sender, DirectoryCloneEventArgs e)
    {
      if (lbLogWindow.InvokeRequired)
        lbLogWindow.Invoke(new MethodInvoker(() => FileCloneTaskStarted(sender, e)));
      else
      {
        LogMessageToWindow(e.Message);
        SetSuccessStatus(e.Message);
      }
    }

    /// <summary>
    /// Must be called on the UI thread, since it adds directly to the list box. Cross-thread
    /// callers go through Invoke first.
    /// </summary>
    protected internal virtual void LogMessageToWindow(string message)
    {
      if (string.IsNullOrEmpty(message))
        return;

      // Uses a 12-hour clock with an AM/PM marker, so 14:05 appears as 02:05 PM after the date.
      string date = DateTime.Now.ToString("yyyy-MM-dd hh:mm tt");
      lbLogWindow.Items.Add(string.Format("{0} | {1}", date, message));
    }

    protected internal virtual void OnBrowseForDestFolder(object sender, EventArgs e)
    {
      BrowseForDestinationFolder();
    }

    protected internal virtual void OnBrowseForSourceFolder(object sender, EventArgs e)
    {
      BrowseForSourceFolder();
    }

    protected internal virtual void OnCancelClick(object sender, EventArgs e)
    {
      // Only raises a flag on the cloner; stopping the work is left to DirectoryCloner. Nothing
      // happens if no clone was ever started.
      if (_directoryCloner != null)
        _directoryCloner.IsTaskCancelled = true;
    }

    protected internal virtual void OnClearLogWindowClick(object sender, EventArgs e)
    {
      lbLogWindow.Items.Clear();
    }

    /// <summary>
    /// The whole save and unsubscribe sequence sits inside a try with an empty catch, so any
    /// failure here ends the sequence without stopping the form from closing.
    /// </summary>
    protected internal virtual void OnFormClosing(object sender, FormClosingEventArgs e)
    {
      try
      {
        // Stored as "width,height,x,y"; RestoreWindow reads the parts back in this same order.
        // Example: a 788x666 window at (100, 50) is saved as "788,666,100,50". A minimized or
        // maximized window saves the size and place it has when restored to normal.
        System.Drawing.Rectangle bounds = WindowState == FormWindowState.Normal ? Bounds : RestoreBounds;
        Settings.WindowPosition = string.Format("{0},{1},{2},{3}", bounds.Width, bounds.Height, bounds.X, bounds.Y);
        // FormWindowState converts to names such as "Normal" or "Maximized", and RestoreWindow
        // compares against "Maximized".
        Settings.WindowState = Convert.ToString(WindowState);

        Settings.Save();

        // Detaches the handlers so a late cloner event or scan result is not routed to a closing
        // form.
        ListViewRefreshed -= OnListViewRefreshed;

        if (_directoryCloner != null)
        {
          _directoryCloner.FileCloneTaskStarted -= FileCloneTaskStarted;
          _directoryCloner.FileCloneTaskCompleted -= FileCloneTaskCompleted;
          _directoryCloner.FileCloneErrorOccurred -= FileCloneErrorOccurred;
        }
      }
      catch { }
    }

    /// <summary>
    /// SetupForm must run first, because it creates and loads Settings and the status methods read
    /// Settings.AppTitle.
    /// </summary>
    protected internal virtual void OnFormLoad(object sender, EventArgs e)
    {
      SetupForm();
      WriteLoggerPreamble();
      SetSuccessStatus("Application completed loading process successfully.");
    }

    /// <summary>
    /// Arrives on the scan thread. this.Invoke runs the same method synchronously on the UI thread
    /// before any control is touched.
    /// </summary>
    protected internal virtual void OnListViewRefreshed(object sender, RefreshEventArgs e)
    {
      if (this.InvokeRequired)
        this.Invoke(new MethodInvoker(() => OnListViewRefreshed(sender, e)));
      else
      {
        RefreshThreadRunning = false;
        tspBtnRefresh.Enabled = !RefreshThreadRunning;
        tspBtnCancel.Enabled = RefreshThreadRunning;
        btnBrowseSource.Enabled = !RefreshThreadRunning;
        btnBrowseTarget.Enabled = !RefreshThreadRunning;

        // Every pair in a scan shares the same source root and destination, so the first pair
        // stands for both drives. When no folders were found, the free-space lines are skipped.
        if (e.FolderPairs.Count > 0)
        {
          LogMessageToWindow(string.Format("Source path has {0} of available free space.", e.FolderPairs[0].GetSourceDriveFreeSpace()));
          LogMessageToWindow(string.Format("Destination path has {0} of available free space.", e.FolderPairs[0].GetDestinationDriveFreeSpace()));
        }

        // Returns the image key "left" for a folder that has a junction target and "right" for one
        // that has none. These keys match the names given to imageList1 in InitializeComponent.
        junctionDirectionColumn.ImageGetter = delegate(object fObject)
        {
          FolderPair folderPair = (FolderPair)fObject;
          return string.IsNullOrEmpty(folderPair.SourceFolder.JunctionPointTarget)
            ? "right"
            : "left";
        };

        // Fixes the icon column at 18 pixels, because it shows only an image.
        junctionDirectionColumn.Width = 18;
        lvFolders.SetObjects(e.FolderPairs);
        lvFolders.SetObjects(e.FolderPairs);
        SetSuccessStatus(e.Message);
        LogMessageToWindow(e.Message);
      }
    }

    /// <summary>
    /// Enables exactly one junction button for the selected row: Left when the folder already has a
    /// junction target, Right when it does not. With no selection, both buttons keep their current
    /// state.
    /// </summary>
    protected internal virtual void OnLvFoldersSelectedIndexChanged(object sender, EventArgs e)
    {
      ObjectListView view = sender as ObjectListView;
      if (view != null)
      {
        if (view.SelectedItem == null)
          return;

        FolderPair selectedFolderPair = (FolderPair)view.SelectedItem.RowObject;
        tspBtnJunctionLeft.Enabled = !string.IsNullOrEmpty(selectedFolderPair.SourceFolder.JunctionPointTarget);
        tspBtnJunctionRight.Enabled = string.IsNullOrEmpty(selectedFolderPair.SourceFolder.JunctionPointTarget);
      }
    }

    protected internal virtual void OnOpenLogFileClick(object sender, EventArgs e)
    {
      // GetTempFileName returns a new unique path. Adding ".log" gives the written file an
      // extension that the shell maps to a text viewer in Process.Start.
      string tempFile = Path.GetTempFileName() + ".log";
      using (StreamWriter streamWriter = new StreamWriter(tempFile))
      {
        // Each list box entry already carries its timestamp prefix, so it is written out as one
        // line.
        foreach (object item in lbLogWindow.Items)
        {
          streamWriter.WriteLine(item);
        }
      }

      // Open the temporary file.
      Process.Start(tempFile);
    }

    /// <summary>
    /// Nothing is saved or scanned unless every check in ParametersAreValid passes. That method
    /// sets the error status itself.
    /// </summary>
    protected internal virtual void OnRefresh(object sender, EventArgs e)
    {
      // Make sure we have everything needed to perform a refresh.
      if (ParametersAreValid())
      {
        // Save the folder pair parameters.
        PersistFolderPairs();
        BeginRefreshListView();
      }
    }

    protected internal virtual void OnSettingsClick(object sender, EventArgs e)
    {
      // Passes the same Settings instance, so edits made in the dialog are visible to this form at
      // once.
      FrmSettings frmSettings = new FrmSettings(Settings);

      try
      {
        frmSettings.ShowDialog();
      }
      catch (Exception ex)
      {
        LogMessageToWindow("Unable to View/Change Settings: " + ex.Message);
      }
      finally
      {
        // Disposes the modal dialog in finally, because ShowDialog leaves the form undisposed
        // after it closes.
        frmSettings.Dispose();
      }
    }

    protected internal virtual void OnSourceFolderSelectedIndexChanged(object sender, EventArgs e)
    {
      // Looks up the destination saved for the chosen source. With no matching key,
      // SingleOrDefault yields a default pair whose Value is null, the text box becomes empty, and
      // the refresh that follows stops with the destination error.
      txtTargetFolder.Text = Settings.ParseYasmFolderPairsToDict().ToList().Where(p => p.Key.Equals(cbSourceFolder.Text)).SingleOrDefault().Value;
      lvFolders.Items.Clear();
      OnRefresh(this, EventArgs.Empty);
    }

    /// <summary>
    /// Both junction handlers run the same steps; they differ only in which button they disable
    /// before StartCloning.
    /// </summary>
    protected internal virtual void OnTspBtnJunctionLeftClick(object sender, EventArgs e)
    {
      if (lvFolders.SelectedItems.Count < 1)
        return;

      if (!ParametersAreValid())
        return;

      PersistFolderPairs();

      // Switches to the Status Log tab (index 1) so the clone messages can be seen.
      tabControl1.SelectedIndex = 1;
      tspBtnJunctionLeft.Enabled = false;
      FolderPair myFolderPair = (FolderPair)lvFolders.SelectedItem.RowObject;
      // When the pair's destination differs from the target box, it is rebuilt as the target plus
      // the source folder name. For example, target "D:\Games" and folder "Portal" give
      // "D:\Games\Portal".
      if (myFolderPair.DestinationFolder != null && myFolderPair.DestinationFolder != txtTargetFolder.Text)
      {
        myFolderPair.DestinationFolder = Path.Combine(txtTargetFolder.Text, myFolderPair.SourceFolder.FolderName);
      }

      StartCloning(myFolderPair);
    }

    /// <summary>
    /// Same sequence as OnTspBtnJunctionLeftClick, but disables the Right button.
    /// </summary>
    protected internal virtual void OnTspBtnJunctionRightClick(object sender, EventArgs e)
    {
      if (lvFolders.SelectedItems.Count < 1)
        return;

      if (!ParametersAreValid())
        return;

      PersistFolderPairs();

      tabControl1.SelectedIndex = 1;
      tspBtnJunctionRight.Enabled = false;
      FolderPair myFolderPair = (FolderPair)lvFolders.SelectedItem.RowObject;
      if (myFolderPair.DestinationFolder != null && myFolderPair.DestinationFolder != txtTargetFolder.Text)
      {
        myFolderPair.DestinationFolder = Path.Combine(txtTargetFolder.Text, myFolderPair.SourceFolder.FolderName);
      }

      StartCloning(myFolderPair);
    }

    /// <summary>
    /// Runs the checks in order and stops at the first failure, so only one error message is shown.
    /// </summary>
    protected internal virtual bool ParametersAreValid()
    {
      // NOTE: We can make sure they are valid folders when the user clicks
      // the browse buttons but not when they enter things manually. Raw validity.
      if (string.IsNullOrEmpty(cbSourceFolder.Text))
      {
        SetErrorStatus("You must enter a valid source folder path.");
        return false;
      }

      if (string.IsNullOrEmpty(txtTargetFolder.Text))
      {
        SetErrorStatus("You must enter a valid destination folder path.");
        return false;
      }

      // This is an exact, case-sensitive string comparison, so paths that differ only in letter
      // case or a trailing backslash pass this check.
      if (cbSourceFolder.Text.Equals(txtTargetFolder.Text))
      {
        SetErrorStatus("Source and target paths cannot be the same.");
        return false;
      }

      if (!Directory.Exists(cbSourceFolder.Text))
      {
        SetErrorStatus("Source folder does not exist: " + cbSourceFolder.Text);
        return false;
      }

      if (!Directory.Exists(txtTargetFolder.Text))
      {
        SetErrorStatus("Destination folder does not exist: " + txtTargetFolder.Text);
        return false;
      }

      return true;
    }

    /// <summary>
    /// Saves the current source and destination folder pair to the settings and adds the source
    /// folder to the drop-down list if it is not already there.
    /// </summary>
    protected internal virtual void PersistFolderPairs()
    {
      // Save the settings if applicable.
      SortedList<string, string> newSourceDestPair = Settings.ParseYasmFolderPairsToDict();

      // Add new pair.
      if (newSourceDestPair.ContainsKey(cbSourceFolder.Text))
      {
        // If exists, replace existing destination with latest. May seem redundant to check twice. Thanks, .NET
        if (newSourceDestPair.ContainsKey(cbSourceFolder.Text) && newSourceDestPair[cbSourceFolder.Text] != txtTargetFolder.Text)
        {
          // Overwrites the destination for an already known source, so each source path keeps one
          // destination, the latest.
          newSourceDestPair[cbSourceFolder.Text] = txtTargetFolder.Text;
        }
      }
      else
      {
        // A new source is added only in this branch, because SortedList.Add throws when the key
        // already exists.
        newSourceDestPair.Add(cbSourceFolder.Text, txtTargetFolder.Text);
      }

      // Saves the whole collection back through Settings, not just the changed pair.
      Settings.SaveFolderPairs(newSourceDestPair);

      // Clerical, as the Auto Complete bound property doesn't update unless explicly set with a if-block like this...
      if (!cbSourceFolder.Items.Contains(cbSourceFolder.Text))
        cbSourceFolder.Items.Add(cbSourceFolder.Text);
    }

    /// <summary>
    /// Copies the delegate into a local before the null check, so a handler removed between the
    /// check and the call can't cause a null invocation. The handlers run on the calling thread,
    /// which here is the scan thread.
    /// </summary>
    protected internal virtual void RaiseListViewRefreshed(RefreshEventArgs e)
    {
      RefreshEventHandler refreshEventHandler = ListViewRefreshed;

      if (refreshEventHandler != null)
        refreshEventHandler(this, e);
    }

    /// <summary>
    /// Builds one FolderPair for each direct subdirectory of the source. Nested folders are not
    /// listed.
    /// </summary>
    protected internal virtual void RefreshListView(RefreshListViewArgs args)
    {
      List<FolderPair> sourceDirectories = new List<FolderPair>();
      // This runs off the UI thread: it must not touch any control and reports back only by
      // raising ListViewRefreshed. GetDirectories throws if the source has vanished since
      // validation, and measuring throws for a folder that can't be read; the scan then ends and
      // reports the folders found so far with the error.
      try
      {
        foreach (string dir in Directory.GetDirectories(args.Source))
        {
          FolderPair folderPair = new FolderPair(dir, args.Destination);
          // Computes the readable size here on the scan thread, so the list only displays a stored
          // string.
          folderPair.SourceFolder.FormattedSize = folderPair.SourceFolder.GetReadableFileSize();

          // is this a junction point? if so: get the target.
          if (JunctionPoint.Exists(folderPair.SourceFolder.Path))
            folderPair.SourceFolder.JunctionPointTarget = JunctionPoint.GetTarget(folderPair.SourceFolder.Path);

          sourceDirectories.Add(folderPair);
        }
      }
      catch (Exception ex)
      {
        RaiseListViewRefreshed(new RefreshEventArgs(sourceDirectories, "Error - " + ex.Message));
        return;
      }

      // For example, three subfolders under "D:\Steam" give "Found 3 folders on source device
      // 'D:\Steam'."
      RefreshEventArgs refreshEventArgs = new RefreshEventArgs
        (sourceDirectories, string.Format("Refreshed source directory. Found {0} folders on source device '{1}'.",
        sourceDirectories.Count, args.Source));

      RaiseListViewRefreshed(refreshEventArgs);
    }

    /// <summary>
    /// Reads the "width,height,x,y" string written by OnFormClosing. A maximized window keeps the
    /// designer size and position and is only maximized.
    /// </summary>
    protected internal virtual void RestoreWindow()
    {
      // get location and size from settings
      // set Location and Width, height properties
      if (!System.Text.RegularExpressions.Regex.IsMatch(Settings.WindowPosition, @"[0-9,]+"))
        return;

      // Parse out the size and location elements.
      string[] sizeAndLocation = Settings.WindowPosition.Split(new char[] { ',' });

      // Make sure we have valid settings.
      if (sizeAndLocation.Length < 4)
        return;

      // Any saved state other than "Maximized", including "Minimized", restores the saved normal
      // bounds.
      if (Settings.WindowState == "Maximized")
      {
        WindowState = FormWindowState.Maximized;
      }
      else
      {
        // Set the size and make sure the form opens based on the manual settings, not those provided
        // by the visual designer.
        Width = int.Parse(sizeAndLocation[0]);
        // Only the first four parts are read, and any further parts are ignored.
        Height = int.Parse(sizeAndLocation[1]);
        System.Drawing.Point point = new System.Drawing.Point(int.Parse(sizeAndLocation[2]), int.Parse(sizeAndLocation[3]));
        Location = point;
        // Switches StartPosition from the designer's CenterScreen to Manual, so the saved Location
        // is kept instead of the window being centered.
        this.StartPosition = FormStartPosition.Manual;
      }
    }

    /// <summary>
    /// Sets the status bar with an error message and shows a small error icon; truncating the text if necessary.
    /// </summary>
    /// <param name="message"></param>
    protected internal virtual void SetErrorStatus(string message)
    {
      // Never opens a message box; use the two-argument overload for that.
      SetErrorStatus(message, false);
    }

    protected internal virtual void SetErrorStatus(string message, bool showMsgBox)
    {
      // set the icon.
      tspStatusLabel.Image = Properties.Resources.error;

      // format the message.
      if (message == null)
        message = string.Empty;
      // Adds one leading space to any message that lacks it, for example "Failed" becomes "
      // Failed". A null message ends up as a single space.
      if (!message.StartsWith(" "))
        message = message.Insert(0, " ");

      // remember the last status text.
      m_lastStatusText = message;

      // set the message.
      tspStatusLabel.Text = message;

      // Truncation must follow storing m_lastStatusText, because the parameterless overload
      // truncates from that field.
      TruncateStatusTextToFit();

      if (showMsgBox)
        ShowErrorStatusMsgBox(message, Settings.AppTitle);
    }

    /// <summary>
    /// Sets the status bar with a success message and shows a small information icon; truncating the text if necessary.
    /// </summary>
    /// <param name="message"></param>
    protected internal virtual void SetSuccessStatus(string message)
    {
      // set the icon.
      tspStatusLabel.Image = Properties.Resources.info;

      // format the message.
      if (message == null)
        message = string.Empty;
      // Same formatting as SetErrorStatus, but with the info icon and no message box option.
      if (!message.StartsWith(" "))
        message = message.Insert(0, " ");

      // remember the last status text.
      m_lastStatusText = message;

      // set the message.
      tspStatusLabel.Text = message;

      // Reads the just-stored m_lastStatusText and fits it to the current strip width.
      TruncateStatusTextToFit();
    }

    /// <summary>
    /// Must run before any status call, because it creates and loads Settings. Font sizes go
    /// through int.Parse, so they must be whole numbers.
    /// </summary>
    protected internal void SetupForm()
    {
      #region Settings Management

      // Create the settings unless they were already supplied.
      if (Settings == null)
        Settings = new Settings();

      Settings.Load();

      if (string.IsNullOrEmpty(Settings.AppTitle))
        Settings.AppTitle = this.Text;

      this.Text = Settings.AppTitle;
      this.ForeColor = System.Drawing.Color.FromName(Settings.UiFontColor);
      this.Font = new System.Drawing.Font(Settings.UiFontFace, int.Parse(Settings.UiFontSize), System.Drawing.FontStyle.Regular);
      // The status label font is one point smaller than the main font, for example a size of "10"
      // gives 9.
      tspStatusLabel.Font = new System.Drawing.Font(Settings.UiFontFace, int.Parse(Settings.UiFontSize) - 1, System.Drawing.FontStyle.Regular);
      tabControl1.Font = new System.Drawing.Font(Settings.YasmListViewFontFace, int.Parse(Settings.YasmListViewFontSize), System.Drawing.FontStyle.Regular);

      // Initialize interface properties.
      lvFolders.Items.Clear();
      lbLogWindow.Items.Clear();
      // Fills the source drop-down with every saved source path, in the sorted key order of the
      // parsed list.
      Settings.ParseYasmFolderPairsToDict().Keys.ToList().ForEach(p => cbSourceFolder.Items.Add(p));
      // Window bounds are applied last, after fonts have changed the layout.
      RestoreWindow();
      #endregion Settings Management
    }

    [DebuggerNonUserCode]
    protected internal virtual DialogResult ShowErrorStatusMsgBox(string message, string title)
    {
      // Null message or title is turned into an empty string before the box is shown.
      return MessageBox.Show(message == null ? string.Empty : message,
          title == null ? string.Empty : title, MessageBoxButtons.OK, MessageBoxIcon.Error);
    }

    /// <summary>
    /// Disables Refresh and both browse buttons for the whole clone, and enables Cancel.
    /// FileCloneTaskCompleted undoes this.
    /// </summary>
    protected internal virtual void StartCloning(FolderPair parameters)
    {
      DirectoryCloningInProgress = true;
      tspBtnRefresh.Enabled = !DirectoryCloningInProgress;
      tspBtnCancel.Enabled = DirectoryCloningInProgress;
      btnBrowseSource.Enabled = !DirectoryCloningInProgress;
      btnBrowseTarget.Enabled = !DirectoryCloningInProgress;

      if (_stopwatch != null)
      {
        _stopwatch.Reset();
        _stopwatch.Start();
      }

      // A new cloner is built for each clone and replaces the field. Handlers attached to an
      // earlier cloner are not removed here.
      _directoryCloner = new DirectoryCloner(parameters);
      _directoryCloner.FileCloneTaskStarted += FileCloneTaskStarted;
      _directoryCloner.FileCloneTaskCompleted += FileCloneTaskCompleted;
      _directoryCloner.FileCloneErrorOccurred += FileCloneErrorOccurred;

      // The handlers are attached before BeginClone, so the started event can't be raised before
      // anyone is listening.
      _directoryCloner.BeginClone();
      SetSuccessStatus("Began directory clone, linking operations.");
    }

    protected internal virtual void WriteLoggerPreamble()
    {
      string fileName = Path.GetFileName(Assembly.GetExecutingAssembly().Location);
      string assemblyVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
      string productVersion = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).ProductVersion;
      string fileVersion = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion;
      string copyRight = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).LegalCopyright;

      LogMessageToWindow("Starting '" + fileName + "'");
      LogMessageToWindow(copyRight);

      LogMessageToWindow("File location is: '" + Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "'");
      LogMessageToWindow("Assembly Version is: " + assemblyVersion);
      LogMessageToWindow("Product Version is: " + productVersion);
      LogMessageToWindow("File Version is: " + fileVersion);
      LogMessageToWindow("License is: GNU Public License V3.29");
    }

    #endregion Protected Methods

    #region Private Methods

    /// <summary>
    /// Disposes the designer container, which owns imageList1, and then the form itself.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Represents a class that is passed as an argument to a refresh method call.
    /// </summary>
    public class RefreshListViewArgs
    {
      #region Public Constructors

      /// <summary>
      /// Holds a snapshot of the source and destination paths for the scan thread, taken on the UI
      /// thread.
      /// </summary>
      public RefreshListViewArgs(string source, string destination)
      {
        Source = source;
        Destination = destination;
      }

      #endregion Public Constructors

      #region Public Properties

      public string Destination { get; set; }

      public string Source { get; set; }

      #endregion Public Properties
    }

    /// <summary>
    /// Builds every control, hooks every event handler named in this class, and also creates
    /// _stopwatch. ObjectListView resolves each column's AspectName, such as
    /// "SourceFolder.FolderName", as a property path on the row object, so renaming those
    /// FolderPair properties changes what the columns show.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
      this.lblSteamFolder = new System.Windows.Forms.Label();
      this.toolStrip1 = new System.Windows.Forms.ToolStrip();
      this.tspBtnRefresh = new System.Windows.Forms.ToolStripButton();
      this.tspBtnCancel = new System.Windows.Forms.ToolStripButton();
      this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
      this.tspBtnJunctionLeft = new System.Windows.Forms.ToolStripButton();
      this.tspBtnJunctionRight = new System.Windows.Forms.ToolStripButton();
      this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
      this.toolStripDropDownButton1 = new System.Windows.Forms.ToolStripDropDownButton();
      this.openLogFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.clearLogWindowToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
      this.tspBtnSettings = new System.Windows.Forms.ToolStripButton();
      this.statusStrip1 = new System.Windows.Forms.StatusStrip();
      this.tspStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
      this.btnBrowseSource = new System.Windows.Forms.Button();
      this.lblTargetFolder = new System.Windows.Forms.Label();
      this.txtTargetFolder = new System.Windows.Forms.TextBox();
      this.btnBrowseTarget = new System.Windows.Forms.Button();
      this.cbSourceFolder = new System.Windows.Forms.ComboBox();
      this.lvFolders = new BrightIdeasSoftware.ObjectListView();
      this.sourceFolderColumn = ((BrightIdeasSoftware.OLVColumn)(new BrightIdeasSoftware.OLVColumn()));
      this.junctionDirectionColumn = ((BrightIdeasSoftware.OLVColumn)(new BrightIdeasSoftware.OLVColumn()));
      this.junctionPointColumn = ((BrightIdeasSoftware.OLVColumn)(new BrightIdeasSoftware.OLVColumn()));
      this.sourceFolderSizeColumn = ((BrightIdeasSoftware.OLVColumn)(new BrightIdeasSoftware.OLVColumn()));
      this.imageList1 = new System.Windows.Forms.ImageList(this.components);
      this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
      this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
      this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
      this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
      this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
      this.tabControl1 = new System.Windows.Forms.TabControl();
      this.tabPage1 = new System.Windows.Forms.TabPage();
      this.tabPage2 = new System.Windows.Forms.TabPage();
      this.lbLogWindow = new System.Windows.Forms.ListBox();
      this.groupBox1 = new System.Windows.Forms.GroupBox();
      this.toolStrip1.SuspendLayout();
      this.statusStrip1.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.lvFolders)).BeginInit();
      this.tabControl1.SuspendLayout();
      this.tabPage1.SuspendLayout();
      this.tabPage2.SuspendLayout();
      this.groupBox1.SuspendLayout();
      this.SuspendLayout();
      _stopwatch = new Stopwatch();
      // 
      // lblSteamFolder
      // 
      this.lblSteamFolder.AutoSize = true;
      this.lblSteamFolder.Location = new System.Drawing.Point(8, 25);
      this.lblSteamFolder.Name = "lblSteamFolder";
      this.lblSteamFolder.Size = new System.Drawing.Size(112, 15);
      this.lblSteamFolder.TabIndex = 0;
      this.lblSteamFolder.Text = "SSD Source Folder";
      // 
      // toolStrip1
      // 
      this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tspBtnRefresh,
            this.tspBtnCancel,
            this.toolStripSeparator1,
            this.tspBtnJunctionLeft,
            this.tspBtnJunctionRight,
            this.toolStripSeparator2,
            this.toolStripDropDownButton1,
            this.toolStripSeparator3,
            this.tspBtnSettings});
      this.toolStrip1.Location = new System.Drawing.Point(0, 0);
      this.toolStrip1.Name = "toolStrip1";
      this.toolStrip1.Size = new System.Drawing.Size(788, 25);
      this.toolStrip1.TabIndex = 1;
      this.toolStrip1.Text = "toolStrip1";
      // 
      // tspBtnRefresh
      // 
      this.tspBtnRefresh.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.tspBtnRefresh.Image = ((System.Drawing.Image)(resources.GetObject("tspBtnRefresh.Image")));
      this.tspBtnRefresh.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.tspBtnRefresh.Name = "tspBtnRefresh";
      this.tspBtnRefresh.Size = new System.Drawing.Size(23, 22);
      this.tspBtnRefresh.Text = "toolStripButton5";
      this.tspBtnRefresh.ToolTipText = "Refresh the SSD Source";
      this.tspBtnRefresh.Click += new System.EventHandler(this.OnRefresh);
      // 
      // tspBtnCancel
      // 
      this.tspBtnCancel.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.tspBtnCancel.Image = ((System.Drawing.Image)(resources.GetObject("tspBtnCancel.Image")));
      this.tspBtnCancel.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.tspBtnCancel.Name = "tspBtnCancel";
      this.tspBtnCancel.Size = new System.Drawing.Size(23, 22);
      this.tspBtnCancel.Text = "toolStripButton4";
      this.tspBtnCancel.ToolTipText = "Cancel the Task";
      this.tspBtnCancel.Click += new System.EventHandler(this.OnCancelClick);
      // 
      // toolStripSeparator1
      // 
      this.toolStripSeparator1.Name = "toolStripSeparator1";
      this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
      // 
      // tspBtnJunctionLeft
      // 
      this.tspBtnJunctionLeft.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.tspBtnJunctionLeft.Enabled = false;
      this.tspBtnJunctionLeft.Image = ((System.Drawing.Image)(resources.GetObject("tspBtnJunctionLeft.Image")));
      this.tspBtnJunctionLeft.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.tspBtnJunctionLeft.Name = "tspBtnJunctionLeft";
      this.tspBtnJunctionLeft.Size = new System.Drawing.Size(23, 22);
      this.tspBtnJunctionLeft.Text = "toolStripButton3";
      this.tspBtnJunctionLeft.ToolTipText = "Restore Original Folder and Delete Junction Point";
      this.tspBtnJunctionLeft.Click += new System.EventHandler(this.OnTspBtnJunctionLeftClick);
      // 
      // tspBtnJunctionRight
      // 
      this.tspBtnJunctionRight.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.tspBtnJunctionRight.Enabled = false;
      this.tspBtnJunctionRight.Image = ((System.Drawing.Image)(resources.GetObject("tspBtnJunctionRight.Image")));
      this.tspBtnJunctionRight.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.tspBtnJunctionRight.Name = "tspBtnJunctionRight";
      this.tspBtnJunctionRight.Size = new System.Drawing.Size(23, 22);
      this.tspBtnJunctionRight.Text = "toolStripButton1";
      this.tspBtnJunctionRight.ToolTipText = "Move Original Folder and Create a Junction Point";
      this.tspBtnJunctionRight.Click += new System.EventHandler(this.OnTspBtnJunctionRightClick);
      // 
      // toolStripSeparator2
      // 
      this.toolStripSeparator2.Name = "toolStripSeparator2";
      this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
      // 
      // toolStripDropDownButton1
      // 
      this.toolStripDropDownButton1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.toolStripDropDownButton1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openLogFileToolStripMenuItem,
            this.clearLogWindowToolStripMenuItem});
      this.toolStripDropDownButton1.Image = ((System.Drawing.Image)(resources.GetObject("toolStripDropDownButton1.Image")));
      this.toolStripDropDownButton1.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.toolStripDropDownButton1.Name = "toolStripDropDownButton1";
      this.toolStripDropDownButton1.Size = new System.Drawing.Size(29, 22);
      // 
      // openLogFileToolStripMenuItem
      // 
      this.openLogFileToolStripMenuItem.Name = "openLogFileToolStripMenuItem";
      this.openLogFileToolStripMenuItem.Size = new System.Drawing.Size(166, 22);
      this.openLogFileToolStripMenuItem.Text = "Open log file";
      this.openLogFileToolStripMenuItem.Click += new System.EventHandler(this.OnOpenLogFileClick);
      // 
      // clearLogWindowToolStripMenuItem
      // 
      this.clearLogWindowToolStripMenuItem.Name = "clearLogWindowToolStripMenuItem";
      this.clearLogWindowToolStripMenuItem.Size = new System.Drawing.Size(166, 22);
      this.clearLogWindowToolStripMenuItem.Text = "Clear log window";
      this.clearLogWindowToolStripMenuItem.Click += new System.EventHandler(this.OnClearLogWindowClick);
      // 
      // toolStripSeparator3
      // 
      this.toolStripSeparator3.Name = "toolStripSeparator3";
      this.toolStripSeparator3.Size = new System.Drawing.Size(6, 25);
      // 
      // tspBtnSettings
      // 
      this.tspBtnSettings.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.tspBtnSettings.Image = ((System.Drawing.Image)(resources.GetObject("tspBtnSettings.Image")));
      this.tspBtnSettings.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.tspBtnSettings.Name = "tspBtnSettings";
      this.tspBtnSettings.Size = new System.Drawing.Size(23, 22);
      this.tspBtnSettings.Text = "toolStripButton1";
      this.tspBtnSettings.ToolTipText = "Serialized Application Settings";
      this.tspBtnSettings.Click += new System.EventHandler(this.OnSettingsClick);
      // 
      // statusStrip1
      // 
      this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tspStatusLabel});
      this.statusStrip1.Location = new System.Drawing.Point(0, 644);
      this.statusStrip1.Name = "statusStrip1";
      this.statusStrip1.Size = new System.Drawing.Size(788, 22);
      this.statusStrip1.TabIndex = 2;
      this.statusStrip1.Text = "statusStrip1";
      this.statusStrip1.Resize += new System.EventHandler(this.StatusStrip1Resize);
      // 
      // tspStatusLabel
      // 
      this.tspStatusLabel.Image = ((System.Drawing.Image)(resources.GetObject("tspStatusLabel.Image")));
      this.tspStatusLabel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.tspStatusLabel.Name = "tspStatusLabel";
      this.tspStatusLabel.Size = new System.Drawing.Size(60, 17);
      this.tspStatusLabel.Text = "Started";
      // 
      // btnBrowseSource
      // 
      this.btnBrowseSource.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.btnBrowseSource.Image = ((System.Drawing.Image)(resources.GetObject("btnBrowseSource.Image")));
      this.btnBrowseSource.Location = new System.Drawing.Point(723, 19);
      this.btnBrowseSource.Name = "btnBrowseSource";
      this.btnBrowseSource.Size = new System.Drawing.Size(33, 23);
      this.btnBrowseSource.TabIndex = 2;
      this.btnBrowseSource.UseVisualStyleBackColor = true;
      this.btnBrowseSource.Click += new System.EventHandler(this.OnBrowseForSourceFolder);
      // 
      // lblTargetFolder
      // 
      this.lblTargetFolder.AutoSize = true;
      this.lblTargetFolder.Location = new System.Drawing.Point(11, 52);
      this.lblTargetFolder.Name = "lblTargetFolder";
      this.lblTargetFolder.Size = new System.Drawing.Size(109, 15);
      this.lblTargetFolder.TabIndex = 6;
      this.lblTargetFolder.Text = "HDD Target Folder";
      // 
      // txtTargetFolder
      // 
      this.txtTargetFolder.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.txtTargetFolder.Location = new System.Drawing.Point(141, 49);
      this.txtTargetFolder.Name = "txtTargetFolder";
      this.txtTargetFolder.Size = new System.Drawing.Size(576, 21);
      this.txtTargetFolder.TabIndex = 4;
      // 
      // btnBrowseTarget
      // 
      this.btnBrowseTarget.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.btnBrowseTarget.Image = ((System.Drawing.Image)(resources.GetObject("btnBrowseTarget.Image")));
      this.btnBrowseTarget.Location = new System.Drawing.Point(723, 47);
      this.btnBrowseTarget.Name = "btnBrowseTarget";
      this.btnBrowseTarget.Size = new System.Drawing.Size(33, 23);
      this.btnBrowseTarget.TabIndex = 5;
      this.btnBrowseTarget.UseVisualStyleBackColor = true;
      this.btnBrowseTarget.Click += new System.EventHandler(this.OnBrowseForDestFolder);
      // 
      // cbSourceFolder
      // 
      this.cbSourceFolder.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.cbSourceFolder.FormattingEnabled = true;
      this.cbSourceFolder.Location = new System.Drawing.Point(141, 20);
      this.cbSourceFolder.Name = "cbSourceFolder";
      this.cbSourceFolder.Size = new System.Drawing.Size(576, 23);
      this.cbSourceFolder.TabIndex = 0;
      this.cbSourceFolder.SelectedIndexChanged += new System.EventHandler(this.OnSourceFolderSelectedIndexChanged);
      // 
      // lvFolders
      // 
      this.lvFolders.AllColumns.Add(this.sourceFolderColumn);
      this.lvFolders.AllColumns.Add(this.junctionDirectionColumn);
      this.lvFolders.AllColumns.Add(this.junctionPointColumn);
      this.lvFolders.AllColumns.Add(this.sourceFolderSizeColumn);
      this.lvFolders.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.sourceFolderColumn,
            this.junctionDirectionColumn,
            this.junctionPointColumn,
            this.sourceFolderSizeColumn});
      this.lvFolders.Dock = System.Windows.Forms.DockStyle.Fill;
      this.lvFolders.FullRowSelect = true;
      this.lvFolders.Location = new System.Drawing.Point(3, 3);
      this.lvFolders.Name = "lvFolders";
      this.lvFolders.ShowGroups = false;
      this.lvFolders.ShowImagesOnSubItems = true;
      this.lvFolders.Size = new System.Drawing.Size(749, 484);
      this.lvFolders.SmallImageList = this.imageList1;
      this.lvFolders.TabIndex = 10;
      this.lvFolders.UseCompatibleStateImageBehavior = false;
      this.lvFolders.View = System.Windows.Forms.View.Details;
      this.lvFolders.SelectionChanged += new System.EventHandler(this.OnLvFoldersSelectedIndexChanged);
      // 
      // sourceFolderColumn
      // 
      this.sourceFolderColumn.AspectName = "SourceFolder.FolderName";
      this.sourceFolderColumn.CellPadding = null;
      this.sourceFolderColumn.Text = "Source Folder";
      this.sourceFolderColumn.Width = 239;
      // 
      // junctionDirectionColumn
      // 
      this.junctionDirectionColumn.CellPadding = null;
      this.junctionDirectionColumn.HeaderTextAlign = System.Windows.Forms.HorizontalAlignment.Center;
      this.junctionDirectionColumn.ShowTextInHeader = false;
      this.junctionDirectionColumn.Text = "  ";
      this.junctionDirectionColumn.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
      // 
      // junctionPointColumn
      // 
      this.junctionPointColumn.AspectName = "SourceFolder.JunctionPointTarget";
      this.junctionPointColumn.CellPadding = null;
      this.junctionPointColumn.FillsFreeSpace = true;
      this.junctionPointColumn.Text = "Junction Point";
      this.junctionPointColumn.Width = 290;
      // 
      // sourceFolderSizeColumn
      // 
      this.sourceFolderSizeColumn.AspectName = "SourceFolder.FormattedSize";
      this.sourceFolderSizeColumn.CellPadding = null;
      this.sourceFolderSizeColumn.Text = "Size";
      this.sourceFolderSizeColumn.Width = 103;
      // 
      // imageList1
      // 
      this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
      this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
      this.imageList1.Images.SetKeyName(0, "left");
      this.imageList1.Images.SetKeyName(1, "right");
      // 
      // columnHeader1
      // 
      this.columnHeader1.Text = "Folder";
      this.columnHeader1.Width = 230;
      // 
      // columnHeader2
      // 
      this.columnHeader2.Text = "";
      // 
      // columnHeader3
      // 
      this.columnHeader3.Text = "";
      // 
      // columnHeader4
      // 
      this.columnHeader4.Text = "Junction Point";
      this.columnHeader4.Width = 352;
      // 
      // columnHeader5
      // 
      this.columnHeader5.Text = "Size";
      this.columnHeader5.Width = 124;
      // 
      // tabControl1
      // 
      this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.tabControl1.Appearance = System.Windows.Forms.TabAppearance.FlatButtons;
      this.tabControl1.Controls.Add(this.tabPage1);
      this.tabControl1.Controls.Add(this.tabPage2);
      this.tabControl1.Location = new System.Drawing.Point(12, 120);
      this.tabControl1.Name = "tabControl1";
      this.tabControl1.SelectedIndex = 0;
      this.tabControl1.Size = new System.Drawing.Size(763, 521);
      this.tabControl1.TabIndex = 6;
      // 
      // tabPage1
      // 
      this.tabPage1.Controls.Add(this.lvFolders);
      this.tabPage1.Location = new System.Drawing.Point(4, 27);
      this.tabPage1.Name = "tabPage1";
      this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
      this.tabPage1.Size = new System.Drawing.Size(755, 490);
      this.tabPage1.TabIndex = 0;
      this.tabPage1.Text = "Actions List";
      this.tabPage1.UseVisualStyleBackColor = true;
      // 
      // tabPage2
      // 
      this.tabPage2.Controls.Add(this.lbLogWindow);
      this.tabPage2.Location = new System.Drawing.Point(4, 27);
      this.tabPage2.Name = "tabPage2";
      this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
      this.tabPage2.Size = new System.Drawing.Size(755, 490);
      this.tabPage2.TabIndex = 1;
      this.tabPage2.Text = "Status Log";
      this.tabPage2.UseVisualStyleBackColor = true;
      // 
      // lbLogWindow
      // 
      this.lbLogWindow.Dock = System.Windows.Forms.DockStyle.Fill;
      this.lbLogWindow.FormattingEnabled = true;
      this.lbLogWindow.HorizontalScrollbar = true;
      this.lbLogWindow.ItemHeight = 15;
      this.lbLogWindow.Location = new System.Drawing.Point(3, 3);
      this.lbLogWindow.Name = "lbLogWindow";
      this.lbLogWindow.Size = new System.Drawing.Size(749, 484);
      this.lbLogWindow.TabIndex = 0;
      // 
      // groupBox1
      // 
      this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.groupBox1.Controls.Add(this.cbSourceFolder);
      this.groupBox1.Controls.Add(this.lblSteamFolder);
      this.groupBox1.Controls.Add(this.btnBrowseSource);
      this.groupBox1.Controls.Add(this.btnBrowseTarget);
      this.groupBox1.Controls.Add(this.txtTargetFolder);
      this.groupBox1.Controls.Add(this.lblTargetFolder);
      this.groupBox1.Location = new System.Drawing.Point(13, 37);
      this.groupBox1.Name = "groupBox1";
      this.groupBox1.RightToLeft = System.Windows.Forms.RightToLeft.No;
      this.groupBox1.Size = new System.Drawing.Size(763, 77);
      this.groupBox1.TabIndex = 7;
      this.groupBox1.TabStop = false;
      this.groupBox1.Text = "Folder Pairs";
      // 
      // Form1
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(788, 666);
      this.Controls.Add(this.groupBox1);
      this.Controls.Add(this.tabControl1);
      this.Controls.Add(this.statusStrip1);
      this.Controls.Add(this.toolStrip1);
      this.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.MinimumSize = new System.Drawing.Size(451, 413);
      this.Name = "Form1";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.Text = "Yet Another Steam Mover (YASM)";
      this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OnFormClosing);
      this.Load += new System.EventHandler(this.OnFormLoad);
      this.toolStrip1.ResumeLayout(false);
      this.toolStrip1.PerformLayout();
      this.statusStrip1.ResumeLayout(false);
      this.statusStrip1.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.lvFolders)).EndInit();
      this.tabControl1.ResumeLayout(false);
      this.tabPage1.ResumeLayout(false);
      this.tabPage2.ResumeLayout(false);
      this.groupBox1.ResumeLayout(false);
      this.groupBox1.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #region Private Fields

    /// <summary>
    /// Container for components that need disposal with the form, here imageList1.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    #endregion Private Fields

    #region Private Methods

    // This is a utility method to get the pixel length of a string so we can determine if truncation
    // is necessary or not.
    protected internal virtual int GetTextLengthInPixels(string text, System.Drawing.Font font)
    {
      // A new Graphics object is created for every measurement and disposed after it; the
      // truncation loop calls this once per removed character.
      using (System.Drawing.Graphics graphics = this.CreateGraphics())
      {
        // MeasureString returns a float width, and the cast drops the fraction, so 120.7 pixels
        // counts as 120.
        return (int)graphics.MeasureString(text, font).Width;
      }
    }

    // Called whenever the size of the StatusStrip changes, which could happen if, for example, the window is resized by
    // the user. This handler causes the status bar text to be truncated so the entire text will always be displayed,
    // even if the text would change because of the resizing.
    protected internal virtual void StatusStrip1Resize(object sender, EventArgs e)
    {
      // Re-fits the last full status text to the new width, so a message cut at a narrow width
      // grows back when the window widens.
      TruncateStatusTextToFit();
    }

    // The text in the status bar control (note - the control, not the bar) may be too long and so it gets clipped when drawn. This
    // method will make sure the text will be truncated and if the text is truncated, attach a tooltip to the status bar's control.
    protected internal virtual void TruncateStatusTextToFit()
    {
      // Measuring text or resizing the label can throw. Such a failure is logged rather than
      // raised out of a resize or status call.
      try
      {
        if (statusStrip1 == null)
          return;

        if (tspStatusLabel == null)
          return;

        if (m_lastStatusText == null)
          return;

        // Always truncates from the stored full text, never from the label's possibly already
        // shortened text.
        TruncateStatusTextToFit(m_lastStatusText, statusStrip1, tspStatusLabel);
      }
      catch (Exception ex)
      {
        LogMessageToWindow("Error while truncating text to fit within the status bar: " + ex.Message);
      }
    }

    // The text in the status bar control (note - the control, not the bar) may be too long and so it gets clipped when drawn. This
    // method will make sure the text will be truncated and if the text is truncated, attach a tooltip to the status bar's control.
    protected internal virtual void TruncateStatusTextToFit(string fullText, StatusStrip statusStrip, ToolStripStatusLabel statusLabel)
    {
      // The text we're working with.
      string myText = fullText;

      // Turn off ShowItemToolTips. We'll turn this back on and add a new ToolTip with the full text if necessary.
      statusStrip.ShowItemToolTips = false;

      // How long is the text?
      int myTextLengthInPixels = GetTextLengthInPixels(myText, statusLabel.Font);

      // How long is the status bar?
      System.Drawing.Size mySize = statusStrip.Size;

      // Determine the widths we need to take into account when working out our target text length in pixels.
      // Margin around the text label.
      int labelMargin = 4;
      // How wide is the sizegrip in the bottom right?
      int myStatusSizegripWidth = statusStrip.SizeGripBounds.Width;
      // How wide is the starting image? Check for null, which indicates there is no image.
      int myTextLabelImageWidth = statusLabel.Image == null ? 0 : statusLabel.Image.Width;

      // How long, in pixels, is the target text?
      // This is done so that the text will just slightly overwrite the box that the sizegrip sits in.
      int targetTextLengthInPixels = mySize.Width - myTextLabelImageWidth - myStatusSizegripWidth - labelMargin;

      // Make sure we don't have a negative value, which would raise an exception.
      if (targetTextLengthInPixels < 0)
        targetTextLengthInPixels = 0;

      // Flag we'll use to indicate whether or not the text was truncated.
      bool textWasTruncated = false;

      // Keep removing characters from the end of the text until we get to under our target length.
      while (myTextLengthInPixels > targetTextLengthInPixels && myText.Length > 0)
      {
        // Remove the final character.
        myText = myText.Substring(0, myText.Length - 1);

        // Need to trim whitespace before appending ellipsis, else we end up with ugly results like: "Some text ..."
        myText = myText.TrimEnd();

        // Remember the fact that we truncated the text.
        textWasTruncated = true;

        // Get the new length in pixels with the ellipsis added to the end.
        myTextLengthInPixels = GetTextLengthInPixels(myText + "...", tspStatusLabel.Font);
      }

      // Did we truncate the text?
      if (textWasTruncated == true)
      {
        // Append ellipsis to our truncated text.
        myText = myText + "...";

        // turn tooltips back on.
        // NOTE: SHOW THE FULL TEXT IN THE TOOLTIP! (vs. truncated version).
        statusStrip.ShowItemToolTips = true;
        // The tooltip shows the untruncated text. When the text fits, ShowItemToolTips stays off,
        // so a tooltip left from earlier is not shown.
        statusLabel.ToolTipText = fullText;
      }

      // Set the text.
      statusLabel.Text = myText;
    }

    // Utility method to wrap GetTextLengthInPixels to handle exceptions.
    protected internal virtual bool TryGetTextLengthInPixels(string text, System.Drawing.Font font, out int length)
    {
      // Calls the four-argument overload and discards the caught exception.
      length = 0;
      Exception exception = null;

      return TryGetTextLengthInPixels(text, font, out length, out exception);
    }

    /// <summary>
    /// Returns true with the measured width, or false with length 0 and the caught exception if
    /// measuring throws.
    /// </summary>
    protected internal virtual bool TryGetTextLengthInPixels(string text, System.Drawing.Font font, out int length, out Exception exception)
    {
      bool returnValue = false;
      length = 0;
      exception = null;

      try
      {
        length = GetTextLengthInPixels(text, font);
        returnValue = true;
      }
      catch (Exception ex)
      {
        exception = ex;
      }

      return returnValue;
    }

    #endregion Private Methods

    /// <summary>
    /// Designer-created controls and columns, all set up in InitializeComponent.
    /// </summary>
    private BrightIdeasSoftware.OLVColumn junctionPointColumn;
    private BrightIdeasSoftware.OLVColumn junctionDirectionColumn;
    private BrightIdeasSoftware.OLVColumn sourceFolderColumn;
    private BrightIdeasSoftware.OLVColumn sourceFolderSizeColumn;
    private System.Windows.Forms.Label lblSteamFolder;
    private System.Windows.Forms.ToolStrip toolStrip1;
    private System.Windows.Forms.StatusStrip statusStrip1;
    private System.Windows.Forms.Button btnBrowseSource;
    private System.Windows.Forms.Label lblTargetFolder;
    private System.Windows.Forms.TextBox txtTargetFolder;
    private System.Windows.Forms.Button btnBrowseTarget;
    private System.Windows.Forms.ComboBox cbSourceFolder;
    /// <summary>
    /// Holds FolderPair row objects supplied by OnListViewRefreshed through SetObjects.
    /// </summary>
    private ObjectListView lvFolders;
    private System.Windows.Forms.ColumnHeader columnHeader1;
    private System.Windows.Forms.ColumnHeader columnHeader2;
    private System.Windows.Forms.ColumnHeader columnHeader3;
    private System.Windows.Forms.ColumnHeader columnHeader4;
    private System.Windows.Forms.ColumnHeader columnHeader5;
    private System.Windows.Forms.TabControl tabControl1;
    private System.Windows.Forms.TabPage tabPage1;
    private System.Windows.Forms.TabPage tabPage2;
    private System.Windows.Forms.ListBox lbLogWindow;
    private System.Windows.Forms.GroupBox groupBox1;
    private System.Windows.Forms.ToolStripStatusLabel tspStatusLabel;
    private System.Windows.Forms.ToolStripButton tspBtnSettings;
    private System.Windows.Forms.ToolStripButton tspBtnJunctionLeft;
    private System.Windows.Forms.ToolStripButton tspBtnCancel;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
    private System.Windows.Forms.ToolStripButton tspBtnRefresh;
    /// <summary>
    /// Its images are named "left" and "right" so the junction column's ImageGetter can return a
    /// key instead of an index.
    /// </summary>
    private System.Windows.Forms.ImageList imageList1;
    private System.Windows.Forms.ToolStripButton tspBtnJunctionRight;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
    private System.Windows.Forms.ToolStripDropDownButton toolStripDropDownButton1;
    private System.Windows.Forms.ToolStripMenuItem openLogFileToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem clearLogWindowToolStripMenuItem;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;

    #endregion
  }
}
