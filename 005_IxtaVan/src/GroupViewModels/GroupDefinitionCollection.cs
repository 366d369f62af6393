namespace GroupViewModels
{
	/// <summary>
	/// Inherits LazyWeakEventSource for GroupDefinition unchanged and adds no members.
	/// </summary>
	class GroupDefinitionCollection : App.Events.Weak.LazyWeakEventSource<Actions.GroupDefinition> { }
}
