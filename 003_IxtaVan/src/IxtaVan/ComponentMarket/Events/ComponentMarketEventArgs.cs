/*
 * Event payloads for the component store. ComponentMarketEventArgs carries a navigate, back,
 * notice or error message and publishes itself on the shared event bus under a token. Static
 * helpers build notice and error messages, with a default token for the market view.
 * ComponentViewModelEditedEventArgs describes a change to the component list: one added component,
 * a paid component or the whole loaded set. Each kind has its own constructor or factory, so only
 * the matching property is filled.
 */
using IxtaVan.SharedEventBus;
using IxtaVan.ComponentMarket.ViewModels;
using System;
using System.Collections.Generic;
using ServiceLocator;

namespace IxtaVan.ComponentMarket.Events
{
    public class ComponentMarketEventArgs : EventArgs
    {
        private ArgType _type;
        private string _uri;
        private object _extraEventArgs;

        private string _title;
        private string _content;

        public ArgType Type
        {
            get
            {
                return _type;
            }

            set
            {
                _type = value;
            }
        }
        public string Uri
        {
            get
            {
                return _uri;
            }

            set
            {
                _uri = value;
            }
        }
        /// <summary>
        /// ExtraData is untyped, so a receiver must cast it to whatever the sender stored.
        /// </summary>
        public object ExtraData
        {
            get
            {
                return _extraEventArgs;
            }

            set
            {
                _extraEventArgs = value;
            }
        }

        public string Title
        {
            get => _title;
            set => _title = value;
        }

        public string Content
        {
            get => _content;
            set => _content = value;
        }

        /// <summary>
        /// SendNotice and SendError fill only Title, Content and Type, which leaves Uri and
        /// ExtraData null.
        /// </summary>
        public enum ArgType
        {
            NavigateTo,
            Back,
            Notice,
            Error,
        }

        /// <summary>
        /// The instance is sent under the given token. The two-argument helpers below always pass
        /// the fixed market-view token.
        /// </summary>
        public void Raise(string token)
        {
            IocHelper.GetEventBus().Send<ComponentMarketEventArgs>(this, token);
        }

        public override string ToString()
        {
            // Title and Content are left out of this text, so notices and errors log with an empty
            // uri and exdata.
            return string.Format("componentMarketEventArgs type {0} uri {1} exdata {2}", Type, Uri, ExtraData);
        }

        public static void SendNotice(string token, string title, string content)
        {
            var args = new ComponentMarketEventArgs()
            {
                Content = content,
                Title = title,
                Type = ArgType.Notice,
            };
            args.Raise(token);
        }

        public static void SendError(string token, string title, string content)
        {
            var args = new ComponentMarketEventArgs()
            {
                Content = content,
                Title = title,
                Type = ArgType.Error,
            };
            args.Raise(token);
        }


        /// <summary>
        /// These overloads forward to the token versions with the market view's fixed token.
        /// </summary>
        public static void SendNotice(string title, string content)
        {
            SendNotice("MarketViewdgxfhtzxrxfgcbnvhfd", title, content);
        }

        public static void SendError(string title, string content)
        {
            SendError("MarketViewdgxfhtzxrxfgcbnvhfd", title, content);
        }
    }

    public class ComponentViewModelEditedEventArgs : EventArgs
    {
        public enum ArgsType
        {
            AddNewComponent,
            Payed,
            Inited,
            AllLoaded,
        }

        /// <summary>
        /// All setters are private and are set only by the constructors and CreatePayed, so an
        /// instance never changes after it is built.
        /// </summary>
        public ArgsType Type { get; private set; }

        public ComponentViewModel NewComponent { get; private set; }
        public IEnumerable<ComponentViewModel> AllLoadedComponents { get; private set; }

        public ComponentViewModel PayedComponent { get; private set; }

        /// <summary>
        /// CreatePayed needs this constructor because a public constructor for the Payed kind would
        /// take a single ComponentViewModel and clash with the add-component constructor.
        /// </summary>
        private ComponentViewModelEditedEventArgs()
        {

        }

        public ComponentViewModelEditedEventArgs(ComponentViewModel newComponent)
        {
            Type = ArgsType.AddNewComponent;
            NewComponent = newComponent;
        }

        /// <summary>
        /// The sequence is stored as given, not copied. A lazy query is therefore enumerated again
        /// by each reader.
        /// </summary>
        public ComponentViewModelEditedEventArgs(IEnumerable<ComponentViewModel> components)
        {
            Type = ArgsType.AllLoaded;
            AllLoadedComponents = components;
        }

        public static ComponentViewModelEditedEventArgs CreatePayed(ComponentViewModel componentViewModel)
        {
            var res = new ComponentViewModelEditedEventArgs();
            res.Type = ArgsType.Payed;
            res.PayedComponent = componentViewModel;
            return res;
        }
    }
}
