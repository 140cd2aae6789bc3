/*
 * Moves a folder tree to another location and leaves a junction point at the old path, or undoes
 * such a move. Clone picks the direction from SourceFolder.JunctionPointTarget. It runs
 * ForwardClone or ReverseClone through a Try wrapper, turns any caught exception into the error
 * event, and then always raises the task-completed event. BeginClone runs the same work on a new
 * thread, and IsTaskCancelled stops it between steps. FolderPair holds the two paths, appending
 * the source folder's name to the destination. SourceFolder supplies that name, the tree's byte
 * size and a readable size string.
 */
using Renravik.Monitor.Core.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.IO;

namespace Renravik.Gaming.Utils.Yasm
{
    #region Classes

    /// <summary>
    /// Carries the folder pair and a progress message. The cloner creates one before each copy,
    /// delete and junction step, and one when a clone finishes.
    /// </summary>
    public class DirectoryCloneEventArgs : EventArgs
    {
        private string m_message;
        private IDirectoryClonerArgs m_parameters;

        public DirectoryCloneEventArgs(IDirectoryClonerArgs parameters, string message)
        {
            Parameters = parameters;
            Message = message;
        }

        #region Properties

        public virtual string Message
        {
            get { return m_message; }
            set { m_message = value; }
        }

        public virtual IDirectoryClonerArgs Parameters
        {
            get { return m_parameters; }
            set { m_parameters = value; }
        }

        #endregion
    }

    public class DirectoryCloner : IDirectoryClonable
    {
        #region Events

        private FileCloneErrorEventHandler FileCloneErrorOccurredEvent;
        public event FileCloneErrorEventHandler FileCloneErrorOccurred
        {
            // Lock-free subscribe. The loop reads the field, builds the combined delegate and
            // stores it only if the field still holds the snapshot. If another thread changed it
            // meanwhile, the loop retries with the newer value, so concurrent subscriptions are
            // not lost. The other three events follow the same pattern.
            add
            {
                FileCloneErrorEventHandler snapshot;
                FileCloneErrorEventHandler current = FileCloneErrorOccurredEvent;
                do
                {
                    snapshot = current;
                    FileCloneErrorEventHandler updated = (FileCloneErrorEventHandler)Delegate.Combine(snapshot, value);
                    current = Interlocked.CompareExchange<FileCloneErrorEventHandler>(ref FileCloneErrorOccurredEvent, updated, snapshot);
                }
                while (current != snapshot);
            }
            // Same compare-and-swap retry as add, using Delegate.Remove. Removing a handler that
            // was never added leaves the list unchanged.
            remove
            {
                FileCloneErrorEventHandler snapshot;
                FileCloneErrorEventHandler current = FileCloneErrorOccurredEvent;
                do
                {
                    snapshot = current;
                    FileCloneErrorEventHandler updated = (FileCloneErrorEventHandler)Delegate.Remove(snapshot, value);
                    current = Interlocked.CompareExchange<FileCloneErrorEventHandler>(ref FileCloneErrorOccurredEvent, updated, snapshot);
                }
                while (current != snapshot);
            }
        }

        /// <summary>
        /// Raised through OnFileCloneJobCompleted.
        /// </summary>
        private FileCloneJobCompletedEventHandler FileCloneJobCompletedEvent;
        public event FileCloneJobCompletedEventHandler FileCloneJobCompleted
        {
            add
            {
                FileCloneJobCompletedEventHandler snapshot;
                FileCloneJobCompletedEventHandler current = FileCloneJobCompletedEvent;
                do
                {
                    snapshot = current;
                    FileCloneJobCompletedEventHandler updated = (FileCloneJobCompletedEventHandler)Delegate.Combine(snapshot, value);
                    current = Interlocked.CompareExchange<FileCloneJobCompletedEventHandler>(ref FileCloneJobCompletedEvent, updated, snapshot);
                }
                while (current != snapshot);
            }
            remove
            {
                FileCloneJobCompletedEventHandler snapshot;
                FileCloneJobCompletedEventHandler current = FileCloneJobCompletedEvent;
                do
                {
                    snapshot = current;
                    FileCloneJobCompletedEventHandler updated = (FileCloneJobCompletedEventHandler)Delegate.Remove(snapshot, value);
                    current = Interlocked.CompareExchange<FileCloneJobCompletedEventHandler>(ref FileCloneJobCompletedEvent, updated, snapshot);
                }
                while (current != snapshot);
            }
        }

