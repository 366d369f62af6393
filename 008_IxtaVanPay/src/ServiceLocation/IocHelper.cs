/*
 * Resolves the module's shared services from the CommunityToolkit Ioc.Default container, so
 * Ioc.Default must be configured before any call. Every getter except one returns what the
 * container gives back, which may be null, and callers must check for that. GetWindowService logs
 * each call and throws when no window service resolves, because WindowHelper uses it straight away
 * to open the pay dialog.
 */
using IxtaVan.Core;
using IxtaVan.Core.Services;
using IxtaVan.SharedEventBus;
using IxtaVan.Storage;
using CommunityToolkit.Mvvm.DependencyInjection;
using System;

namespace ServiceLocation
{
    internal static class IocHelper
    {
        /// <summary>
        /// 获取本地存储服务
        /// </summary>
        public static IStorageService GetStorageService()
        {
            return Ioc.Default.GetService<IStorageService>();
        }

        /// <summary>
        /// 获取事件总线服务
        /// </summary>
        public static IEventBus GetEventBus()
        {
            return Ioc.Default.GetService<IEventBus>();
        }

        /// <summary>
        /// 获取窗体服务
        /// </summary>
        /// <exception cref="Exception"></exception>
        public static IWindowService GetWindowService()
        {
            try
            {
                Logger.Info($"IocHelper.GetWindowService: GetWindowService");
                var service = Ioc.Default.GetService<IWindowService>();
                // A missing registration is turned into an exception here, so a caller never gets
                // a null window service.
                if (service == null)
                {
                    throw new Exception($"IocHelper.GetWindowService: 无法创建指定对象");
                }
                return service;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 获取环境服务接口
        /// </summary>
        public static IComponentEnvService GetComponentEnvService()
        {
            return Ioc.Default.GetService<IComponentEnvService>();
        }

        /// <summary>
        /// 获取对话框服务
        /// </summary>
        public static IDialogService GetDialogService()
        {
            return Ioc.Default.GetService<IDialogService>();
        }

        /// <summary>
        /// 获取通知服务
        /// </summary>
        public static INoticeService GetNoticeService()
        {
            return Ioc.Default.GetService<INoticeService>();
        }
    }
}
