using System;

namespace ZalraLix.Export
{
    /// <summary>
    /// A module or pin address of a firing system. Unassigned addresses compare before all
    /// assigned ones, and addresses are equal when their kind and number match.
    /// </summary>
    public interface IAddress : IComparable
    {
        bool IsAssigned { get; }

        /// <summary>
        /// The address as a number, 0 for an unassigned address.
        /// </summary>
        int IntRepresentation { get; }

        /// <summary>
        /// The name written into exports, empty for an unassigned address.
        /// </summary>
        string GetName();
    }
}
