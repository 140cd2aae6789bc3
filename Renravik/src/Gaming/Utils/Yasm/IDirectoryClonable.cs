using System.Windows.Forms;

namespace Renravik.Gaming.Utils.Yasm
{
    public interface IDirectoryClonable
    {
        /// <summary>
        /// Takes no arguments, so the source and destination must come from the implementer's own
        /// state.
        /// </summary>
        void Clone();
    } //*** END interface IDirectoryClonable
} //*** END namespace
