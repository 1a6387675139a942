/*
 * Hands out consecutive numeric addresses starting at the pin given at construction.
 */
using ZalraLix.Export;

abstract class NumericAddressSource : AddressResolverBase
{
	protected int nextAddress;

	public NumericAddressSource(PinStart start) : base(start)
	{
		this.nextAddress = start.InitialPin;
	}

	/// <summary>
	/// Ignores the cue, so order of calls alone decides the address. With InitialPin 5, the results
	/// are 5, 6, 7.
	/// </summary>
	public override IAddress ResolveAddress(ExportCue cue)
	{
		NumericAddress address = new NumericAddress(this.nextAddress);
		this.nextAddress++;
		return address;
	}
}
