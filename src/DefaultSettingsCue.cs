/// <summary>
/// Scene state that starts with shadows and borders shown and overlays hidden.
/// </summary>
internal sealed class DefaultSettingsCue : DefaultSceneState
{
    public DefaultSettingsCue()
    {
        this.showShadows = true;
        this.showBorders = true;
        this.showOverlays = false;
    }
}
