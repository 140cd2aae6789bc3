using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace Renravik.Monitor.Core.Utilities
{
    /// <summary>
    /// A junction point is a directory symbolic link here: a link at one path that resolves to a
    /// folder elsewhere, made and removed through libc.
    /// </summary>
    public static class JunctionPoint
    {
        #region Native Methods

        [DllImport("libc", SetLastError = true)]
        private static extern int symlink(string target, string linkPath);

        [DllImport("libc", SetLastError = true)]
        private static extern IntPtr readlink(string path, byte[] buffer, IntPtr size);

        [DllImport("libc", SetLastError = true)]
        private static extern int unlink(string path);

        #endregion

        #region Methods

        /// <summary>
        /// Makes a link at junctionPath that resolves to targetDir. With overwrite set, a link
        /// already at junctionPath is replaced; otherwise, or when a plain folder is there, it
        /// throws.
        /// </summary>
        public static void Create(string junctionPath, string targetDir, bool overwrite)
        {
            if (overwrite && Exists(junctionPath))
                Delete(junctionPath);

            if (symlink(Path.GetFullPath(targetDir), junctionPath) != 0)
                throw new IOException(string.Format("Unable to create junction point '{0}' -> '{1}' (errno {2}).",
                    junctionPath, targetDir, Marshal.GetLastWin32Error()));
        }

        /// <summary>
        /// Removes the link itself. A plain folder is refused, so a target's files are never
        /// touched.
        /// </summary>
        public static void Delete(string junctionPath)
        {
            if (unlink(junctionPath) != 0)
                throw new IOException(string.Format("Unable to delete junction point '{0}' (errno {1}).",
                    junctionPath, Marshal.GetLastWin32Error()));
        }

        /// <summary>
        /// True only for a link to a folder; a plain folder or a missing path is not a junction.
        /// </summary>
        public static bool Exists(string path)
        {
            DirectoryInfo info = new DirectoryInfo(path);

            return info.Exists && (info.Attributes & FileAttributes.ReparsePoint) == FileAttributes.ReparsePoint;
        }

        /// <summary>
        /// The path the link points to. Throws when path is not a link.
        /// </summary>
        public static string GetTarget(string junctionPath)
        {
            byte[] buffer = new byte[4096];
            long length = readlink(junctionPath, buffer, new IntPtr(buffer.Length)).ToInt64();

            if (length < 0)
                throw new IOException(string.Format("Path is not a junction point: '{0}' (errno {1}).",
                    junctionPath, Marshal.GetLastWin32Error()));

            return Encoding.UTF8.GetString(buffer, 0, (int)length);
        }

        #endregion
    }
}
