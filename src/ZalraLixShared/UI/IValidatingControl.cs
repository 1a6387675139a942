using System.Collections.Generic;

namespace ZalraLixShared.UI
{
    /// <summary>
    /// A control whose input can be checked before a dialog accepts it.
    /// </summary>
    public interface IValidatingControl
    {
        /// <param name="errorMessages">Receives a message for each problem found; it may stay
        /// empty even when the check fails.</param>
        bool CheckValid(IList<string> errorMessages);
    }

    /// <summary>
    /// A property attribute that checks the property's value when the editor showing it is
    /// validated.
    /// </summary>
    public interface IValidatingAddon
    {
        bool IsValid(string propertyName, object value, IList<string> errorMessages);
    }
}
