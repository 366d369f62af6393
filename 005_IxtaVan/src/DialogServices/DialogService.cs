/*
 * Implements the plugin dialog service by forwarding to the desktop pages. Both ShowInputBox
 * overloads call InputTextPage.CreateInputBox, the second also passing a help link, and
 * ShowFileOutputBox calls FileOutputPage.Show; all results are returned unchanged.
 */
using IxtaVan.Core.Model;
using IxtaVan.Core.Services;
using IxtaVan.Desktop.Pages;

namespace DialogServices
{
    class DialogService : IDialogService
    {
        public InputTextResult ShowInputBox(string title, string description, string defaultText = null)
        {
           
            return InputTextPage.CreateInputBox(title, description, defaultText);
        }

        public FileOutputResult ShowFileOutputBox(string title,string path) { 
            return FileOutputPage.Show(title, path);
        }

        public InputTextResult ShowInputBox(string title, string description, string defaultText, string helpLink)
        {
            return InputTextPage.CreateInputBox(title, description, defaultText, helpLink);

        }
    }
}
