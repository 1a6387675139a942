/*
 * Empty class with no members and no base type besides object.
 */
namespace ZalraLixOnline.Transfer
{
    public class Message
    {
    }
}
