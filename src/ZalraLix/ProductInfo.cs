using System;

namespace ZalraLix
{
    /// <summary>
    /// A product the update check asks the update server about: the program itself or a data
    /// export plug-in.
    /// </summary>
    public class ProductInfo
    {
        public ProductInfo(string humanReadableName, Version currentVersion, string tag)
        {
            HumanReadableName = humanReadableName;
            CurrentVersion = currentVersion;
            Tag = tag;
        }

        /// <summary>
        /// The name shown in the update messages.
        /// </summary>
        public string HumanReadableName { get; private set; }

        public Version CurrentVersion { get; private set; }

        /// <summary>
        /// The name the update server knows the product by.
        /// </summary>
        public string Tag { get; private set; }
    }
}
