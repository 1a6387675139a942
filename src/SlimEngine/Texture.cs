/*
 * Two DXTexture subclasses that store their creation parameters so that Load can build the
 * Direct3D texture. Each constructor calls Load, and Load can be called again later, for example
 * when a resource pool reloads resources. FileTexture reads an image file, and EmptyTexture
 * allocates a blank texture of a given size.
 */
using System.Linq;
using SlimDX.Direct3D9;

namespace SlimEngine
{
    /// <summary>
    /// A Texture that is loaded from a file.
    /// </summary>
    public class FileTexture : DXTexture
    {
        public string File { get; private set; }
        private bool mipMapping;

        private Format format;

        public FileTexture(MyDevice device, string filename, bool mipMapping, Format format) : base(filename, null)
        {
            this.File = filename;
            this.mipMapping = mipMapping;
            this.format = format;
            Load(device);
        }

        internal override void Load(MyDevice device)
        {
            // Width and height are read from the file, so the image keeps its real size. A mip
            // level count of 0 requests a full chain and 1 a single level, and Filter.None is
            // passed for both filters.
            this.Texture = Texture.FromFile(device, File, BaseTexture.SizeFromFile(device, File).Width, BaseTexture.SizeFromFile(device, File).Height, mipMapping ? 0 : 1, Usage.None, format, Pool.Managed, Filter.None, Filter.None, 0);
        }
    }

    public class EmptyTexture : DXTexture
    {
        private int width;
        private int height;
        private Usage usage;
        private Format format;
        private Pool pool;

        public EmptyTexture(MyDevice device, string name, int width, int height, Usage usage, Format format, Pool pool) : base(name, null)
        {
            this.width = width;
            this.height = height;
            this.usage = usage;
            this.format = format;
            this.pool = pool;
            Load(device);
        }

        internal override void Load(MyDevice device)
        {
            // A level count of 0 asks Direct3D for a full mipmap chain.
            this.Texture = new Texture(device, width, height, 0, usage, format, pool);
        }
    }
}
