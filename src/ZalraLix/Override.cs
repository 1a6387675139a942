using System;
using ZalraLix.Effects;

namespace ZalraLix
{
    /// <summary>
    /// Changes a cue makes to the effect it fires, e.g. firing a shell in another calibre. The
    /// library keeps one changed copy of an effect per distinct override, so overrides compare by
    /// value.
    /// </summary>
    [Serializable]
    public class Override : IMySerializable, IEquatable<Override>
    {
        private ShellSizeOverride shellSize;

        /// <summary>
        /// An override that changes nothing.
        /// </summary>
        public static Override None
        {
            get { return new Override(); }
        }

        /// <summary>
        /// The calibre the shells of the effect are fired in; null keeps their own size.
        /// </summary>
        public ShellSizeOverride ShellSize
        {
            get { return shellSize; }
            set { shellSize = value; }
        }

        public bool DoesNotChangeAnything
        {
            get { return shellSize == null; }
        }

        /// <summary>
        /// Applies the override to the effect (a copy of the library's effect). Every shell of it
        /// that is fired from a mortar is resized.
        /// </summary>
        public void Process(FireworkEffect effect)
        {
            if (shellSize == null)
                return;
            foreach (Shell shell in effect.GetDescendantsByType<Shell>())
            {
                if (shell.Appearance != Shell.AppearanceEnum.Shell)
                    continue;
                shell.SizeSelection = SizeSelectionEnum.Simple;
                shell.Value = new ShellSizeOverride(shellSize.DiameterPreset);
                shell.UpdateParameters();
            }
        }

        public void OnDeserialized(DeserializationArgs args)
        {
        }

        public void BeforeSerialized(SerializationArgs args)
        {
        }

        public bool Equals(Override other)
        {
            if (other == null)
                return false;
            return shellSize == null ? other.shellSize == null : shellSize.Equals(other.shellSize);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as Override);
        }

        public override int GetHashCode()
        {
            return shellSize == null ? 0 : shellSize.GetHashCode();
        }
    }
}
