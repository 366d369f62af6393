/*
 * Plain storage record naming a group by a string ID and a name.
 */
namespace IxtaVan.Core.Animation.Model.Storage
{
	public class Group
	{
		public string ID { get; set; }

		public string Name { get; set; }
	}
}
