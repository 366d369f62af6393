/*
 * Holds the market home page's list of popular components in one shared instance, replacing the
 * list through SetProperty so bound views are notified.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System;
using System.Collections.ObjectModel;

namespace IxtaVan.ComponentMarket.ViewModels
{
    /// <summary>
    /// 首页视图模型
    /// </summary>
    public class HomeViewModel : ObservableObject
    {
        #region 属性

        /// <summary>
        /// 热门插件列表
        /// </summary>
        private ObservableCollection<ComponentViewModel> _hotComponents;
        public ObservableCollection<ComponentViewModel> HotComponents
        {
            get => _hotComponents;
            set => SetProperty(ref _hotComponents, value);
        }

        #endregion

        /// <summary>
        /// 单例模式
        /// </summary>
        private static readonly Lazy<HomeViewModel> _instance = new Lazy<HomeViewModel>(() => new HomeViewModel());
        /// <summary>
        /// Built on first access, and every later access returns that same object.
        /// </summary>
        public static HomeViewModel Instance => _instance.Value;


        /// <summary>
        /// Starts with an empty collection so bindings never see null; being public, it also allows
        /// instances apart from Instance.
        /// </summary>
        public HomeViewModel()
        {
            HotComponents = new ObservableCollection<ComponentViewModel>();

        }
    }

}
