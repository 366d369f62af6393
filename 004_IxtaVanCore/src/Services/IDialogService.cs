/*
 * Dialog contract that returns results from a file output box and from text input boxes,
 * optionally with a help link and default text.
 */
namespace IxtaVan.Core.Services;

public interface IDialogService
{
    Model.FileOutputResult ShowFileOutputBox(string name, string ext);

    Model.InputTextResult ShowInputBox(string title, string content, string? defaultContent = null);

    Model.InputTextResult ShowInputBox(string title, string content, string? helpLink, string? defaultContent);
}
