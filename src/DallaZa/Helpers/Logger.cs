/*
 * Writes timestamped lines to one log file per Logger instance, named from the product and the
 * time the logger was created, and lets the user save a copy of the newest log. Each line opens
 * the file, appends to it and closes it again inside a lock that the copy in ShowLastFile also
 * takes. When enabled is false nothing is written, but ShowLastFile still offers whatever file is
 * newest. Failures while logging are swallowed, so logging never throws to its caller.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace DallaZa
{
    // One log file per session in the given folder ("<product>_<date>.log"); the worker thread logs too, hence the lock.
    public class Logger : IDisposable
    {
        private readonly object sync = new object();
        private readonly string folder;
        private readonly string productName;
        private readonly string filePath;
        private readonly bool enabled;

        public Logger(string folder, string productName, string version, bool enabled)
        {
            this.folder = folder;
            this.productName = productName;
            this.enabled = enabled;
            // The name is precise only to the second, so two loggers created in the same second
            // write to one file.
            filePath = Path.Combine(folder, string.Format("{0}_{1:yyyy-MM-dd_HH-mm-ss}.log", productName, DateTime.Now));
            AddMessage(string.Format("{0} {1} log started", productName, version));
        }

        public void AddMessage(string message)
        {
            if (!enabled) return;
            lock (sync)
            {
                try
                {
                    // This does nothing when the folder exists, and it recreates the folder if it
                    // was deleted during the session.
                    Directory.CreateDirectory(folder);
                    // Invariant culture keeps the timestamp digits and separators the same in
                    // every locale; the bracketed number is the managed thread id.
                    File.AppendAllText(filePath, string.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2}{3}",
                        DateTime.Now, System.Threading.Thread.CurrentThread.ManagedThreadId, message, Environment.NewLine));
                }
                catch (Exception) { }
            }
        }

        public void AddException(string where, Exception ex)
        {
            AddMessage(string.Format("EXCEPTION in {0}: {1}", where, ex));
        }

        public void ShowLastFile()
        {
            try
            {
                // The newest file is chosen by last write time, not by name, so it can belong to
                // another session that wrote more recently.
                string lastFile = Directory.Exists(folder)
                    ? new DirectoryInfo(folder).GetFiles(productName + "_*.log").OrderByDescending(f => f.LastWriteTimeUtc).Select(f => f.FullName).FirstOrDefault()
                    : null;
                if (lastFile == null) return;

                using (SaveFileDialog dialog = new SaveFileDialog())
                {
                    dialog.Title = strings.ButtonSaveLog;
                    dialog.FileName = Path.GetFileName(lastFile);
                    dialog.Filter = "Log (*.log)|*.log";
                    if (dialog.ShowDialog() != DialogResult.OK) return;
                    lock (sync)
                    {
                        // The lock stops lines from being appended during the copy; overwriting is
                        // allowed because the save dialog asks before replacing a file by default.
                        File.Copy(lastFile, dialog.FileName, true);
                    }
                }
            }
            catch (Exception ex)
            {
                // An error from the dialog or the copy is written into the log itself.
                AddException("Logger.ShowLastFile", ex);
            }
        }

        // nothing stays open between two lines: the file is appended line by line
        public void Dispose()
        {
            AddMessage("log closed");
        }
    }
}
