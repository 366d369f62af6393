/*
 * Empty main window; its constructor only loads the window's XAML markup.
 */
using System.Windows;

namespace GarroRio;

public partial class MainWindow : Window
{
	public MainWindow()
	{
		InitializeComponent();
	}
}
