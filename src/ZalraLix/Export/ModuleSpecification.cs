namespace ZalraLix.Export
{
    /// <summary>
    /// A kind of firing module: its name, its number of channels and how it is drawn.
    /// </summary>
    public class ModuleSpecification
    {
        public string Name { get; set; }

        public int NrChannels { get; set; }

        public BoxbillboardEnum BillboardType { get; set; }
    }
}
