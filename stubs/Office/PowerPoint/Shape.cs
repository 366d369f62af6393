// Stand-in for PowerPoint's interop assembly Microsoft.Office.Interop.PowerPoint (see stubs/Office/README.md).
using Microsoft.Office.Core;
namespace Microsoft.Office.Interop.PowerPoint
{
    /// <summary>
    /// PowerPoint's Shape has many more members, such as HasTextFrame and TextFrame, which this
    /// stub leaves out.
    /// </summary>
    public interface Shape
    {
        float Left { get; set; }
        float Top { get; set; }
        float Width { get; set; }
        float Height { get; set; }
        float Rotation { get; set; }
        int Id { get; }
        string Name { get; set; }
        Tags Tags { get; }
        MsoTriState Visible { get; set; }
        ShapeNodes Nodes { get; }
        MsoShapeType Type { get; }
        MsoAutoShapeType AutoShapeType { get; set; }
        int ZOrderPosition { get; }
        GroupShapes GroupItems { get; }
        Adjustments Adjustments { get; }
        TextEffectFormat TextEffect { get; }
        ShadowFormat Shadow { get; }
        FillFormat Fill { get; }
        LineFormat Line { get; }
        PictureFormat PictureFormat { get; }
        ActionSettings ActionSettings { get; }
        /// <summary>The slide (or group) holding the shape; late-bound, as callers use it both ways.</summary>
        dynamic Parent { get; }
        Application Application { get; }
        void PickupAnimation();
        void ApplyAnimation();
        void ZOrder(MsoZOrderCmd ZOrderCmd);
        void IncrementLeft(float Increment);
        void IncrementTop(float Increment);
        void Copy();
        ShapeRange Duplicate();
        void Delete();
        void PickUp();
        void Apply();
        void Select(MsoTriState Replace = MsoTriState.msoTrue);
    }
}
