namespace IxtaVan.Desktop.Model
{
    /// <summary>
    /// 多个点构成的线
    /// </summary>
    public class DynamicLineSVGNode:BaseSVGNode
    {

    }
}
