/*
 * Non-generic lookup that returns an ILibraryItem for a given BaseIdentifier.
 */
namespace ZalraLix
{
	public interface IBaseLibraryNonGeneric
	{
		global::ILibraryItem FindBase(global::BaseIdentifier model);
	}
}
