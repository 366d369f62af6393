/*
 * The kinds the connector tools work with. ConnetorItem carries ConnectorType and
 * ConnectorOrientation as ints, and the trees store an orientation as TempConnectInfo by adding
 * one (None is "no connector"), so the numeric order matters. DataRange is a layer's band.
 */
namespace IxtaVan.Desktop.Model
{
    public enum ConnectorOrientation
    {
        Horizontal,
        Vertical,
        Ignore,
    }

    public enum ConnectorType
    {
        Curve,
        Line,
        Straight,
    }

    /// <summary>Where siblings line up along the layer: at its start, centre or end.</summary>
    public enum AdjustAlignment
    {
        Start,
        Center,
        End,
    }

    /// <summary>A connector between two nodes in a tree's adjacency matrix: none, or its orientation + 1.</summary>
    public enum TempConnectInfo
    {
        None,
        Horizontal,
        Vertical,
        Ignore,
    }

    /// <summary>Which way a half of a tree grows from the root: toward larger (Pos) or smaller (Nav) coordinates.</summary>
    public enum ConnectorFaceDirect
    {
        Pos,
        Nav,
    }

    /// <summary>The band one tree layer occupies along the layer axis, from Form to To.</summary>
    public struct DataRange
    {
        public float Form;
        public float To;
    }
}
