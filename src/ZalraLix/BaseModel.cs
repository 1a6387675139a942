using System;

namespace ZalraLix
{
    /// <summary>
    /// Base of the show's data objects (cues, fronts, sequence markers). Listeners hear about
    /// changes through Changed; serialization hooks are virtual so subclasses can extend them.
    /// </summary>
    [Serializable]
    public abstract class BaseModel : IMySerializable
    {
        public delegate void ChangedDelegate();

        [NonSerialized]
        private ChangedDelegate changed;

        /// <summary>
        /// Raised by OnChanged. Not serialized, so a loaded or cloned object starts without
        /// listeners.
        /// </summary>
        public event ChangedDelegate Changed
        {
            add { this.changed += value; }
            remove { this.changed -= value; }
        }

        protected BaseModel()
        {
        }

        protected virtual void OnChanged()
        {
            ChangedDelegate handler = this.changed;
            if (handler != null)
            {
                handler();
            }
        }

        /// <summary>
        /// Called when the object is removed from its owner. The change listeners are dropped, so
        /// a deleted object no longer keeps its views alive.
        /// </summary>
        protected virtual void OnDelete()
        {
            this.changed = null;
        }

        public virtual void OnDeserialized(DeserializationArgs args)
        {
        }

        public virtual void BeforeSerialized(SerializationArgs args)
        {
        }
    }
}
