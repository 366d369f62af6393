/*
 * Wraps one Group model and mirrors its buttons as ButtonViewModels, which are built once in the
 * constructor. AddButton keeps the model list and the observable list in step by adding the same
 * new Button to both.
 */
#nullable disable

using CommunityToolkit.Mvvm.Input;
using IxtaVan.Desktop.ViewModels;
using System.Runtime.CompilerServices;
using System.Linq;
using System.Collections.ObjectModel;

namespace IxtaVan.Desktop.PowerV.PPAM
{
    public partial class GroupViewModel : BaseViewModel
    {
        public ObservableCollection<ButtonViewModel> Buttons { get => _buttons; set { _buttons = value; RaiseEvent(nameof(Buttons)); } }
        public string Name { get => _model.Name; set { _model.Name = value; RaiseEvent(nameof(Name)); } }
        public string ID { get => _model.ID; set { _model.ID = value; RaiseEvent(nameof(ID)); } }
        public GroupViewModel(RibbonPane.Group model)
        {
            _model = model;
            Buttons = new ObservableCollection<ButtonViewModel>();
            foreach (var button in model.Buttons)
            {
                Buttons.Add(new ButtonViewModel(button));
            }
        }

        /// <summary>
        /// Counts up from 1 and returns the first ID not already used in this group. With group ID
        /// GRP002 and buttons GRP002BTN001 and GRP002BTN003, it returns GRP002BTN002. Past 999 the
        /// number simply grows to four digits.
        /// </summary>
        private string NextButtonId()
        {
            var count = 0;
            while (true)
            {
                count++;
                var id = $"{ID}BTN{count:000}";
                if (!Buttons.Any(g => g.ID == id))
                    return id;
            }
        }

        // 增加按钮
        [RelayCommand]
        public void AddButton()
        {
            var model = new RibbonPane.Button()
            {
                ID = this.NextButtonId(),
                Name = "新建按钮"
            };
            var newModel = new ButtonViewModel(model);
            // Adding to the model as well is what makes the button appear in the saved project.
            _model.Buttons.Add(model);
            Buttons.Add(newModel);
        }

        private RibbonPane.Group _model;
        private ObservableCollection<ButtonViewModel> _buttons;
    }
}
