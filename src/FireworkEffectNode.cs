/*
 * Builds and runs the simulation tree for one firework effect. Create constructs the node, which
 * seeds a shared update context from the mortar's launch position, rotation and the given
 * parameters and creates one child Effect2 per effect node, then prepares the effects. Update is
 * called per frame: on its first call it records the timer's timestamp, so context.time counts
 * from that frame, and it then applies the frame to every child. A NotImplementedException raised
 * during construction or an update is rethrown as EffectCannotBeSimulatedException naming the
 * effect and its file.
 */
using ZalraLix;
using ZalraLix.Effect_Simulation;
using ZalraLix.Effects;
using SlimDX;
using System;
using System.Collections.Generic;
using SlimEngine;
/// <summary>
/// Simulation root node encapsulating an effect.
/// </summary>
internal sealed class FireworkEffectNode : Effect2
{
    private readonly ZalraLix.Effects.FireworkEffect effect;
    private float startTime;
    private bool started;
    private SlimEngine.ITimer timer;
    /// <summary>
    /// Passed to every child on each frame; it holds position, transform, parameters and the
    /// current times.
    /// </summary>
    private UpdateContext context;
    [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Reliability", "CA2000:Dispose objects before losing scope")]
    private FireworkEffectNode(FireworkShow show, ZalraLix.Effects.FireworkEffect fireworkEffect, SlimEngine.ITimer parentTimer, ZalraLix.Mortar mortar, ParameterSet parameters)
    {
        context.position = mortar.LaunchPosition;
        context.worldTransform = mortar.RotationMatrix;
        context.isFirstFrame = true;
        context.parameters = parameters;

        // A child of the parent timer gives this effect its own time base.
        timer = parentTimer.CreateChild();
        effect = fireworkEffect;


        foreach (ZalraLix.Effects.BaseEffectNode node in fireworkEffect.Children)
        {
            // The test looks at the effect's first child, not at the current node: when that first
            // child is a Cake, every node refreshes its parameters before its child is created.
            if (fireworkEffect.GetFirstChild() is ZalraLix.Effects.Cake) node.UpdateParameters();

            // Nodes for which Create returns null get no simulation child.
            Effect2 child = Effect2.Create(show, node, null, context, mortar);
            if (child != null) this.Children.Add(child);
        }
    }
    public string GetEffectName()
    {
        return effect.Identifier.Name;
    }
    public static FireworkEffectNode Create(FireworkShow show, ZalraLix.Effects.FireworkEffect fireworkEffect, SlimEngine.ITimer parentTimer, ZalraLix.Mortar mortar, ParameterSet parameters)
    {
        try
        {
            FireworkEffectNode node = new FireworkEffectNode(show, fireworkEffect, parentTimer, mortar, parameters);
            node.PrepareAndCreateEffects(show);
            return node;
        }
        catch (System.NotImplementedException exception)
        {
            // ThrowCannotBeSimulated always throws; the rethrow keeps every path ending in a
            // return or throw, as C# requires.
            ThrowCannotBeSimulated(exception, fireworkEffect);
            throw;
        }
    }
    /// <summary>
    /// Simulates. 
    /// </summary>
    /// <param name="show">The simulated show.</param>
    public void Update(FireworkShow show)
    {
        try
        {
            if (!started)
            {
                started = true;
                startTime = (float)timer.FrameTimestamp;
            }
            // Seconds since the first update; for example, a first frame at timestamp 12.0 and a
            // later one at 12.5 give time 0.5.
            context.time = ((float)timer.FrameTimestamp) - startTime;
            context.previousTime = (float)timer.FrameTime;
            foreach (Effect2 child in Children)
            {
                child.ApplyFrame(show, context);
            }

        }
        catch (System.NotImplementedException exception)
        {
            // Here the converted exception leaves Update.
            ThrowCannotBeSimulated(exception, effect);
        }

    }

    private static void ThrowCannotBeSimulated(System.NotImplementedException exception, ZalraLix.Effects.FireworkEffect fireworkEffect)
    {
        // The original exception is kept as the inner exception, and the effect is passed along
        // with it.
        throw new ZalraLix.Effect_Simulation.EffectCannotBeSimulatedException(exception.Message + " " + fireworkEffect.ToStringWithFileName(),
                                                                       exception,
                                                                       fireworkEffect);
    }

    public bool AreAllNodesEnabled()
    {
        return AreNodesEnabled(this.Children, true);
    }

    /// <summary>
    /// Returns initial ANDed with IsDone of every node below, at any depth: if a child is done but
    /// one of its own children is not, the result is false, and an empty list returns initial
    /// unchanged.
    /// </summary>
    protected bool AreNodesEnabled(System.Collections.Generic.IList<Effect2> nodes, bool initial)
    {
        bool result = initial;
        foreach (Effect2 node in nodes)
        {
            result &= AreNodesEnabled(node.Children, node.IsDone());
        }

        return result;
    }

    internal override void ApplyFrame(FireworkShow show, UpdateContext frameContext)
    {
        throw new System.NotImplementedException();
    }
}
