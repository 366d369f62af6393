/*
 * Plain record with public fields that ties text content to numeric IDs.
 */
namespace IxtaVan.Core.Animation.Model.Storage
{
	public class Tag
	{
		public long ID;
		public long EffectID;
		public string Content;
	}
}
