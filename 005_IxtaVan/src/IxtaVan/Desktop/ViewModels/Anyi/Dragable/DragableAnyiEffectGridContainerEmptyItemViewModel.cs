/*
 * Represents an empty grid cell: it shows no brush or icon, yields no grid effect, and its clone
 * keeps only the Parent link.
 */
using IxtaVan.Theme.Models;
using System;
using System.Windows.Media;

namespace IxtaVan.Desktop.ViewModels.Anyi.Dragable
{
    public class DragableAnyiEffectGridContainerEmptyItemViewModel : DragableAnyiEffectGridContainerItemViewModel
    {
        /// <summary>
        /// The getter always returns null, so nothing is drawn, but the setter still stores into
        /// the base, which SetAdvancedNativeAnimType writes during construction.
        /// </summary>
        public override Brush Brush { get => null; set => base.Brush = value; }
#nullable enable
        public override Uri? IconSVGPath { get => null; set => base.IconSVGPath = value; }
#nullable disable
        public DragableAnyiEffectGridContainerEmptyItemViewModel()
        {
        }
        public override AnyiGridItemEffectViewModel GetOrCreateNewAnyiGridItemEffectViewModel()
        {
            return null;
        }
        public override object Clone()
        {
            return new DragableAnyiEffectGridContainerEmptyItemViewModel()
            {
                Parent = Parent,
            };
        }

    }
}
