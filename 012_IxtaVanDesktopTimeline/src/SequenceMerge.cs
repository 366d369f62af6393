/*
 * Holds a merge context type and a comparer that orders nodes by ascending Index.
 */
using System;
using System.Collections.Generic;
using TorriTro.TimeAxis;

namespace IxtaVan.Desktop.Timeline
{
    /// <summary>
    /// 시퀀스 머지하기전 합병하려는 데이터상세
    /// </summary>
    internal class SequenceMergeContext
    {
        public SequenceMergeContext(XSequence sequence,
           IEnumerable<XEffect> newEffects,
           IEnumerable<XShapeEffectInfo> infos)
        {

        }
    }

    /// <summary>
    /// Returns the Index difference as the sign of the order, so Indexes 3 and 5 give -2 and x
    /// sorts first.
    /// </summary>
    internal class NodeIndexComparer : IComparer<XNode>
    {
        public int Compare(XNode x, XNode y)
        {
            return x.Index - y.Index;
        }
    }
}
