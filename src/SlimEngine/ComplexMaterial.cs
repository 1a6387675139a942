using System.Collections.Generic;
using SlimDX.Direct3D9;

namespace SlimEngine
{
    /// <summary>
    /// The textures and blend states a SceneObject is drawn with. MultiTextures[i] goes to texture
    /// stage i; the first one is the material's Texture.
    /// </summary>
    public class ComplexMaterial
    {
        /// <summary>
        /// No texture and no blending.
        /// </summary>
        public static readonly ComplexMaterial Null = new ComplexMaterial(null);

        public readonly List<DXTexture> MultiTextures = new List<DXTexture>();
        public AlphaBlendState AlphaBlending;
        public PointSpriteState PointSprites;

        /// <summary>
        /// Texture addressing of stage 0; Clamp, like the device after MyDevice.CreateDefault.
        /// </summary>
        public TextureAddress AddressU0 = TextureAddress.Clamp;
        public TextureAddress AddressV0 = TextureAddress.Clamp;

        /// <summary>
        /// What Apply last sent to the device, so that a material changed after it was applied is
        /// no longer equal to itself for the Renderer's redundancy check.
        /// </summary>
        DXTexture[] appliedTextures;
        TextureAddress appliedU, appliedV;

        /// <summary>
        /// The texture may be null; it still takes stage 0.
        /// </summary>
        public ComplexMaterial(DXTexture texture)
            : this(texture, AlphaBlendState.None)
        {
        }

        public ComplexMaterial(DXTexture texture, AlphaBlendState alphaBlending)
            : this(texture, alphaBlending, PointSpriteState.None)
        {
        }

        public ComplexMaterial(DXTexture texture, AlphaBlendState alphaBlending, PointSpriteState pointSprites)
        {
            MultiTextures.Add(texture);
            AlphaBlending = alphaBlending;
            PointSprites = pointSprites;
        }

        public DXTexture Texture
        {
            get { return MultiTextures.Count == 0 ? null : MultiTextures[0]; }
        }

        /// <summary>
        /// Sets the textures, blend states and stage 0 addressing on the renderer's device.
        /// </summary>
        public void Apply(Renderer renderer)
        {
            for (int i = 0; i < MultiTextures.Count; i++)
                renderer.SetTexture(i, MultiTextures[i]);
            if (MultiTextures.Count == 0)
                renderer.SetTexture(0, null);
            renderer.SetState(AlphaBlending);
            renderer.SetState(PointSprites);
            renderer.Device.SetSamplerState(0, SamplerState.AddressU, AddressU0);
            renderer.Device.SetSamplerState(0, SamplerState.AddressV, AddressV0);

            appliedTextures = MultiTextures.ToArray();
            appliedU = AddressU0;
            appliedV = AddressV0;
        }

        /// <summary>
        /// True when applying other would set the same device state as this material (as last
        /// applied, if it was).
        /// </summary>
        public bool Equals(ComplexMaterial other)
        {
            if (other == null)
                return false;
            DXTexture[] mine = appliedTextures ?? MultiTextures.ToArray();
            TextureAddress u = appliedTextures != null ? appliedU : AddressU0;
            TextureAddress v = appliedTextures != null ? appliedV : AddressV0;
            if (mine.Length != other.MultiTextures.Count)
                return false;
            for (int i = 0; i < mine.Length; i++)
                if (mine[i] != other.MultiTextures[i])
                    return false;
            return u == other.AddressU0 && v == other.AddressV0
                && AlphaBlending.Equals(ref other.AlphaBlending)
                && PointSprites.Equals(other.PointSprites);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as ComplexMaterial);
        }

        public override int GetHashCode()
        {
            return Texture == null ? 0 : Texture.GetHashCode();
        }
    }
}
