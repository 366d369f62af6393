/*
 * Builds a detached copy of a grid item. The constructor duplicates the old item's effect and
 * text, and GetOrCreateNewAnyiGridItemEffectViewModel wraps that effect in a new grid item instead
 * of writing back to Source. A new copy starts outside the layout and is not primary.
 */
using IxtaVan.Desktop.Animation.Anyi;

namespace IxtaVan.Desktop.ViewModels.Anyi.Dragable
{
    public class DragableAnyiEffectGridContainerCopyItemViewModel : DragableAnyiEffectGridContainerItemViewModel
    {
        private DragableAnyiEffectGridContainerCopyItemViewModel() { }
        public DragableAnyiEffectGridContainerCopyItemViewModel(DragableAnyiEffectGridContainerItemViewModel oldEffect)
        {
            Source = oldEffect.Source;
            // When the old item has no effect, only Source is taken, and the name, description,
            // type and icon name stay unset.
            if (oldEffect.ClassicEffect != null)
            {
                _name = oldEffect.Name;
                _description = oldEffect.Description;
                // A new effect object is built from the old one, so later edits to this copy do
                // not reach the original's effect; assigning through the ClassicEffect setter also
                // marks the copy as changed.
                ClassicEffect = new(oldEffect.ClassicEffect);
                SetAdvancedNativeAnimType(oldEffect.AdvancedNativeAnimType);
                SetPackIconShortName(oldEffect.PackIconShortName);
            }
            IsPrimary = false;
            IsInLayout = false;
        }
        public override AnyiGridItemEffectViewModel GetOrCreateNewAnyiGridItemEffectViewModel()
        {
            // Name, description, native type and icon name are pushed into the effect first, so
            // the new grid item is built around up-to-date data.
            ClassicEffect.Name = Name;
            ClassicEffect.Description = Description;
            ClassicEffect.NativeType = NativeAnimType;
            ClassicEffect.PackResource = new()
            {
                Type = PackUrlEnum.Github,
                URL = PackIconShortName,
            };
            AnyiGridItemEffectViewModel res = new AnyiGridItemEffectViewModel(ClassicEffect)
            {
                Name = Name,
                IconSVGPath = IconSVGPath,
                ImageSource = ImageSource,
                IconType = IconType,
                Brush = Brush,
                Description = Description,
                AdvancedNativeAnimType = AdvancedNativeAnimType,
                NativeAnimType = AnimHelperHost.AnimationHelper.ToNativeAnimType(AdvancedNativeAnimType),
                PackIconShortName = PackIconShortName
            };
            return res;
        }
        public override object Clone()
        {
            return new DragableAnyiEffectGridContainerCopyItemViewModel()
            {
                Source = this.Source,
                ClassicEffect = this.ClassicEffect,
                _isSelected = this._isSelected,
                _isInLayout = this._isInLayout,
                _isPrimary = this._isPrimary,
                _name = this._name,
                _iconType = this._iconType,
                _imageSource = this._imageSource,
                _iconSVGPath = this._iconSVGPath,
                _brush = this._brush,
                _description = this._description,
                _advancedNativeAnimType = this._advancedNativeAnimType,
                _packIconShortName = this._packIconShortName,
                NativeAnimType = this.NativeAnimType,
                Parent = this.Parent,
            };
        }
    }
}
