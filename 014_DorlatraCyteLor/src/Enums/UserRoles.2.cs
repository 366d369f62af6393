namespace Dorlatra.CyteLor.Enums
{
    /// <summary>
    /// 用户角色.
    /// </summary>
    public static class UserRoles
    {
        /// <summary>
        /// 普通用户.
        /// </summary>
        public const string Normal = "normal";
    }
}
