/// <summary>
/// Value of a dictionary used as a set: only its keys matter.
/// </summary>
sealed class Unused
{
}
