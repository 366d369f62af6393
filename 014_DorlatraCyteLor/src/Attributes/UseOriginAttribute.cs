using System;

namespace Dorlatra.CyteLor.Attributes
{
    /// <summary>
    /// 使用源 JsonConvert.DeserializeObject<Target>(jsonStr)
    /// </summary>
    public class UseOriginAttribute : Attribute
    {
    }
}
