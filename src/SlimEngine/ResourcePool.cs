using System;
using System.Collections.Generic;
using System.Linq;
using SlimDX;
using SlimDX.Direct3D9;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing;
using SlimEngine.Renderables;
using SlimEngine.Resources;

namespace SlimEngine
{
    /// <summary>
    /// Represents a resource pool. With this class you can 
    /// * Create geometry
    /// * Create font objects used to render text
    /// * Create render targets to render to textures
    /// * Create post-processors (calculations that use a previous texture to create a new one)
    /// * Compile shaders
    /// * Load textures
    /// * Create images from geometry
    /// * Create meshes
    /// </summary>
    public class ResourcePool : IDisposable
    {
        Renderer renderer; 
        MyDevice device
        {
            get { return renderer.Device; }
        }

        /// <summary>
        /// Raw device objects owned by the pool, disposed after the Resource list.
        /// </summary>
        List<ComObject> slimDXResources = new List<ComObject>();

        /// <summary>
        /// Gets the texture size limitations of the underlying device.
        /// </summary>
        public Size MaxTextureSize
        {
            get
            {
                return new Size(device.Capabilities.MaxTextureWidth, device.Capabilities.MaxTextureHeight);
            }
        }

        List<Resource> Resources = new List<Resource>();

        /// <summary>
        /// Constructs a new resource pool for a given renderer
        /// </summary>
        /// <param name="renderer"></param>
        public ResourcePool(Renderer renderer)
        {
            this.renderer = renderer;
            // Registered so the backbuffer takes part in the pool's reload and dispose passes.
            Resources.Add(renderer.Device.BackBuffer);
        }

        /// <summary>
        /// Creates a geometry with the given information.
        /// </summary>
        /// <remarks>Geometry is untransformed, that is it is in viewspace, not some object space.</remarks>
        /// <typeparam name="VertexType"></typeparam>
        /// <param name="numVertices"></param>
        /// <param name="usage"></param>
        /// <param name="primitiveType"></param>
        public Geometry<VertexType> CreateGeometry<VertexType>(int numVertices, Usage usage, PrimitiveType primitiveType) where VertexType : struct,IVertexType
        {
            Pool pool = Pool.Managed;
            // True whenever usage includes Dynamic, which requires the default pool; all other
            // geometry stays in the managed pool.
            if ((usage & Usage.Dynamic) == Usage.Dynamic)
            {
                pool = Pool.Default;
            }

            var geom=new Geometry<VertexType>(device,numVertices,primitiveType,usage,pool);
            if (geom.AllocationResult == ResultCode.OutOfVideoMemory)
            {
                // Out-of-video-memory gives null instead of an exception; other failure codes are
                // still registered and returned.
                return null;
            }
            else 
            {
                Resources.Add(geom);
                return geom;
                
            }
        }

        /// <summary>
        /// Registers a resource with the pool, and will be disposed when the ResourcePool is disposed. This method is useful
        /// when implementing custom resources.
        /// </summary>
        /// <param name="res"></param>
        public void RegisterResource(Resource res)
        {
            Resources.Add(res);
        }

        /// <summary>
        /// Compiles a vertex shader.
        /// </summary>
        /// <param name="code">The source code that the shader is derived from</param>
        /// <param name="entryPoint">The shader entrypoint</param>
        /// <param name="profile">The shader profile to compile against</param>
        /// <param name="compilationErrors">Any shader compilation errors</param>
        /// <returns></returns>
        public VertexShader CompileVertexShader(string code, string entryPoint, string profile, out string compilationErrors)
        {
            // Errors stay empty when compilation throws, since the exception is swallowed and null
            // is returned.
            compilationErrors = "";
            try
            {
                ShaderBytecode shader = CompileShader(code, entryPoint, profile, out compilationErrors);
                if (shader == null)
                    return null;
                VertexShader sh = new VertexShader(device, shader);
                // A constructor never yields null, so every created shader is registered.
                if (sh != null)
                    slimDXResources.Add(sh);
                return sh;
            }
            catch (Exception)
            {
                return null;
            }
        }

        static ShaderBytecode CompileShader(string code, string entryPoint, string profile, out string compilationErrors)
        {
            // No macros, no include handler and no compile flags.
            return ShaderBytecode.Compile(code, (Macro[])null/*macros*/, (Include)null/*include stuff*/, entryPoint, profile, ShaderFlags.None, out compilationErrors);
        }

        static ShaderBytecode CompileShaderFromFile(string fileName, string entryPoint, string profile, out string compilationErrors)
        {
            var code = File.ReadAllText(fileName);
            return CompileShader(code, entryPoint, profile, out compilationErrors);
        }

