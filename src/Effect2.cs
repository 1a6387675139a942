using System;
using System.Collections.Generic;
using ZalraLix.Effects;

/// <summary>
/// A node of a playing effect: the simulation of one node of an effect tree (a flying shell, a
/// burst, stars ...). Create builds the simulation tree for a node and its children. Each frame
/// ApplyFrame runs, for the whole subtree, OnFrameStart, then Update (where nodes that start late
/// shift the time their children see), then ApplyEffect and Visit.
/// </summary>
internal abstract class Effect2 : IDisposable
{
    private readonly List<Effect2> children = new List<Effect2>();
    private Effect2 parent;
    private string uiText = string.Empty;
    private bool done;
    private bool visible;
    private bool started;
    private bool interrupted;
    private bool disposed;

    protected Effect2()
    {
    }

    /// <summary>
    /// The simulations of the node's children.
    /// </summary>
    public IList<Effect2> Children
    {
        get { return children; }
    }

    /// <summary>
    /// The node this one was added to; null for a top node.
    /// </summary>
    public Effect2 Parent
    {
        get { return parent; }
    }

    /// <summary>
    /// The text of the effect node this simulates, for messages.
    /// </summary>
    public string UIText
    {
        get { return uiText; }
        protected set { uiText = value ?? string.Empty; }
    }

    /// <summary>
    /// Builds the simulation of the node and of its children. Nodes that add nothing visible
    /// (tails of carriers that do not fly) give null; a node of a kind it doesn't know throws
    /// NotImplementedException.
    /// </summary>
    internal static Effect2 Create(FireworkShow show, BaseEffectNode node, Effect2 parent, UpdateContext context, ZalraLix.Mortar mortar)
    {
        if (node == null)
            return null;

        Effect2 effect;
        bool addChildren = true;
        if (node is Shell)
        {
            effect = ShellProjectile.Create(show, (Shell)node, context);
        }
        else if (node is BurstingCharge)
        {
            var burst = new BurstEffectNode((BurstingCharge)node, parent as ParamSource, context);
            effect = burst;
            // What the burst throws (subshells ...) starts where the flying parent is when it
            // bursts, and its bursts time themselves from this one.
            var source = parent as ParamSource;
            if (source != null)
            {
                context.worldTransform = source.GetPositionAndRotationRelativeToEnd(burst.GetDelay());
                context.position = source.GetDiameterRelativeToEnd(burst.GetDelay(), context.GetHeightDetermination(), out context.velocity);
            }
            context.isLastFrame = true;
            context.deltaTime = 0;
        }
        else if (node is Stars)
        {
            effect = new StarsEffectNode((Stars)node, parent);
        }
        else if (node is SubShells)
        {
            effect = new SubShellGroup((SubShells)node, parent);
        }
        else if (node is Eruption)
        {
            effect = new EruptionEffect((Eruption)node, parent);
        }
        else if (node is WhistleTourbillonEtc)
        {
            // The tourbillon builds the bursts at the ends of its paths itself.
            effect = new TourbillonParticleEffect(show, (WhistleTourbillonEtc)node, parent, context);
            addChildren = false;
        }
        else if (node is Crackling)
        {
            effect = new Spark((Crackling)node, parent);
        }
        else if (node is Cake)
        {
            // The shots are built when their time comes.
            effect = new CakeSequence(show, (Cake)node, context, mortar);
            addChildren = false;
        }
        else if (node is Mine)
        {
            // A mine throws its stars (and what else hangs under it) out of the tube at once: a
            // burst with no delay at the mortar.
            effect = new BurstEffectNode(new BurstingCharge { Delay = 0 }, null, context);
        }
        else if (node is Sun)
        {
            effect = new SunEffect((Sun)node);
        }
        else if (node is Bengal)
        {
            // A Bengal fire is an eruption on the ground for its duration: Intensity stars a
            // second in its colour, thrown faster when it throws sparks.
            var bengal = (Bengal)node;
            var eruption = new Eruption { Duration = bengal.Duration, Speed = bengal.Sparks ? 10f : 2f };
            eruption.AddChild(new Stars { Count = Math.Max(1, (int)(bengal.Intensity * bengal.Duration)), Color = bengal.Color, Distribution = new EruptionDistribution() });
            effect = new EruptionEffect(eruption, parent);
            node = eruption;
        }
        else if (node is Tail)
        {
            // Only a flying node (a shell) leaves a tail behind; other carriers keep none.
            if (!(parent is ParamSource))
                return null;
            effect = new ShellTailEffect((Tail)node, parent);
        }
        else
        {
            throw new NotImplementedException(node.UIText);
        }

        if (effect.uiText.Length == 0)
            effect.uiText = node.UIText;

        if (addChildren)
        {
            foreach (BaseEffectNode childNode in node.Children)
                effect.AddChild(Create(show, childNode, effect, context, mortar));
        }
        return effect;
    }

    /// <summary>
    /// Adds a built child; null is ignored.
    /// </summary>
    internal void AddChild(Effect2 child)
    {
        if (child == null)
            return;
        child.parent = this;
        children.Add(child);
    }

    /// <summary>
    /// Readies the whole tree before its first frame: Prepare, then CreateEffects.
    /// </summary>
    internal void PrepareAndCreateEffects(FireworkShow show)
    {
        Prepare(show);
        CreateEffects(show);
    }

    /// <summary>
    /// Computes what the node needs before effects are created (emission times ...). The base
    /// prepares the children.
    /// </summary>
    public virtual void Prepare(FireworkShow show)
    {
        foreach (Effect2 child in children)
            child.Prepare(show);
    }

