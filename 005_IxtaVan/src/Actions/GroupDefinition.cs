/*
 * Holds a named definition: its action kind and its XGroup entries.
 */
namespace Actions
{
	class GroupDefinition
	{
		public string Name;
		public NotifyKind.ActionKind Type;
		public System.Collections.Generic.IEnumerable<TorriTro.TimeAxis.XGroup> Groups;
	}
}
