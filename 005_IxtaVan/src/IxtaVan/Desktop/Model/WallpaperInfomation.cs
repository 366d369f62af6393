/*
 * Stores a resource file path and writes or reads it as an XML file through XmlSerializer, which
 * handles only the public FilePath property.
 */
using System.IO;
using System.Xml.Serialization;

namespace IxtaVan.Desktop.Model
{
	/// <summary>
	/// 壁纸武器库资讯
	/// </summary>
	public class WallpaperInfomation
	{
		/// <summary>
		/// 资源的文件路径
		/// </summary>
		public string FilePath { get; set; }

		/// <summary>
		/// 構造新的武器库
		/// </summary>
		public WallpaperInfomation()
		{

		}
		/// <summary>
		/// 匯出武器库资讯
		/// </summary>
		/// <param name="path">匯出的檔案路径</param>
		public void Export(string path)
		{
			// FileMode.Create replaces any existing file at the path with the new XML.
			FileStream stream = new FileStream(path, FileMode.Create);
			XmlSerializer xml = new XmlSerializer(typeof(WallpaperInfomation));
			//序列化对象
			xml.Serialize(stream, this);
			stream.Close();
		}

		/// <summary>
		/// 载入武器资讯
		/// </summary>
		/// <param name="path">载入的檔案路径</param>
		/// <returns></returns>
		public static WallpaperInfomation Load(string path)
		{
			// FileMode.Open throws FileNotFoundException when the file is absent, and malformed
			// XML makes Deserialize throw InvalidOperationException.
			FileStream stream = new FileStream(path, FileMode.Open);
			WallpaperInfomation ct;
			try
			{
				XmlSerializer xml = new XmlSerializer(typeof(WallpaperInfomation));
				//反序列化对象
				ct = xml.Deserialize(stream) as WallpaperInfomation;
			}
			finally
			{
				stream.Close();
			}
			return ct;
		}

		/// <summary>
		/// 武器库的创建
		/// </summary>
		public static WallpaperInfomation Create()
		{
			// Gives the same result as the public constructor, with FilePath starting as null.
			return new WallpaperInfomation();
		}
	}
}
