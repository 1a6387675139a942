/*
 * A dictionary from string keys to Direct3D9 extended materials, adding no members of its own.
 */
using System.Collections.Generic;
using SlimDX;
using SlimDX.Direct3D9;
using Assimp;

namespace SlimEngineAssimp
{
    class MaterialCache : Dictionary<string, ExtendedMaterial>
    {
        
    }
}
