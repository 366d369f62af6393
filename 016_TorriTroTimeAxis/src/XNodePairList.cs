/*
 * The top-level pairs of an XInteractivePanel in sequence order; it is passed wherever a list of
 * XNodePair is expected.
 */
using System.Collections.Generic;

namespace TorriTro.TimeAxis
{
    public class XNodePairList : List<XNodePair>
    {
    }
}
