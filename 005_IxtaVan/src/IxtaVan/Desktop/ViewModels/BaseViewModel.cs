/*
 * The base of the desktop view models: an ObservableObject whose RaiseEvent announces a property
 * change and then hands the name to OnValueChanged, where a subclass may persist the value.
 * RaiseEventOnlyUI announces the change alone.
 */
using System.Runtime.CompilerServices;
using CommunityToolkit.Mvvm.ComponentModel;

namespace IxtaVan.Desktop.ViewModels
{
    public class BaseViewModel : ObservableObject
    {
        public BaseViewModel()
        {
        }

        protected void RaiseEvent([CallerMemberName] string propertyName = null)
        {
            OnPropertyChanged(propertyName);
            OnValueChanged(propertyName);
        }

        protected void RaiseEventOnlyUI([CallerMemberName] string propertyName = null)
        {
            OnPropertyChanged(propertyName);
        }

        protected virtual void OnValueChanged(string propName)
        {
        }
    }
}
