/*
 * Named constants a formula reads as '#name', by name without the '#'. DefaultSystemConsts starts
 * empty; a caller adds the constants it offers.
 */
using System;
using System.Collections.Generic;

namespace Lorroro.Expression
{
    public class SystemConstCatalog : Dictionary<string, double>
    {
        public static SystemConstCatalog DefaultSystemConsts { get; } = new SystemConstCatalog();

        /// <summary>NaN for a name that is not held (CalcExpressionTree's failure value).</summary>
        public double GetRecord(string name)
        {
            return TryGetValue(name, out double value) ? value : double.NaN;
        }
    }
}
