/*
 * Provides a placeholder entry for the draggable effect library whose constructor fills every
 * overridden property with fixed defaults. Only IsSelected raises a change notification; the other
 * properties are plain auto-properties.
 */
using IxtaVan.Desktop.Helper;
using IxtaVan.Theme.Models;
using System;
using System.Windows.Media;

namespace IxtaVan.Desktop.ViewModels.Anyi.Dragable
{
    public class EmptyDragableAnyiEffectViewModel : DragableAnyiEffectBaseViewModel
    {
        #region public 属性
        public override string Name { get; set; }
        public override AnyiEffectWarpType Type { get; set; }
        public override IconType IconType { get; set; }
        public override ImageSource ImageSource { get; set; }
        public override Uri IconSVGPath { get; set; }
        public override Brush Brush { get; set; }
        public override bool IsMoving { get; set; }
        /// <summary>
        /// Raises the notification on every set, even when the value is unchanged. Changes to other
        /// properties after construction are not announced to bound views.
        /// </summary>
        public override bool IsSelected
        {
            get => isSelected;
            set
            {
                isSelected = value;
                RaiseEvent("IsSelected");
            }
        }
        #endregion

        private bool isSelected;

        public EmptyDragableAnyiEffectViewModel()
        {
            Name = "空动画";
            Type = AnyiEffectWarpType.Single;
            IconType = IconType.None;
            ImageSource = null;
            IconSVGPath = null;
            Brush = SolidColorBrushHelper.FromHex("#66ccff");
            IsMoving = false;
            // Writes the backing field directly, so construction raises no notification.
            isSelected = false;
            // Builds a pack URI into this assembly's resources ending in StarPlus.svg, replacing
            // the null assigned above.
            var name = "StarPlus";
            var preStr = @"pack://application:,,,/IxtaVan.Desktop;component/Resources/Assets/EffectLibraryAssets/EffectIcons/";
            var path = new Uri(preStr + name + ".svg");
            IconSVGPath = path;
        }
    }
}
