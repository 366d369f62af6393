/*
 * Passes targets to the Windows shell. OpenTarget starts the string with shell execution, so a
 * file, folder or URL opens in its default handler.
 * RevealInExplorer opens Explorer with the given item selected.
 */
using System.Diagnostics;

namespace Shell
{
    /// <summary>
    /// Opens files, folders and links through the Windows shell.
    /// </summary>
    internal static class ShellLauncher
    {
        public static void OpenTarget(string target)
        {
            Process.Start(new ProcessStartInfo(target) { UseShellExecute = true });
        }
        public static void RevealInExplorer(string path)
        {
            using (var process = new Process())
            {
                process.StartInfo.FileName = "explorer";
                // Quotes are stripped from the path so it cannot close the surrounding quotes early. A
                // null path yields an empty quoted argument.
                process.StartInfo.Arguments = "/select,\"" + path?.Replace("\"", string.Empty) + "\"";
                process.Start();
            }
        }
    }
}
