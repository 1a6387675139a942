/*
 * Binds the generic list editor to RandomNamedItem and adds no behavior of its own.
 */
using ZalraLix.UI;

internal sealed class ItemListEditor : MyListEditor<RandomNamedItem> {
}
