namespace IxtaVan.Desktop.Model
{
	/// <summary>
	/// 字符串拧出数字控制器
	/// </summary>
	public class StringNumberExtractor
	{
		/// <summary>
		/// 拧出数字控制器构造
		/// </summary>
		public StringNumberExtractor(string str)
		{

		}

	}
}
