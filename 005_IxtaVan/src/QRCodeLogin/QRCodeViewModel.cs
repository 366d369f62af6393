/*
 * Exposes one command that raises an info-type LoginUserEventArgs, with a title and content text,
 * to the login control's recipient token; no QR image is produced here.
 */
using System;
using System.Windows;
using System.Windows.Input;
using IxtaVan.Desktop.Messages.User;
using IxtaVan.Desktop.UserControls.User;
using IxtaVan.Desktop.ViewModels;
using CommunityToolkit.Mvvm.Input;

namespace QRCodeLogin
{
    internal class QRCodeViewModel:BaseViewModel
    {
        public ICommand RefreshQRCodeCommand{ get;private set; }

        public QRCodeViewModel()
        {
            RefreshQRCodeCommand = new RelayCommand(RefreshQRCode);
        }

        private void RefreshQRCode()
        {
            var mes = new LoginUserEventArgs()
            {
                Title = "刷新二维码",
                Content = "接口对接中",
                Type = LoginUserEventArgs.ArgType.Info
            };
            mes.Raise(LoginUserControl.RecipientMVVMTKToken);
        }
    }
}
