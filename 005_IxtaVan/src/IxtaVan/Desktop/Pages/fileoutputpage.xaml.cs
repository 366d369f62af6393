/*
 * Builds the full path for an exported file and returns it with an OK flag. Show skips the dialog
 * when left Ctrl is down and builds a free desktop path. Otherwise it opens this page, whose
 * buttons turn their tag into a folder and join it with the typed name and the normalised
 * extension. Each button then stores that path and closes the dialog. Numbered tags read saved
 * custom folders, and a missing folder or the edit menu opens the folder editor, whose saved name
 * relabels the button.
 */
using IxtaVan.Core;
using IxtaVan.Core.Attributes;
using IxtaVan.Core.Model;
using IxtaVan.Core.PPTNative;
using IxtaVan.Desktop.Attributes;
using IxtaVan.Desktop.Models;
using IxtaVan.Desktop.Service;
using IxtaVan.Theme.UI;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxtaVan.Desktop.Pages;

[DialogIDAttribute("FileOutputCenterPage", IsTopmost = true)]
[DialogTitleAttribute("文件导出")]
[WindowHelpInfoAttribute("https://help.example/wiki/file-output")]
[PageFixSize(double.NaN, double.NaN)]
public partial class FileOutputPage : Page
{
	private string _fileName_WithoutExt;
	private string _ext;
	/// <summary>
	/// True when no extension was given, in which case _ext is empty.
	/// </summary>
	private bool _isAutoExt;

	private string _selectedFilePath;

	private List<Button> _pathButtons;

	public string SelectedFilePath => _selectedFilePath;

	public FileOutputPage(string name, string ext)
	{
		InitializeComponent();
		// Slot 0 is null so that the numeric tags 1 to 3 index their buttons directly.
		_pathButtons = [null, PART_CustomPath0, PART_CustomPath1, PART_CustomPath2];
		for (int i = 1; i < _pathButtons.Count; i++)
		{
			CustomPathInfo pathInfo = CustomPathInfo.GetPathInfo(i);
			UpDateButtonContent(i, pathInfo.Name);
		}
		if (!string.IsNullOrWhiteSpace(ext))
		{
			_isAutoExt = false;
			// Adds the leading dot, so "pdf" becomes ".pdf".
			_ext = ((!ext.StartsWith(".")) ? ("." + ext) : ext);
		}
		else
		{
			_ext = string.Empty;
			_isAutoExt = true;
		}
		// Drops a trailing extension, ignoring case, so "Deck.PDF" with ".pdf" shows as "Deck".
		// With an empty extension nothing is removed.
		if (name.EndsWith(_ext, StringComparison.OrdinalIgnoreCase))
		{
			name = name.Substring(0, name.Length - _ext.Length);
		}
		_fileName_WithoutExt = name;
		PART_FileNameTextBox.Text = _fileName_WithoutExt;
	}

	private void UpDateButtonContent(int index, string content)
	{
		if (index <= 0 || index >= _pathButtons.Count)
		{
			return;
		}
		Button button = _pathButtons[index];
		if (string.IsNullOrWhiteSpace(content))
		{
			// An empty saved name falls back to a fixed label.
			content = "自定义目录";
		}
		button.Content = content;
	}

	private void OnClick(object sender, RoutedEventArgs e)
	{
		if (!(sender is Button { Tag: string config }))
		{
			return;
		}
		string text = config as string;
		if (string.IsNullOrWhiteSpace(text))
		{
			return;
		}
		string selectedFolder = string.Empty;
		string text2 = _fileName_WithoutExt;
		string ext = _ext;
		string text3 = string.Empty;
		if (text == "Desktop")
		{
			selectedFolder = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
		}
		else if (text == "Current")
		{
			// The folder is checked only after this delegate. If the delegate never sets it, or
			// sets one that doesn't exist, the desktop is used.
			Visitor.RunMacroForPresentation(delegate(BaseMacroArguments args)
			{
				selectedFolder = args.ActivePresentation.Path;
			});
		}
		else if (text == "Other")
		{
			SaveFileDialog saveFileDialog = new SaveFileDialog();
			saveFileDialog.FileName = text2;
			saveFileDialog.Filter = "导出文件|*" + ext;
			// The path chosen in the save dialog is used as is and closes this page as OK.
			// Cancelling closes this page as cancelled.
			if (saveFileDialog.ShowDialog() == true)
			{
				text3 = saveFileDialog.FileName;
				_selectedFilePath = text3;
				WindowService.CloseDialog(this, true);
			}
			else
			{
				WindowService.CloseDialog(this, false);
			}
			return;
		}
		else if (int.TryParse(text, out var result))
		{
			selectedFolder = CustomPathInfo.GetPathInfo(result).LocalPath;
			// A custom slot whose folder doesn't exist opens its editor instead of exporting, and
			// this page stays open.
			if (!Directory.Exists(selectedFolder))
			{
				OnCustomButtonEdit(result);
				return;
			}
		}
		else
		{
			Logger.Warn("FileOutputPage.OnClick: tag: " + text + " 无法解析为数字。");
		}
		if (!Directory.Exists(selectedFolder))
		{
			selectedFolder = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
			Logger.Warn("FileOutputPage.OnClick: " + selectedFolder + " 导出路径不存在，路径强制转到桌面。");
		}
		// Removes the extension again, in case the user typed it into the box.
		if (text2.EndsWith(ext, StringComparison.OrdinalIgnoreCase))
		{
			text2 = text2.Substring(0, text2.Length - ext.Length);
		}
		if (string.IsNullOrWhiteSpace(text2))
		{
			// A blank name still closes with OK, so callers must check FilePath for null even when
			// IsOK is true.
			_selectedFilePath = null;
			Logger.Error("FileOutputPage.OnClick: 错误文件名。");
		}
		else
		{
			_selectedFilePath = Path.Combine(selectedFolder, text2 + ext);
		}
		WindowService.CloseDialog(this, true);
	}

