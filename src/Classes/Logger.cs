using System;
using System.IO;

namespace Duplicate_File_Lord.Classes
{
    /// <summary>
    /// Appends lines to Data\log.txt under the current directory, the file that MainWindow empties
    /// at load and LogViewer shows.
    /// </summary>
    class Logger
    {
        /// <summary>
        /// BWList logs from four threads at once, so the appends take turns.
        /// </summary>
        private static readonly object fileLock = new object();

        /// <summary>
        /// Called from catch blocks, so a failed write is dropped instead of thrown.
        /// </summary>
        public void AppendLog(string text)
        {
            try
            {
                lock (fileLock)
                {
                    File.AppendAllText(Environment.CurrentDirectory + @"\Data\log.txt", DateTime.Now + " " + text + Environment.NewLine);
                }
            }
            catch
            {
            }
        }
    }
} // end of namespace
