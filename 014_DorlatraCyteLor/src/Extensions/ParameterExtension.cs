/*
 * Lets any object be turned into a query string by delegating to
 * ParameterHelper.GetQureyParameter.
 */
using Dorlatra.CyteLor.Enums;
using Dorlatra.CyteLor.Helpers;

namespace Dorlatra.CyteLor.Extensions
{
    public static class ParameterExtension
    {
        public static string ToQureyParameter(this object obj)
        {
            return ParameterHelper.GetQureyParameter(obj);
        }
    }
}
