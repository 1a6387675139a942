namespace PyroSoundLib {
    /// <summary>
    /// Which effect sound to play at a point of the scene.
    /// </summary>
    public enum PyroSoundUsage {
        Explosion,
        Crackle,
        Bang,
    }
}
