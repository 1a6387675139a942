/// <summary>
/// Static class with no members, so it offers nothing to call.
/// </summary>
internal static class StaticHelperBase {
}
