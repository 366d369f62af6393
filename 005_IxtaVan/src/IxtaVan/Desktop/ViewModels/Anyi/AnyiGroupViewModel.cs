/*
 * Wraps one animation group model for the view: it keeps the group's name in step with the model,
 * holds one view model per effect, and records new effects from the current PowerPoint selection.
 * Renames, deletions and recordings each end in a save of the owning pack, reached through the
 * AnyiDataViewModel back-reference, unless the group reports itself read-only. Effects flow back
 * into the model only when ExportGroup is called, which rebuilds the model's effect list from the
 * view models.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media;
using IxtaVan.Core;
using IxtaVan.Core.Animation;
using IxtaVan.Core.Model;
using IxtaVan.Core.PPTNative;
using IxtaVan.Desktop.Animation.Anyi;
using IxtaVan.Desktop.Animation.Anyi.Effects;
using IxtaVan.Desktop.Pages;
using IxtaVan.Desktop.Service;
using IxtaVan.Desktop.ViewModels.Anyi.Dragable;
using IxtaVan.Theme.Controls;
using CommunityToolkit.Mvvm.Input;

namespace IxtaVan.Desktop.ViewModels.Anyi
{
    public class AnyiGroupViewModel : BaseViewModel
    {
        /// <summary>
        /// The wrapped model; Name reads and writes it directly, while its Effects list is replaced
        /// only by ExportGroup.
        /// </summary>
        public readonly AnyiGroup AnyiGroup;
        /// <summary>
        /// Owner assigned from outside; read-only checks, deletion and saving all go through it,
        /// and while it is null the group counts as read-only.
        /// </summary>
        public AnyiDataViewModel AnyiDataViewModel;
        public string Name
        {
            get => AnyiGroup.Name;
            set
            {
                AnyiGroup.Name = value;
                RaiseEvent(nameof(Name));
            }
        }

        private ImageSource decorator;
        public ImageSource Decorator
        {
            get => decorator;
            set => SetProperty(ref decorator, value);
        }
        
        public ObservableCollection<AnyiEffectBaseViewModel> Effects { get; set; } = new ObservableCollection<AnyiEffectBaseViewModel>();

        public bool IsReadOnly => GetIsReadOnly();

        /// <summary>
        /// Only creates the commands; the constructor taking a model chains here so every instance
        /// has them.
        /// </summary>
        public AnyiGroupViewModel()
        {
            ImportEffectCommand = new RelayCommand(ImportEffectCommandExecute);
            EditCommand = new RelayCommand(EditCommandExecute);
            DeleteCommand = new RelayCommand(Delete);
        }

        public AnyiGroupViewModel(AnyiGroup anyiGroup):this()
        {
            AnyiGroup = anyiGroup;
            // Builds the view-model list in the model's order, each item pointing back at this
            // group.
            foreach (var effect in anyiGroup.Effects)
            {
                var vm = ConvertAnyiEffect2Vm(effect);
                Effects.Add(vm);
            }
        }

        /// <summary>
        /// Picks the view model by the effect's runtime type; an effect of any other type gives
        /// null.
        /// </summary>
        private AnyiEffectBaseViewModel ConvertAnyiEffect2Vm(AnyiEffectBase effect)
        {
            if (effect is AnImClassicEffect s1)
            {
                return new AnyiEffectViewModel(s1) {AnyiGroupViewModel = this};
            }
            else if (effect is GridContainerEffect gridContainerEffect)
            {
                return new AnyiGridContainerEffectViewModel(gridContainerEffect) {AnyiGroupViewModel = this};
            }

            return default;
        }

        /// <summary>
        /// 结构重大变化，请手动调用
        /// </summary>
        /// <returns></returns>
        public virtual AnyiGroup ExportGroup()
        {
            // Each effect view model exports its own model, so the new list keeps the on-screen
            // order and replaces whatever the model held; the same AnyiGroup instance is returned,
            // now mutated.
            var effects = Effects.Select(e => e.ExportEffectBase()).ToList();
            AnyiGroup.Effects = effects;
            return AnyiGroup;
        }

        #region Commands

        public ICommand ImportEffectCommand { get; private set; }
        
        public ICommand EditCommand { get; private set; }
        
        public ICommand DeleteCommand { get; private set; }

        private void EditCommandExecute()
        {
            // A read-only group ignores rename, and a cancelled input box leaves the name
            // untouched and skips the save.
            if (IsReadOnly) return;
            var name = Name;
            InputTextResult result = InputTextPage.CreateInputBox("重命名", "请输入新的名称", name);
            if (!result.IsOK) return;
            Name = result.Content;
            OnModiftyDone();
        }
        
        private void Delete()
        {
            if (IsReadOnly) return;
            // Only an explicit true from the dialog deletes; false or null keeps the group.
            var result = NoticeHelper.Show("确认要删除吗？", $"确认要删除动画组{ this.Name }吗？");
            if (result == true)
            {
                AnyiDataViewModel.Groups.Remove(this);
                OnModiftyDone();
            }
        }
        
        private void ImportEffectCommandExecute()
        {
            AddNewEffect();
        }

        #endregion
        private void AddNewEffect()
        {
            if (IsReadOnly) return;
            // Hands OnRecordGridEffect to Visitor.RunMacroForShape, which supplies the slide and
            // shape ranges that the callback reads.
            Visitor.RunMacroForShape(OnRecordGridEffect);
        }
        private void AddNewContainer()
        {
            if (IsReadOnly) return;
            Visitor.RunMacroForShape(OnRecordEffect);
        }

        private void OnModiftyDone()
        {
            // Saving is skipped for read-only groups, and the null-conditional chain makes it a
            // no-op when there is no owner or the owner has no pack.
            if(IsReadOnly) return;
            AnyiDataViewModel?.AnyiPackViewModel?.Save();
        }

        public bool GetIsReadOnly()
        {
            // No owner means no pack to save into, so the group is treated as read-only.
            if (this.AnyiDataViewModel == null) return true;
            return this.AnyiDataViewModel.GetIsReadOnly();
        }

        private void OnRecordGridEffect(BaseMacroArguments s)
        {
            // Uses the main timeline sequence of the first selected slide and the effects on the
            // first selected shape; any other selected slides or shapes are ignored.
            var sequence = s.SlideRange.First().TimeLine.MainSequence;
            var shape = s.ShapeRange.First();
            var pptEffect = Visitor.GetEffectsOnShape(sequence, shape);
            // The recorded information also supplies the new effect's NativeType, so the two stay
            // consistent.
            var effectInformation = EffectInformation.Record(pptEffect);
            var effect = new AnImClassicEffect() { EffectInformation = effectInformation,
                Name = "新建动画",
                NativeType = effectInformation.NativeType
            };

            // The single recorded effect is wrapped in a grid container; its item and the
            // container's PrimaryPosID share position 13, which makes that item the primary one.
            var grid = new GridContainerEffect();
            grid.Items.Add(new GridItem()
            {
                PosID = 13,
                AnyiEffect = effect
            });
            grid.PrimaryPosID = 13;

            var vm = new AnyiGridContainerEffectViewModel(grid);
            // Appended at the end of the list; the back-reference lets the new view model reach
            // this group.
            Effects.Add(vm);
            vm.AnyiGroupViewModel = this;
            WindowService.SendNotice("消息", "动画录入成功");

            // Persists the new effect through the pack save unless the group is read-only.
            OnModiftyDone();
        }
        /// <summary>
        /// Same recording as OnRecordGridEffect, but the effect view model is added directly
        /// instead of inside a grid container.
        /// </summary>
        private void OnRecordEffect(BaseMacroArguments s)
        {
            var sequence = s.SlideRange.First().TimeLine.MainSequence;
            var shape = s.ShapeRange.First();
            var pptEffect = Visitor.GetEffectsOnShape(sequence, shape);
            var effectInformation = EffectInformation.Record(pptEffect);
            
            var effect = new AnImClassicEffect() { EffectInformation = effectInformation,
                Name = "新建动画",
                NativeType = effectInformation.NativeType
            };

            var vm = new AnyiEffectViewModel(effect);
            Effects.Add(vm);
            vm.AnyiGroupViewModel = this;
            WindowService.SendNotice("消息", "动画录入成功");

            OnModiftyDone();
        }

    }
}
