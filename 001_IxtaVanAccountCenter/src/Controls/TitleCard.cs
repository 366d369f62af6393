/*
 * Defines a lookless card whose default appearance comes from the theme style keyed to TitleCard.
 */
using System.Windows;
using System.Windows.Controls;

namespace IxtaVan.AccountCenter.Controls;

public class TitleCard : Control
{
    static TitleCard()
    {
        DefaultStyleKeyProperty.OverrideMetadata(
            typeof(TitleCard),
            new FrameworkPropertyMetadata(typeof(TitleCard)));
    }
}
