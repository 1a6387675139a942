using System;

namespace PyroSoundLib {
    /// <summary>
    /// A sound could not be loaded or played.
    /// </summary>
    [Serializable]
    public class SoundException : Exception {
        public SoundException ( string message ) : base( message ) {
        }
    }
}
