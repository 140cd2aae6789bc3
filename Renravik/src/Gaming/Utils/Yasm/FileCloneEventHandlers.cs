/*
 * Declares the handler signatures for clone task start, task completion, job completion and
 * errors; the first three take DirectoryCloneEventArgs, errors take FileCloneErrorEventArgs.
 */
namespace Renravik.Gaming.Utils.Yasm
{
    public delegate void FileCloneTaskStartedEventHandler(object sender, DirectoryCloneEventArgs e);
    public delegate void FileCloneTaskCompletedEventHandler(object sender, DirectoryCloneEventArgs e);

    public delegate void FileCloneJobCompletedEventHandler(object sender, DirectoryCloneEventArgs e);
    public delegate void FileCloneErrorEventHandler(object sender, FileCloneErrorEventArgs e);
} //*** END namespace
