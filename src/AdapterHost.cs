/// <summary>
/// Exposes a single accessor that returns a FiringSystemInformationToGUIAdapter instance.
/// </summary>
internal interface AdapterHost
{
	ZalraLix.Export.FiringSystemInformationToGUIAdapter GetAdapter();
}
