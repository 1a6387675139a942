/// <summary>
/// Items kept by IBaseLibrary expose a BaseIdentifier and a get-only ReadOnly flag.
/// </summary>
public interface ILibraryItem
{
	BaseIdentifier BaseID { get; }

	bool ReadOnly { get; }
}
