/*
 * Supplies the text an object shows in the user interface.
 */
namespace ZalraLix
{
    public interface IUITextProvider
    {
        string UIText { get; }
    }
}