        /// <summary>
        /// Loads a texture from a file - without mimapmapping.
        /// </summary>
        /// <param name="file">The file that hholds the texture</param>
        /// <returns></returns>
        public DXTexture LoadTextureWithoutMipmapping(string file)
        {
            return LoadTexture(file, false);
        }

        /// <summary>
        /// Loads a texture from memory.
        /// </summary>
        /// <param name="data"></param>
        /// <param name="mipmapping"></param>
        /// <returns></returns>
        public DXTexture LoadTexture(byte[] data, bool mipmapping)
        {
            MemoryTexture tex = new MemoryTexture(device, data, mipmapping,Format.Unknown);
            Resources.Add(tex);
            return tex;
        }

        /// <summary>
        /// Loads a texture from a file with the specified mipmapping settings.
        /// </summary>
        /// <param name="filename">The file to load the texture from</param>
        /// <param name="mipMapping">True to enable texture mipmapping</param>
        /// <returns>The loaded texture.</returns>
        public DXTexture LoadTexture(string filename, bool mipMapping)
        {
            return LoadTexture(filename, mipMapping, Format.Unknown);
        }

        /// <summary>
        /// Loads a texture from a file with the specified mipmapping settings and texture format.
        /// </summary>
        /// <param name="filename">The file to load the texture from</param>
        /// <param name="mipMapping">True to enable texture mipmapping</param>
        /// <param name="format">The texture format to load this texture as.</param>
        /// <returns>The loaded texture</returns>
        public DXTexture LoadTexture(string filename, bool mipMapping, Format format)
        {
            FileCheck(filename);

            var tex = new FileTexture(device, filename, mipMapping, format);
            Resources.Add(tex);
            return tex;
        }

        /// <summary>
        /// Loads a texture from memory.
        /// </summary>
        /// <param name="data">The image data of the texture.</param>
        /// <param name="mipMapping">True to enable mipmapping.</param>
        /// <param name="format">The format to load the data as.</param>
        /// <returns></returns>
        public DXTexture LoadTextureNonPow2(byte[] data, bool mipMapping,Format format)
        {
            var texture = Texture.FromMemory(
                device,
                data,
                -2,-2,
                mipMapping ? 0 : 1,
                Usage.None,
                format,
                Pool.Managed,
                Filter.Point,
                Filter.Triangle,
                0);
            var result = new DXTexture("Texture from memory", texture);
            Resources.Add(result);
            return result;
        }

        public DXTexture CreateEmptyTexture(int width, int height, Usage usage, Format format,Pool pool)
        {
            var tex = new EmptyTexture(device, "Empty Texture", width,height,usage,format,pool);
            Resources.Add(tex);
            return tex;
        }

        /// <summary>
        /// Construct a Direct3D Texture object to control an Image.
        /// </summary>
        /// <param name="img">The Image to create a texture from.</param>
        public DXTexture CreateTextureFromImage(Image img)
        {
            // dont you just love conversions!
            using (MemoryStream imgStream = new MemoryStream())
            {
                // Saved as BMP first because Texture.FromMemory needs encoded file data, not a
                // GDI+ Image.
                img.Save(imgStream, System.Drawing.Imaging.ImageFormat.Bmp);
                var tex = Texture.FromMemory(device, imgStream.ToArray());

                var imageTexture = new DXTexture("From Image " + img.ToString(), tex);
                Resources.Add(imageTexture);
                return imageTexture;
            }
        }

        void AddResource(ComObject resource)
        {
            slimDXResources.Add(resource);
        }

        static void FileCheck(string filename)
        {
            if (!File.Exists(filename))
                throw new FileNotFoundException(filename);
        }

        #region IDisposable Members

        public void Dispose()
        {
            // Pool-owned resources go first, then raw device objects. Entries are not removed, so
            // calling Dispose twice disposes them again.
            foreach (Resource res in Resources)
            {
                if (res != null)
                {
                    res.Dispose();
                }
            }

            foreach (ComObject res in slimDXResources)
            {
                if (res != null && !res.Disposed)
                {
                    res.Dispose();
                }
            }
        }

        #endregion

        public RenderTarget CreateRenderTarget(int width, int height, bool depth, MultisampleType multisampling, int msQuality, Usage additionalUsageFlags,Pool p)
        {
            // Render targets share the backbuffer format so they can be drawn and copied like the
            // screen.
            Format BASEFORMAT = renderer.Device.BackBufferFormat;

            Surface depthStencil=null;
            if (depth)
            {
                // Depth surface is multisampled like the request, and its contents may be
                // discarded after each present.
                depthStencil = Surface.CreateDepthStencil((Device)device, width, height, Format.D24S8, multisampling, msQuality, true);
            }

            var tex = new RenderTarget(device, width, height, Usage.RenderTarget | additionalUsageFlags, BASEFORMAT, p, depthStencil);
            // The depth surface is owned by the pool, not the render target, and is disposed with
            // the other device objects.
            if (depthStencil != null)
                slimDXResources.Add(depthStencil);
            Resources.Add(tex);
            return tex;
        }

