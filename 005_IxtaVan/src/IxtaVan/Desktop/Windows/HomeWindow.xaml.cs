/*
 * Code-behind for the home window, whose markup declares no content, so the constructor only loads
 * that empty markup.
 */
using System.IO.Compression;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using IxtaVan.SharedEventBus;
using System.Windows;
using Microsoft.Extensions.DependencyInjection;
using System.Runtime.CompilerServices;
using System.Drawing.Printing;
using System.Reflection.Emit;

namespace IxtaVan.Desktop.Windows
{
    public partial class HomeWindow : Window
    {
        public HomeWindow()
        {
            InitializeComponent();
        }
    }
}
