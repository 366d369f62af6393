/*
 * A lookless Control for a wallpaper tile that stores only a preview image and a title for its
 * template to show.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace IxtaVan.Theme.UI;
public class EWallpaper : Control
{
	public static readonly DependencyProperty ImageSourceProperty = DependencyProperty.Register(
		nameof(ImageSource), typeof(ImageSource), typeof(EWallpaper),
		new PropertyMetadata(null));

	public ImageSource ImageSource
	{
		get => (ImageSource)GetValue(ImageSourceProperty);
		set => SetValue(ImageSourceProperty, value);
	}

	/// <summary>
	/// Defaults to an empty string, so text bound to an unset title is blank rather than null.
	/// </summary>
	public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(
        nameof(Title), typeof(string), typeof(EWallpaper),
        new PropertyMetadata(string.Empty));

    public string Title
    {
        get => (string)GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }
}
