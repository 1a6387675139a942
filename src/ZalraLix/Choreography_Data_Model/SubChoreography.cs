/*
 * Defines a cue collection type with no members beyond those of CueCollection.
 */
namespace ZalraLix.Choreography_Data_Model {
public class SubChoreography : CueCollection
{
    public SubChoreography()
    {
    }
}
}
