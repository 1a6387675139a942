/*
 * Maps string keys to DXTexture instances with plain Dictionary behavior.
 */
using System.Collections.Generic;
using SlimEngine;

namespace SlimEngineAssimp
{
    public class TextureCache : Dictionary<string, DXTexture>
    {
    }
}
