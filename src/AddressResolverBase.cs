/*
 * Base for mapping export cues to addresses, keeping a PinStart for subclasses.
 */
using ZalraLix.Export;
using SlimEngine;

internal abstract class AddressResolverBase {
	protected PinStart owner;
	public AddressResolverBase(PinStart owner) {
		this.owner = owner;
	}
	public abstract IAddress ResolveAddress(ExportCue cue);
}
