/*
 * Declares PostprocessingChain, an internal class with no members, in the SlimEngine namespace.
 */
using SlimDX.Direct3D9;

namespace SlimEngine
{
    class PostprocessingChain
    {

    }
}
