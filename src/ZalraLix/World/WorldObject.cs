/*
 * Describes one library model by its display name, a Hash16Byte hash, a file name and the loaded
 * Assimp model. XmlSerializer writes only Name and Hash. FileName and Model are XmlIgnore, so they
 * stay null after deserialization until code sets them.
 */
using System.Xml.Serialization;
using System.Diagnostics.Contracts;
using ZalraLix.Serialization;

namespace ZalraLix.World
{
    public class WorldObject
    {
        private Hash16Byte hash;
        private string name;
        private string fileName;
        
        public WorldObject(string name, string fn, Hash16Byte hash)
        {
            Name = name;
            FileName = fn;
            this.hash = hash;
        }

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor; all fields keep their defaults
        /// until the properties are set.
        /// </summary>
        public WorldObject()
        { //default CTOR needed for xml serialization
        }

        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        [XmlIgnore]
        public string FileName
        {
            get
            {
                return fileName;
            }
            set
            {
                fileName = value;
            }
        }

        [XmlIgnore]
        public SlimEngineAssimp.AssimpModel Model { get; set; }

        public Hash16Byte Hash
        {
            get
            {
                return hash;
            }
            set
            {
                hash = value;
            }
        }

        public override string ToString()
        {
            // List controls call ToString, so they display the model's Name.
            Contract.Ensures(Contract.Result<string>() != null);
            return Name;
        }

        /// <summary>
        /// Replaces name and hash together and leaves FileName and Model unchanged.
        /// </summary>
        internal void Assign(string name, Hash16Byte hash)
        {
            this.Name = name;
            this.Hash = hash;
        }
    }
}
