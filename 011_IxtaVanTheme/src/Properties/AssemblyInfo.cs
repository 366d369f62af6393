using System.Windows;

// Themes/Generic.xaml holds the default style of Toast.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
