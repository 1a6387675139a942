/*
 * Transfer type for a named group of effects. It carries details (name, uploader, ID) and an
 * effect list, and the constructor creates both, so neither is null on a new object.
 */
using System;
using System.Collections.Generic;

namespace ZalraLixOnline.Transfer
{
    public class Collection : TransferObject<Collection>
    {
        public Collection()
        {
            this.Effects = new List<Effect>();
            this.Details = new CollectionDetails();
        }

        public CollectionDetails Details { get; set; }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
        public List<Effect> Effects { get; set; }
    }

    public class CollectionDetails
    {
        public String Name { get; set; }
        public String Uploader { get; set; }
        public Int32 ID { get; set; }
    }
}
