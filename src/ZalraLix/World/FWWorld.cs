using System;
using SlimDX;
using System.ComponentModel;
using SlimEngine;
using System.Xml.Serialization;
using System.Web.UI;
using System.Diagnostics.Contracts;
using ZalraLixShared;

namespace ZalraLix.World
{
    /// <summary>
    /// A complete state of the "world": the terrain and the objects placed in it.
    /// </summary>
    [Serializable]
    public class FWWorld : FileSerializable, ILibraryItem
    {
        readonly BindingList<WorldObjectInstance> objects = new BindingList<WorldObjectInstance>();


        /// <summary>
        /// Create a normal world with a ground plane terrain.
        /// </summary>
        public FWWorld()
        {
            // Every world needs a terrain; the flat ground plane is the default.
            Terrain = FWWorldTerrain.GroundPlane; // must create a terrain. ground plane is correct
            Identifier = new WorldIdentifier();
            // Replaces the list from the field initializer, so any handler must be attached after
            // this line.
            objects = new BindingList<WorldObjectInstance>();
            this.Objects.ListChanged += delegate(object sender, ListChangedEventArgs e)
            {

            };
        }

        [XmlIgnore]
        public BaseIdentifier BaseID { get { return this.Identifier; } }

        [XmlIgnore]
        public bool ReadOnly {get;set;}

        public override string Extension
        {
            get { return ".world.xml"; }
        }


        public override string FileTypeDescription
        {
            get { return "SelleNo XML World File"; }
        }

        public WorldIdentifier Identifier { get; set; }

        /// <summary>
        /// The objects placed in this world.
        /// </summary>
        public BindingList<WorldObjectInstance> Objects {
            get { return this.objects; }
        }

        /// <summary>
        /// Create a world with the None identifier.
        /// </summary>
        public static FWWorld CreateNoneWorld() {
            // Same as a normal world but with the None identifier.
            var result = new FWWorld();
            result.Identifier = WorldIdentifier.None;
            return result;
        }

        /// <summary>
        /// The terrain of this world.
        /// </summary>
        public FWWorldTerrain Terrain { get; set; }

        /// <summary>
        /// Return this worlds ID. Note that the ID fully identifies a world.
        /// </summary>
        public override string ToString()
        {
            var result = Identifier.ToString();
            // ToString must never return null, since the ID fully identifies a world.
            Contract.Assert(result != null, "E7B91E36A0B1DB4");
            return result;
        }

        /// <summary>
        /// Collects lines of text, each ending with Environment.NewLine.
        /// </summary>
        internal sealed class LogBuffer
        {
            string log;

            public LogBuffer()
            {
                WriteString(string.Empty);
            }

            private void WriteString(string a) { log = a; }
            public string GetText() { return log; }
            public void AppendLine(string line)
            {
                WriteString(GetText() + line + Environment.NewLine);
            }
        }


        
#pragma warning disable 1591 // missing XML comment
        /// <summary>
        /// Deserialized objects are relinked to library models by MD5 hash; unknown hashes become a
        /// placeholder keeping the name and hash, so they can match again later.
        /// </summary>
        public override void OnDeserialized(DeserializationArgs args)
        {
            foreach (var i in this.Objects)
            {
                var obj = ModelLibrary.Instance.GetByMD5Hash(i.Object.Hash);
                if (obj == null)
                {
                    i.Object = ModelLibrary.Instance.GetCopyOfEmpty(i.Object);
                }
                else
                {
                    i.Object = obj;
                }
            }
            // Base handling runs after every object has been relinked.
            base.OnDeserialized(args);
        }
#pragma warning restore

    }


}
