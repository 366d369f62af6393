/*
 * Catalogue effect item with two dialog edit flows. Update edits a throwaway copy and, on
 * acceptance, writes each value into both this item and Source. UpdateHiddenUpdateButton lets the
 * dialog edit this item and then copies four values to Source.
 */
using IxtaVan.Core;
using IxtaVan.Desktop.Animation.Anyi;
using IxtaVan.Desktop.Service;
using IxtaVan.Desktop.UserControls.Anyi;
using IxtaVan.Theme.Models;
using System.Windows.Media;

namespace IxtaVan.Desktop.ViewModels.Anyi.Dragable
{
    public class DragableAnyiEffectViewModel : DragableAnyiEffectEntityBaseViewModel
    {
        public DragableAnyiEffectViewModel()
        {
        }
        public DragableAnyiEffectViewModel(AnyiEffectBaseViewModel source) : base(source)
        {
        }
        public DragableAnyiEffectViewModel(DragableAnyiEffectViewModel source) : base(source)
        {
        }

        public override void Update()
        {
            // Editing happens on a copy, so cancelling the dialog leaves this item as it was.
            var temp = new DragableAnyiEffectViewModel(this);
            AnyiEditEffectUserControl c = new AnyiEditEffectUserControl(temp)
            {
                Source = this,
            };
            var v = WindowService.CreateDialog(c);
            // Only a true result counts as acceptance; any other result discards the copy.
            if (v == true)
            {
                this.IsChanged = true;
                // Each chained assignment sets Source first and then this item's property, both to
                // the value from the copy.
                Name = Source.Name = temp.Name;
                IconSVGPath = Source.IconSVGPath = temp.IconSVGPath;
                ImageSource = Source.ImageSource = temp.ImageSource;
                IconType = Source.IconType = temp.IconType;
                Brush = Source.Brush = temp.Brush;
                Description = Source.Description = temp.Description;
                AdvancedNativeAnimType = Source.AdvancedNativeAnimType = temp.AdvancedNativeAnimType;
                PackIconShortName = Source.PackIconShortName = temp.PackIconShortName;
                Parent.IsChanged = true;
            }
        }

        public void UpdateHiddenUpdateButton()
        {
            var backup = new DragableAnyiEffectViewModel(this);
            AnyiEditEffectUserControl c = new(this, true);
            var v = WindowService.CreateDialog(c);
            if(v == true)
            {
                IsChanged = true;
                // Only the name, description, advanced type and icon name are pushed to Source;
                // the icon, image and brush are not.
                Source.Name = Name;
                Source.Description = Description;
                Source.AdvancedNativeAnimType = AdvancedNativeAnimType;
                Source.PackIconShortName = PackIconShortName;
                if(Parent != null) Parent.IsChanged = true;
            }
            else
            {
                // Any result other than true puts back the values this item had before the dialog.
                Name = backup.Name;
                IconSVGPath = backup.IconSVGPath;
                ImageSource = backup.ImageSource;
                IconType = backup.IconType;
                Brush = backup.Brush;
                Description = backup.Description;
                AdvancedNativeAnimType = backup.AdvancedNativeAnimType;
                PackIconShortName = backup.PackIconShortName;
            }
        }
    }
}
