/*
 * Abstract base for the draggable effect wrappers held in a group. Subclasses supply the icon,
 * brush, type, moving and selection state. The base stores the name, description, native anim
 * types and icon short name. Setting the short name also resolves the icon URI through the
 * animation helper. The copy constructor copies every display and animation property from another
 * wrapper, including its parent group. Read-only status is taken from that parent chain.
 */
using IxtaVan.Core.Animation;
using IxtaVan.Desktop.Animation.Anyi;
using IxtaVan.Desktop.Pages;
using IxtaVan.Theme.Models;
using CommunityToolkit.Mvvm.Input;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Input;
using System.Windows.Media;

namespace IxtaVan.Desktop.ViewModels.Anyi.Dragable;

public abstract class DragableAnyiEffectBaseViewModel : BaseViewModel
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool _isChanged = false;
    public abstract AnyiEffectWarpType Type { get; set; }
    public bool IsChanged { get => _isChanged; set => _isChanged = value; }
    public abstract IconType IconType { get; set; }
    public abstract ImageSource ImageSource { get; set; }
    public abstract Uri IconSVGPath { get; set; }
    public abstract Brush Brush { get; set; }
    public virtual string Name { get; set; }
    public virtual string Description { get; set; }
    public DragableAnyiGroupViewModel Parent;

    public abstract bool IsMoving { get; set; }

    /// <summary>
    /// The URI is resolved before the notification is raised, so IconSVGPath already matches when
    /// bindings react to PackIconShortName.
    /// </summary>
    void UpdatePackIconShortName(string value)
    {
        packIconShortName = value;
        var iconUri = AnimHelperHost.AnimationHelper.GetEffectIconUri(value);
        IconSVGPath = iconUri;
        RaiseEventOnlyUI(nameof(PackIconShortName));
    }

    public virtual string PackIconShortName
    {
        get => packIconShortName;
        set
        {
            UpdatePackIconShortName(value);
        }
    }
    protected string packIconShortName;

    public virtual AdvancedNativeAnimTypeEnum AdvancedNativeAnimType { get; set; }

    public virtual NativeAnimType NativeAnimType { get; set; }
    public bool IsReadOnly => GetIsReadOnly();

    public abstract bool IsSelected { get; set; }
    public virtual void Select() { }
    public virtual void Unselected() { }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ICommand _updateCommand;
    private ICommand UpdateCommand => _updateCommand;

    public DragableAnyiEffectBaseViewModel()
    {
        IsChanged = false;
    }

    /// <summary>
    /// Abstract and virtual setters called here run the subclass overrides before the subclass
    /// constructor body has run. PackIconShortName is assigned after IconSVGPath, so with the base
    /// setter the copied IconSVGPath is replaced by the one resolved from the short name.
    /// </summary>
    public DragableAnyiEffectBaseViewModel(DragableAnyiEffectBaseViewModel source)
    {
        IsChanged = false;
        Name = source.Name;
        Type = source.Type;
        IconType = source.IconType;
        ImageSource = source.ImageSource;
        IconSVGPath = source.IconSVGPath;
        Brush = source.Brush;
        Description = source.Description;
        AdvancedNativeAnimType = source.AdvancedNativeAnimType;
        PackIconShortName = source.PackIconShortName;
        NativeAnimType = source.NativeAnimType;
        Parent = source.Parent;
    }
    /// <summary>
    /// A wrapper with no group is editable; otherwise the answer goes through the group to the data
    /// set, which is read-only when it has no pack parent.
    /// </summary>
    public bool GetIsReadOnly()
    {
        if (Parent == null) return false;
        return Parent.GetIsReadOnly();
    }
}
