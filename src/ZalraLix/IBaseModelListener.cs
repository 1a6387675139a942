/*
 * Listener that is notified through OnChanged and OnDeleted with the affected item.
 */
namespace ZalraLix
{
	public interface IBaseModelListener<ItemType>
	{
		void OnChanged(ItemType item);

		void OnDeleted(ItemType item);
	}
}
