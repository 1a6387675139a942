/// <summary>
/// Processing flags that start with the status display switched off.
/// </summary>
internal class DefaultSceneState : ProcessingFlags
{
    public DefaultSceneState()
    {
        showStatus = false;
    }
}
