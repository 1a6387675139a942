/*
 * Specializes the generic collection view state for fronts and adds no members.
 */
using System.Xml.Serialization;
using ZalraLix.UI;


namespace ZalraLix.Choreography_Data_Model {
    public class FrontCollectionViewstate : CollectionViewstate<Choreography_Data_Model.Front>
    {
    }
}
