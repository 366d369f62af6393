/*
 * Keeps the on-screen notification list. ShowNotification wraps a title and a data context in an
 * item, gives it a close command that removes that same item, and appends it, dropping the oldest
 * entry once five are shown. Items remove themselves when their own timer runs the close command.
 * Views get the collection through GetItems.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows.Threading;
using IxtaVan.Desktop.ViewModels;
using CommunityToolkit.Mvvm.Input;
using Notifications;

namespace NotificationHost
{
    /// <summary>
    /// 消息条视图模型 的管理类
    /// </summary>
    internal class NotificationManager : BaseViewModel
    {
        public NotificationManager()
        {
            SetItems(new ObservableCollection<NotificationItemViewModel>());
        }

        #region --------------------------管理MessageBar---------------------------
        ObservableCollection<NotificationItemViewModel> _models;
        public void ShowNotification(string title, object dataContext)
        {
            var model = new NotificationItemViewModel(dataContext)
            {
                Title = title
            };
            // The lambda captures this model, so each close removes exactly its own item.
            model.SetCloseCommand(new RelayCommand(()=>RemoveMessageBar(model)));

            AddMessageBar(model);
        }

        private void AddMessageBar(NotificationItemViewModel model)
        {
            if (model == null) return;
            lock (_models)
            {
                var c = _models.Count;
                // Example: with five items shown, a sixth first removes index 0, so the count
                // stays at five.
                if (c >= 5)
                {
                    _models.RemoveAt(0);
                    _models.Add(model);
                    return;
                }
                else
                {
                    _models.Add(model);
                }

            }

        }

        private void RemoveMessageBar(NotificationItemViewModel model)
        {
            if (model == null) return;
            lock (_models)
            {
                // An item already dropped by the cap is not found, so its later close is ignored.
                if (_models.Contains(model)) _models.Remove(model);
            }
        }
        #endregion
        #region -------------------------字段和属性------------------------
        public ObservableCollection<NotificationItemViewModel> GetItems() => _models;
        private void SetItems(ObservableCollection<NotificationItemViewModel> value) => _models = value;
        #endregion
    }
}
