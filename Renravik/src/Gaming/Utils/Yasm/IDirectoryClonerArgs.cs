/*
 * Describes the input a directory clone needs: one SourceFolder and a destination folder path,
 * both settable.
 */
using System.Windows.Forms;

namespace Renravik.Gaming.Utils.Yasm
{
    public interface IDirectoryClonerArgs
    {
        string DestinationFolder { get; set; }
        SourceFolder SourceFolder { get; set; }

    } //*** END interface IDirectoryClonerArgs
} //*** END namespace
