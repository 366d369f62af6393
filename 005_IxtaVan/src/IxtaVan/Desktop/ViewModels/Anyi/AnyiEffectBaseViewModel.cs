/*
 * Base view model for one library effect. It wraps an effect object for binding (name,
 * description, icon, brush and native type) and exposes invoke, update and delete commands whose
 * bodies subclasses supply. It also provides the shared apply path that subclasses call.
 * ApplyEffect writes effects for each selected shape into the first slide's main sequence, using
 * the current add, trigger and text-unit settings, and then broadcasts a summary request on the
 * shared weak event source. If left Shift is held, it opens the delay dialog and then either
 * broadcasts a refresh or rolls the timeline back, while Save climbs the group, data and pack
 * parents and saves the pack.
 */
using Actions;
using IxtaVan.Core;
using IxtaVan.Core.Animation;
using IxtaVan.Core.Model;
using IxtaVan.Core.PPTNative;
using IxtaVan.Core.Plugin;
using IxtaVan.Desktop.Animation.Anyi;
using IxtaVan.Desktop.Pages;
using IxtaVan.Desktop.Service;
using IxtaVan.Theme.Models;
using App.Events.Weak;
using Events;
using TorriTro.TimeAxis;
using Microsoft.Office.Interop.PowerPoint;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media;

namespace IxtaVan.Desktop.ViewModels.Anyi;

public class AnyiEffectBaseViewModel : BaseViewModel
{
    /// <summary>
    /// Never null after construction: the default constructor puts a new AnImClassicEffect here,
    /// and the other constructor only replaces it with a non-null argument.
    /// </summary>
    public AnyiEffectBase AnyiEffect;
    /// <summary>
    /// Parent group; while it is null, GetIsReadOnly reports true and Save logs an error and stops.
    /// </summary>
    public AnyiGroupViewModel AnyiGroupViewModel;

    /// <summary>
    /// Reads and writes straight through to AnyiEffect, so the view model keeps no separate copy of
    /// the name.
    /// </summary>
    public string Name
    {
        get => AnyiEffect.Name;
        set
        {
            AnyiEffect.Name = value;
            RaiseEvent(nameof(Name));
        }
    }

    protected string _description;
    public string Description
    {
        get => _description;
        set
        {
            SetProperty(ref _description, value);
        }
    }

    #region Icon

    protected AdvancedNativeAnimTypeEnum _advancedNativeAnimType;
    public virtual AdvancedNativeAnimTypeEnum AdvancedNativeAnimType
    {
        get => _advancedNativeAnimType;
        set
        {
            SetAdvancedNativeAnimType(value);
        }
    }

    protected string _packIconShortName;
    public virtual string PackIconShortName
    {
        get => _packIconShortName;
        set
        {
            SetPackIconShortName(value);
        }
    }

    protected NativeAnimType _nativeAnimType;
    public virtual NativeAnimType NativeAnimType
    {
        get => _nativeAnimType;
        set
        {
            SetProperty(ref _nativeAnimType, value);
        }
    }

    protected IconType _iconType;
    public IconType IconType
    {
        get => _iconType;
        set
        {
            SetProperty(ref _iconType, value);
        }
    }

    protected ImageSource _imageSource;
    public ImageSource ImageSource
    {
        get => _imageSource;
        set
        {
            SetProperty(ref _imageSource, value);
        }
    }

    protected Uri _iconSVGPath;
    public Uri IconSVGPath
    {
        get => _iconSVGPath;
        set=>SetProperty(ref _iconSVGPath, value);
    }

    protected System.Windows.Media.Brush _brush;
    public System.Windows.Media.Brush Brush
    {
        get => _brush;
        set=>SetProperty(ref _brush, value);
    }


    #endregion

    #region IsReadOnly

    /// <summary>
    ///  是否为只读
    /// </summary>
    public bool IsReadOnly
    {
        get => GetIsReadOnly();
    }

    #endregion 

    #region CommandBind

    private ICommand _invokeCommand;
    public ICommand InvokeCommand
    {
        get => _invokeCommand;
        set => SetProperty(ref _invokeCommand, value);
    }

    private ICommand _updateNoModeCommand;
    public ICommand UpdateNoModeCommand
    {
        get => _updateNoModeCommand;
        set => SetProperty(ref _updateNoModeCommand, value);
    }

    private ICommand _deleteCommand;
    public ICommand DeleteCommand
    {
        get => _deleteCommand;
        set => SetProperty(ref _deleteCommand, value);
    }

    #endregion

    /// <summary>
    /// Commands are created here, so every constructor that chains to this one has them before any
    /// binding reads them.
    /// </summary>
    public AnyiEffectBaseViewModel()
    {
        AnyiEffect = new AnImClassicEffect();

        InvokeCommand = new CommunityToolkit.Mvvm.Input.RelayCommand(Invoke);
        UpdateNoModeCommand = new CommunityToolkit.Mvvm.Input.RelayCommand(UpdateNoMode);
        DeleteCommand = new CommunityToolkit.Mvvm.Input.RelayCommand(Delete);
    }

