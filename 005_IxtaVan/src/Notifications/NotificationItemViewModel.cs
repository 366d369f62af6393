/*
 * Represents one notification entry with a title and a data context. Construction starts a 2000 ms
 * DispatcherTimer, and each tick runs the close command set by the owner, then stops the timer.
 * With no command set, a tick does nothing and the timer fires again.
 */
using System;
using System.Windows.Input;
using System.Windows.Threading;
using IxtaVan.Desktop.ViewModels;

namespace Notifications
{
    /// <summary>
    /// 每一个消息条视图模型
    /// </summary>
    internal class NotificationItemViewModel : BaseViewModel
    {
        private ICommand _closeButtonCommand;
        private DispatcherTimer _timer;

        public ICommand GetCloseCommand() => _closeButtonCommand;
        public void SetCloseCommand(ICommand command) => _closeButtonCommand = command;

        public string Title { get; set; }
        public object DataContext { get; private set; }
        public NotificationItemViewModel(object dataContext)
        {
            DataContext=dataContext;
            // Ticks run on the dispatcher of the thread that creates the item.
            _timer = new DispatcherTimer();
            _timer.Interval = TimeSpan.FromMilliseconds(2000);
            _timer.Tick += ReturnOriginal;
            _timer.Start();
        }

        private void ReturnOriginal(object sender, EventArgs e)
        {
            if (GetCloseCommand() != null)
            {
                GetCloseCommand().Execute(null);
                _timer.Stop();
            }
        }
    }
}
