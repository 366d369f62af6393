/*
 * Wraps a stored grid effect as a view model. Its items become 25 child view models, each at its
 * position minus one, and empty slots get placeholders. The primary index picks the child whose
 * icon, animation type and name the container shows. The layout picks which children appear in
 * DisplayItems. Init must convert the children before it sets the primary index and the layout,
 * because both read Children. Export writes the real children, the primary position and the layout
 * back into the same stored effect, turning indexes back into one-based positions.
 */
using IxtaVan.Core;
using IxtaVan.Core.Animation;
using IxtaVan.Core.PPTNative;
using IxtaVan.Desktop.Animation.Anyi;
using IxtaVan.Desktop.Animation.Anyi.Effects;
using IxtaVan.Desktop.ViewModels.Anyi.Dragable;
using Placeholders;
using System.Collections.Generic;
using System.Linq;

namespace IxtaVan.Desktop.ViewModels.Anyi
{
   public class AnyiGridContainerEffectViewModel:AnyiEffectBaseViewModel
    {
        public GridContainerEffect GridContainerEffect;
        /// <summary>
        /// Starts as 25 null slots; a slot's index is its stored one-based position minus one, so
        /// position 13 lives at index 12.
        /// </summary>
        private IList<AnyiGridItemEffectViewModel> _children = new List<AnyiGridItemEffectViewModel>(new AnyiGridItemEffectViewModel[25]);
        private GridContainerLayoutEnum _gridContainerLayout;
        private int _primaryPosID;

        public IList<AnyiGridItemEffectViewModel> Children { get { return _children; }
            set
            {
                SetProperty(ref _children, value);
            }
        }

        public GridContainerLayoutEnum GridContainerLayout { get { return _gridContainerLayout; }
            set
            {
                // DisplayItems is rebuilt from the new layout first; the backing field and
                // notification follow inside UpdateChildrenForDisplayItem.
                UpdateChildrenForDisplayItem(value);
            }
        }
        /// <summary>
        /// A zero-based index into Children, unlike the one-based PosID values stored in
        /// GridContainerEffect. PrimaryItem is assigned first because UpdateUIOnly reaches the
        /// overridden PackIconShortName and NativeAnimType setters, and those ignore values while
        /// PrimaryItem is null. An index outside 0..Count-1 gives null through ElementAtOrDefault,
        /// so the default icon and the group effect's name are used; for example, a stored
        /// PrimaryPosID of 0 arrives here as -1.
        /// </summary>
        public int PrimaryPosID { get
            {
                return _primaryPosID;
            }
            set
            {
                PrimaryItem = Children.ElementAtOrDefault(value);
                UpdateUIOnly(PrimaryItem);
                _primaryPosID = value;
                RaiseEventOnlyUI(nameof(PrimaryItem));
                SetName(PrimaryItem);
            }
        }

        private void SetName(AnyiGridItemEffectViewModel effect)
        {
            if (effect == null)
            {
                Name = this.AnyiEffect.Name;
            }
            else
            {
                Name = effect.Name;
            }
        }

        /// <summary>
        /// Copies the chosen child's icon fields onto the container so it displays as that child;
        /// the advanced type is written straight to its backing field.
        /// </summary>
        private void UpdateUIOnly(AnyiGridItemEffectViewModel c)
        {
            if(c == null)
            {
                FillWithDefaultValue();
                return;
            }
            PackIconShortName = c.PackIconShortName;
            NativeAnimType = c.NativeAnimType;
            _advancedNativeAnimType = c.AdvancedNativeAnimType;
            IconSVGPath = c.IconSVGPath;
            IconType = c.IconType;
            Brush = c.Brush;
        }

        private void FillWithDefaultValue()
        {
            PackIconShortName = "StarPlus";
            NativeAnimType = Core.Animation.NativeAnimEffects.Teeter;
            AdvancedNativeAnimType = AdvancedNativeAnimTypeEnum.Emphasis;
            IconSVGPath = null;
            IconType =  Theme.Models.IconType.None;
            Brush = null ;
        }

