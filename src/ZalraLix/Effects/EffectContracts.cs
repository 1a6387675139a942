/*
 * Declares effect enums and the contracts for an effect library, a nameable root node, and nodes
 * that carry particles.
 */
using System;

namespace ZalraLix.Effects
{
    public enum ExplosionEnum
    {
        Burst_Charge = 0,
        Salut = 1,
    }

    public interface IEffectLibrary : IBaseLibrary<FireworkEffect>, IBaseLibraryNonGeneric
    {
        TagCollection GetAllTags();
        /// <summary>
        /// Find needs an Override as well as the identifier to locate an effect.
        /// </summary>
        FireworkEffect Find(global::BaseIdentifier model, Override ovr);
    }

    public interface IEffectRoot : IEffectNode
    {
        int ID { get; set; }
        string UserDefinedName { get; set; }
        bool AllowRenaming { get; set; }
    }

    public interface INodeWithParticles
    {
        int Count { get; set; }
        StarDistribution Distribution { get; set; }
        float GetBrightestTime();
    }

    /// <summary>
    /// SizeSelectionEnum is the only type in this file marked Serializable.
    /// </summary>
    [Serializable]
    public enum SizeSelectionEnum
    {
        Advanced = 0,
        Simple = 1,
    }
}
