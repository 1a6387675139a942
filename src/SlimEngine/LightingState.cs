using System.Drawing;

namespace SlimEngine
{
    /// <summary>
    /// Symbolises the current lighting state.
    /// </summary>
    public struct LightingState : State
    {
        bool enabled;
        /// <summary>
        /// True of the lighting is enabled.
        /// </summary>
        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; }
        }

        Color ambientColor;

        public Color AmbientColor
        {
            get { return ambientColor; }
            set { ambientColor = value; }
        }

        bool specularEnable;
        /// <summary>
        /// True if specular lighting is enabled.
        /// </summary>
        public bool SpecularEnable
        {
            get { return specularEnable; }
            set { specularEnable = value; }
        }

        public static readonly LightingState None = new LightingState();
    }
}