        public override string PackIconShortName
        {
            get => base.PackIconShortName; set
            {
                UpdateChildrenPackIconShortName(value);
            }
        }
        /// <summary>
        /// Sets are ignored while there is no primary item, so this value only changes once a child
        /// has been chosen.
        /// </summary>
        public override NativeAnimType NativeAnimType
        {
            get => base.NativeAnimType; set
            {
                if (PrimaryItem == null) return;
                _nativeAnimType = value;
                RaiseEventOnlyUI(nameof(NativeAnimType));
            }
        }

        private void UpdateChildrenPackIconShortName(string packIconShortName)
        {
            if (PrimaryItem == null) return;
            _packIconShortName = packIconShortName;
            RaiseEventOnlyUI(nameof(PackIconShortName));
        }

        private List<AnyiGridItemEffectViewModel> _displayItems = new List<AnyiGridItemEffectViewModel>(new AnyiGridItemEffectViewModel[9]);
        public List<AnyiGridItemEffectViewModel> DisplayItems
        {
            get
            {
                return _displayItems;
            }
            set
            {
                SetProperty(ref _displayItems, value);
            }
        }
        private void UpdateChildrenForDisplayItem(GridContainerLayoutEnum c)
        {
            var items = GetItemForDisplay(c);
            DisplayItems = items;
            _gridContainerLayout = c;
            RaiseEventOnlyUI(nameof(GridContainerLayout));
        }

        /// <summary>
        /// Maps the layout's one-based positions to children by subtracting one, so position 1 is
        /// Children[0].
        /// </summary>
        private List<AnyiGridItemEffectViewModel> GetItemForDisplay(GridContainerLayoutEnum c)
        {
            var r = GetInterstedIndex(c);
            List<AnyiGridItemEffectViewModel> result = new List<AnyiGridItemEffectViewModel>();
            foreach (var item in r)
                result.Add(_children[item - 1]);
            return result;
        }

        /// <summary>
        /// Returns one-based positions within 1..25, where 13 is the middle one. Every list is
        /// fixed except OutRing, whose positions depend on which slots are filled.
        /// </summary>
        private int[] GetInterstedIndex(GridContainerLayoutEnum c)
        {
            switch (c)
            {
                case GridContainerLayoutEnum.CornerEmitter:
                    return new int[] { 13 };
                case GridContainerLayoutEnum.SurronderCenter:
                    return new int[] { 7, 8, 9, 12, 13, 14, 17, 18, 19 };
                case GridContainerLayoutEnum.OuterCenter:
                    return new int[] { 7, 8, 9, 12, 13, 14, 17, 18, 19, 3, 11, 15, 23 };
                case GridContainerLayoutEnum.All:
                    return Enumerable.Range(1, 25).ToArray();
                case GridContainerLayoutEnum.TransverseEmitter:
                    return new int[] { 8, 12, 13, 14, 18 };
                case GridContainerLayoutEnum.ThreeCenter:
                    return new int[] { 12, 13, 14 };
                case GridContainerLayoutEnum.CornerCenter:
                    return new int[] { 11, 12, 13, 14, 15 };
                case GridContainerLayoutEnum.OutRing:
                    return GetOccupiedPositions().ToArray();
                case GridContainerLayoutEnum.Full25:
                default:
                    return Enumerable.Range(1, 25).ToArray();
            }
        }

        /// <summary>
        /// Lazily yields the one-based positions of non-null slots. Once
        /// ConvertClassicEffectsToViewModels has put a placeholder in every empty slot, this yields
        /// all 25.
        /// </summary>
        private IEnumerable<int> GetOccupiedPositions()
        {
            for (int i = 0; i < _children.Count; i++)
            {
                if (_children[i] == null) continue;
                yield return i + 1;
            }
        }

        private AnyiGridItemEffectViewModel primaryItem;

        public AnyiGridItemEffectViewModel PrimaryItem
        {
            get { return primaryItem; }
            set
            {
                SetProperty(ref primaryItem, value);
            }
        }

        public AnyiGridContainerEffectViewModel()
        {
            GridContainerEffect = new GridContainerEffect();
            Init();
        }

        public AnyiGridContainerEffectViewModel(GridContainerEffect anyiEffect) : base(anyiEffect)
        {
            GridContainerEffect = anyiEffect;
            Init();
        }

