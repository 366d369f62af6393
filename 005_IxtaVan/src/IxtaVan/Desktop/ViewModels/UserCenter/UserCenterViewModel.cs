/*
 * Holds the user profile shown in the user center: id, name, avatar URI, member flag, password
 * flag, phone number and WeChat name, each raising change notification through SetProperty.
 * Nothing in this class fills these values, so whoever creates it must set them. The constructor
 * wires three relay commands to the modify methods, whose bodies are empty, so running any of them
 * changes no state.
 */
using System;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;

namespace IxtaVan.Desktop.ViewModels.UserCenter
{
    public class UserCenterViewModel: BaseViewModel
    {
        #region -----------------------------字段和属性-----------------------

        private string _uid;
        /// <summary>
        /// 用户ID
        /// </summary>
        public string UID
        {
            get => _uid;
            set
            {
                SetProperty(ref _uid, value);
            }
        }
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
        private Uri _avatar;
        /// <summary>
        /// 头像
        /// </summary>
        public Uri Avatar
        {
            get => _avatar;
            set
            {
                SetProperty(ref _avatar, value);
            }
        }
        /// <summary>
        /// Only stored; no logic in this class depends on it.
        /// </summary>
        private bool _isMember;
        /// <summary>
        /// 是否为会员
        /// </summary>
        public bool IsMember
        {
            get => _isMember;
            set
            {
                SetProperty(ref _isMember, value);
            }
        }
        /// <summary>
        /// Only stored; nothing here reads it to choose between changing and adding a password.
        /// </summary>
        private bool _isPasswordIsNull;
        /// <summary>
        /// 是否密码是默认的
        /// </summary>
        public bool IsPasswordIsNull
        {
            get => _isPasswordIsNull;
            set
            {
                SetProperty(ref _isPasswordIsNull, value);
            }
        }
        private string _phoneNumber;
        /// <summary>
        /// 手机号
        /// </summary>
        public string PhoneNumber
        {
            get => _phoneNumber;
            set
            {
                SetProperty(ref _phoneNumber , value);
            }
        }
        private string _weixinName;
        /// <summary>
        /// 微信账号
        /// </summary>
        public string WeixinName
        {
            get => _weixinName;
            set
            {
                SetProperty(ref _weixinName , value);
            }
        }

        /// <summary>
        /// 修改密码或者添加密码（密码为null说明还没有设置）的命令
        /// </summary>
        public ICommand ModifyPasswordCommand { get; private set; }
        /// <summary>
        /// 修改手机号或者添加手机号（手机号为null说明还没有设置）的命令
        /// </summary>
        public ICommand ModifyPhoneCommand { get; private set; }
        /// <summary>
        /// 修改微信账号或者添加微信账号（微信账号为null说明还没有设置）的命令
        /// </summary>
        public ICommand ModifyWeixinCommand { get; private set; }

        #endregion

        /// <summary>
        /// The commands are built without a can-execute check, so they can always run, even before
        /// any profile field is set.
        /// </summary>
        public UserCenterViewModel()
        {
            ModifyPasswordCommand =new RelayCommand(ModifyPassword);
            ModifyPhoneCommand =new RelayCommand(ModifyPhone);
            ModifyWeixinCommand =new RelayCommand(ModifyWeixin);
        }

        /// <summary>
        /// Empty body, so running ModifyPasswordCommand has no effect.
        /// </summary>
        private void ModifyPassword()
        {

        }

        /// <summary>
        /// Empty body, like the password handler.
        /// </summary>
        private void ModifyPhone()
        {

        }

        /// <summary>
        /// Empty body, like the other two handlers.
        /// </summary>
        private void ModifyWeixin()
        {

        }

    }
}
