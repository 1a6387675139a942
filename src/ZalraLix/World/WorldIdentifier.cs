/*
 * Identifies a world by name and author, both handed to the base identifier, and offers a None
 * value.
 */
using System.Diagnostics.Contracts;

namespace ZalraLix.World {
    public class WorldIdentifier : BaseIdentifier {

        public WorldIdentifier(string name, string author) :
            base(name, author) { }

        public WorldIdentifier() : base() { }

        /// <summary>
        /// Each read constructs a new instance with a decoded name and an empty author.
        /// </summary>
        public static WorldIdentifier None
        {
            get
            {
                return new WorldIdentifier(ResourceStrings.DecodeString(-412223162), string.Empty);
            }
        }
    }
}
