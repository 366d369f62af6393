/*
 * An effect that places other effects in the cells of a 5×5 grid (cells 1..25, row by row, 13 in
 * the middle). LayoutType says which cells the layout shows; PrimaryPosID is the cell whose effect
 * stands for the whole container.
 */
using System.Collections.Generic;

namespace IxtaVan.Desktop.Animation.Anyi.Effects
{
    public class GridContainerEffect : AnyiEffectBase
    {
        public List<GridItem> Items { get; set; } = new List<GridItem>();

        public GridContainerLayoutEnum LayoutType { get; set; }

        public int PrimaryPosID { get; set; }

        public GridContainerEffect() : base()
        {
            this.Type = AnyiEffectType.GridContainer;
        }
    }

    /// <summary>
    /// One filled cell of a grid container.
    /// </summary>
    public class GridItem
    {
        public int PosID { get; set; }

        public AnyiEffectBase AnyiEffect { get; set; }
    }

    /// <summary>
    /// Grid layouts. The importer, the library views and the drag editor name the same layouts
    /// differently, so each further name stands for the layout with the same cells.
    /// </summary>
    public enum GridContainerLayoutEnum
    {
        /// <summary>The middle cell.</summary>
        Single,
        /// <summary>Cells 12, 13, 14.</summary>
        LayoutHori3,
        /// <summary>Cells 11..15.</summary>
        LayoutHori5,
        /// <summary>Cells 8, 12, 13, 14, 18.</summary>
        Layout4Direct,
        /// <summary>The middle 3×3 block.</summary>
        Layout33,
        /// <summary>The middle 3×3 block and the middle cell of each outer edge.</summary>
        Layout33Plus,
        /// <summary>All 25 cells.</summary>
        Layout55,
        /// <summary>All cells as a list.</summary>
        LayoutList,
        /// <summary>The filled cells.</summary>
        LayoutIgnoreEmpty,

        Multi2X2,
        Multi2X3,
        Multi2X2Trans,
        MultiHoriParam2,
        Multi5X5Trans,

        SingleAnimation = Single,
        SinglePocket = Single,
        CornerEmitter = Single,
        ThreeCenter = LayoutHori3,
        CustomSmallDown = LayoutHori3,
        M3HorizontalMatrix = LayoutHori3,
        CornerCenter = LayoutHori5,
        CustomBorder = LayoutHori5,
        M5HorizontalMatrix = LayoutHori5,
        MultiHoriParam5 = LayoutHori5,
        TransverseEmitter = Layout4Direct,
        CustomSmallUp = Layout4Direct,
        SurronderCenter = Layout33,
        PocketX3 = Layout33,
        M3x3Matrix = Layout33,
        OuterCenter = Layout33Plus,
        PocketX5 = Layout33Plus,
        Full25 = Layout55,
        Backpack = Layout55,
        M5x5Matrix = Layout55,
        Multi5X5 = Layout55,
        All = LayoutList,
        ItemIndex = LayoutList,
        List = LayoutList,
        MultiListParam5 = LayoutList,
        OutRing = LayoutIgnoreEmpty,
        CustomShell = LayoutIgnoreEmpty,
    }
}
