/*
 * Wraps one classic animation effect for the library UI. The constructor stores the effect and,
 * when it has a named icon, fills the inherited icon path, anim type and brush from the animation
 * helper. Delete asks for confirmation before removing the item from its owning group and saving.
 * Invoke hands a callback to Visitor.RunMacroForShape, which applies the effect information with
 * the current NativeAnimType. ExportEffectBase writes the edited name, description, icon and
 * native type back into the wrapped effect and returns it.
 */
using IxtaVan.Core;
using IxtaVan.Core.Animation;
using IxtaVan.Core.PPTNative;
using IxtaVan.Desktop.Animation.Anyi;
using IxtaVan.Theme.Controls;
using IxtaVan.Theme.Models;
using System;
using System.Collections.Generic;
using System.Windows.Media;

namespace IxtaVan.Desktop.ViewModels.Anyi;

public class AnyiSingleEffectViewModel : AnyiEffectBaseViewModel
{
    public AnImClassicEffect ClassicEffect;
    public AnyiSingleEffectViewModel()
    {
    }
    /// <summary>
    /// The effect is stored even when it is null; only a non-null effect gets its icon and brush
    /// set up, so a null one leaves the base defaults in place.
    /// </summary>
    public AnyiSingleEffectViewModel(AnImClassicEffect anyiEffect) : base(anyiEffect)
    {
        ClassicEffect = anyiEffect;
        if (anyiEffect is not null)
        {
            SetIconClassicEffect(anyiEffect);
        }
    }
    private void SetIconClassicEffect(AnImClassicEffect c)
    {
        ClassicEffect = c;
        var packResource = ClassicEffect.PackResource;
        // A blank or whitespace URL returns early and leaves the icon, anim type and brush unset
        // rather than failing.
        if (string.IsNullOrWhiteSpace(packResource.URL))
        {
            return;
        }
        // A preset (PresetID) holds an icon name just as URL does. Any other PackResource type
        // throws NotImplementedException, and because this runs from the constructor, building
        // the view model throws too.
        if (packResource.Type != PackUrlEnum.URL && packResource.Type != PackUrlEnum.PresetID)
            throw new NotImplementedException($"AnyiSingleEffectViewModel.SetIconClassicEffect: packResource.Type {packResource.Type} 无法实现");
        PackIconShortName = ClassicEffect.PackResource.URL;
        // This must be computed before Brush, because the brush is looked up from this anim type.
        AdvancedNativeAnimType = GetNativeTypeAdvancedNativeAnimTypeEnum();
        IconSVGPath = MakeUriFromString(packResource.URL);
        IconType = IconType.URL;
        Brush = AnimHelperHost.AnimationHelper.GetAnimTypeBrush(AdvancedNativeAnimType);
    }
    private Uri MakeUriFromString(string s)
    {
        var uri = AnimHelperHost.AnimationHelper.GetEffectIconUri(s);
        return uri;
    }
    protected override AdvancedNativeAnimTypeEnum GetNativeTypeAdvancedNativeAnimTypeEnum()
    {
        return AnimHelperHost.AnimationHelper.GetAnimTypeEnum(ClassicEffect);
    }
    void UpdateAdvancedNativeAnimType(AdvancedNativeAnimTypeEnum value)
    {
        _advancedNativeAnimType = value;
        RaiseEventOnlyUI(nameof(AdvancedNativeAnimType));
        NativeAnimType = AnimHelperHost.AnimationHelper.ResolveNativeAnimType(ClassicEffect, value);
    }

    protected override void Delete()
    {
        // The dialog result is compared with true, so a false or null result leaves the effect in
        // place and unsaved.
        var f = NoticeHelper.Show("确认要删除吗？", $"确认要删除动画{this.Name}吗？", null);
        if (f == true)
        {
            AnyiGroupViewModel?.Effects?.Remove(this);
            Save();
        }
    }

    protected override void Invoke()
    {
        Visitor.RunMacroForShape(RunMacroForShapeMethod);
    }

    private void RunMacroForShapeMethod(BaseMacroArguments arg)
    {
        // The native type is read from the NativeAnimType property when the callback runs, so
        // later edits to that property affect what gets applied.
        var nat = GetNativeTypeFromValues();
        ApplyEffect(arg, ClassicEffect.EffectInformation, nat);
    }

    private NativeAnimType GetNativeTypeFromValues()
    {
        return NativeAnimType;
    }

    /// <summary>
    /// This changes the same ClassicEffect object the view model holds and returns that reference.
    /// NativeType is derived again from AdvancedNativeAnimType, and PackResource is always replaced
    /// with a URL-type resource built from PackIconShortName.
    /// </summary>
    public override AnyiEffectBase ExportEffectBase()
    {
        ClassicEffect.NativeType = AnimHelperHost.AnimationHelper.ResolveNativeAnimType(ClassicEffect, AdvancedNativeAnimType);
        ClassicEffect.Name = Name;
        ClassicEffect.Description = Description;
        ClassicEffect.PackResource = new ()
        {
            Type = PackUrlEnum.URL,
            URL = PackIconShortName
        };
        return ClassicEffect;
    }
}
