/*
 * Holds the password-reset form: phone, verification code, new password and its confirmation. A
 * plain flag starts false and is set true only by the request-code command. Confirm raises an
 * empty LoginUserEventArgs to the login control's recipient token only once that flag is set,
 * while back-to-login raises the same message unconditionally, so the code must be requested
 * before confirming has any effect.
 */
using System.Windows;
using System.Windows.Input;
using IxtaVan.Desktop.Messages.User;
using IxtaVan.Desktop.UserControls.User;
using IxtaVan.Desktop.ViewModels;
using CommunityToolkit.Mvvm.Input;

namespace PasswordRecovery
{
    internal class PasswordRecoveryViewModel:BaseViewModel
    {
        #region ---------------------------字段和属性---------------------------

        private string _phone;
        /// <summary>
        /// 手机号
        /// </summary>
        public string Phone
        {
            get => _phone;
            set
            {
                SetProperty(ref _phone, value);
            }
        }

        private string _checkCode;
        /// <summary>
        /// 验证码
        /// </summary>
        public string CheckCode
        {
            get => _checkCode;
            set
            {
                SetProperty(ref _checkCode, value);
            }
        }
        private string _newPassword;
        /// <summary>
        /// 新密码
        /// </summary>
        public string NewPassword
        {
            get => _newPassword;
            set
            {
                SetProperty(ref _newPassword, value);
            }
        }

        private string _checkPassword;
        /// <summary>
        /// 确认密码
        /// </summary>
        public string CheckPassword
        {
            get => _checkPassword;
            set
            {
                SetProperty(ref _checkPassword, value);
            }
        }

        private bool _isCheckCodeChecked;
        /// <summary>
        /// 验证码是否被选中
        /// </summary>
        public bool IsCheckCodeChecked
        {
            get => _isCheckCodeChecked;
            // Writes the field without SetProperty, so changing this flag raises no change
            // notification.
            set { _isCheckCodeChecked = value; }
        }

        /// <summary>
        /// The back and confirm commands are exposed through get/set method pairs, while
        /// RequestCheckCodeCommand is a property.
        /// </summary>
        private ICommand _backToLoginCommand;
        public ICommand GetBackToLoginCommand() => _backToLoginCommand;
        public void SetBackToLoginCommand(ICommand command) => _backToLoginCommand = command;

        public ICommand RequestCheckCodeCommand { get; set; }

        private ICommand _confirmCommand;
        public ICommand GetConfirmCommand() => _confirmCommand;
        public void SetConfirmCommand(ICommand command) => _confirmCommand = command;
        #endregion

        public PasswordRecoveryViewModel()
        {
            IsCheckCodeChecked = false;

            SetBackToLoginCommand(new RelayCommand(CancelReset));
            RequestCheckCodeCommand = new RelayCommand(RequestCheckCode);
            SetConfirmCommand(new RelayCommand(ConfirmReset));
        }

        private void RequestCheckCode()
        {
            // Setting the flag is the only effect; nothing else is sent from here.
            IsCheckCodeChecked = true;
        }

        private void ConfirmReset()
        {
            // Only the flag gates the message; the phone, code and password fields are not read.
            if (IsCheckCodeChecked)
            {
                var mes = new LoginUserEventArgs();
                mes.Raise(LoginUserControl.RecipientMVVMTKToken);
            }
        }

        private void CancelReset()
        {
            // Sends the same argument-less message as a confirmed reset.
            var mes = new LoginUserEventArgs();
            mes.Raise(LoginUserControl.RecipientMVVMTKToken);
        }
    }
}
