/*
 * Shows account pages inside PART_Frame, starting with the home page on first load. Button clicks
 * anywhere inside the control pass their Tag address through OnClicked to SetContent. SetContent
 * builds each page once, caches it in mCache by address and passes it this control's DataContext.
 * It then updates which buttons in PART_Items are selected.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Navigation;
using IxtaVan.Theme.Utils;
using IxtaVan.Theme.Helper;

namespace IxtaVan.AccountCenter.Views.Account
{
    public partial class ShellView : UserControl
    {
        private ElementCache mCache = new ElementCache();

        public ShellView()
        {
            InitializeComponent();
            // The handler is added on the control itself, so clicks bubbling up from any
            // descendant button arrive here, including buttons inside loaded pages.
            AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(OnClicked));
            Loaded += (s, e) =>
            {
                // Loaded can fire again, for example after re-entering the visual tree, so the
                // current page is kept instead of being reset to home.
                if (this.PART_Frame.Child == null)
                {
                    SetContent("pack://application:,,,/IxtaVan.AccountCenter;component/Views/Account/HomeView.xaml");
                }
            };
        }

        private void OnClicked(object sender, RoutedEventArgs e)
        {
            if (e.OriginalSource is ButtonBase btn)
            {
                if (!(btn.Tag is string tag))
                    return;
                if (string.IsNullOrWhiteSpace(tag))
                    return;
                SetContent(tag);
            }
        }

        public void SetContent(string tag)
        {
            // Tags that neither use the pack prefix nor end in ".xaml" are ignored.
            if (tag.StartsWith("pack://application:,,,/") || tag.EndsWith(".xaml"))
            {
                if (!mCache.TryGetValue(tag, out var element))
                {
                    element = WPFHelper.CreateFromUriString(tag);
                    element.DataContext = this.DataContext;
                    mCache.Add(tag, element);
                }
                ChangeContent(element);
                foreach (var item in PART_Items.Children.OfType<Button>())
                {
                    var s = item.Tag as string;
                    bool b = false;
                    if (!string.IsNullOrWhiteSpace(s))
                    {
                        b = s.EndsWith(tag);
                    }
                    Selector.SetIsSelected(item, b);
                }
            }
        }

        private void ChangeContent(FrameworkElement element)
        {
            this.PART_Frame.Child = element;
            // This runs again for cached pages, so they pick up a DataContext that has changed
            // since they were built.
            element.DataContext = this.DataContext;
        }

        private void FrameNavigatedHandler(object sender, NavigationEventArgs e)
        {
            if (e.Content is FrameworkElement element)
            {
                element.DataContext = this.DataContext;
                if (e.Uri != null)
                {
                    var uri = e.Uri.OriginalString;
                    // This check keeps a repeated navigation to the same address from being added
                    // twice.
                    if (!mCache.ContainsKey(uri))
                    {
                        mCache.Add(uri, element);
                    }
                }
            }
        }

        private void OnSelected(object sender, RoutedEventArgs e)
        {
        }
    }
}
