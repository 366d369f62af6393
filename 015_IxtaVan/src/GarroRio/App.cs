using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Threading;
using System.Windows;
using IxtaVan.ComponentMarket.Helpers;
using IxtaVan.Core;
using IxtaVan.Core.Services;
using IxtaVan.Desktop.Services;
using IxtaVan.SharedEventBus;
using IxtaVan.Storage;
using CommunityToolkit.Mvvm.DependencyInjection;
using ComponentEnvironment;
using Microsoft.Extensions.DependencyInjection;
using IxtaVan.Desktop.Events;
using GarroRio.Properties;
using GarroRio.Services;

namespace GarroRio;

public class App : System.Windows.Application
{
	private static Mutex singleInstanceMutex;

	public App()
	{
	}

	protected override void OnStartup(StartupEventArgs e)
	{
		bool singleInstanceAppMode;
		singleInstanceMutex = new Mutex(false, "torritro", out singleInstanceAppMode);
		if (!singleInstanceAppMode)
		{
			Shutdown();
			return;
		}
		ServiceCollection services = new ServiceCollection();
		ServiceCollectionServiceExtensions.AddSingleton<IComponentEnvService, ComponentEnvService>(services);
		ServiceCollectionServiceExtensions.AddSingleton<IWindowService, WindowServiceWarp>(services);
		ServiceCollectionServiceExtensions.AddSingleton<IStorageService, StorageServiceWarp>(services);
		ServiceCollectionServiceExtensions.AddSingleton<IEventBus>(services, EventBus.Instance);
		ServiceCollectionServiceExtensions.AddSingleton<IDialogService, DialogService>(services);
		ServiceCollectionServiceExtensions.AddSingleton<INoticeService, NoticeService>(services);
		CommunityToolkit.Mvvm.DependencyInjection.Ioc.Default.ConfigureServices(services.BuildServiceProvider());
		base.OnStartup(e);
		System.Windows.Window window = new System.Windows.Window
		{
			ShowInTaskbar = false,
			Name = "GarroRio"
		};
		WindowHelper.OpenComponentMarkWithToken();
	}

	[STAThread]
	[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
	[DebuggerNonUserCode]
	public static void Main()
	{
		App a = new App();
		a.Run();
	}
}
