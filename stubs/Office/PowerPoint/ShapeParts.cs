// Stand-in for PowerPoint's interop assembly Microsoft.Office.Interop.PowerPoint (see stubs/Office/README.md).

using System.Collections;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.PowerPoint
{
    public interface GroupShapes : IEnumerable
    {
        int Count { get; }
    }

    public interface Adjustments
    {
        int Count { get; }
        float this[int Index] { get; set; }
    }

    public interface TextEffectFormat
    {
        string Text { get; set; }
    }

    public interface ShadowFormat
    {
        MsoTriState Visible { get; set; }
    }

    public interface ColorFormat
    {
        int RGB { get; set; }
        MsoThemeColorIndex ObjectThemeColor { get; set; }
    }

    public interface PictureEffects
    {
        object Insert(MsoPictureEffectType EffectType, int Position = -1);
    }

    /// <summary>
    /// PowerPoint's FillFormat also has members such as BackColor, Transparency and Visible that
    /// are not declared here.
    /// </summary>
    public interface FillFormat
    {
        MsoFillType Type { get; }
        ColorFormat ForeColor { get; }
        PictureEffects PictureEffects { get; }
        void UserPicture(string PictureFile);
        void Solid();
    }

    public interface LineFormat
    {
        MsoTriState Visible { get; set; }
        ColorFormat ForeColor { get; }
        float Weight { get; set; }
    }

    public interface PictureFormat
    {
        Crop Crop { get; }
    }

    public interface Hyperlink
    {
        string Address { get; set; }
        string SubAddress { get; set; }
    }

    public interface ActionSetting
    {
        Hyperlink Hyperlink { get; }
    }

    public interface ActionSettings
    {
        ActionSetting this[PpMouseActivation Index] { get; }
    }
}
