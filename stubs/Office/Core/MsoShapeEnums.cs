// Stand-in for the Office core interop assembly Microsoft.Office.Core (see stubs/Office/README.md).

namespace Microsoft.Office.Core
{
    /// <summary>Official numeric values.</summary>
    public enum MsoThemeColorIndex
    {
        /// <summary>
        /// Office's MsoThemeColorIndex also defines msoThemeColorMixed (-2) and members from 11 up,
        /// such as msoThemeColorText1, which this stub leaves out.
        /// </summary>
        msoNotThemeColor = 0,
        msoThemeColorDark1 = 1,
        msoThemeColorLight1 = 2,
        msoThemeColorDark2 = 3,
        msoThemeColorLight2 = 4,
        msoThemeColorAccent1 = 5,
        msoThemeColorAccent2 = 6,
        msoThemeColorAccent3 = 7,
        msoThemeColorAccent4 = 8,
        msoThemeColorAccent5 = 9,
        msoThemeColorAccent6 = 10,
    }

    public enum MsoMergeCmd
    {
        msoMergeUnion = 1,
        msoMergeCombine = 2,
        msoMergeIntersect = 3,
        msoMergeSubtract = 4,
        msoMergeFragment = 5,
    }

    public enum MsoZOrderCmd
    {
        msoBringToFront = 0,
        msoSendToBack = 1,
        msoBringForward = 2,
        msoSendBackward = 3,
    }

    public enum MsoTextOrientation
    {
        msoTextOrientationHorizontal = 1,
    }

    public enum MsoPictureEffectType
    {
        msoEffectBlur = 2,
    }

    public enum MsoPictureCompress
    {
        msoPictureCompressDocDefault = -1,
        msoPictureCompressFalse = 0,
        msoPictureCompressTrue = 1,
    }

    /// <summary>Office's command bars; ExecuteMso runs a built-in command by its control id.</summary>
    public interface CommandBars
    {
        void ExecuteMso(string idMso);
    }
}
