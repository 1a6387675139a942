/*
 * Passes each float value to the show as its new playback position.
 */
using ZalraLixShared;

internal sealed class FloatCommandAdapter : ICommand<float> {
	private FireworkShow show;
	public FloatCommandAdapter(FireworkShow show) {
		this.show = show;
	}
	public void Execute(float value) {
		this.show.SetPlaybackPosition(value);
	}
}
