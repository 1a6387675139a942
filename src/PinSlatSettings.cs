/*
 * A locked module with export weight 0 and order 48. Its channel converter is a
 * PinSlatChannelAssignmentConverter built with 4 and 12, and the static CreateConverter gives
 * callers the same converter without needing an instance.
 */
using ZalraLix.Export;

sealed class PinSlatSettings : ModuleBase {
	public PinSlatSettings() {
		SetLocked(true);
	}

	#region Overrides of ModuleBase

	internal override int GetWeight(ExportData data) {
		return 0;
	}

	public override int GetOrder() {
		return 48;
	}

	public override ChannelAssignmentConverter CreateChannelConverter() {
		return CreateConverter();
	}

	#endregion

	public static ChannelAssignmentConverter CreateConverter() {
		return new PinSlatChannelAssignmentConverter(4, 12);
	}
}
