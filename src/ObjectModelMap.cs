/*
 * A named dictionary mapping each world object to its loaded Assimp model.
 */
#region Using directives

using System.Collections.Generic;

#endregion

internal sealed class ObjectModelMap : Dictionary<ZalraLix.World.WorldObject, SlimEngineAssimp.AssimpModel>
{
}
