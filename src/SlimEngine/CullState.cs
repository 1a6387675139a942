/*
 * Wraps a Direct3D 9 cull mode in an immutable State value, with one ready-made instance for each
 * of the three modes.
 */
using SlimDX.Direct3D9;

namespace SlimEngine {
    public struct CullState : State {
		public readonly Cull Mode;
		public CullState(Cull mode)  {
			Mode = mode;
		}
		
		public static readonly CullState None = new CullState(Cull.None);
		public static readonly CullState Clockwise = new CullState(Cull.Clockwise);
		public static readonly CullState Counterclockwise = new CullState(Cull.Counterclockwise);
    }
}
