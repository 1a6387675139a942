namespace ZalraLixShared
{
	/// <summary>
	/// The untyped face of GenericNumberProvider&lt;T&gt;: its range as boxed numbers.
	/// </summary>
	public interface IGenericNumberProvider
	{
		object MinValue { get; }
		object MaxValue { get; }
	}
}
