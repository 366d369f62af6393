/*
 * Grid cell view model that keeps its own copy of an effect's name, description, animation type
 * and icon name, and writes them back into its Source grid item on request. Setting the animation
 * type or icon name also derives the brush, the native animation type and the SVG icon path
 * through AnimHelperHost.AnimationHelper. Edits to the text, type, icon name and effect mark the
 * item changed, while visual and state properties only raise a notification.
 */
using IxtaVan.Core;
using IxtaVan.Desktop.Animation.Anyi;
using IxtaVan.Theme.Models;
using System;
using System.Runtime.CompilerServices;
using System.Windows.Media;

namespace IxtaVan.Desktop.ViewModels.Anyi.Dragable
{
    public class DragableAnyiEffectGridContainerItemViewModel : DragableAnyiEffectBaseViewModel, ICloneable
    {
        /// <summary>
        /// This is a public field, not a property, so replacing it raises no notification.
        /// </summary>
        public AnyiGridItemEffectViewModel Source;

        protected AnImClassicEffect _classicEffect;
        protected string _name;
        protected string _description;
        protected AdvancedNativeAnimTypeEnum _advancedNativeAnimType;
        protected string _packIconShortName;
        protected bool _isPrimary;
        protected IconType _iconType;
        protected ImageSource _imageSource;
        protected Uri _iconSVGPath;
        protected Brush _brush;
        protected bool _isMoving;
        protected bool _isSelected;
        protected bool _isInLayout;

        public AnImClassicEffect ClassicEffect
        {
            get => _classicEffect;
            set
            {
                _classicEffect = value;
                RaiseChangedEvent();
                // NativeAnimType is resolved again from the new effect and the current advanced
                // type, after the change has been announced.
                Update(value);
            }
        }
        public override string Name { get => _name; set { _name = value; RaiseChangedEvent(); } }
        public override string Description { get => _description; set { _description = value; RaiseChangedEvent(); } }
        public override AdvancedNativeAnimTypeEnum AdvancedNativeAnimType
        {
            get => _advancedNativeAnimType;
            // The helper updates Brush and NativeAnimType first; the notification and IsChanged
            // follow.
            set { SetAdvancedNativeAnimType(value); RaiseChangedEvent(); }
        }
        public override string PackIconShortName
        {
            get => _packIconShortName;
            set
            {
                SetPackIconShortName(value);
                RaiseChangedEvent();
            }
        }
        public bool IsPrimary { get => _isPrimary; set => SetProperty(ref _isPrimary, value); }

        public override AnyiEffectWarpType Type
        {
            // Any read or write of Type on this class throws NotImplementedException.
            get => throw new NotImplementedException($"{nameof(DragableAnyiEffectGridContainerItemViewModel)}.Type: no impls");
            set => throw new NotImplementedException($"{nameof(DragableAnyiEffectGridContainerItemViewModel)}.Type: no impls");
        }
        /// <summary>
        /// These visual and state setters raise a notification but leave IsChanged untouched.
        /// </summary>
        public override IconType IconType { get => _iconType; set { _iconType = value; RaiseEvent(); } }
        public override ImageSource ImageSource { get => _imageSource; set { _imageSource = value; RaiseEvent(); } }
        public override Uri IconSVGPath { get => _iconSVGPath; set { _iconSVGPath = value; RaiseEvent(); } }
        public override Brush Brush { get => _brush; set { _brush = value; RaiseEvent(); } }
        public override bool IsMoving { get => _isMoving; set { _isMoving = value; RaiseEvent(); } }
        public override bool IsSelected
        {
            get => _isSelected; set { _isSelected = value; RaiseEvent(); Parent?.RefreshSelectionState(); }
        }
        public bool IsInLayout { get => _isInLayout; set { _isInLayout = value; RaiseEvent(); } }
        public DragableAnyiEffectGridContainerItemViewModel()
        {
            _iconType = IconType.None;
            _isMoving = false;
            _isSelected = false;
            _isInLayout = false;
        }
        public DragableAnyiEffectGridContainerItemViewModel(AnyiGridItemEffectViewModel source)
        {
            _iconType = IconType.None;
            _isMoving = false;
            _isSelected = false;
            _isInLayout = false;
            // A null source is replaced by a fresh grid item built from a new effect, so Source is
            // never null after this constructor.
            source ??= new(new());
            Source = source;
            // The effect is stored before SetAdvancedNativeAnimType runs, so the native type is
            // resolved against it. Name and description use their backing fields, so they bypass
            // RaiseChangedEvent.
            _classicEffect = source.ClassicEffect;
            _name = source.Name;
            _description = source.Description;
            SetAdvancedNativeAnimType(source.AdvancedNativeAnimType);
            SetPackIconShortName(source.PackIconShortName);
        }
        private void RaiseChangedEvent([CallerMemberName] string methodName = null)
        {
            // CallerMemberName supplies the calling property's name, so a call from the Name
            // setter announces Name.
            this.RaiseEvent(methodName);
            IsChanged = true;
        }
        private void Update(AnImClassicEffect c)
        {
            NativeAnimType = AnimHelperHost.AnimationHelper.ResolveNativeAnimType(c, AdvancedNativeAnimType);
        }
        protected void SetPackIconShortName(string value)
        {
            _packIconShortName = value;
            Uri newUri = AnimHelperHost.AnimationHelper.GetEffectIconUri(value);
            // This goes through the virtual IconSVGPath setter, so a notification is raised; the
            // empty item's getter still reports null.
            IconSVGPath = newUri;
        }
        protected void SetAdvancedNativeAnimType(AdvancedNativeAnimTypeEnum value)
        {
            _advancedNativeAnimType = value;
            // Brush and NativeAnimType are derived together, so setting the advanced type alone
            // keeps the colour and the native type consistent with it.
            Brush = AnimHelperHost.AnimationHelper.GetAnimTypeBrush(value);
            NativeAnimType = AnimHelperHost.AnimationHelper.ResolveNativeAnimType(ClassicEffect, value);
        }

        public virtual AnyiGridItemEffectViewModel GetOrCreateNewAnyiGridItemEffectViewModel()
        {
            // Every local value is written into Source, and that same object is returned, so no
            // new grid item is made. ClassicEffect must be set, because its NativeType is written
            // below.
            Source.AnyiEffect = ClassicEffect;
            Source.ClassicEffect = ClassicEffect;
            Source.Name = Name;
            Source.Description = Description;
            Source.AdvancedNativeAnimType = AdvancedNativeAnimType;
            Source.NativeAnimType = AnimHelperHost.AnimationHelper.ResolveNativeAnimType(ClassicEffect, AdvancedNativeAnimType);
            // The resolved native type is copied into the effect so the effect and the grid item
            // agree.
            ClassicEffect.NativeType = Source.NativeAnimType;
            Source.PackIconShortName = PackIconShortName;
            Source.ImageSource = ImageSource;
            Source.IconSVGPath = IconSVGPath;
            Source.Brush = Brush;
            Source.IconType = IconType;
            return Source;
        }

        public virtual object Clone()
        {
            // This is a shallow copy: Source and ClassicEffect are shared with this item, and the
            // ClassicEffect setter marks the clone changed. NativeAnimType is assigned last,
            // replacing the value that setter computed while the advanced type was still at its
            // default.
            return new DragableAnyiEffectGridContainerItemViewModel()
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
