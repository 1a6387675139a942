namespace SlimEngine
{
    /// <summary>
    /// A render target lent out by the PostProcessor; InUse stays true until Free.
    /// </summary>
    public class PPRenderTarget
    {
        public readonly RenderTarget RT;
        public bool InUse;

        public PPRenderTarget(RenderTarget rt)
        {
            RT = rt;
        }

        /// <summary>
        /// Hands the target back, so GetRenderTarget can lend it out again.
        /// </summary>
        public void Free()
        {
            InUse = false;
        }
    }

    /// <summary>
    /// Two render targets of one size that take turns: a pass reads Source and writes Destination,
    /// then Swap makes the result the next Source.
    /// </summary>
    public class PingPongRT
    {
        PPRenderTarget source;
        PPRenderTarget destination;

        public PingPongRT(PPRenderTarget source, PPRenderTarget destination)
        {
            this.source = source;
            this.destination = destination;
        }

        public IRenderTarget Source { get { return source.RT; } }
        public IRenderTarget Destination { get { return destination.RT; } }

        public void Swap()
        {
            var t = source;
            source = destination;
            destination = t;
        }
    }
}
