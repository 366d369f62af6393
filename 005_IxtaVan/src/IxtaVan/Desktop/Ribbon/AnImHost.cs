/*
 * Builds the host object that plugins see. It keeps the command bar and settings it is given and
 * exposes fixed version and description text. On construction it registers the shared services as
 * singletons in the toolkit's global Ioc.Default container.
 */
using System;
using IxtaVan.Core;
using IxtaVan.Core.Plugin;
using IxtaVan.Core.Services;
using IxtaVan.Desktop.SecondCanvas;
using IxtaVan.Desktop.Services;
using IxtaVan.MEFComponent;
using IxtaVan.SecondCanvas;
using IxtaVan.SharedEventBus;
using IxtaVan.Storage;
using CommunityToolkit.Mvvm.DependencyInjection;
using DialogServices;
using HotKeyServices;
using MaskServices;
using Microsoft.Extensions.DependencyInjection;
using MonitorDpiServices;
using MonitorInfoServices;
using PluginEnvironment;

namespace IxtaVan.Desktop.Ribbon
{
    public class AnImHost : IHost
    {
        private ICommandBar _commandBar;
        private ISetting _setting;
        public string Version => AnImDomain.Instance.Version;

        public string Description => "欢迎使用 Dorlatra";

        public ICommandBar CommandBar => _commandBar;

        /// <summary>
        /// Home always returns null.
        /// </summary>
        public IHome Home => null;

        public ISetting Setting => _setting;

        public AnImHost(ICommandBar commandBar, ISetting setting)
        {
            _commandBar = commandBar;
            _setting = setting;
            // ServiceProvider points at the global Ioc.Default, so resolving through it fails
            // until the ConfigureServices call at the end of this constructor has run.
            ServiceProvider = Ioc.Default;
            // The container builds each type-registered singleton on its first request, so none of
            // these service constructors run here.
            var serviceCollection = new ServiceCollection();
            serviceCollection.AddSingleton<IWindowService, WindowServiceWarp>();
            serviceCollection.AddSingleton<IComponentEnvService, PluginEnvironmentService>();
            serviceCollection.AddSingleton<IDialogService, DialogService>();
            serviceCollection.AddSingleton<INoticeService, NoticeServiceWarp>();
            serviceCollection.AddSingleton<ISlideManageService, SlideManageServiceWarp>();
            serviceCollection.AddSingleton<IHotKeyService, HotKeyService>();
            serviceCollection.AddSingleton<IMonitorService, MonitorDpiService>();
            serviceCollection.AddSingleton<IComponentManageService, ComponentManageServiceWarp>();
            serviceCollection.AddSingleton<IStorageService, StorageServiceWarp>();
            serviceCollection.AddSingleton<IMonitorInfoService, MonitorInfoService>();
            serviceCollection.AddSingleton<IMaskService, MaskService>();
            // The event bus is registered as its existing shared instance, not as a type, so every
            // consumer gets the same object as Events.EventBus.Instance.
            serviceCollection.AddSingleton<IEventBus>(Events.EventBus.Instance);
            // Ioc.Default can be configured only once per process, so constructing a second
            // AnImHost makes this call throw InvalidOperationException.
            Ioc.Default.ConfigureServices(serviceCollection.BuildServiceProvider());
            // Starts the keyboard notice service behind IHotKeyService, so its listeners fire.
            global::Desktop.Messaging.NoticeHub.ReloadAll();
        }

        public IServiceProvider ServiceProvider { get; set; }
    }
}