        /// <summary>
        /// Raised once at the end of every Clone call, after the error event if there was one, and
        /// also when the work stopped early on cancellation.
        /// </summary>
        private FileCloneTaskCompletedEventHandler FileCloneTaskCompletedEvent;
        public event FileCloneTaskCompletedEventHandler FileCloneTaskCompleted
        {
            add
            {
                FileCloneTaskCompletedEventHandler snapshot;
                FileCloneTaskCompletedEventHandler current = FileCloneTaskCompletedEvent;
                do
                {
                    snapshot = current;
                    FileCloneTaskCompletedEventHandler updated = (FileCloneTaskCompletedEventHandler)Delegate.Combine(snapshot, value);
                    current = Interlocked.CompareExchange<FileCloneTaskCompletedEventHandler>(ref FileCloneTaskCompletedEvent, updated, snapshot);
                }
                while (current != snapshot);
            }
            remove
            {
                FileCloneTaskCompletedEventHandler snapshot;
                FileCloneTaskCompletedEventHandler current = FileCloneTaskCompletedEvent;
                do
                {
                    snapshot = current;
                    FileCloneTaskCompletedEventHandler updated = (FileCloneTaskCompletedEventHandler)Delegate.Remove(snapshot, value);
                    current = Interlocked.CompareExchange<FileCloneTaskCompletedEventHandler>(ref FileCloneTaskCompletedEvent, updated, snapshot);
                }
                while (current != snapshot);
            }
        }

        /// <summary>
        /// Raised before each file copy, before the recursive delete and before junction creation,
        /// with a message naming the step and its paths.
        /// </summary>
        private FileCloneTaskStartedEventHandler FileCloneTaskStartedEvent;
        public event FileCloneTaskStartedEventHandler FileCloneTaskStarted
        {
            add
            {
                FileCloneTaskStartedEventHandler snapshot;
                FileCloneTaskStartedEventHandler current = FileCloneTaskStartedEvent;
                do
                {
                    snapshot = current;
                    FileCloneTaskStartedEventHandler updated = (FileCloneTaskStartedEventHandler)Delegate.Combine(snapshot, value);
                    current = Interlocked.CompareExchange<FileCloneTaskStartedEventHandler>(ref FileCloneTaskStartedEvent, updated, snapshot);
                }
                while (current != snapshot);
            }
            remove
            {
                FileCloneTaskStartedEventHandler snapshot;
                FileCloneTaskStartedEventHandler current = FileCloneTaskStartedEvent;
                do
                {
                    snapshot = current;
                    FileCloneTaskStartedEventHandler updated = (FileCloneTaskStartedEventHandler)Delegate.Remove(snapshot, value);
                    current = Interlocked.CompareExchange<FileCloneTaskStartedEventHandler>(ref FileCloneTaskStartedEvent, updated, snapshot);
                }
                while (current != snapshot);
            }
        }

        #endregion

        #region Member Vars

        /// <summary>
        /// Polled before each directory and file and before the delete. Setting it from another
        /// thread stops the clone at the next check and leaves whatever was already copied.
        /// </summary>
        private bool m_isTaskCancelled;
        private IDirectoryClonerArgs m_parameters;

        #endregion

        #region Constructors

        /// <summary>
        /// Delegates to an empty FolderPair, whose source path and destination are both empty
        /// strings.
        /// </summary>
        public DirectoryCloner() : this(new FolderPair()) { }

        public DirectoryCloner(IDirectoryClonerArgs cloneParameters)
        {
            Parameters = cloneParameters;
        }

