/*
 * Hosts the user centre's five pages and switches between them by tag, using either a button click
 * or a UserCenterEventArgs message sent with this control's token. The constructor loads the XAML,
 * registers each page with the ViewLocator, maps each tag to a Goto_ method and shows Home first.
 * It then subscribes to the messenger and adds an instance click handler. Both entry points end
 * in CommandActor.Execute, so a tag picks the same page whether it comes from a button's Tag or
 * from a Nav message's Content. Info and Error messages go to the toast container instead.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using IxtaVan.Desktop.Messages.UserCenter;
using IxtaVan.Desktop.Utils;
using CommunityToolkit.Mvvm.Messaging;

namespace IxtaVan.Desktop.UserControls.UserCenter
{
    /// <summary>
    /// UserCenterUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class UserCenterUserControl : UserControl, IRecipient<UserCenterEventArgs>
    {
        /// <summary>
        /// Pages of the user centre. InitViewLocator ties each one to a child control.
        /// </summary>
        public enum ViewEnum
        {
            Home,
            Pro,
            Account,
            Task,
            ClientService
        }

        /// <summary>
        /// Senders must pass this token with a UserCenterEventArgs for this control to receive it,
        /// because the messenger registration below uses it.
        /// </summary>
        public static readonly string RecipientMVVMTKToken= "UserCenterUserControlE053B85E-B73B-485F-9609-EBFEFDB00EA5";

        /// <summary>
        /// A button's Tag or a Nav message's Content must equal one of these strings. For example,
        /// GotoProTag runs Goto_Pro and shows the Pro page.
        /// </summary>
        public static readonly string GotoHomeTag = "GotoHomeTag";
        public static readonly string GotoProTag = "GotoProTag";
        public static readonly string GotoAccountTag = "GotoAccountTag";
        public static readonly string GotoTaskTag = "GotoTaskTag";
        public static readonly string GotoClinetService = "GotoClinetService";

        private readonly CommandActor _commandActor = new();
        private readonly ViewLocator<ViewEnum> _viewLocator = new();

        public UserCenterUserControl()
        {
            InitializeComponent();
            InitViewLocator();
            RegisterCommands();
            _viewLocator.SetView(ViewEnum.Home);

            // WeakReferenceMessenger holds the recipient weakly, so this subscription does not
            // keep the control alive. Messages sent without this token never reach Receive.
            WeakReferenceMessenger.Default.Register<UserCenterEventArgs,string?>(this,RecipientMVVMTKToken);

            // The handler is added to this instance on Button.ClickEvent, so
            // clicks that bubble from any button inside reach UserControl_Click.
            this.AddHandler(Button.ClickEvent,new RoutedEventHandler(UserControl_Click));
        }

        private void UserControl_Click(object sender, RoutedEventArgs e)
        {
            // Only ButtonBase sources are handled. A Tag that is not a string becomes null before
            // it is passed to Execute.
            if (e.OriginalSource is ButtonBase button)
            {
                string? tag = button.Tag as string;
                _commandActor.Execute(tag);
            }
        }

        private void InitViewLocator()
        {
            _viewLocator.Add(ViewEnum.Home, this.PART_Home);
            _viewLocator.Add(ViewEnum.Pro, this.PART_Pro);
            _viewLocator.Add(ViewEnum.Account,this.PART_Account);
            _viewLocator.Add(ViewEnum.Task,this.PART_Task);
            _viewLocator.Add(ViewEnum.ClientService, PART_ClientService);
        }

        private void RegisterCommands()
        {
            _commandActor.Add(GotoHomeTag, Goto_Home);
            _commandActor.Add(GotoProTag, Goto_Pro);
            _commandActor.Add(GotoAccountTag, Goto_Account);
            _commandActor.Add(GotoTaskTag, Goto_Task);
            _commandActor.Add(GotoClinetService, Goto_ClinetService);
        }

        /// <summary>
        /// A Nav message goes through the same tag table as clicks. Info and Error go to the toast,
        /// which sits above the pages at ZIndex 1.
        /// </summary>
        public void Receive(UserCenterEventArgs message)
        {
            if (message == null) return;
            switch (message.Type)
            {
                case UserCenterEventArgs.ArgType.Nav:
                    string? tag = message.Content;
                    _commandActor.Execute(tag);
                    break;

                case UserCenterEventArgs.ArgType.Info:
                    PART_ToastContainer.DisplayInfo(message.Title, message.Content);
                    break;

                case UserCenterEventArgs.ArgType.Error:
                    PART_ToastContainer.DisplayError(message.Title, message.Content);
                    break;

                default:
                    break;
            }
        }

        private void Goto_Home()
        {
            _viewLocator.SetView(ViewEnum.Home);
        }

        private void Goto_Pro()
        {
            _viewLocator.SetView(ViewEnum.Pro);
        }

        private void Goto_Account()
        {
            _viewLocator.SetView(ViewEnum.Account);
        }

        private void Goto_Task()
        {
            _viewLocator.SetView(ViewEnum.Task);  
        }

        private void Goto_ClinetService() 
        {
            _viewLocator.SetView(ViewEnum.ClientService);
        }
    }
}
