/// <summary>
/// One step that applies ExportSettings2 to a Choreography through Apply.
/// </summary>
internal interface ExportStep
{
	void Apply(ZalraLix.Choreography choreography, ExportSettings2 settings);
}
