/*
 * Holds a read-only node list; Calculate returns the value it is given unchanged.
 */
using System.Collections.Generic;

namespace Lorroro.Expression
{
    public class ExpressionStructure
    {
        public IList<MetaNode> MetaNodes { get; }

        public double Calculate(double value)
        {
            return value;
        }
    }
}
