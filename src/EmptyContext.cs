/// <summary>
/// Carries no data; its only member is an empty parameterless constructor.
/// </summary>
internal sealed class EmptyContext {
    public EmptyContext() {
    }
}
