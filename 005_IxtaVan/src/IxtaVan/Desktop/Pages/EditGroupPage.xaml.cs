/*
 * Edits a group's name, colour, entrance effect and image in a modal dialog, writing the choices
 * into an EditGroupPageDataContext that the caller owns. Name, colour and image are written into
 * that object as soon as each control changes, while the effect type is copied only when confirm
 * is clicked. The colour and effect lists are filled after InitializeComponent, so the controls
 * exist before they are set. Closing goes through WindowService, with true for confirm and false
 * for cancel.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using IxtaVan.Core;
using IxtaVan.Core.Animation;
using IxtaVan.Core.Attributes;
using IxtaVan.Desktop.Attributes;
using IxtaVan.Desktop.Helper;
using IxtaVan.Desktop.Service;
using IxtaVan.Theme.UI;
using Microsoft.Win32;

namespace IxtaVan.Desktop.Pages
{
    public class EditGroupPageDataContext
    {
        public string Name { get; set; }
        /// <summary>
        /// Keeps the value passed in unless an effect is selected when confirm is clicked.
        /// </summary>
        public NativeAnimType? Type { get; set; }
        public Core.Color? Color { get; set; }
        /// <summary>
        /// Null means the group has no image, and OnDeleteImage_Click sets it to null.
        /// </summary>
        public string WidgetPath { get; set; }
    }

    [DialogTitle("编辑分组")]
    [DialogID(nameof(EditGroupPage), IsTopmost = true)]
    [PageFixSize(330, 340)]
    public partial class EditGroupPage : Page
    {
        private EditGroupPageDataContext dataContext;
        public EditGroupPage(EditGroupPageDataContext dataContext)
        {
            // Stored before InitializeComponent so that handlers raised while the XAML loads find
            // a target.
            this.dataContext = dataContext;
            InitializeComponent();
            PART_NameTextBox.Text = dataContext.Name;
            PART_Image.Source = ImageHelper.CreateImageSource(dataContext.WidgetPath, ImageQuality.Standard);
            InitColorControl();
            InitAnimTypeControl();
        }

        private void InitColorControl()
        {
            PART_ColorControl.Colors = new[]
            {
                Brushes.Red,
                Brushes.Green,
                Brushes.Blue,
            };
        }

        private void InitAnimTypeControl()
        {
            // Each effect is shown with its own brush, and the selected entry is read back as
            // CurrentColoredEffectType at confirm time.
            PART_EffectTypeControl.EffectTypes = new ColoredEffectType[]
            {
                new ColoredEffectType { AnimType = NativeAnimEffects.FadeIn, Brush = Brushes.Green },
                new ColoredEffectType { AnimType = NativeAnimEffects.FadeOut, Brush = Brushes.Red },
                new ColoredEffectType { AnimType = NativeAnimEffects.GrowShrink, Brush = Brushes.Yellow },
                new ColoredEffectType { AnimType = NativeAnimEffects.PathStar, Brush = Brushes.Blue },
            };
        }

        private void OnNameTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (IsInitialized)
                dataContext.Name = PART_NameTextBox.Text;
        }

        private void OnConfirmButton_Click(object sender, RoutedEventArgs e)
        {
            var cet = PART_EffectTypeControl.CurrentColoredEffectType;
            // With nothing selected, the type passed in is kept.
            if (cet is not null)
            {
                dataContext.Type = cet.AnimType;
            }
            WindowService.CloseDialog(this, true);
        }

        private void OnCancelButton_Click(object sender, RoutedEventArgs e)
        {
            WindowService.CloseDialog(this, false);
        }

        private void OnDeleteImage_Click(object sender, RoutedEventArgs e)
        {
            dataContext.WidgetPath = null;
            PART_Image.Source = null;
        }

        private void OnModifyImage_Click(object sender, RoutedEventArgs e)
        {
            var openDialog = new OpenFileDialog();
            openDialog.Filter = "jpg格式|*jpg|png格式|*png";
            if (openDialog.ShowDialog() != true) return;
            var filepath = openDialog.FileName;
            dataContext.WidgetPath = filepath;
            // The preview after a new pick is built at Low quality, while the constructor uses
            // Standard.
            PART_Image.Source = ImageHelper.CreateImageSource(dataContext.WidgetPath, ImageQuality.Low);
        }

        private void OnColorControl_SelectedColorChanged(object sender, EventArgs e)
        {
            var brush = PART_ColorControl.CurrentBrush;
            if (brush is null) return;
            // Only R, G and B are copied and alpha is dropped, so picking Red stores Color(255, 0,
            // 0).
            var color = brush.Color;
            dataContext.Color = new Core.Color(color.R, color.G, color.B);
        }

        private void OnTypeControl_TypeChanged(object sender, EventArgs e)
        {
        }
    }
}
