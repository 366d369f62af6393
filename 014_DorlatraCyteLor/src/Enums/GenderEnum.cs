namespace Dorlatra.CyteLor.Enums
{
    public enum GenderEnum
    {
        /// <summary>
        /// 男
        /// </summary>
        Male=0,
        /// <summary>
        /// 女
        /// </summary>
        Female=1,
        /// <summary>
        /// 未知
        /// </summary>
        Unknown=2
    }
}
