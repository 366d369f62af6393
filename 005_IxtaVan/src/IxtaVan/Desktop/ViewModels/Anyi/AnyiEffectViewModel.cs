/*
 * Concrete view model for a classic single effect. Both constructors add a command that copies the
 * effect as VBA text. The update command wraps the effect in a draggable view model and saves the
 * pack only when that wrapper reports a change.
 */
using IxtaVan.Core.Animation;
using IxtaVan.Desktop.Animation.Anyi;
using IxtaVan.Desktop.ViewModels.Anyi.Dragable;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Input;

namespace IxtaVan.Desktop.ViewModels.Anyi;

public class AnyiEffectViewModel :AnyiSingleEffectViewModel
{
    private ICommand _copyVBACommand;
    public ICommand CopyVBACommand
    {
        get => _copyVBACommand;
        set => SetProperty(ref _copyVBACommand, value);
    }

    public AnyiEffectViewModel()
    {
        Init();
    }

    public AnyiEffectViewModel(AnImClassicEffect anyiEffect)
        :base(anyiEffect)
    {
        Init();
    }

    private void Init()
    {
        CopyVBACommand = new CommunityToolkit.Mvvm.Input.RelayCommand(CopyVBA);
    }

    private void CopyVBA()
    {
        // Only artificial effect information can be written as VBA; for any other kind the command
        // does nothing and the clipboard is left untouched.
        if(ClassicEffect.EffectInformation is ArtificialEffectInformation effectInfo)
        {
            StringBuilder builder = new StringBuilder();
            using var writer = new StringWriter(builder);
            // The whole script is built in memory and then written to the clipboard in a single
            // call, with "test" passed to the writer as given.
            VBAWritter.WriteWrapper(writer, effectInfo, "test");
            Clipboard.SetText(builder.ToString());
        }
    }

    protected override void UpdateNoMode()
    {
        // A temporary wrapper around this effect does the update check, and its IsChanged flag
        // decides whether the pack is saved.
        DragableAnyiEffectViewModel model = new DragableAnyiEffectViewModel(this);
        model.UpdateHiddenUpdateButton();
        if (model.IsChanged)
            Save();
    }
}
