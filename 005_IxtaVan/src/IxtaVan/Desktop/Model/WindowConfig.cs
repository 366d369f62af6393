/*
 * Keeps the main window's theme, width and height and saves or loads them as an XML file with
 * XmlSerializer. The serializer builds objects through the parameterless constructor, so its
 * defaults are the starting point of every load.
 */
using System.IO;
using System.Xml.Serialization;

namespace IxtaVan.Desktop.Model
{
	/// <summary>
	/// 主程序窗口配置，如窗口大小、主题等
	/// </summary>
	public class WindowConfig
	{
		/// <summary>
		/// 窗口主题，亮色或深色
		/// </summary>
		public WindowTheme Theme { get; set; }
		/// <summary>
		/// 窗口宽度
		/// </summary>
		public double Width { get; set; }
		/// <summary>
		/// 窗口高度
		/// </summary>
		public double Height { get; set; }
		/// <summary>
		/// 保存窗口配置到xml文件
		/// </summary>
		/// <param name="path"> xml文件路径</param>
		public void Save(string path)
		{
			var save= new XmlSerializer(typeof(WindowConfig));

			// FileMode.Create overwrites an earlier config at the same path.
			FileStream stream = new FileStream(path, FileMode.Create);
			save.Serialize(stream, this);
			stream.Close();
		}
		/// <summary>
		/// 从xml文件加载窗口配置
		/// </summary>
		/// <param name="path">xml文件路径</param>
		/// <returns>加载的窗口配置对象</returns>
		public static WindowConfig Load(string path)
		{
			var save = new XmlSerializer(typeof(WindowConfig));
			WindowConfig config = null;
			FileStream stream = new FileStream(path, FileMode.Open);
			try
			{
				// The serializer runs the constructor first and then sets only the elements present in
				// the file, so a file without Width keeps 400.0.
				config = save.Deserialize(stream) as WindowConfig;
			}
			finally
			{
				stream.Close();
			}
			return config;
		}

		/// <summary>
		/// 构造默认的窗口配置：
		/// 亮色主题
		/// 400宽
		/// 600高
		/// </summary>
		public WindowConfig()
		{
			// 亮色
			Theme = WindowTheme.Light;
			Width = 400.0;
			Height = 600.0;
		}
	}
}