        private void Init()
        {
            // With a null effect nothing is converted, which leaves 25 null children and no
            // primary item.
            if (GridContainerEffect == null) return;
            ConvertClassicEffectsToViewModels();
            // Converts the stored one-based position to a zero-based index: a stored 13 selects
            // Children[12].
            PrimaryPosID = GridContainerEffect.PrimaryPosID - 1;
            GridContainerLayout = GridContainerEffect.LayoutType;
        }

        private void ConvertClassicEffectsToViewModels()
        {
            foreach (var item in GridContainerEffect.Items)
            {
                // PosID is one-based. A value outside 1..25 makes the list indexer throw, and a
                // repeated PosID leaves the later item in the slot.
                var posid = item.PosID;
                var animnew = item.AnyiEffect as AnImClassicEffect;
                // Effects that are not classic effects are skipped, so their slot gets a
                // placeholder below.
                if (animnew is null) continue;
                Children[posid - 1] = new AnyiGridItemEffectViewModel(animnew);
            }
            // Every still-empty slot gets a placeholder, so afterwards no child is null and export
            // tells empty slots apart by their type.
            for(int i = 0; i < 25; i++)
            {
                if(Children[i] == null)
                {
                    Children[i] = new EmptyGridItemEffectViewModel(null);
                }
            }
        }

        protected override void Delete()
        {
            var response = Theme.Controls.NoticeHelper.Show("确认要删除吗？", "确认要删除变体动画" + Name + "吗？");
            // The dialog result is compared with true, so any other result removes nothing.
            if (response == true)
            {
                this.AnyiGroupViewModel?.Effects?.Remove(this);
                Save();
            }
        }

        protected override void Invoke()
        {
            // Only the primary item's classic effect is applied, using the primary item's native
            // type; without a primary item the call does nothing.
            var effect = PrimaryItem?.AnyiEffect as AnImClassicEffect;
            if (effect == null) return;
            Visitor.RunMacroForShape(args => ApplyEffect(args, effect.EffectInformation, PrimaryItem.NativeAnimType));
        }

        public override AnyiEffectBase ExportEffectBase()
        {
            GridContainerEffect.Name = Name;
            // Items is rebuilt from scratch on every export, so children that were removed do not
            // linger in the stored effect.
            GridContainerEffect.Items = new List<GridItem>();
            for (int i = 0; i < Children.Count; i++)
            {
                var item = Children[i];
                if (item is null) continue;
                // Null slots and placeholders are left out; a real child at index 12 is written
                // with PosID 13.
                if(item is EmptyGridItemEffectViewModel) continue;
                var posID = i + 1;
                var animnew = item.ExportEffectBase();
                var griditem = new GridItem
                {
                    PosID = posID,
                    AnyiEffect = animnew
                };
                GridContainerEffect.Items.Add(griditem);
            }
            GridContainerEffect.PrimaryPosID = PrimaryPosID + 1;
            GridContainerEffect.LayoutType = GridContainerLayout;
            // When a primary item exists, its name replaces the container name set above.
            if (PrimaryItem != null)  GridContainerEffect.Name = PrimaryItem.Name;
            GridContainerEffect.Description = "空";
            return GridContainerEffect;
        }

        protected override async void UpdateNoMode()
        {
            if(GetIsReadOnly()) return;
            DragableAnyiGridContainerEffectViewModel drag = new DragableAnyiGridContainerEffectViewModel(this);
            await drag.UpdateNoMode();
            // When the drag editor reports changes, this instance takes the edited children and
            // primary index. The edited view model then replaces this one at the same index in the
            // group's effect list and is saved. If this instance is not in that list, nothing is
            // replaced, but the save still happens.
            if (drag.IsChanged)
            {
                var newEffect = drag.GetOrCreateNewAnyiGridContainerEffectViewModel();
                Children = newEffect.Children;
                // newEffect.PrimaryPosID is already zero-based, so it is copied without
                // conversion.
                PrimaryPosID = newEffect.PrimaryPosID;
                if(AnyiGroupViewModel != null)
                {
                    int index = AnyiGroupViewModel.Effects.IndexOf(this);
                    if (index >= 0)
                    {
                        AnyiGroupViewModel.Effects.RemoveAt(index);
                        AnyiGroupViewModel.Effects.Insert(index, newEffect);
                    }
                }
                newEffect.Save();

                newEffect = null;
            }
        }
    }
}
