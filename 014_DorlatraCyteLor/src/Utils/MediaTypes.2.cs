namespace Dorlatra.CyteLor.Utils
{
    /// <summary>
    /// ReST服务中数据类型的媒体类型.
    /// </summary>
    public static class MediaTypes
    {
        /// <summary>
        /// 文件 multipart/form-data.
        /// </summary>
        public const string File = "file";

        /// <summary>
        /// 应用媒体类型.
        /// </summary>
        public static class Application
        {
            /// <summary>
            /// 数据类型为json的请求标头的内容类型.
            /// </summary>
            public const string Json = "application/json";
        }
    }
}
