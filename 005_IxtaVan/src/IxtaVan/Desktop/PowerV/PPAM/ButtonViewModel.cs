/*
 * Wraps one Button model for editing. Each property reads from the model and writes straight back
 * to it, then passes its own name to RaiseEvent so bound controls refresh. Because it keeps no
 * copy, edits land in the AddIn model that Export serializes. ImageRefName has no wrapper here.
 */
#nullable disable

using CommunityToolkit.Mvvm.Input;
using IxtaVan.Desktop.ViewModels;
using System.Runtime.CompilerServices;

namespace IxtaVan.Desktop.PowerV.PPAM
{
    public class ButtonViewModel : BaseViewModel
    {
        public bool IsLargeIcon
        {
            get => _model.IsLargeIcon;
            set
            {
                _model.IsLargeIcon = value;
                RaiseEvent(nameof(IsLargeIcon));
            }
        }
        public string Image
        {
            get => _model.Image;
            set
            {
                _model.Image = value;
                RaiseEvent(nameof(Image));
            }
        }
        public string Name
        {
            get => _model.Name;
            set
            {
                _model.Name = value;
                RaiseEvent(nameof(Name));
            }
        }
        public string ID
        {
            get => _model.ID;
            set
            {
                _model.ID = value;
                RaiseEvent(nameof(ID));
            }
        }
        public string Macro
        {
            get => _model.Macro;
            set
            {
                _model.Macro = value;
                RaiseEvent(nameof(Macro));
            }
        }
        public string ExtraInfo
        {
            get => _model.ExtraInfo;
            set
            {
                _model.ExtraInfo = value;
                RaiseEvent(nameof(ExtraInfo));
            }
        }

        /// <summary>
        /// The model is shared, not copied; GroupViewModel adds the same instance to its Group's
        /// list.
        /// </summary>
        public ButtonViewModel(RibbonPane.Button model)
        {
            _model = model;
        }


        private RibbonPane.Button _model;
    }
}