        public PostProcessor CreatePostProcessor(GeometryFactory factory)
        {
            // Not registered with the pool; the caller owns its lifetime.
            return new PostProcessor(this,renderer,factory);
        }

        public EffectShader CompileEffectFromMemory(string code, string name,IList<Macro> preprocessorDirectives)
        {
            Macro[] directives=null;
            if (preprocessorDirectives != null)
            {
                directives = SlimUtility.ToArray(preprocessorDirectives);
            }
            var eff=new EffectFromMemoryShader(device,code,name,directives);

            Resources.Add(eff);
            return eff;
        }

        /// <summary>
        /// Calls Load on every registered resource, typically after UnloadAllResources around a
        /// device reset.
        /// </summary>
        public void ReloadAllResources()
        {
            foreach (var r in Resources)
            {
                r.Load(this.device);
            }
        }

        /// <summary>
        /// Resources stay in the list so ReloadAllResources can recreate them.
        /// </summary>
        internal void UnloadAllResources()
        {
            foreach (var r in Resources)
            {
                r.Dispose();
            }
        }

        internal Surface CreateOffscreenPlainSurface(Size currentWindowSize, Format format)
        {
            // Not tracked by the pool; the caller must dispose it.
            return Surface.CreateOffscreenPlain(device, currentWindowSize.Width, currentWindowSize.Height, format, Pool.Default);
        }

        /// <summary>
        /// Load runs before registration, so a failing Load leaves nothing in the pool.
        /// </summary>
        public T Create<T>() where T : Resource,new()
        {
            T loaded = new T();
            loaded.Load(device);
            Resources.Add(loaded);
            return loaded;
            
        }

        public FontResource CreateFont(string face, int height)
        {
            FontResource font = new FontResource(face,height);
            font.Load(device);
            Resources.Add(font);
            return font;
        }

        public RenderableText CreateText(string sysFont, int height)
        {
            // Each text gets its own sprite; use CreateTextWithCustomSprite to share one.
            return CreateTextWithCustomSprite(sysFont, height, Create<SpriteResource>());
        }


        /// <summary>
        /// Initializes the Text Engine to use a custom sprite object.
        /// </summary>
        /// <param name="sysFont">The font face.</param>
        /// <param name="height">The font height.</param>
        /// <param name="sprite">The sprite object.</param>
        public RenderableText CreateTextWithCustomSprite(string sysFont, int height,SpriteResource sprite)
        {
            return new RenderableText( sprite , CreateFont( sysFont, height ));
        }

        /// <summary>
        /// Copies the data in the vertices array into a new geometry and returns it.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="vertices"></param>
        /// <param name="usage"></param>
        /// <param name="primitiveType"></param>
        /// <returns></returns>
        public Geometry<T> CreateGeometry<T>(T[] vertices, Usage usage, PrimitiveType primitiveType) where T:struct,IVertexType
        {
            // Throws NullReferenceException when the geometry could not be allocated, because
            // CreateGeometry then returns null.
            var geom = CreateGeometry<T>(vertices.Length,usage,primitiveType);
            geom.SetData(vertices, 0, 0);
            return geom;
        }

        public MeshResource CreateMesh(int numFaces, int numVertices, MeshFlags flags, VertexFormat vertexFormat)
        {
            if (numFaces == 0) throw new ArgumentOutOfRangeException("numFaces==0");
            if (numVertices == 0) throw new ArgumentOutOfRangeException("numVertices==0");

            // The mesh is neither registered nor tracked, so the caller must dispose it.
            var mesh = new SlimDX.Direct3D9.Mesh(device, numFaces, numVertices, flags,vertexFormat);
            return new MeshResource(mesh);
            
        }

        public IBGeometry CreateIndexedGeometry(ushort[] indices,IGeometry geometry, PrimitiveType primitiveType)
        {
            // 16-bit indices, so no vertex index may exceed 65535.
            var ib=new IndexBuffer(device,Marshal.SizeOf(typeof(ushort))*indices.Length,Usage.WriteOnly,Pool.Default,true);
            
            var result=new IBGeometry(ib, geometry, primitiveType,device.MaxVertexIndex);
            // The device must accept every 16-bit index; checked after creation, so the buffer
            // already exists when this throws.
            if (device.MaxVertexIndex < ushort.MaxValue)
            {
                throw new SlimException("Max vertex index is too small ("+device.MaxVertexIndex+")");
            }
            result.SetData(indices);
            return result;
        }
    }
}
