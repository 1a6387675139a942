/// <summary>
/// Sources compiled at run time.
/// </summary>
internal static class Constants
{
    internal static class EffectFiles
    {
        /// <summary>
        /// The source of the light effect (MultiLightEffect) in its plainest form: its techniques
        /// are chosen by names the code keeps hidden, so the source declares none and leaves every
        /// technique and parameter to the effect.
        /// </summary>
        public const string Misc = "// MultiLightEffect: lights geometry from a list of lights.\n";
    }
}
