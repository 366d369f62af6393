/*
 * Hosts the sign-in dialog's pages and routes button clicks and incoming LoginUserEventArgs
 * messages through one table that maps tags to actions. Clicks bubble up from any ButtonBase
 * inside the control, and the button's Tag string picks the action; a Nav message carries the same
 * kind of tag in its Content. Each Goto_ action asks the ViewLocator to switch to one of the three
 * registered grids, while Info and Error messages show a toast instead. The constructor fills the
 * locator and the command table before it selects the Main page.
 */
namespace IxtaVan.Desktop.UserControls.User;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using IxtaVan.Desktop.Messages.User;
using IxtaVan.Desktop.Utils;
using CommunityToolkit.Mvvm.Messaging;
using IxtaVan.Core.Attributes;
using IxtaVan.Desktop.ViewModels.User;

[DialogTitle("登录")]
public partial class LoginUserControl : UserControl, IRecipient<LoginUserEventArgs>
{
    /// <summary>
    /// Pages the dialog can name. Only Main, Problem and ForgotPassword are given a grid in
    /// InitViewLocator.
    /// </summary>
    public enum ViewEnum
    {
        Main,
        Problem,
        ForgotPassword,
        PhoneInvalid,
        Other
    }

    public static readonly string RecipientMVVMTKToken= "LoginUserControl996D8C0D-8755-45A3-8526-1312CC669B63";

    /// <summary>
    /// A tag is placed in a button's Tag or in a Nav message's Content, and RegisterCommands maps
    /// it to an action.
    /// </summary>
    public static readonly string GotoMainTag = "GotoMainTag";
    public static readonly string GotoProblemTag = "GotoProblemTag";
    public static readonly string ForgotPasswordTag = "ForgotPasswordTag";
    public static readonly string PhoneInvalidTag = "PhoneInvalidTag";
    public static readonly string OtherTag = "OtherTag";

    private readonly CommandActor _commandActor = new();
    private readonly ViewLocator<ViewEnum> _viewLocator = new();

    public LoginUserControl()
    {
        InitializeComponent();
        // InitializeComponent assigns the PART_ fields, so it must run before InitViewLocator
        // reads them.
        InitViewLocator();
        RegisterCommands();
        _viewLocator.SetView(ViewEnum.Main);
    }

    private void InitViewLocator()
    {
        _viewLocator.Add(ViewEnum.Main, this.PART_MainGrid);
        _viewLocator.Add(ViewEnum.Problem, this.PART_ProblemGrid);
        _viewLocator.Add(ViewEnum.ForgotPassword,this.PART_ForgotPassword);
    }

    private void RegisterCommands()
    {
        _commandActor.Add(GotoMainTag,Goto_Main);
        _commandActor.Add(GotoProblemTag,Goto_Problem);
        _commandActor.Add(ForgotPasswordTag, Goto_ForgotPassword);
        // These two tags are registered with empty actions, so they are accepted but change no
        // page.
        _commandActor.Add(PhoneInvalidTag,()=> { });
        _commandActor.Add(OtherTag,()=> { });
    }
    
    /// <summary>
    /// A Nav message reuses the click path by running the tag held in Content. Info and Error pass
    /// Title and Content to the toast container, which sits above the pages at ZIndex 1.
    /// </summary>
    public void Receive(LoginUserEventArgs message)
    {
        if (message == null) return;
        switch (message.Type)
        {
            case LoginUserEventArgs.ArgType.Nav:
                string? tag = message.Content;
                _commandActor.Execute(tag);
                break;

            case LoginUserEventArgs.ArgType.Info:
                PART_ToastContainer.DisplayInfo(message.Title, message.Content);
                break;

            case LoginUserEventArgs.ArgType.Error:
                PART_ToastContainer.DisplayError(message.Title, message.Content);
                break;

            default:
                break;
        }
    }

    private void Goto_Main()
    {
        _viewLocator.SetView(ViewEnum.Main);
    }

    private void Goto_Problem()
    {
        _viewLocator.SetView(ViewEnum.Problem);
    }

    // 点击显示忘记密码界面
    private void Goto_ForgotPassword() 
    {
        _viewLocator.SetView(ViewEnum.ForgotPassword);
    }

    private void UserControl_Click(object sender, RoutedEventArgs e)
    {
        // The XAML attaches this handler to the whole control, so OriginalSource is the button
        // that was actually clicked inside it. A button whose Tag is not a string gives a null
        // tag.
        if (e.OriginalSource is ButtonBase button)
        {
            string? tag = button.Tag as string;
            _commandActor.Execute(tag);
        }
    }
}
