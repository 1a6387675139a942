using System;
using System.Collections.Generic;

namespace SlimEngine
{
    /// <summary>
    /// A device object that the ResourcePool can unload and load again, e.g. around a device
    /// reset. Child resources are loaded and disposed together with their owner.
    /// </summary>
    public abstract class Resource : IDisposable
    {
        /// <summary>
        /// Kept after Dispose, so that a later Load reloads the children too.
        /// </summary>
        protected readonly List<Resource> childResources = new List<Resource>();

        public string Name { get; protected set; }

        /// <summary>
        /// True after Dispose, false again after Load.
        /// </summary>
        public bool Disposed { get; private set; }

        protected Resource()
            : this(string.Empty)
        {
        }

        protected Resource(string name)
        {
            Name = name;
        }

        /// <summary>
        /// Creates the device objects. Overrides create their own first and then call this,
        /// which loads the children.
        /// </summary>
        internal virtual void Load(MyDevice device)
        {
            foreach (var child in childResources.ToArray())
                child.Load(device);
            Disposed = false;
        }

        public virtual void Dispose()
        {
            foreach (var child in childResources)
                child.Dispose();
            Disposed = true;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
