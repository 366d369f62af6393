namespace Dorlatra.CyteLor.Vo.User
{
    /// <summary>
    /// 短信类型.
    /// </summary>
    public static class SendSmsTypes
    {
        /// <summary>
        /// 登录短信.
        /// </summary>
        public const string Login = "login";

        /// <summary>
        /// 注册短信.
        /// </summary>
        public const string Register = "register";

        /// <summary>
        /// 修改密码短信.
        /// </summary>
        public const string ModifyPassword = "modify_password";
    }
}
