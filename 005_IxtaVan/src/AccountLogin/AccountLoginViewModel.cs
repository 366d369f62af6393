/*
 * Holds the login form's state: name, account, password and verification-code text, plus two
 * Visibility values that decide which input box is shown. The constructor seeds the account,
 * builds three relay commands and starts in verification-code mode. The toggle command switches to
 * the password box, and the other command switches back and posts an info message through
 * WindowService. Login works out the current mode from which box is visible, posts an info
 * message, logs only whether each input is empty, and writes a trace line in password mode.
 */
using System.Windows;
using System.Windows.Input;
using IxtaVan.Desktop.Messages.User;
using IxtaVan.Desktop.Service;
using IxtaVan.Desktop.UserControls.User;
using IxtaVan.Desktop.ViewModels;
using IxtaVan.Core;
using CommunityToolkit.Mvvm.Input;

namespace AccountLogin
{
    internal class AccountLoginViewModel : BaseViewModel
    {
        #region ---------------------------字段和属性---------------------------
        private string _name;
        /// <summary>
        /// 用户名
        /// </summary>
        public string Name
        {
            get => _name;
            set
            {
                SetProperty(ref _name, value);
            }
        }

        private string _account;
        /// <summary>
        /// 帐户
        /// </summary>
        public string Account
        {
            get => _account;
            set
            {
                SetProperty(ref _account, value);
            }
        }

        private string _password;
        /// <summary>
        /// 密码
        /// </summary>
        public string Password
        {
            get => _password;
            set
            {
                SetProperty(ref _password, value);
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

        /// <summary>
        /// SwitchTextBox sets this and CheckCodeVisibility as an opposite pair; together they are
        /// the only record of which login mode is active.
        /// </summary>
        private Visibility _passwordVisibility;
        /// <summary>
        /// 密码可见性
        /// </summary>
        public Visibility PasswordVisibility
        {
            get => _passwordVisibility;
            set
            {
                SetProperty(ref _passwordVisibility, value);
            }
        }

        private Visibility _checkCodeVisibility;
        /// <summary>
        /// 验证码可见性
        /// </summary>
        public Visibility CheckCodeVisibility
        {
            get => _checkCodeVisibility;
            set
            {
                SetProperty(ref _checkCodeVisibility, value);
            }
        }
        /// <summary>
        /// A mode is never stored in a field; GetShowTextBox rebuilds it from PasswordVisibility
        /// each time Login runs.
        /// </summary>
        private enum LoginMode
        {
            Password,
            CheckCode
        }

        /// <summary>
        /// Reached only through GetToggleVisibilityCommand; running it shows the password box and
        /// hides the code box.
        /// </summary>
        private ICommand _toggleVisibilityCommand;
        public ICommand GetToggleVisibilityCommand() => _toggleVisibilityCommand;
        private void SetToggleVisibilityCommand(ICommand command) => _toggleVisibilityCommand = command;

        public ICommand SwitchToCheckCodeTextBoxCommand { get; private set; }
        public ICommand LoginCommand { get; private set; }
        #endregion

        public AccountLoginViewModel()
        {
            _account = "123456789";
            // The fields are written directly, so no change notification fires here; the visible
            // state comes from the SwitchTextBox call at the end.
            _passwordVisibility = Visibility.Collapsed;
            _checkCodeVisibility = Visibility.Collapsed;
            SetToggleVisibilityCommand(new RelayCommand(SwitchToPasswordTextBox));
            SwitchToCheckCodeTextBoxCommand = new RelayCommand(SwitchToCheckCodeTextBox);
            LoginCommand = new RelayCommand(Login);

            // Starts in verification-code mode: PasswordVisibility stays Collapsed and only
            // CheckCodeVisibility changes, to Visible, so only it raises a change notification.
            SwitchTextBox(LoginMode.CheckCode);
        }

        /// <summary>
        /// 切换要显示的文本框
        /// </summary>
        /// <param name="c"></param>
        private void SwitchTextBox(LoginMode c)
        {
            // Any mode other than CheckCode falls to the password branch.
            if (c == LoginMode.CheckCode)
            {
                PasswordVisibility = Visibility.Collapsed;
                CheckCodeVisibility = Visibility.Visible;
            }
            else
            {
                PasswordVisibility = Visibility.Visible;
                CheckCodeVisibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 获取当前显示的文本框
        /// </summary>
        /// <returns></returns>
        private LoginMode GetShowTextBox()
        {
            // Only Visible counts as password mode, so Collapsed or Hidden both read as CheckCode;
            // right after construction this returns CheckCode.
            if (PasswordVisibility == Visibility.Visible) return LoginMode.Password;
            else return LoginMode.CheckCode;
        }

        private void SwitchToPasswordTextBox()
        {
            SwitchTextBox(LoginMode.Password);
        }
        private void SwitchToCheckCodeTextBox()
        {
            SwitchTextBox(LoginMode.CheckCode);
            WindowService.SendInfo("AccountLoginViewModel.SwitchToCheckCodeTextBox: 此时待发送验证码");
        }
        private void Login()
        {
            WindowService.SendInfo("AccountLoginViewModel.Login: 此时待发送登录信息，并且等待回调");
            var tmp = GetShowTextBox();
            // Masks the values: each becomes "<empty>" when null or empty and "***" otherwise, so
            // Password "abc" with CheckCode null logs "password *** checkcode <empty>".
            Logger.Info($"AccountLoginViewModel.Login: password {(string.IsNullOrEmpty(Password) ? "<empty>" : "***")} checkcode {(string.IsNullOrEmpty(CheckCode) ? "<empty>" : "***")}");
            switch (tmp)
            {
                case LoginMode.Password:
                    Logger.Trace($"AccountLoginViewModel.SwitchToCheckCodeTextBox: password");
                    break;
                // Code mode takes no step after the log line.
                case LoginMode.CheckCode:
                    break;
                default:
                        break;
            }
        }
    }
}
