using System.Runtime.CompilerServices;
using SlimDX;
using SlimDX.Direct3D9;
using System.Security;

namespace SlimEngine
{ 
    #region delegates

    /// <summary>
    /// The delegate used to be called back from a rendering pass.
    /// </summary>
    public delegate void RenderDelegate(Renderer renderer);

    #endregion
}
