/*
 * Wraps an AnyiEffectBaseViewModel as a draggable item. The constructors copy the source's display
 * values into local backing fields, and each setter stores its value and then raises a
 * notification through RaiseEvent. Selection has two paths: the IsSelected setter also tells
 * Parent, while Select and Unselected change only the field and the UI notification. Update is a
 * hook that subclasses override to edit the item and push the results back to Source.
 */
using IxtaVan.Core;
using IxtaVan.Theme.Models;
using CommunityToolkit.Mvvm.Input;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;
using System.Windows.Media;

namespace IxtaVan.Desktop.ViewModels.Anyi.Dragable
{
    public abstract class DragableAnyiEffectEntityBaseViewModel : DragableAnyiEffectBaseViewModel
    {
        AnyiEffectBaseViewModel _source;
        public AnyiEffectBaseViewModel Source { get => _source; set => SetProperty(ref _source, value); }
        
        string _name;
        public override string Name { get => _name; set { _name = value; RaiseEvent(); } }

        AnyiEffectWarpType _type;
        public override AnyiEffectWarpType Type { get => _type; set { _type = value; RaiseEvent(); } }
        IconType _iconType;
        public override IconType IconType { get => _iconType; set { _iconType = value; RaiseEvent(); } }
        ImageSource _imageSource;
        public override ImageSource ImageSource { get => _imageSource; set { _imageSource = value; RaiseEvent(); } }
        Uri _iconSVGPath;
        public override Uri IconSVGPath { get => _iconSVGPath; set { _iconSVGPath = value; RaiseEvent(); } }
        Brush _brush;
        public override Brush Brush { get => _brush; set { _brush = value; RaiseEvent(); } }
        bool _isMoving;
        public override bool IsMoving { get => _isMoving; set { _isMoving = value; RaiseEvent(); } }
        bool _isSelected;
        public override bool IsSelected { get => _isSelected; 
            // Parent is told after the field and the notification are updated, so RefreshSelectionState
            // sees the new value; the null-conditional call skips this when no Parent is set.
            set { _isSelected = value; RaiseEvent(); Parent?.RefreshSelectionState(); } }
        public ICommand UpdateCommand { get; private set; }
        public DragableAnyiEffectEntityBaseViewModel()
        {
            _isMoving = false;
            _isSelected = false;
            UpdateCommand = new RelayCommand(Update);
        }
        public DragableAnyiEffectEntityBaseViewModel(AnyiEffectBaseViewModel source) : this()
        {
            Source = source;
            // These fields are written directly rather than through their setters, so construction
            // raises no per-property notifications; the last three values go through properties.
            _name = source.Name; 
            _iconSVGPath = source.IconSVGPath;
            _imageSource = source.ImageSource;
            _iconType = source.IconType;
            _brush = source.Brush;
            Description = source.Description;
            AdvancedNativeAnimType = source.AdvancedNativeAnimType;
            PackIconShortName = source.PackIconShortName;
        }
        public DragableAnyiEffectEntityBaseViewModel(DragableAnyiEffectEntityBaseViewModel source) : base(source)
        {
            _isMoving = false;
            _isSelected = false;
            // Only Source is copied here, so a copy points at the same Source as the original, and
            // writing to Source from either object changes the same effect.
            Source = source.Source;
        }
        public virtual void Update()
        {
            // The default only logs an error; subclasses replace it with a real edit flow.
            Logger.Error($"{nameof(DragableAnyiEffectEntityBaseViewModel)}.Update: 没有实现。");
        }

        public override void Select()
        {
            _isSelected = true;
            // This sets the field without going through the IsSelected setter, so
            // Parent.RefreshSelectionState is not called; a parent can therefore change selection
            // without re-entering its own handler.
            RaiseEventOnlyUI(nameof(IsSelected));
        }

        public override void Unselected()
        {
            _isSelected = false;
            RaiseEventOnlyUI(nameof(IsSelected));
        }
    }
}