    /// <summary>
    /// Creates what the node shows (particle systems ...). The base does it for the children.
    /// </summary>
    public virtual void CreateEffects(FireworkShow show)
    {
        foreach (Effect2 child in children)
            child.CreateEffects(show);
    }

    /// <summary>
    /// One frame of the subtree.
    /// </summary>
    internal virtual void ApplyFrame(FireworkShow show, UpdateContext context)
    {
        OnFrameStart(show, context);
        Update(show, context);
        ApplyEffect(show, context);
        Visit(show, context);
    }

    /// <summary>
    /// Called first in each frame. The base passes it to the children.
    /// </summary>
    internal virtual void OnFrameStart(FireworkShow show, UpdateContext context)
    {
        foreach (Effect2 child in children)
            child.OnFrameStart(show, context);
    }

    /// <summary>
    /// Moves the simulation to context.time. The base updates the children.
    /// </summary>
    internal virtual void Update(FireworkShow show, UpdateContext context)
    {
        foreach (Effect2 child in children)
            child.Update(show, context);
    }

    /// <summary>
    /// Applies what the node does to the show after the update (sounds ...). The base passes it
    /// to the children.
    /// </summary>
    internal virtual void ApplyEffect(FireworkShow show, UpdateContext context)
    {
        foreach (Effect2 child in children)
            child.ApplyEffect(show, context);
    }

    /// <summary>
    /// Last call of each frame. The base passes it to the children.
    /// </summary>
    internal virtual void Visit(FireworkShow show, UpdateContext context)
    {
        foreach (Effect2 child in children)
            child.Visit(show, context);
    }

    /// <summary>
    /// Called when the show stops. The base passes it to the children.
    /// </summary>
    public virtual void OnStop(FireworkShow show)
    {
        foreach (Effect2 child in children)
            child.OnStop(show);
    }

    /// <summary>
    /// Whether the node has done its part: its particles were handed to the show, it was
    /// interrupted, or it has nothing of its own to do. The effect is finished when every node is.
    /// </summary>
    internal bool IsDone()
    {
        return done;
    }

    internal void SetDone(bool value)
    {
        done = value;
    }

    /// <summary>
    /// A node that has become visible has handed its particles to the show, so it is done.
    /// </summary>
    protected void SetVisible(bool value)
    {
        visible = value;
        if (value)
            done = true;
    }

    protected bool IsVisible()
    {
        return visible;
    }

    protected bool HasStarted()
    {
        return started;
    }

    protected void SetStarted(bool value)
    {
        started = value;
    }

    protected bool IsInterrupted()
    {
        return interrupted;
    }

    /// <summary>
    /// An interrupted node has ended early; it is done.
    /// </summary>
    protected void SetInterrupted(bool value)
    {
        interrupted = value;
        if (value)
            done = true;
    }

    public virtual void Dispose()
    {
        if (disposed)
            return;
        disposed = true;
        foreach (Effect2 child in children)
            child.Dispose();
    }

    /// <summary>
    /// The shots of a cake: each unrolled entry of the sequence is built when its start time comes
    /// and then sees the time from its own start.
    /// </summary>
    private sealed class CakeSequence : Effect2
    {
        private readonly List<KeyValuePair<float, RootEffectNode>> shots = new List<KeyValuePair<float, RootEffectNode>>();
        private readonly List<float> startTimes = new List<float>();
        private readonly UpdateContext startContext;
        private readonly ZalraLix.Mortar mortar;
        private int nextShot;

        public CakeSequence(FireworkShow show, Cake cake, UpdateContext context, ZalraLix.Mortar mortar)
        {
            this.startContext = context;
            this.mortar = mortar;
            float time = 0;
            foreach (Cake.CakeSequenceEntry entry in cake.Sequence)
            {
                for (int i = 0; i < entry.Repetitions; i++)
                {
                    if (entry.Node != null)
                        shots.Add(new KeyValuePair<float, RootEffectNode>(time, entry.Node));
                    time += entry.HasIntervalOverride ? entry.IntervalOverride : cake.Interval;
                }
            }
            if (shots.Count == 0)
                SetDone(true);
        }

        internal override void OnFrameStart(FireworkShow show, UpdateContext context)
        {
            for (int i = 0; i < Children.Count; i++)
                Children[i].OnFrameStart(show, Shift(context, i));
        }

        internal override void Update(FireworkShow show, UpdateContext context)
        {
            while (nextShot < shots.Count && shots[nextShot].Key <= context.time)
            {
                var shotContext = startContext;
                shotContext.isFirstFrame = true;
                Effect2 shot = Create(show, shots[nextShot].Value, this, shotContext, mortar);
                if (shot != null)
                {
                    shot.PrepareAndCreateEffects(show);
                    AddChild(shot);
                    startTimes.Add(shots[nextShot].Key);
                }
                nextShot++;
            }
            if (nextShot >= shots.Count)
                SetDone(true);

            for (int i = 0; i < Children.Count; i++)
                Children[i].Update(show, Shift(context, i));
        }

        internal override void ApplyEffect(FireworkShow show, UpdateContext context)
        {
            for (int i = 0; i < Children.Count; i++)
                Children[i].ApplyEffect(show, Shift(context, i));
        }

        internal override void Visit(FireworkShow show, UpdateContext context)
        {
            for (int i = 0; i < Children.Count; i++)
                Children[i].Visit(show, Shift(context, i));
        }

        private UpdateContext Shift(UpdateContext context, int child)
        {
            context.time -= startTimes[child];
            return context;
        }
    }
}
