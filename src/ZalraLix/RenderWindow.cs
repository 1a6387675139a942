/*
 * A MainForm subclass that passes its constructor arguments straight through and whose Frame
 * override only calls the base Frame.
 */
using System.Drawing;
using System.Runtime.CompilerServices;
using SlimDX;
using SlimDX.Direct3D9;

namespace ZalraLix
{
    sealed class RenderWindow : MainForm
    {
        public RenderWindow(bool reverseOrder, Size size, GlobalSettings settings)
            : base(reverseOrder, size, settings)         
        {
        }

        public override void Frame()
        {
            base.Frame();
        }
    }
}
