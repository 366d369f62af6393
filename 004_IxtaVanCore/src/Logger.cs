/*
 * The program's log: each call appends one timestamped, levelled line to a text file under the
 * user's application data folder (DORLATRA/log.txt), from any thread. Logging never throws.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace IxtaVan.Core
{
    /// <summary>
    /// All four level methods go through Write, so adding a level means adding one more one-line
    /// wrapper with its own tag.
    /// </summary>
    public static class Logger
    {
        /// <summary>
        /// Serializes this process's writes, clears and file creation so lines from different
        /// threads are not interleaved; it does nothing for other processes writing the same file.
        /// </summary>
        private static readonly object _lock = new object();

        public static string FilePath { get; } = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "DORLATRA", "log.txt");

        public static void Error(string message) => Write("ERROR", message);

        public static void Warn(string message) => Write("WARN", message);

        public static void Info(string message) => Write("INFO", message);

        public static void Trace(string message) => Write("TRACE", message);

        /// <summary>
        /// Each line reads like "2024-01-02 03:04:05.678 [WARN] message" in local time.
        /// </summary>
        private static void Write(string level, string message)
        {
            try
            {
                lock (_lock)
                {
                    // The folder is created on every call, so the log still works after the folder
                    // has been deleted; CreateDirectory does nothing when it already exists.
                    Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                    File.AppendAllText(FilePath, $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} [{level}] {message}{Environment.NewLine}");
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>Opens the log file with the shell's default program.</summary>
        public static void OpenFile()
        {
            try
            {
                lock (_lock)
                {
                    if (!File.Exists(FilePath))
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                        File.WriteAllText(FilePath, string.Empty);
                    }
                }
                // Launched outside the lock so a slow shell start does not hold up writers;
                // UseShellExecute makes the path open with its associated program.
                Process.Start(new ProcessStartInfo(FilePath) { UseShellExecute = true });
            }
            catch (Exception)
            {
            }
        }

        /// <summary>Empties the log file.</summary>
        public static void Clear()
        {
            try
            {
                lock (_lock)
                {
                    // Clearing only empties an existing file and never creates one.
                    if (File.Exists(FilePath))
                    {
                        File.WriteAllText(FilePath, string.Empty);
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
