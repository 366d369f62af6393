/*
 * Collects an export folder and a file name in a modal dialog, and checks the folder as the user
 * types. Show builds the page and runs it through WindowService. It then packs the two fields that
 * the text handlers keep in step with the boxes, plus the confirm flag, into an
 * EditFileOutputResult. Confirm is enabled only while the path box holds an existing directory.
 * The folder picker writes its choice back into the path box, so the same check applies to it.
 */
using System.IO;
using System.Windows;
using System.Windows.Controls;
using IxtaVan.Core.Attributes;
using IxtaVan.Desktop.Attributes;
using IxtaVan.Desktop.Service;
using WindowsAPICodePack.Dialogs;

namespace IxtaVan.Desktop.Pages
{
    public class EditFileOutputResult
    {
        public bool IsOK { get; set; }

        public string FilePath { get; set; }

        public string Name { get; set; }
    }

    [DialogTitle("自定义导出位置")]
    [PageFixSize(double.NaN, double.NaN)]
    [DialogID(nameof(EditFileOutputPage), IsTopmost = true)]
    public partial class EditFileOutputPage : Page
    {
        /// <summary>
        /// These mirror the two text boxes, and Show reads them after the dialog has closed.
        /// </summary>
        private string m_Path;
        private string m_Name;


        public EditFileOutputPage(string dirPath, string name)
        {
            InitializeComponent();
            m_Path = dirPath;
            m_Name = name;
            PART_PathTextBox.Text = m_Path;
            PART_NameTextBox.Text = m_Name;
            // Directory.Exists returns false for null or empty text, so a blank starting path
            // leaves confirm disabled.
            PART_ConfirmButton.IsEnabled = Directory.Exists(m_Path);
            if (string.IsNullOrWhiteSpace(dirPath))
                PART_ErrorTipTextBlock.Text = "请输入路径";
        }

        private void OnConfirmButtonClicked(object sender, RoutedEventArgs e) => WindowService.CloseDialog(this, true);

        private void OnCancelButtonClicked(object sender, RoutedEventArgs e) => WindowService.CloseDialog(this, false);

        private void OnPathTextBoxTextChanged(object sender, TextChangedEventArgs e)
        {
            // Skips text changes raised while the page is still being built.
            if (!IsInitialized)
                return;

            if (sender is not TextBox tb)
                return;

            m_Path = tb.Text;
            if (string.IsNullOrWhiteSpace(m_Path))
            {
                PART_ErrorTipTextBlock.Text = "请输入路径";
                PART_ConfirmButton.IsEnabled = false;
                return;
            }

            // Blank input was handled above, so this only separates a missing folder from an
            // existing one, and the confirm button follows the result.
            if (!Directory.Exists(m_Path))
            {
                PART_ErrorTipTextBlock.Text = "无法找到指定路径";
                PART_ConfirmButton.IsEnabled = false;
            }
            else
            {
                PART_ErrorTipTextBlock.Text = string.Empty;
                PART_ConfirmButton.IsEnabled = true;
            }
        }

        private void OnNameTextBoxTextChanged(object sender, TextChangedEventArgs e)
        {
            if (!IsInitialized)
                return;

            if (sender is not TextBox tb)
                return;

            m_Name = tb.Text;
        }

        public static EditFileOutputResult Show(string dirPath, string name)
        {
            var page = new EditFileOutputPage(dirPath, name);
            // Only an explicit true counts as confirmed. The fields are returned either way, and
            // IsOK tells the caller whether to use them.
            var isOK = WindowService.CreateDialog(page, true, null, null) == true;
            return new EditFileOutputResult
            {
                IsOK = isOK,
                FilePath = page.m_Path,
                Name = page.m_Name
            };
        }

        private void OnOpenButtonClicked(object sender, RoutedEventArgs e)
        {
            var dialog = new CommonOpenFileDialog();
            dialog.IsFolderPicker = true;
            if (dialog.ShowDialog() == CommonFileDialogResult.Ok)
            {
                // Setting Text raises TextChanged, so the picked folder goes through the same
                // validation and also updates m_Path.
                PART_PathTextBox.Text = dialog.FileName;
            }
        }
    }
}
