/// <summary>
/// Returns a ParticleData source through its single GetDataSource method.
/// </summary>
internal interface IDataProvider
{
	ParticleData GetDataSource();
}
