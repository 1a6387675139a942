/// <summary>
/// Sealed class with no members or behavior of its own.
/// </summary>
sealed class EmptyMarker {
}
