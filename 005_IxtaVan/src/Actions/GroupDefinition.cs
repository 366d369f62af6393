/*
 * Holds a named definition: its action kind, its XGroup entries and the shape/effect pairs it is
 * about.
 */
namespace Actions
{
	class GroupDefinition
	{
		public string Name;
		public NotifyKind.ActionKind Type;
		public System.Collections.Generic.IEnumerable<TorriTro.TimeAxis.XGroup> Groups;
		public System.Collections.Generic.IEnumerable<IxtaVan.Core.Model.ShapeEffectsPair> ShapeEffectsPairs;
	}
}
