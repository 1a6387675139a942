/// <summary>
/// Supplies PyroSoundLib WaveData and a DataAvailable flag for a playable cue.
/// </summary>
internal interface IPlayableCue
{
	PyroSoundLib.WaveData GetWaveData();

	bool DataAvailable { get; }
}
