/// <summary>
/// Argument that frame tasks (IUpdatable) receive but do not use.
/// </summary>
sealed class UnusedPlaceholder
{
}