	private void OnTextChanged(object sender, TextChangedEventArgs e)
	{
		_fileName_WithoutExt = (sender as TextBox).Text;
	}

	public static FileOutputResult Show(string name, string ext)
	{
		// Only the left Ctrl key is checked.
		if (Keyboard.IsKeyDown(Key.LeftCtrl))
		{
			return ToDesktop(name, ext);
		}
		FileOutputResult fileOutputResult = new FileOutputResult();
		FileOutputPage fileOutputPage = new FileOutputPage(name, ext);
		bool? num = WindowService.CreateDialog(fileOutputPage, true, null, null);
		fileOutputResult.FilePath = fileOutputPage.SelectedFilePath;
		FileOutputResult fileOutputResult2 = fileOutputResult;
		bool? flag = num;
		bool flag2 = true;
		// IsOK is set only when the dialog returned true; false or null count as cancelled.
		fileOutputResult2.IsOK = flag == flag2 && flag.HasValue;
		return fileOutputResult;
	}

	public static FileOutputResult ToDesktop(string name, string ext)
	{
		string specialFolder = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
		if (!string.IsNullOrWhiteSpace(ext))
		{
			if (!ext.StartsWith("."))
			{
				ext = "." + ext;
			}
		}
		else
		{
			ext = string.Empty;
		}
		if (name.EndsWith(ext, StringComparison.OrdinalIgnoreCase))
		{
			name = name.Substring(0, name.Length - ext.Length);
		}
		return new FileOutputResult
		{
			IsOK = true,
			FilePath = GetDesktopFile(specialFolder, name, ext)
		};
	}

	private static string GetDesktopFile(string desktoFolder, string name, string ext)
	{
		if (string.IsNullOrWhiteSpace(name))
		{
			name = "新建文件";
		}
		string text = Path.Combine(desktoFolder, name + ext);
		if (!File.Exists(text))
		{
			return text;
		}
		// Tries name01 to name50: if "Deck.pdf" is taken it tries "Deck01.pdf", then "Deck02.pdf",
		// and PadLeft keeps two digits. Past 50 a generated UID names the file, and that path is
		// not checked for an existing file.
		int num = 50;
		for (int i = 0; i < num; i++)
		{
			text = Path.Combine(desktoFolder, name + $"{i + 1}".PadLeft(2, '0') + ext);
			if (!File.Exists(text))
			{
				return text;
			}
		}
		name = IxtaVan.Desktop.Helper.DatabaseHelper.CreateUID();
		return Path.Combine(desktoFolder, name + ext);
	}

	private void OnCustomEditClick(object sender, RoutedEventArgs e)
	{
		if (!(sender is MenuItem { Tag: string tag }))
		{
			return;
		}
		if (!int.TryParse(tag, out var result))
		{
			return;
		}
		if (result < 0 && result >= _pathButtons.Count)
		{
			Logger.Warn($"FileOutputPage.OnCustomButtonEdit: tagId {result}，数组越界");
		}
		else
		{
			OnCustomButtonEdit(result);
		}
	}

	private void OnCustomButtonEdit(int id)
	{
		CustomPathInfo pathInfo = CustomPathInfo.GetPathInfo(id);
		EditFileOutputResult editFileOutputResult = EditFileOutputPage.Show(pathInfo.LocalPath, pathInfo.Name);
		if (!editFileOutputResult.IsOK)
		{
			return;
		}
		// Only a confirmed edit is saved and relabels the button.
		pathInfo.LocalPath = editFileOutputResult.FilePath;
		pathInfo.Name = editFileOutputResult.Name;
		pathInfo.Save();
		Button button = _pathButtons[id];
		UpDateButtonContent(id, pathInfo.Name);
	}
}
