using System;

namespace Dorlatra.CyteLor.Attributes
{
    /// <summary>
    /// 模型已经进行过属性校对
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ModelHasCheckedAttribute : Attribute
    {
    }
}
