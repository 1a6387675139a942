/*
 * Cue exposing a settable ChannelAssignment and a get-only float StartTime.
 */
namespace ZalraLix
{
	public interface ISingleFiredCue
	{
		ZalraLix.Export.ChannelAssignment ChannelAsg { get; set; }

		float StartTime { get; }
	}
}