        #endregion

        #region Properties

        public virtual bool IsTaskCancelled
        {
            get { return m_isTaskCancelled; }
            set { m_isTaskCancelled = value; }
        }

        public IDirectoryClonerArgs Parameters
        {
            get { return m_parameters; }
            set { m_parameters = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Starts Clone on a new thread and returns at once. No handle to the thread is kept, so
        /// callers learn of progress and the end only through the events, which are raised on that
        /// worker thread.
        /// </summary>
        public virtual void BeginClone()
        {
            Thread t = new Thread(Clone);
            t.Start();
        }

        /// <summary>
        /// A non-empty junction target means the source path currently points elsewhere, so the
        /// files are moved back (reverse). Otherwise they are moved out (forward). The completion
        /// message is the same after success, failure or cancellation, so handlers must watch the
        /// error event to tell them apart.
        /// </summary>
        public virtual void Clone()
        {
            bool isJunctionPoint = !string.IsNullOrEmpty(Parameters.SourceFolder.JunctionPointTarget);
            Exception ex = null;

            if (isJunctionPoint)
                TryReverseClone(out ex);
            else TryForwardClone(out ex);

            if (ex != null)
                OnFileCloneTaskErrorOccurred(new FileCloneErrorEventArgs(ex, string.Empty));

            OnFileCloneTaskCompleted(new DirectoryCloneEventArgs(Parameters,
                "Cloning operation completed."));
        }

        /// <summary>
        /// Any() stops at the first entry, so a large folder is not fully listed. A folder holding
        /// only empty subfolders counts as not empty.
        /// </summary>
        protected internal virtual bool IsDirectoryEmpty(string path)
        {
            return !Directory.EnumerateFileSystemEntries(path).Any();
        }

        protected internal void OnFileCloneJobCompleted(DirectoryCloneEventArgs e)
        {
            // The field is read once into a local, so a handler removed on another thread between
            // the check and the call cannot leave a null to invoke.
            FileCloneJobCompletedEventHandler handler = this.FileCloneJobCompletedEvent;
            if (handler != null)
                handler(this, e);
        }

        protected internal void OnFileCloneTaskCompleted(DirectoryCloneEventArgs e)
        {
            FileCloneTaskCompletedEventHandler handler = this.FileCloneTaskCompletedEvent;
            if (handler != null)
                handler(this, e);
        }

        protected internal void OnFileCloneTaskErrorOccurred(FileCloneErrorEventArgs e)
        {
            FileCloneErrorEventHandler handler = this.FileCloneErrorOccurredEvent;
            if (handler != null)
                handler(this, e);
        }

        protected internal void OnFileCloneTaskStarted(DirectoryCloneEventArgs e)
        {
            FileCloneTaskStartedEventHandler handler = this.FileCloneTaskStartedEvent;
            if (handler != null)
                handler(this, e);
        }

        /// <summary>
        /// Copies the source tree into DestinationFolder, deletes the source and replaces it with a
        /// junction to the destination. The original path then still resolves to the moved files.
        /// </summary>
        protected virtual void ForwardClone()
        {
            string debugMessage = string.Empty;

            // If the destination folder was a junction point, delete it now so recursion wont traverse that
            // chunk of our files.
            if (JunctionPoint.Exists(Parameters.DestinationFolder))
                JunctionPoint.Delete(Parameters.DestinationFolder);

            // Create the destination folder and its sub folders
            Directory.CreateDirectory(Parameters.DestinationFolder);
            // All subfolders are listed before anything is created, so empty subfolders are
            // recreated too, not just those holding files.
            string[] directories = Directory.GetDirectories(Parameters.SourceFolder.Path, "*", SearchOption.AllDirectories);

            foreach (string dirName in directories)
            {
                if (IsTaskCancelled)
                    return;

                // Maps each path by text replacement. With source C:\Games\Foo and destination
                // D:\Store\Foo, C:\Games\Foo\Maps becomes D:\Store\Foo\Maps.
                Directory.CreateDirectory(dirName.Replace(Parameters.SourceFolder.Path, Parameters.DestinationFolder));
            }

            // Get all the files in the directory and copy them one by one to their correct destinations. 
            directories = Directory.GetFiles(Parameters.SourceFolder.Path, "*", SearchOption.AllDirectories);

            // The array variable is reused here and now holds file paths rather than folders.
            foreach (string fileName in directories)
            {
                if (IsTaskCancelled)
                    return;

                string file = Path.GetFileName(fileName);
                // For example, C:\Games\Foo\Maps\a.dat maps to D:\Store\Foo\Maps\a.dat, and the
                // started event reports "Copy: a.dat -> D:\Store\Foo\Maps\a.dat".
                string dest = fileName.Replace(Parameters.SourceFolder.Path, Parameters.DestinationFolder);
                debugMessage = string.Format("Copy: {0} -> {1}", file, dest);
                OnFileCloneTaskStarted(new DirectoryCloneEventArgs(Parameters, debugMessage));
                // Overwrite is true, so files already at the destination from an earlier run are
                // replaced instead of raising an error.
                File.Copy(fileName, dest, true);
            }

            // A cancel that lands after the last copy still leaves the source untouched, with both
            // copies on disk and no junction made.
            if (IsTaskCancelled)
                return;

            // Delete source folder
            debugMessage = string.Format("Delete: {0}", Parameters.SourceFolder.Path);
            OnFileCloneTaskStarted(new DirectoryCloneEventArgs(Parameters, debugMessage));
            // Recursive delete of the whole source tree. After this step the destination holds the
            // only copy, so the link below is made even when the task has been cancelled.
            Directory.Delete(Parameters.SourceFolder.Path, true);

            // Create the junction point 
            debugMessage = string.Format("Junction: {0}-> {1}", Parameters.SourceFolder.Path, Parameters.DestinationFolder);
            OnFileCloneTaskStarted(new DirectoryCloneEventArgs(Parameters, debugMessage));

            // The Exists check normally passes because the folder was just deleted. The junction's
            // target is the destination copy.
            if (!JunctionPoint.Exists(Parameters.SourceFolder.Path))
                JunctionPoint.Create(Parameters.SourceFolder.Path, Parameters.DestinationFolder, true);
        }

        /// <summary>
        /// Mirror of ForwardClone. It removes the junction at the source path, copies the
        /// destination's contents back into a real folder there, deletes the destination and leaves
        /// a junction at the destination pointing back to the source.
        /// </summary>
        protected virtual void ReverseClone()
        {
            string debugMessage = string.Empty;

            // Delete the junction point, because we're going to need to traverse the junction
            // point destination.
            if (JunctionPoint.Exists(Parameters.SourceFolder.Path))
                JunctionPoint.Delete(Parameters.SourceFolder.Path);

            // Create the source folder and its sub folders
            Directory.CreateDirectory(Parameters.SourceFolder.Path);
            // The destination is listed only after the source junction is gone, so the source path
            // is now a plain folder and is not confused with the tree being read.
            string[] directories = Directory.GetDirectories(Parameters.DestinationFolder, "*", SearchOption.AllDirectories);

            foreach (string dirName in directories)
            {
                if (IsTaskCancelled)
                    return;

                // With destination D:\Store\Foo and source C:\Games\Foo, D:\Store\Foo\Maps is
                // recreated as C:\Games\Foo\Maps.
                Directory.CreateDirectory(dirName.Replace(Parameters.DestinationFolder, Parameters.SourceFolder.Path));
            }

            // Get all the files in the directory and copy them one by one to their correct destinations. 
            directories = Directory.GetFiles(Parameters.DestinationFolder, "*", SearchOption.AllDirectories);

            foreach (string fileName in directories)
            {
                if (IsTaskCancelled)
                    return;

                string file = Path.GetFileName(fileName);
                // For example, D:\Store\Foo\Maps\a.dat is copied to C:\Games\Foo\Maps\a.dat,
                // overwriting any file already there.
                string dest = fileName.Replace(Parameters.DestinationFolder, Parameters.SourceFolder.Path);
                debugMessage = string.Format("Copy: {0} -> {1}", file, dest);
                OnFileCloneTaskStarted(new DirectoryCloneEventArgs(Parameters, debugMessage));
                File.Copy(fileName, dest, true);
            }

            // Cancelling here keeps the destination intact. The source path is then a real folder
            // holding a full copy, and no junction exists at either end.
            if (IsTaskCancelled)
                return;

            // Delete destination folder
            debugMessage = string.Format("Delete: {0}", Parameters.DestinationFolder);
            OnFileCloneTaskStarted(new DirectoryCloneEventArgs(Parameters, debugMessage));
            // After this delete the source path holds the only copy of the files, so the link below
            // is made even when the task has been cancelled.
            Directory.Delete(Parameters.DestinationFolder, true);

            // Create the junction point
            debugMessage = string.Format("Junction: {0} -> {1}", Parameters.DestinationFolder, Parameters.SourceFolder.Path);
            OnFileCloneTaskStarted(new DirectoryCloneEventArgs(Parameters, debugMessage));

            // The new link sits at the old destination and targets the restored source folder.
            if (!JunctionPoint.Exists(Parameters.DestinationFolder))
                JunctionPoint.Create(Parameters.DestinationFolder, Parameters.SourceFolder.Path, true);
        }

        /// <summary>
        /// Returns true only when ForwardClone returned normally, and an early return on
        /// cancellation counts as that. Clone ignores the bool and reads only the exception.
        /// </summary>
        protected virtual bool TryForwardClone(out Exception exception)
        {
            bool retVal = false;
            exception = null;

            try
            {
                ForwardClone();
                retVal = true;
            }
            catch (Exception ex)
            {
                exception = ex;
            }

            return retVal;
        }

        /// <summary>
        /// Same contract as TryForwardClone, wrapping ReverseClone. The out parameter is null on
        /// success.
        /// </summary>
        protected virtual bool TryReverseClone(out Exception exception)
        {
            bool retVal = false;
            exception = null;

            try
            {
                ReverseClone();
                retVal = true;
            }
            catch (Exception ex)
            {
                exception = ex;
            }

            return retVal;
        }

        #endregion
    }

    /// <summary>
    /// Clone creates this with an empty message, so the details live only in Exception.
    /// </summary>
    public class FileCloneErrorEventArgs : EventArgs
    {
        private Exception m_exception;
        private string m_message;

        public FileCloneErrorEventArgs(Exception exception, string message)
        {
            Exception = exception;
            Message = message;
        }

        #region Properties

        public virtual Exception Exception
        {
            get { return m_exception; }
            set { m_exception = value; }
        }

        public virtual string Message
        {
            get { return m_message; }
            set { m_message = value; }
        }

        #endregion
    }

    /// <summary>
    /// A source folder and its destination, with a text form of source, Delimiter, destination that
    /// ToKeyValuePair(string, string) parses back.
    /// </summary>
    public class FolderPair : IDirectoryClonerArgs
    {
        #region Member Vars

        private string m_delimiter;
        private string m_destinationFolder;
        private SourceFolder m_sourceFolder;

        #endregion

        #region Constructors

        public FolderPair() : this(string.Empty, string.Empty) { }

        /// <summary>
        /// With C:\Games\Foo and D:\Store, DestinationFolder becomes D:\Store\Foo, provided
        /// C:\Games\Foo exists. If it does not, FolderName is empty and Path.Combine returns
        /// D:\Store itself.
        /// </summary>
        public FolderPair(string sourceFolder, string destinationFolder)
        {
            Delimiter = "|";
            this.SourceFolder = new SourceFolder(sourceFolder);

            // The destination gets a sub folder named after the source folder
            DestinationFolder = Path.Combine(destinationFolder, SourceFolder.FolderName);
        }

        #endregion

        #region Properties

        public virtual string Delimiter
        {
            get { return m_delimiter; }
            set { m_delimiter = value; }
        }

        public virtual string DestinationFolder
        {
            get { return m_destinationFolder; }
            set { m_destinationFolder = value; }
        }

        public virtual SourceFolder SourceFolder
        {
            get { return m_sourceFolder; }
            set { m_sourceFolder = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Path.GetPathRoot turns D:\Store\Foo into D:\, and the drive's free bytes are formatted
        /// by the source folder. That formatting returns an empty string when the source path is
        /// empty or missing, and substitutes the source tree size when free space is zero.
        /// </summary>
        public virtual string GetDestinationDriveFreeSpace()
        {
            // Get just the root dir
            string destinationRootDir = Path.GetPathRoot(DestinationFolder);
            DriveInfo destinationDrive = new DriveInfo(destinationRootDir);

            return SourceFolder.GetReadableFileSize(destinationDrive.TotalFreeSpace);
        }

        /// <summary>
        /// Same as the destination variant, using the drive that holds the source path.
        /// </summary>
        public virtual string GetSourceDriveFreeSpace()
        {
            // Get just the root dir
            string sourceRootDir = Path.GetPathRoot(SourceFolder.Path);
            DriveInfo sourceDrive = new DriveInfo(sourceRootDir);

            return SourceFolder.GetReadableFileSize(sourceDrive.TotalFreeSpace);
        }

        /// <summary>
        /// Overwrites this instance's source and destination. Split uses the given delimiter, or the
        /// Delimiter property when none is given, and the destination is taken as given, without
        /// the source folder name appended.
        /// </summary>
        public virtual KeyValuePair<string, string> ToKeyValuePair(string folderPairString, string delimiter)
        {
            // An empty input yields a pair with null key and value and leaves this instance
            // unchanged.
            if (string.IsNullOrEmpty(folderPairString))
                return default(KeyValuePair<string, string>);

            if (string.IsNullOrEmpty(Delimiter))
                Delimiter = "|";

            // RemoveEmptyEntries means C:\A||D:\B with delimiter | still yields two parts. Parts
            // after the second are ignored.
            string[] folders = folderPairString.Split(new string[] { string.IsNullOrEmpty(delimiter) ? Delimiter : delimiter }, StringSplitOptions.RemoveEmptyEntries);

            // A single part, such as a string with no delimiter, also gives the default pair and
            // changes nothing.
            if (folders.Length < 2)
                return default(KeyValuePair<string, string>);

            // The new SourceFolder computes its FolderName now, from whether folders[0] exists on
            // disk at this moment.
            SourceFolder = new SourceFolder(folders[0]);
            DestinationFolder = folders[1];

            return ToKeyValuePair();
        }

        /// <summary>
        /// Returns null key and value when the source path, the destination or the delimiter is
        /// empty. Otherwise it returns source as key and destination as value.
        /// </summary>
        public virtual KeyValuePair<string, string> ToKeyValuePair()
        {
            if (string.IsNullOrEmpty(SourceFolder.Path)
                || string.IsNullOrEmpty(DestinationFolder)
                || string.IsNullOrEmpty(Delimiter))
            {
                return default(KeyValuePair<string, string>);
            }

            return new KeyValuePair<string, string>(SourceFolder.Path, DestinationFolder);
        }

        /// <summary>
        /// Produces C:\Games\Foo|D:\Store\Foo with both paths trimmed. Parsing that back keeps
        /// D:\Store\Foo as given, since the parser does not append the folder name again. An empty
        /// path falls back to the type name.
        /// </summary>
        public override string ToString()
        {
            if (string.IsNullOrEmpty(SourceFolder.Path)
                || string.IsNullOrEmpty(DestinationFolder))
            {
                return base.ToString();
            }

            if (string.IsNullOrEmpty(Delimiter))
                Delimiter = "|";

            return string.Format("{0}{1}{2}",
                SourceFolder.Path.Trim(),
                Delimiter,
                DestinationFolder.Trim());
        }

        #endregion
    }

    /// <summary>
    /// Describes one folder. FolderName is worked out once in the constructor and is not refreshed
    /// when Path is changed later. Size stays 0 until GetDirectorySize measures the tree.
    /// </summary>
    public class SourceFolder
    {
        #region Member Vars

        private string m_folderName;
        private string m_formattedSize;
        private string m_junctionPointTarget;
        private string m_path;
        private long m_size;
        #endregion

        #region Constructors

        public SourceFolder() : this(string.Empty) { }

        /// <summary>
        /// Path must be set before GetFolderName runs, because that method reads it.
        /// </summary>
        public SourceFolder(string path)
        {
            Path = path;
            JunctionPointTarget = string.Empty;
            FolderName = GetFolderName();
        }

        #endregion

        #region Properties

        public virtual string FolderName
        {
            get { return m_folderName; }
            set { m_folderName = value; }
        }

        public virtual string FormattedSize
        {
            get { return m_formattedSize; }
            set { m_formattedSize = value; }
        }

        public virtual string JunctionPointTarget
        {
            get { return m_junctionPointTarget; }
            set { m_junctionPointTarget = value; }
        }

        public virtual string Path
        {
            get { return m_path; }
            set { m_path = value; }
        }

        public virtual long Size
        {
            get { return m_size; }
            protected set { m_size = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Sums the lengths of every file in every subfolder. Files of 100 and 250 bytes in two
        /// levels give 350, which is also cached in Size. An empty path returns 0 without touching
        /// Size.
        /// </summary>
        protected internal virtual long GetDirectorySize()
        {
            if (string.IsNullOrEmpty(Path))
                return 0;

            Size = new DirectoryInfo(Path).GetFiles("*", SearchOption.AllDirectories).Sum(file => file.Length);
            return Size;
        }

        /// <summary>
        /// Returns the last path segment, Foo for C:\Games\Foo. It returns an empty string for an
        /// empty path or a folder that does not exist, and FolderPair then builds its destination
        /// without a subfolder.
        /// </summary>
        protected internal virtual string GetFolderName()
        {
            if (string.IsNullOrEmpty(Path))
                return string.Empty;

            if (!Directory.Exists(Path))
                return string.Empty;

            return new DirectoryInfo(Path).Name;
        }

        /// <summary>
        /// Uses the cached Size. While that is still 0, the overload below measures the tree.
        /// </summary>
        protected internal virtual string GetReadableFileSize()
        {
            return GetReadableFileSize(Size);
        }

        /// <summary>
        /// The result needs Path to be an existing folder even when formatting an unrelated number
        /// such as drive free space. A zero argument is swapped for the tree size, so an empty
        /// folder reports "0 bytes".
        /// </summary>
        protected internal virtual string GetReadableFileSize(long fileSize)
        {
            if (string.IsNullOrEmpty(Path))
                return string.Empty;

            if (!Directory.Exists(Path))
                return string.Empty;

            if (fileSize == 0)
                fileSize = GetDirectorySize();

            // Each unit is 1024 of the one below. For example, 1572864 bytes gives 1536 kilo, 1.5
            // mega and under 1 giga.
            double kilo = Convert.ToDouble(fileSize) / 1024;
            double mega = kilo / 1024;
            double giga = mega / 1024;
            double tera = giga / 1024;

            // Each following check overwrites the text, so the smallest unit whose value is at
            // least 1 wins. 1572864 bytes ends as "1.5 MB", and 500 bytes as "500 bytes". Values
            // are rounded to two places and formatted with the current culture.
            string size = string.Format("{0} TB", Math.Round(tera, 2));

            if (tera < 1)
                size = string.Format("{0} GB", Math.Round(giga, 2));

            if (giga < 1)
                size = string.Format("{0} MB", Math.Round(mega, 2));

            if (mega < 1)
                size = string.Format("{0} KB", Math.Round(kilo, 2));

            if (kilo < 1)
                size = string.Format("{0} bytes", fileSize);

            return size;
        }

        #endregion
    }
    #endregion
}