    public AnyiEffectBaseViewModel(AnyiEffectBase anyiEffect)
        :this()
    {
        // A null argument keeps the default AnImClassicEffect. Name is assigned only to raise its
        // change notification, because its value already comes from the same effect.
        if(anyiEffect != null)
        {
            AnyiEffect = anyiEffect;
            Name = anyiEffect.Name;
            Description = anyiEffect.Description;
        }
    }

    /// <summary>
    /// Setting the type also derives the button brush and the native type through the helper.
    /// NativeAnimType is resolved against the current AnyiEffect, so the effect must be assigned
    /// before this type is set. The field is written directly, without SetProperty's equality
    /// check.
    /// </summary>
    protected virtual void SetAdvancedNativeAnimType(AdvancedNativeAnimTypeEnum value)
    {
        _advancedNativeAnimType = value;
        Brush = AnimHelperHost.AnimationHelper.GetAnimTypeBrush(value);
        NativeAnimType = AnimHelperHost.AnimationHelper.ResolveNativeAnimType(AnyiEffect, value);

        RaiseEventOnlyUI(nameof(AdvancedNativeAnimType)); //不用刷新整个UI，只更新按钮
    }

    /// <summary>
    /// Maps the short icon name to an SVG URI through the helper and stores it in IconSVGPath,
    /// which raises its own change notification.
    /// </summary>
    private void SetPackIconShortName(string value)
    {
        _packIconShortName = value;
        var iconSVGPath = AnimHelperHost.AnimationHelper.GetEffectIconUri(value);
        IconSVGPath = iconSVGPath;

        RaiseEventOnlyUI(nameof(PackIconShortName)); //不用刷新整个UI，只更新按钮
    }

    /// <summary>
    /// An effect not yet attached to a group counts as read-only; otherwise the group decides.
    /// </summary>
    public bool GetIsReadOnly()
    {
        if (AnyiGroupViewModel == null)
            return true;

        return AnyiGroupViewModel.GetIsReadOnly();
    }

    /// <summary>
    /// The base answer is always Custom; subclasses may override it.
    /// </summary>
    protected virtual AdvancedNativeAnimTypeEnum GetNativeTypeAdvancedNativeAnimTypeEnum()
    {
        return AdvancedNativeAnimTypeEnum.Custom;
    }

    /// <summary>
    /// The base command handlers do nothing; subclasses override them to act on click, update and
    /// delete.
    /// </summary>
    protected virtual void Invoke()
    {

    }

    protected virtual void UpdateNoMode()
    {

    }

    protected virtual void Delete()
    {

    }

