/*
 * Code-behind for a WPF page that puts the running version into a text run and answers clicks on
 * three ellipses and two hyperlinks. Each click either opens a web page through the shell or runs
 * a bonus action on a lazily created object. A plain record of connector image, names and integer
 * codes follows.
 */
using IxtaVan.Core.Attributes;
using IxtaVan.Desktop.Ribbon.CommandInstances;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxtaVan.Desktop.Pages;

[DialogTitle("关于Eastar"), DialogID("AboutPage")]
public partial class AboutPage : Page
{
    /// <summary>
    /// Built on the first click of the middle ellipse only, then reused for every later click.
    /// </summary>
    private readonly Lazy<PowerVGroup> powerVLazy;
    public AboutPage()
    {
        InitializeComponent();
        // Must follow InitializeComponent, since the named Run stays null until the XAML is
        // loaded.
        PART_VersionRun.Text = AnImDomain.Instance.Version;
        powerVLazy = new Lazy<PowerVGroup>();
    }

    private void PART_Anyi_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        // A URL string works here because .NET Framework's Process.Start uses shell execution by
        // default.
        Process.Start(new ProcessStartInfo("https://profiles.example/creator-a") { UseShellExecute = true });
    }

    private void PART_galdemex_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        powerVLazy.Value.InjectPowerV();
    }

    private void PART_Talsania_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        Process.Start(new ProcessStartInfo("https://profiles.example/creator-b") { UseShellExecute = true });
    }

    private void PART_OK_Click(object sender, RoutedEventArgs e)
    {
        Process.Start(new ProcessStartInfo("http://tools.example/") { UseShellExecute = true });
    }

    private void PART_PPTX_Click(object sender, RoutedEventArgs e)
    {
        Process.Start(new ProcessStartInfo("https://www.pptx.cn/") { UseShellExecute = true });
    }
}

/// <summary>
/// Pairs an image and display names with integer codes for connector type and orientation.
/// </summary>
public class ConnetorItem
{
    public Uri ImageSource { get; set; }
    public string Name { get; set; }
    public string ConnectorTypeName { get; set; }
    public string OrientationTypeName { get; set; }
    public int ConnectorTypeEnum { get; set; }
    public int OrientationTypeEnum { get; set; }
}
