namespace IxtaVan.Desktop.Models
{
    /// <summary>
    /// 统计数据
    /// </summary>
    public class Statistics
    {
        /// <summary>
        /// 动画使用次数
        /// </summary>
        public long AnimationUsage;

        /// <summary>
        /// 自定义颜色编辑次数
        /// </summary>
        public long CustomColorEditCount;
    }
}
