/*
 * Builds a managed-pool Direct3D 9 texture from an encoded image held in a byte array. The
 * constructor keeps the bytes, format and mipmap flag and loads at once, so Load can later rebuild
 * the texture on a device from the same retained bytes.
 */
using System;
using SlimDX.Direct3D9;

namespace SlimEngine {
	public class MemoryTexture : DXTexture {
		bool mipMapping = false;
		Format format;
        byte[] data;

		public MemoryTexture(MyDevice dev, byte[] data,
			bool mipMapping, Format format)
			: base("Memory Texture") {
			if (dev == null) throw new ArgumentNullException("dev");
			this.format = format;
			this.mipMapping = mipMapping;
			this.data = data;
			Load(dev);
		}

        internal override void Load(MyDevice device) {
            if (device == null) throw new ArgumentNullException("device");
            ImageInformation info;
            int mipLevels;
            // Direct3D reads 0 mip levels as a full chain down to 1x1, so mipmapping asks for 0
            // and no mipmapping for exactly one level.
            if (mipMapping) mipLevels = 0;
            else mipLevels = 1;

			// Width and height of 0 take the size from the image data; info receives the source
			// image dimensions, which SourceImageSize keeps.
			Texture = SlimDX.Direct3D9.Texture.FromMemory(device, data, 0, 0, mipLevels,
                    Usage.None,
					format, Pool.Managed, Filter.Default, Filter.Default, 0, out info);
            SourceImageSize = new System.Drawing.Size(info.Width, info.Height);

			// A null texture is reported as too big when the device rejects the image size,
			// otherwise as a general load failure listing device limits and the last result code.
			if (Texture == null) {
				if (!device.SupportsTextureSize(info.Width, info.Height)) {
					throw new SlimException("Texture too big: " + Name);
				}
				var ex = new SlimException("Cannot load texture " + Name + ". mipLevels: " + mipLevels 
                    + ", supported texture size: " + device.Capabilities.MaxTextureWidth + "/"
                    + device.Capabilities.MaxTextureHeight + ", supported aspect ratio: "
                    + device.Capabilities.MaxTextureAspectRatio + ", square only: "
                    + ((device.Capabilities.TextureCaps & TextureCaps.SquareOnly) == TextureCaps.SquareOnly)
                    + ", result code: " + SlimDX.Result.Last.Name + " " + SlimDX.Result.Last.Description);
				ex.InternalCode = SlimException.InternalCodeEnum.CannotLoadTexture;
				throw ex;
			}
		}
	}
}
