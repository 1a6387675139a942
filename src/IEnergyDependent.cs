/// <summary>
/// Holds a settable EnergyDependentOnParentInfo and a read-only float array called Mapping.
/// </summary>
internal interface IEnergyDependent
{
	ZalraLix.Effects.EnergyDependentOnParentInfo EnergyInfo { get; set; }

	float[] Mapping { get; }
}
