/*
 * Resolves the app's services from the CommunityToolkit Ioc.Default container, which must be
 * configured before any call. GetService returns null for an unregistered service, so every getter
 * except GetWindowService can return null. GetWindowService logs each call and throws instead.
 */
using IxtaVan.Core;
using IxtaVan.Core.Services;
using IxtaVan.SharedEventBus;
using IxtaVan.Storage;
using CommunityToolkit.Mvvm.DependencyInjection;
using System;

namespace ServiceLocator
{
    internal static class IocHelper
    {
        public static IStorageService GetStorageService()
        {
            return Ioc.Default.GetService<IStorageService>();
        }

        public static IWindowService GetWindowService()
        {
            try
            {
                Logger.Info($"{nameof(IocHelper)}.{nameof(GetWindowService)}: {nameof(GetWindowService)}");

                var windowService = Ioc.Default.GetService<IWindowService>();

                // Turns a missing registration into an exception, so callers never receive a null
                // window service.
                if (windowService == null)
                    throw new Exception($"{nameof(IocHelper)}.{nameof(GetWindowService)}: 无法创建指定对象");

                return windowService;
            }
            catch(Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// SearchResult.AppendNextPage sends its edited-component events through this bus for every
        /// appended item.
        /// </summary>
        public static IEventBus GetEventBus()
        {
            return Ioc.Default.GetService<IEventBus>();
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
