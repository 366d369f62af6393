/*
 * Holds video export options as public fields; the constructor sets HDRes to 720 and FrameCount to
 * 60, while the four export flags stay false until a caller sets them.
 */

namespace IxtaVan.Desktop.Model
{
	/// <summary>
	/// 视频模板类，用于生成视频
	/// </summary>
	public class VideoTemp
	{
		/// <summary>
		/// 构造，生成默认场景
		/// </summary>
		public VideoTemp()
		{
			HDRes = 720;
			FrameCount = 60;
		}

		/// <summary>
		/// 视频分辨率，这是高精度的720p
		/// </summary>
		public int HDRes;
		/// <summary>
		/// 视频帧速度
		/// </summary>
		public int FrameCount;

		/// <summary>
		/// 是否生成视频校对片段，该块用于校对图片内容和声音的统一度，这是一个可选的
		/// </summary>
		public bool IsExportSelected;

		/// <summary>
		/// 是否一张图一段视频切片，有的人喜欢碎片，有的喜欢一坨，这个是可选的。
		/// </summary>
		public bool IsExportEveryPart;

		/// <summary>
		/// 是否生成SRT文件，这是可选的
		/// </summary>
		public bool IsSRT;

		/// <summary>
		/// 是否要把采样组合片段内容提炼出缓存，这个是有利于减小空间，这是可选的。
		/// </summary>
		public bool IsExportSample;
	}
}
