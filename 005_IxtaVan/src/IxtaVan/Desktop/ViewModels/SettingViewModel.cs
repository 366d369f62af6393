/*
 * Holds the user ID and name in plain properties whose setters raise no event. The constructor
 * also builds a separate Setting with a fixed user name in temp, which these properties never
 * read.
 */
using IxtaVan.Core.Plugin;
using IxtaVan.Desktop.Models;

namespace IxtaVan.Desktop.ViewModels;

public class SettingViewModel : BaseViewModel, ISetting
{
    ISetting temp;

    string ID_private;
    string userName_private;
    
    public string ID
    {
        get => ID_private;
        set => ID_private = value;
    }

    public string UserName
    {
        get => userName_private;
        set => userName_private = value;
    }

    public SettingViewModel()
    {
        temp = new Setting() { UserName = "galdemex" };
    }
}
