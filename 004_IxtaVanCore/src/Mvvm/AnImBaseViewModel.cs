/*
 * Raises PropertyChanged for a view model. RaiseEvent picks up the caller's member name, so
 * calling it inside a setter names that property.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace IxtaVan.Core.Mvvm
{
    [Obsolete("请直接使用 CommunityToolkit.Mvvm 8.2.1 ")]
    public class AnImBaseViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaiseEvent([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
