/*
 * The program's one domain, shared by the desktop app and the PowerPoint add-in. CreateDomain builds
 * it once (later calls return the same instance): the working values (TempData), the command
 * catalogue (CommandBar, filled through the plugin host, whose constructor registers the shared
 * services) and the version facts that the expiry check answers from. The animation pack library
 * (EffectManager) loads its packs when it is first used and saves them on Dispose. It also records
 * the attached monitors (MonitorService), which the masks and notices look up.
 */
using System;
using IxtaVan.Core;
using IxtaVan.Core.Interfaces;
using IxtaVan.Desktop.Animation;
using IxtaVan.Desktop.Model;
using IxtaVan.Desktop.Models;
using IxtaVan.Desktop.Ribbon;
using IxtaVan.Desktop.Service;
using IxtaVan.Desktop.ViewModels.Commands;
using IxtaVan.VersionInfo.Shared;

namespace IxtaVan.Desktop
{
    public class AnImDomain : IDisposable
    {
        private static readonly object _lock = new object();

        public static AnImDomain Instance { get; private set; }

        private AnImHost _host;

        private Lazy<EffectManager> _effectManager;

        public AnImTemp TempData { get; private set; }

        public GlobalCommandBar CommandBar { get; private set; }

        public IPageCreator PageCreator { get; private set; }

        public EffectManager EffectManager => _effectManager.Value;

        public string Version => DorlatraVersion.Version;

        public string PublishVersion => DorlatraVersion.Version;

        /// <summary>
        /// Set once a newer published version has been announced.
        /// </summary>
        public bool updated { get; set; }

        /// <summary>
        /// The newest published version announced; the expiry check compares it with Version.
        /// </summary>
        public string latestVersion
        {
            get => Initializer.LatestPublishedVersion;
            set => Initializer.LatestPublishedVersion = value;
        }

        private AnImDomain()
        {
        }

        public static AnImDomain CreateDomain()
        {
            lock (_lock)
            {
                if (Instance is not null)
                    return Instance;

                var domain = new AnImDomain();
                // Instance is set before the catalogue is built, because the host and the
                // commands read it.
                Instance = domain;
                Initializer.CurrentVersion = domain.Version;
                domain.TempData = new AnImTemp();
                domain._effectManager = new Lazy<EffectManager>(() =>
                {
                    var manager = new EffectManager();
                    manager.LoadDefault();
                    return manager;
                });
                domain.CommandBar = new GlobalCommandBar();
                domain._host = new AnImHost(domain.CommandBar, new Setting());
                domain.CommandBar.LoadPlugin(domain._host);
                MonitorService.Start();
                return domain;
            }
        }

        public AnImDomain ConfigPageCreator(IPageCreator pageCreator)
        {
            PageCreator = pageCreator;
            return this;
        }

        public AnImDomain ConfigErrorReporter(IErrorReporter errorReporter)
        {
            Initializer.ErrorReporter = errorReporter;
            return this;
        }

        /// <summary>
        /// Rebuilds the command catalogue through the same host, so the services stay registered
        /// once.
        /// </summary>
        public void Refresh()
        {
            CommandBar.LoadPlugin(_host);
        }

        public void Dispose()
        {
            if (_effectManager is { IsValueCreated: true })
                _effectManager.Value.Save();
            WindowService.Dispose();
        }
    }
}
