/// <summary>
/// Receives a Cue through HandleCue, and each implementer decides the handling.
/// </summary>
internal interface ICueHandler
{
	void HandleCue(ZalraLix.Cue cue);
}
