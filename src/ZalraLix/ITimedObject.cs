/*
 * Gives an object a start time that can be read and set.
 */
using System.Xml.Serialization;

namespace ZalraLix
{
    public interface ITimedObject
    {
        float StartTime { get; set; }
    }
}