    /// <summary>
    /// args must hold at least one slide, and only the first slide's main sequence is changed even
    /// when several slides are selected. Each shape is handled in turn, and its applied effects are
    /// kept with it for the summary request and the delay dialog.
    /// </summary>
    protected void ApplyEffect(BaseMacroArguments args, IxtaVan.Core.Animation.EffectInformation effectInfo, NativeAnimType nativeType)
    {
        Slide slide = args.SlideRange.First();
        Sequence sequence = slide.TimeLine.MainSequence;

        IEnumerable<Shape> shapeRange = args.ShapeRange;

        List<ShapeEffectsPair> effects = [];

        foreach (Shape shape in shapeRange)
        {
            //根据模式更新动画
            EffectAddMode addMode = AnImDomain.Instance.TempData.EffectSetting.AddMode;
            // Cover mode clears the shape's existing effects before the new ones are added. Any
            // other mode leaves them in place, so the new effects are appended after them.
            if (addMode == EffectAddMode.Cover)
            {
                //清除动画
                Visitor.ClearEffectsOnShape(sequence, shape);
            }

            IEnumerable<Effect> gEffects = effectInfo.Apply(sequence, shape, nativeType);

            // Only the first applied effect gets the trigger setting, so the others keep the
            // timing Apply gave them. An empty result yields null, which SetEffectByTriggerMode
            // skips.
            Effect topeffect = gEffects.FirstOrDefault();

            SetEffectByTriggerMode(topeffect);

            foreach (Effect effect in gEffects)
            {
                // Paragraph mode converts every applied effect to by-paragraph text units; every
                // other word mode converts it to by-character.
                bool wordMode = AnImDomain.Instance.TempData.EffectSetting.WordMode == EffectTriggerWordMode.ByParagraph;
                if (wordMode)
                {
                    sequence.ConvertToTextUnitEffect(effect, MsoAnimTextUnitEffect.msoAnimTextUnitEffectByParagraph);
                }
                else
                {
                    sequence.ConvertToTextUnitEffect(effect, MsoAnimTextUnitEffect.msoAnimTextUnitEffectByCharacter);
                }
            }

            effects.Add(new ShapeEffectsPair { Shape = shape, Effects = gEffects });
        }


        // The summary request is raised on every apply, not only when Shift is held. Groups is
        // read back from the returned object, so any groups that listeners set on it reach the
        // dialog.
        var psfvg = QuerySFSummary(args, effects);

        // Only the left Shift key is checked, and only at the moment the effects have been
        // applied.
        bool sd = System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.LeftShift);
        if (sd)
        {
            // The dialog starts from the delay mode, start time and duration last stored in
            // TempData, so each confirmed edit becomes the starting point for the next one.
            EditDelayDataContext editDelayDataContext = new EditDelayDataContext
            {
                EffectPairs = [.. effects],
                Para1 = AnImDomain.Instance.TempData.TempLibDeltaStartTime,
                Para2 = AnImDomain.Instance.TempData.TempLibDeltaStartDuration,
                Mode = AnImDomain.Instance.TempData.TempLibApplyDelayMode,
            };
            if (psfvg.Groups != null)
                editDelayDataContext.SetVGroups(psfvg.Groups.ToArray());

            EditDelayPage editDelayPage = new EditDelayPage(editDelayDataContext);
            bool? re = WindowService.CreateDialog(editDelayPage);
            // Only an explicit OK (true) stores the edited values and broadcasts a refresh. Cancel
            // or close gives false or null and calls RebackInTimeline instead.
            if (re == true)
            {
                AnImDomain.Instance.TempData.TempLibApplyDelayMode = editDelayDataContext.Mode;
                AnImDomain.Instance.TempData.TempLibDeltaStartTime = editDelayDataContext.Para1;
                AnImDomain.Instance.TempData.TempLibDeltaStartDuration = editDelayDataContext.Para2;

                RefreshEffects(args);
            }
            else
            {
                editDelayDataContext.RebackInTimeline();
            }
        }
    }

    /// <summary>
    /// AfterPrevious and OnClick map directly to their PowerPoint triggers; every other setting
    /// falls to WithPrevious. A null effect is left alone.
    /// </summary>
    private void SetEffectByTriggerMode(Microsoft.Office.Interop.PowerPoint.Effect topeffect)
    {
        if (topeffect != null)
        {
            EffectTriggerMode triggerMode = AnImDomain.Instance.TempData.EffectSetting.TriggerMode;

            switch (triggerMode)
            {
                case EffectTriggerMode.AfterPrevious:
                    topeffect.Timing.TriggerType = MsoAnimTriggerType.msoAnimTriggerAfterPrevious;
                    break;
                case EffectTriggerMode.OnClick:
                    topeffect.Timing.TriggerType = MsoAnimTriggerType.msoAnimTriggerOnPageClick;
                    break;
                default:
                    topeffect.Timing.TriggerType = MsoAnimTriggerType.msoAnimTriggerWithPrevious;
                    break;
            }
        }
    }

    /// <summary>
    /// Broadcasts a GetEffectedSFSummary request carrying the shape-effect pairs and returns that
    /// same object. Anything listeners put on it during Raise is therefore visible to the caller.
    /// </summary>
    private GroupDefinition QuerySFSummary(BaseMacroArguments arg, List<ShapeEffectsPair> effects)
    {
        var eventArgs = new ValueEventArgs<GroupDefinition>();
        eventArgs.Source = PresURL.CreatePresURL(arg);
        var psfvg = new GroupDefinition
        {
            Type = NotifyKind.ActionKind.GetEffectedSFSummary,
            ShapeEffectsPairs = effects
        };
        eventArgs.Value = psfvg;
        LazyWeakEventSource<GroupDefinition>.GetInstance().Raise(this, eventArgs);

        return psfvg;
    }


    /// <summary>
    /// Uses the same broadcast pattern with RefreshEffect and no effects attached; ApplyEffect does
    /// not use the return value.
    /// </summary>
    private GroupDefinition RefreshEffects(BaseMacroArguments arg)
    {
        var eventArgs = new ValueEventArgs<GroupDefinition>();
        eventArgs.Source = PresURL.CreatePresURL(arg);
        var psfvg = new GroupDefinition
        {
            Type = NotifyKind.ActionKind.RefreshEffect
        };
        eventArgs.Value = psfvg;
        LazyWeakEventSource<GroupDefinition>.GetInstance().Raise(this, eventArgs);

        return psfvg;
    }

    /// <summary>
    /// The base returns null, so callers must handle null for effect types that do not override
    /// this method.
    /// </summary>
    public virtual AnyiEffectBase ExportEffectBase()
    {
        return null;
    }

    #region Database Operation

    /// <summary>
    /// Saving goes through the pack rather than the effect. The group, data and pack chain is
    /// walked, and the first missing link is logged and ends the save without an exception.
    /// </summary>
    protected void Save()
    {
        //保存
        AnyiGroupViewModel group = AnyiGroupViewModel;
        if (group == null)
        {
            Logger.Error("AnyiEffectBaseViewModel.Save: group is null, effect " + Name);
            return;
        }


        AnyiDataViewModel data = group.AnyiDataViewModel;
        if (data == null)
        {
            Logger.Error("AnyiEffectBaseViewModel.Save: data is null, effect " + Name + " group " + group.Name);
            return;
        }

        AnyiPackViewModel pack = data.AnyiPackViewModel;
        if (pack == null)
        {
            Logger.Error("AnyiEffectBaseViewModel.Save: pack is null, effect " + Name  + " group " + group.Name +", data " + data.GetHashCode());
            return;
        }

        Logger.Info("AnyiEffectBaseViewModel.Save: start save");
        pack.Save();
    }

    #endregion
}
