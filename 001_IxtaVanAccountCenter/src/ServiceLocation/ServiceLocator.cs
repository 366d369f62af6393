/*
 * Static accessors that fetch shared services from the toolkit's default container. Most of them
 * return null when the service is not registered. The window service getter logs each call and
 * throws instead of returning null.
 */
using IxtaVan.Core;
using IxtaVan.Core.Services;
using IxtaVan.SharedEventBus;
using IxtaVan.Storage;
using CommunityToolkit.Mvvm.DependencyInjection;

namespace ServiceLocation
{
    static class ServiceLocator
    {
        /// <summary>
        /// Ioc.Default must be configured before any of these calls; otherwise GetService throws
        /// instead of returning null.
        /// </summary>
        public static IStorageService GetStorageService()
        {
            return Ioc.Default.GetService<IStorageService>();
        }

        public static IEventBus GetEventBus()
        {
            return Ioc.Default.GetService<IEventBus>();
        }

        public static IWindowService GetWindowService()
        {
            try
            {
                Logger.Info("IocHelper.GetWindowService: GetWindowService");
                var windowService = Ioc.Default.GetService<IWindowService>();
                // This is the only accessor here that turns a missing registration into an
                // exception, so callers of it never see null.
                if (windowService == null)
                {
                    throw new System.Exception("IocHelper.GetWindowService: 无法创建指定对象");
                }
                return windowService;
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        public static IComponentEnvService GetComponentEnvService()
        {
            return Ioc.Default.GetService<IComponentEnvService>();
        }

        public static IDialogService GetDialogService()
        {
            return Ioc.Default.GetService<IDialogService>();
        }

        public static INoticeService GetNoticeService()
        {
            return Ioc.Default.GetService<INoticeService>();
        }
    }
}
