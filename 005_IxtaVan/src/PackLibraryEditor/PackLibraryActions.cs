/*
 * Opens the pack library dialog, then copies the results from the drag copies in DragInfo back
 * onto the real pack view models. Opening the whole library records the pack order first, applies
 * the edits, then reorders so kept packs hold their old places. Editing one pack preselects its
 * drag copy and applies the edits without reordering. Applying walks down through packs, groups,
 * effects and grid items, writes changes in place onto each Source object, and saves the packs
 * that changed.
 */
using System.Linq;
using IxtaVan.Desktop;
using IxtaVan.Desktop.Service;
using Anyi = IxtaVan.Desktop.ViewModels.Anyi;
using AnyiControls = IxtaVan.Desktop.UserControls.Anyi;

namespace PackLibraryEditor
{
	class PackLibraryActions
	{
		/// <summary>
		/// Lazy gives one shared instance, created on first use. The class keeps no state of its
		/// own and reads the pack library from AnImDomain on each call.
		/// </summary>
		static System.Lazy<PackLibraryActions> instance = new System.Lazy<PackLibraryActions>();
		public static PackLibraryActions GetInstance() => instance.Value;
		#region Manage packs
		public void OpenPackLibraryDialog()
		{
			//在添加之前，先更新拖拽信息

			var packcenter = AnImDomain.Instance.EffectManager.PackLibViewModel;

			packcenter.UpdateDragInfo();
			var userControl = new AnyiControls.AnyiPackLibManageCenterUserControl();
			// The steps below read the dialog's edits, so they rely on this call returning only
			// after the dialog closes.
			WindowService.CreateDialog(userControl, true, null, null);

			// The order is recorded here, before ApplyDragChanges replaces Packs, so it reflects
			// the list as it was before the edits.
			var dictionary = CapturePackOrder(packcenter);
			ApplyDragChanges(packcenter);
			RestorePackOrder(packcenter, dictionary);
		}
		static void RestorePackOrder(Anyi.AnyiPackLibViewModel packcenter, System.Collections.Generic.Dictionary<Anyi.AnyiPackViewModel, int> dictionary)
		{
			// Packs that were dropped are gone from Packs, so they fall out. For example, old [B,
			// A] and applied [A, C, B] give [B, A, C].
			var sortedPacks = packcenter.Packs
				.Where(p => dictionary.ContainsKey(p))
				.OrderBy(p => dictionary[p]);

			var unsortedPacks = packcenter.Packs
				.Where(p => !dictionary.ContainsKey(p))
				.OrderBy(p => p.Name);

			var newCollection = new System.Collections.ObjectModel.ObservableCollection<Anyi.AnyiPackViewModel>();

			foreach (var pack in sortedPacks)
				newCollection.Add(pack);

			foreach (var pack in unsortedPacks)
				newCollection.Add(pack);

			packcenter.Packs = newCollection;

			// Selection falls back to the first pack, or null if no packs are applied.
			if (packcenter.SelectedPack is null)
				packcenter.SelectedPack = packcenter.Packs.FirstOrDefault();
			else if (!packcenter.Packs.Contains(packcenter.SelectedPack))
				packcenter.SelectedPack = packcenter.Packs.FirstOrDefault();
		}
		static System.Collections.Generic.Dictionary<Anyi.AnyiPackViewModel, int> CapturePackOrder(Anyi.AnyiPackLibViewModel packcenter)
		{
			int i = 0;
			System.Collections.Generic.Dictionary<Anyi.AnyiPackViewModel, int> dictionary = new System.Collections.Generic.Dictionary<Anyi.AnyiPackViewModel, int>();
			foreach (var pack in packcenter.Packs)
			{
				// Dictionary.Add throws if the same pack appears twice in Packs.
				dictionary.Add(pack, i);
				i++;
			}
			return dictionary;
		}
		#endregion Manage packs

