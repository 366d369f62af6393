/*
 * Ties a sequence node to its block control and track; Children holds the pairs for a group's
 * effects.
 */
using System.Collections.Generic;

namespace TorriTro.TimeAxis
{
    public class XNodePair
    {
        public XNode Node;
        public XEffectControl Control;
        public XEffectTrack Track;
        public List<XNodePair> Children = new List<XNodePair>();
        public XNodePair()
        {

        }
    }
}
