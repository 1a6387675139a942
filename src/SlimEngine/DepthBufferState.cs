/*
 * Pairs the device's depth-test and depth-write switches, which
 * Renderer.SetState(DepthBufferState) writes together on each call.
 */
using SlimDX.Direct3D9;

namespace SlimEngine
{
    public struct DepthBufferState
    {
        public static DepthBufferState ReadWrite = new DepthBufferState(true,true);
        public static DepthBufferState None = new DepthBufferState(false, false);
        /// <summary>
        /// Tests against the Z-buffer but never writes to it.
        /// </summary>
        public static DepthBufferState Read = new DepthBufferState(true, false);
        
        public bool ZEnable;
        public bool ZWriteEnable;

        public DepthBufferState(bool zenable,bool zwriteenable)
        {
            this.ZEnable = zenable;
            this.ZWriteEnable = zwriteenable;
        }
    }
}