		#region Edit pack
		public void EditPackInDialog(Anyi.AnyiPackViewModel pack)
		{//在添加之前，先更新拖拽信息

			var packcenter = AnImDomain.Instance.EffectManager.PackLibViewModel;
			packcenter.UpdateDragInfo();
			// The selection is set after the refresh so that it points into the new drag list. It
			// is null if the pack has no drag copy.
			packcenter.DragInfo.SelectedPack = packcenter.DragInfo.Packs.FirstOrDefault(i => i.Source == pack);
			var userControl = new AnyiControls.AnyiPackLibManageCenterUserControl();

			WindowService.CreateDialog(userControl, true, null, null);

			// There is no order restore here, so Packs keeps the drag list's order.
			ApplyDragChanges(packcenter);

		}
		void ApplyDragChanges(Anyi.AnyiPackLibViewModel packcenter)
		{
			System.Collections.Generic.IEnumerable<Anyi.AnyiPackViewModel> allpacks
				= from dp in packcenter.DragInfo.Packs select dp.Source;
			System.Collections.Generic.IEnumerable<Anyi.AnyiPackViewModel> packs
				= from dp in packcenter.DragInfo.Packs where dp.IsApplied select dp.Source;

			// AllPacks takes every drag pack's source, while Packs keeps only the applied ones.
			// Both include read-only packs.
			packcenter.AllPacks = new System.Collections.ObjectModel.ObservableCollection<Anyi.AnyiPackViewModel>(allpacks);
			packcenter.Packs = new System.Collections.ObjectModel.ObservableCollection<Anyi.AnyiPackViewModel>(packs);

			foreach (var dragpack in packcenter.DragInfo.Packs)
			{
				// IsChanged is read once, so the same value decides both the data copy and the
				// save.
				var ischanged = dragpack.IsChanged;
				var isreadonly = dragpack.IsReadOnly;
				if (isreadonly)
					continue;

				if (ischanged)
					UpdatePackDataFromDragPack(dragpack, dragpack.Source);
				// The icon, name and description are copied to every writable pack, whether or not
				// it changed.
				UpdatePack(dragpack, dragpack.Source);
				if (ischanged)
					dragpack.Source.Save();
			}
		}
		private void UpdatePack(Anyi.Dragable.DragableAnyiPackViewModel dragpack, Anyi.AnyiPackViewModel pack)
		{
			pack.IconResource = dragpack.IconResource;
			pack.Icon = dragpack.Icon;
			pack.Name = dragpack.Name;
			pack.AnyiPack.Property.Description = dragpack.Description;
		}
		void UpdatePackDataFromDragPack(Anyi.Dragable.DragableAnyiPackViewModel dp, Anyi.AnyiPackViewModel p)
		{
			if (dp is null)
				return;
			if (p is null)
				return;
			if (!dp.IsChanged)
				return;


			// The query is deferred, so ConvertGroup runs for each group both in the loop and when
			// the collection is built. Both passes yield dg.Source, so the owner set in the loop
			// stays on the collected groups.
			var groups = from dg in dp.Data.Groups
						 select ConvertGroup(dg);

			foreach (var group in groups)
				group.AnyiDataViewModel = p.Data;
			p.Data.Groups = new System.Collections.ObjectModel.ObservableCollection<Anyi.AnyiGroupViewModel>(groups);
		}

		Anyi.AnyiGroupViewModel ConvertGroup(Anyi.Dragable.DragableAnyiGroupViewModel dg)
		{
			if (!dg.IsChanged)
				return dg.Source;


			var group = dg.Source;
			// OfType drops items that are not DragableAnyiEffectBaseViewModel. Groups are changed
			// in place on Source.
			var dataeffects = from de in dg.Effects.OfType<Anyi.Dragable.DragableAnyiEffectBaseViewModel>() select de;
			var effects = new System.Collections.Generic.List<Anyi.AnyiEffectBaseViewModel>();
			foreach (var de in dataeffects)
			{
				var dde = ConvertEffect(de);
				effects.Add(dde);
			}
			group.Effects = new System.Collections.ObjectModel.ObservableCollection<Anyi.AnyiEffectBaseViewModel>(effects);
			return group;
		}
		Anyi.AnyiEffectBaseViewModel ConvertEffect(Anyi.Dragable.DragableAnyiEffectBaseViewModel de)
		{
			if (de is Anyi.Dragable.DragableAnyiGridContainerEffectViewModel gcontainer)
			{
				return ConvertGridContainer(gcontainer);
			}
			else if (de is Anyi.Dragable.DragableAnyiEffectEntityBaseViewModel entity)
			{
				return ConvertEntity(entity);
			}
			else
			{
				// Any other effect kind becomes null, and that null is still added to the group's
				// Effects.
				return null;
			}
		}
		Anyi.AnyiEffectBaseViewModel ConvertGridContainer(Anyi.Dragable.DragableAnyiGridContainerEffectViewModel gcontainer)
		{
			var data = gcontainer.Source as Anyi.AnyiGridContainerEffectViewModel;

			var datachildren = new System.Collections.Generic.List<Anyi.AnyiGridItemEffectViewModel>();

			foreach (var item in gcontainer.Children)
			{
				var ditem = ConvertGridItem(item);
				datachildren.Add(ditem);
			}

			// The grid's children, layout and primary position are written onto the existing
			// source, which is returned as the same object.
			data.Children = datachildren;
			data.GridContainerLayout = gcontainer.Layout;
			data.PrimaryPosID = gcontainer.PrimaryPosID;

			return gcontainer.Source;
		}
		Anyi.AnyiEffectBaseViewModel ConvertEntity(Anyi.Dragable.DragableAnyiEffectEntityBaseViewModel entity)
		{
			return entity.Source;
		}
		Anyi.AnyiGridItemEffectViewModel ConvertGridItem(Anyi.Dragable.DragableAnyiEffectGridContainerItemViewModel item)
		{
			// Empty slots always get a fresh placeholder. Filled slots reuse or create their grid
			// item.
			if (item is Anyi.Dragable.DragableAnyiEffectGridContainerEmptyItemViewModel)
				return new Placeholders.EmptyGridItemEffectViewModel(null);//默认的，没有FadeInOut信息的。
			else
				return item.GetOrCreateNewAnyiGridItemEffectViewModel();
		}
		#endregion Edit pack

	}
}
