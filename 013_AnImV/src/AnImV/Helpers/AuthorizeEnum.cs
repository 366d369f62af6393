/*
 * Defines the possible results of a user authorization check, from a pass through the
 * unregistered, non-VIP and unpurchased cases to a general error, and trial access.
 */
using AnImV.Controls;
using System.Collections.Concurrent;
using IxtaVan.Core;
using IxtaVan.AccountCenter;

namespace AnImV.Helpers
{
    /// <summary>
    /// Members keep their implicit values in declaration order, from Passed as 0 to AllowTry as 6, so
    /// reordering them changes any value that is stored or compared as a number.
    /// </summary>
    internal enum AuthorizeEnum
    {
        /// <summary>
        /// 通过
        /// </summary>
        Passed,
        /// <summary>
        /// 已登记
        /// </summary>
        Authorized,
        /// <summary>
        /// 未登记
        /// </summary>
        NoAuthorized,
        /// <summary>
        /// 未认证VIP用户
        /// </summary>
        NotVIP,
        /// <summary>
        /// 未被授权（未购买）
        /// </summary>
        NoOwnned,
        /// <summary>
        /// 其他错误
        /// </summary>
        Error,
        /// <summary>
        /// 允许试用
        /// </summary>
        AllowTry
    }
}
