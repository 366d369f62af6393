/*
 * Base class for plugins. Subclasses supply their descriptive text, and Load stores the host so
 * later plugin code can reach it through _host.
 */
using IxtaVan.Core.Events;
using IxtaVan.Core.Plugin.Commands;
using System;

namespace IxtaVan.Core.Plugin
{
    public abstract class AnImPluginBase : IPlugin
    {
        protected IHost _host;

        public abstract string Name { get; }
        public abstract string Description { get; }
        public virtual string ComponentId { get; }
        public abstract string Version { get; }
        public abstract string Author { get; }

        public AnImPluginBase()
        {
        }

        public virtual void Load(IHost host)
        {
            _host = host;
        }

        /// <summary>
        /// Returns null by default; subclasses override this to supply an IBar.
        /// </summary>
        public virtual IBar GetBar()
        {
            return null;
        }
    }
}
