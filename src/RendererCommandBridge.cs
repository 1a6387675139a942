using ZalraLix;
using ZalraLix.Effects;

/// <summary>
/// Lets the show editor fire fireworks in the 3D view: a cue's effects from their mortars, or
/// an effect just chosen in the effect dialog from the centre of the scene.
/// </summary>
internal sealed class RendererCommandBridge : ICueHandler
{
    private readonly FireworkShow renderer;

    public RendererCommandBridge(FireworkShow renderer)
    {
        this.renderer = renderer;
    }

    /// <summary>
    /// Fires every firework of the cue now, nested ones included.
    /// </summary>
    public void HandleCue(Cue cue)
    {
        foreach (BaseFireworkCue fireworkCue in cue.GetAllElements<BaseFireworkCue>())
        {
            if (fireworkCue.Effect != null)
            {
                renderer.LoadEffect(fireworkCue.Effect, fireworkCue.CreateMortar());
            }
        }
    }

    /// <summary>
    /// Fires the chosen effect once from the origin, so the choice can be seen.
    /// </summary>
    public void Preview(EffectChoice choice)
    {
        if (choice == null || choice.Effect == null)
        {
            return;
        }
        FireworkEffect effect = renderer.GetEffectLibrary().Find(choice.Effect, choice.Override);
        if (effect != null)
        {
            renderer.LoadEffect(effect, new Mortar());
        }
    }
}
