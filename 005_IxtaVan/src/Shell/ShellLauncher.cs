/*
 * Passes targets to the Windows shell. OpenTarget hands the string to Process.Start, which on .NET
 * Framework uses shell execution, so a file, folder or URL opens in its default handler.
 * RevealInExplorer opens Explorer with the given item selected.
 */
using IxtaVan.Core.Interfaces;
using IxtaVan.Core.Service.Storage;
using IxtaVan.Desktop.Commands;
using IxtaVan.Desktop.Controls;
using IxtaVan.Desktop.Controls.Update;
using IxtaVan.Desktop.Model;
using IxtaVan.Desktop.Service.Storage;
using IxtaVan.Desktop.OneClickDeployment;
using IxtaVan.Desktop.ViewModels;
using ShapeGroups;
using TorriTro.OneScreen.DataType;
using PresentationLib;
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
            Process.Start(target);
        }
        public static void RevealInExplorer(string path)
        {
            var process = new Process();
            process.StartInfo.FileName = "explorer";
            // Quotes are stripped from the path so it cannot close the surrounding quotes early. A
            // null path yields an empty quoted argument.
            process.StartInfo.Arguments = "/select,\"" + path?.Replace("\"", string.Empty) + "\"";
            process.Start();
        }
    }
}
