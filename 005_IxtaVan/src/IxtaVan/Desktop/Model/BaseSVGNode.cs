namespace IxtaVan.Desktop.Model
{
    /// <summary>
    /// 线是支持无限极绘制
    /// 但是箭头只支持二级
    /// 一级线，平行或者垂直箭头
    /// 二级平行指向
    /// </summary>
    public class BaseSVGNode
    {

    }
}
