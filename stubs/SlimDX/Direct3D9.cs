// Stand-in for SlimDX.Direct3D9 (SlimDX is not available here): a plain stand-in for the renderer
// and the device that draws nothing. Objects are created and keep what is set on them; locks hand
// out managed memory of the right size that the resource keeps; Present, Draw* and BeginScene do
// nothing. Direct3D reports one adapter whose capabilities pass the program's checks.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

namespace SlimDX.Direct3D9
{
    /// <summary>The Direct3D 9 HRESULTs the code compares with.</summary>
    public static class ResultCode
    {
        public static Result Success => new Result();
        public static Result DeviceLost => new Result(unchecked((int)0x88760868), "D3DERR_DEVICELOST", "The device has been lost but cannot be reset at this time.");
        public static Result DeviceNotReset => new Result(unchecked((int)0x88760869), "D3DERR_DEVICENOTRESET", "The device has been lost but can be reset at this time.");
        public static Result OutOfVideoMemory => new Result(unchecked((int)0x8876017C), "D3DERR_OUTOFVIDEOMEMORY", "Direct3D does not have enough display memory to perform the operation.");
        public static Result WasStillDrawing => new Result(unchecked((int)0x8876021C), "D3DERR_WASSTILLDRAWING", "The previous blit operation that is transferring information to or from this surface is incomplete.");
        internal static Result NotFound => new Result(unchecked((int)0x88760866), "D3DERR_NOTFOUND", "The requested item was not found.");
        internal static Result InvalidData => new Result(unchecked((int)0x88760B59), "D3DXERR_INVALIDDATA", "The data is invalid.");
    }

    [Serializable]
    public class Direct3D9Exception : SlimDXException
    {
        public Direct3D9Exception(Result result)
            : base(result)
        {
        }

        /// <summary>Records the failure; throws unless errors are configured not to throw.</summary>
        internal static void Fail(Result result)
        {
            Result.Fail(result, r => new Direct3D9Exception(r));
        }
    }

    public class Direct3D : ComObject
    {
        /// <summary>The display format of the one adapter, also used for windowed back buffers.</summary>
        internal const Format DisplayFormat = Format.X8R8G8B8;

        readonly AdapterInformation adapter = new AdapterInformation();

        public AdapterCollection Adapters => new AdapterCollection(new[] { adapter });

        public AdapterDetails GetAdapterIdentifier(int adapter)
        {
            return this.adapter.Details;
        }

        public DisplayMode GetAdapterDisplayMode(int adapter)
        {
            return new DisplayMode { Format = DisplayFormat };
        }

        /// <summary>
        /// Always true in this stub, unlike Direct3D, which returns false for a format the adapter
        /// cannot use with that usage and resource type.
        /// </summary>
        public bool CheckDeviceFormat(int adapter, DeviceType deviceType, Format adapterFormat, Usage usage, ResourceType resourceType, Format checkFormat)
        {
            Result.Succeed();
            return true;
        }

        public bool CheckDeviceFormat(int adapter, DeviceType deviceType, Format adapterFormat, Usage usage, ResourceType resourceType, Format checkFormat, out Result result)
        {
            result = Result.Succeed();
            return true;
        }

        /// <summary>
        /// Always true here; Direct3D returns false when the depth-stencil format cannot go with
        /// the render target format.
        /// </summary>
        public bool CheckDepthStencilMatch(int adapter, DeviceType deviceType, Format adapterFormat, Format renderTargetFormat, Format depthStencilFormat)
        {
            Result.Succeed();
            return true;
        }

        /// <summary>Two, four and eight samples, as common hardware offers.</summary>
        public bool CheckDeviceMultisampleType(int adapter, DeviceType deviceType, Format surfaceFormat, bool windowed, MultisampleType multisampleType)
        {
            Result.Succeed();
            return multisampleType == MultisampleType.None || multisampleType == MultisampleType.TwoSamples
                || multisampleType == MultisampleType.FourSamples || multisampleType == MultisampleType.EightSamples;
        }
    }

    public class AdapterCollection : IEnumerable<AdapterInformation>
    {
        readonly AdapterInformation[] adapters;

        internal AdapterCollection(AdapterInformation[] adapters)
        {
            this.adapters = adapters;
        }

        public IEnumerator<AdapterInformation> GetEnumerator()
        {
            return ((IEnumerable<AdapterInformation>)adapters).GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class AdapterInformation
    {
        internal AdapterInformation()
        {
            Details = new AdapterDetails();
        }

        public int Adapter => 0;
        public AdapterDetails Details { get; private set; }
    }

    public class AdapterDetails
    {
        internal AdapterDetails()
        {
        }

        public string Description => "Direct3D 9 stand-in adapter (draws nothing)";
    }

    public struct DisplayMode
    {
        public Format Format { get; set; }
    }

    /// <summary>What the one adapter reports: a shader model 3 card with common limits.</summary>
    public class Capabilities
    {
        internal Capabilities()
        {
        }

        public Version VertexShaderVersion => new Version(3, 0);
        public Version PixelShaderVersion => new Version(3, 0);
        public int MaxTextureWidth => 8192;
        public int MaxTextureHeight => 8192;
        public int MaxTextureAspectRatio => 8192;
        public int MaxPrimitiveCount => 0x555555;
        public int MaxVertexIndex => 0xFFFFFF;
        /// <summary>Point, linear and anisotropic for min and mag, point and linear for mip.</summary>
        public FilterCaps TextureFilterCaps => (FilterCaps)0x07030700;
        /// <summary>Perspective, alpha and mipmaps; no power-of-two or square-only limits.</summary>
        public TextureCaps TextureCaps => (TextureCaps)0x4005;
        /// <summary>Every D3DPBLENDCAPS blend, ZERO up to BLENDFACTOR.</summary>
        public BlendCaps SourceBlendCaps => (BlendCaps)0x3FFF;
        public BlendCaps DestinationBlendCaps => (BlendCaps)0x3FFF;
        /// <summary>All of D3DDTCAPS: UBYTE4 up to FLOAT16_4.</summary>
        public DeclarationTypeCaps DeclarationTypes => (DeclarationTypeCaps)0x3FF;
        /// <summary>Point size in the vertex data, and 8 texture coordinate sets.</summary>
        public FVFCaps FVFCaps => FVFCaps.PointSize | (FVFCaps)8;
    }

    public class PresentParameters
    {
        public PresentParameters()
        {
            BackBufferCount = 1;
            SwapEffect = SwapEffect.Discard;
            Windowed = true;
        }

        public int BackBufferWidth { get; set; }
        public int BackBufferHeight { get; set; }
        public Format BackBufferFormat { get; set; }
        public int BackBufferCount { get; set; }
        public MultisampleType Multisample { get; set; }
        public int MultisampleQuality { get; set; }
        public SwapEffect SwapEffect { get; set; }
        public IntPtr DeviceWindowHandle { get; set; }
        public bool Windowed { get; set; }
        public bool EnableAutoDepthStencil { get; set; }
        public Format AutoDepthStencilFormat { get; set; }
        public PresentFlags PresentFlags { get; set; }
        public PresentInterval PresentationInterval { get; set; }

        public PresentParameters Clone()
        {
            return (PresentParameters)MemberwiseClone();
        }
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct Viewport
    {
        public Viewport(int x, int y, int width, int height)
            : this(x, y, width, height, 0f, 1f)
        {
        }

        public Viewport(int x, int y, int width, int height, float minZ, float maxZ)
            : this()
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
            MinZ = minZ;
            MaxZ = maxZ;
        }

        public int X { get; set; }
        public int Y { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public float MinZ { get; set; }
        public float MaxZ { get; set; }

        public override string ToString()
        {
            return string.Format("X:{0} Y:{1} Width:{2} Height:{3} MinZ:{4} MaxZ:{5}", X, Y, Width, Height, MinZ, MaxZ);
        }
    }

    /// <summary>
    /// The device: keeps the current render target; draws
    /// nothing. Clear fills the current render target, so read-backs see the clear colour.
    /// </summary>
    public class Device : ComObject
    {
        readonly Dictionary<int, Surface> renderTargets = new Dictionary<int, Surface>();
        readonly Capabilities capabilities = new Capabilities();
        readonly IntPtr windowHandle;
        Surface backBuffer;

        public Device(Direct3D direct3D, int adapter, DeviceType deviceType, IntPtr controlHandle, CreateFlags createFlags, params PresentParameters[] presentParameters)
        {
            windowHandle = controlHandle;
            CreateBackBuffer(presentParameters[0]);
            Result.Succeed();
        }

        void CreateBackBuffer(PresentParameters parameters)
        {
            int width = parameters.BackBufferWidth, height = parameters.BackBufferHeight;
            if (width <= 0 || height <= 0)
            {
                // Windowed with no size: the window's client area, as Direct3D does.
                System.Windows.Forms.Control window = System.Windows.Forms.Control.FromHandle(windowHandle);
                Size client = window != null ? window.ClientSize : new Size(1, 1);
                width = width > 0 ? width : Math.Max(1, client.Width);
                height = height > 0 ? height : Math.Max(1, client.Height);
            }
            Format format = parameters.BackBufferFormat == Format.Unknown ? Direct3D.DisplayFormat : parameters.BackBufferFormat;
            backBuffer = new Surface(width, height, format);
            DepthStencilSurface = parameters.EnableAutoDepthStencil
                ? new Surface(width, height, parameters.AutoDepthStencilFormat)
                : null;
            SetRenderTarget(0, backBuffer);
        }

        public Capabilities Capabilities => capabilities;
        public long AvailableTextureMemory => 512L * 1024 * 1024;
        public Viewport Viewport { get; set; }
        public VertexFormat VertexFormat { get; set; }
        public VertexDeclaration VertexDeclaration { get; set; }
        public Surface DepthStencilSurface { get; set; }
        public IndexBuffer Indices { get; set; }
        public VertexShader VertexShader { get; set; }
        public PixelShader PixelShader { get; set; }

        /// <summary>
        /// Always succeeds here. Direct3D returns DeviceLost or DeviceNotReset after the device is
        /// lost, so a reset never follows from this stub.
        /// </summary>
        public Result TestCooperativeLevel()
        {
            return Result.Succeed();
        }

        public Result Reset(params PresentParameters[] presentParameters)
        {
            CreateBackBuffer(presentParameters[0]);
            return Result.Succeed();
        }

        public Result BeginScene()
        {
            return Result.Succeed();
        }

        public Result EndScene()
        {
            return Result.Succeed();
        }

        public Result Present()
        {
            return Result.Succeed();
        }

        public Result Clear(ClearFlags clearFlags, Color4 color, float zdepth, int stencil)
        {
            return Clear(clearFlags, color.ToArgb(), zdepth, stencil);
        }

        /// <summary>
        /// Fills the whole target and ignores the ZBuffer and Stencil flags. Direct3D clears only
        /// the viewport rectangle, and also clears the depth-stencil surface when asked.
        /// </summary>
        public Result Clear(ClearFlags clearFlags, int color, float zdepth, int stencil)
        {
            Surface target = GetRenderTarget(0);
            if ((clearFlags & ClearFlags.Target) != 0 && target != null)
            {
                target.Fill(color);
            }
            return Result.Succeed();
        }

        public Result DrawPrimitives(PrimitiveType primitiveType, int startIndex, int primitiveCount)
        {
            return Result.Succeed();
        }

        public Result DrawIndexedPrimitives(PrimitiveType primitiveType, int baseVertexIndex, int minimumVertexIndex, int numberOfVertices, int startIndex, int primitiveCount)
        {
            return Result.Succeed();
        }

        public Result SetRenderState(RenderState state, int value)
        {
            return Result.Succeed();
        }

        public Result SetRenderState(RenderState state, bool value)
        {
            return SetRenderState(state, value ? 1 : 0);
        }

        /// <summary>Float states are passed as their bits, as Direct3D takes them.</summary>
        public Result SetRenderState(RenderState state, float value)
        {
            return SetRenderState(state, BitConverter.ToInt32(BitConverter.GetBytes(value), 0));
        }

        public Result SetRenderState<T>(RenderState state, T value) where T : struct, IConvertible
        {
            return SetRenderState(state, Convert.ToInt32(value));
        }

        public Result SetSamplerState(int sampler, SamplerState type, int value)
        {
            return Result.Succeed();
        }

        public Result SetSamplerState(int sampler, SamplerState type, TextureAddress value)
        {
            return SetSamplerState(sampler, type, (int)value);
        }

        public Result SetSamplerState(int sampler, SamplerState type, TextureFilter value)
        {
            return SetSamplerState(sampler, type, (int)value);
        }

        Result SetTextureStageState(int stage, TextureStage type, int value)
        {
            return Result.Succeed();
        }

        public Result SetTextureStageState(int stage, TextureStage type, TextureArgument value)
        {
            return SetTextureStageState(stage, type, (int)value);
        }

        public Result SetTextureStageState(int stage, TextureStage type, TextureOperation value)
        {
            return SetTextureStageState(stage, type, (int)value);
        }

        public Result SetTransform(TransformState state, Matrix value)
        {
            return Result.Succeed();
        }

        public Result SetTexture(int sampler, BaseTexture texture)
        {
            return Result.Succeed();
        }

        public Result SetStreamSource(int stream, VertexBuffer streamData, int offsetInBytes, int stride)
        {
            return Result.Succeed();
        }

        /// <summary>Setting target 0 also sets the viewport to the whole target, as Direct3D does.</summary>
        public Result SetRenderTarget(int targetIndex, Surface target)
        {
            // Null is stored for target 0 as well. Direct3D rejects a null render target 0 with an
            // invalid-call error.
            renderTargets[targetIndex] = target;
            if (targetIndex == 0 && target != null)
            {
                Viewport = new Viewport(0, 0, target.Description.Width, target.Description.Height, 0f, 1f);
            }
            return Result.Succeed();
        }

        public Surface GetRenderTarget(int index)
        {
            Surface target;
            renderTargets.TryGetValue(index, out target);
            return target;
        }

        public Surface GetBackBuffer(int swapChain, int backBuffer)
        {
            Result.Succeed();
            return this.backBuffer;
        }

        /// <summary>Copies the render target's bytes into the (system memory) destination surface.</summary>
        public Result GetRenderTargetData(Surface renderTarget, Surface destinationSurface)
        {
            // Surfaces that differ in size or format are copied only as far as the shorter buffer
            // goes. Direct3D fails the call unless both match.
            byte[] source = renderTarget.Bytes, destination = destinationSurface.Bytes;
            Buffer.BlockCopy(source, 0, destination, 0, Math.Min(source.Length, destination.Length));
            return Result.Succeed();
        }
    }

    public struct SurfaceDescription
    {
        public int Width { get; set; }
        public int Height { get; set; }
        public Format Format { get; set; }
    }

    /// <summary>A surface keeps its pixels (allocated on first use) so that what is written can be read back.</summary>
    public class Surface : ComObject
    {
        readonly SurfaceDescription description;
        byte[] bytes;

        internal Surface(int width, int height, Format format)
        {
            description = new SurfaceDescription { Width = width, Height = height, Format = format };
        }

        public SurfaceDescription Description => description;

        internal int BytesPerPixel => description.Format == Format.D16 ? 2 : 4;
        internal int Pitch => description.Width * BytesPerPixel;
        internal byte[] Bytes => bytes ?? (bytes = new byte[Pitch * description.Height]);

        public static Surface CreateOffscreenPlain(Device device, int width, int height, Format format, Pool pool)
        {
            Result.Succeed();
            return new Surface(width, height, format);
        }

        public static Surface CreateDepthStencil(Device device, int width, int height, Format format, MultisampleType multisampleType, int multisampleQuality, bool discard)
        {
            Result.Succeed();
            return new Surface(width, height, format);
        }

        /// <summary>The stream starts at the rectangle's top left pixel; rows stay Pitch bytes apart.</summary>
        public DataRectangle LockRectangle(Rectangle rectangle, LockFlags flags)
        {
            int start = rectangle.Top * Pitch + rectangle.Left * BytesPerPixel;
            int length = (rectangle.Height - 1) * Pitch + rectangle.Width * BytesPerPixel;
            Result.Succeed();
            return new DataRectangle(Pitch, new DataStream(Bytes, start, length, (flags & LockFlags.ReadOnly) == 0));
        }

        public Result UnlockRectangle()
        {
            return Result.Succeed();
        }

        /// <summary>Fills every pixel with a colour given as A8R8G8B8.</summary>
        internal void Fill(int argb)
        {
            byte[] pixel = BitConverter.GetBytes(argb);
            byte[] target = Bytes;
            for (int i = 0; i + BytesPerPixel <= target.Length; i += BytesPerPixel)
            {
                Buffer.BlockCopy(pixel, 0, target, i, BytesPerPixel);
            }
        }

        /// <summary>Encodes the surface's pixels (B, G, R, A bytes, as A8R8G8B8 holds them) as an image file.</summary>
        public static DataStream ToStream(Surface surface, ImageFileFormat format)
        {
            SurfaceDescription d = surface.Description;
            using (Bitmap bitmap = new Bitmap(d.Width, d.Height, PixelFormat.Format32bppArgb))
            {
                if (surface.BytesPerPixel == 4)
                {
                    byte[] pixels = (byte[])surface.Bytes.Clone();
                    if (d.Format != Format.A8R8G8B8)
                    {
                        // X8R8G8B8 and the like: the fourth byte is unused, so the image is opaque.
                        for (int i = 3; i < pixels.Length; i += 4)
                        {
                            pixels[i] = 255;
                        }
                    }
                    BitmapData data = bitmap.LockBits(new Rectangle(0, 0, d.Width, d.Height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
                    for (int y = 0; y < d.Height; y++)
                    {
                        Marshal.Copy(pixels, y * surface.Pitch, new IntPtr(data.Scan0.ToInt64() + (long)y * data.Stride), d.Width * 4);
                    }
                    bitmap.UnlockBits(data);
                }
                DataStream stream = new DataStream();
                // PNG is the one format the code asks for.
                bitmap.Save(stream, ImageFormat.Png);
                stream.Position = 0;
                Result.Succeed();
                return stream;
            }
        }
    }

    public struct ImageInformation
    {
        public int Width { get; set; }
        public int Height { get; set; }

        /// <summary>The size of a DDS file from its header, or of any image System.Drawing reads.</summary>
        internal static bool TryRead(byte[] data, out ImageInformation information)
        {
            information = new ImageInformation();
            if (data == null)
            {
                return false;
            }
            if (data.Length >= 20 && data[0] == 'D' && data[1] == 'D' && data[2] == 'S' && data[3] == ' ')
            {
                information.Height = BitConverter.ToInt32(data, 12);
                information.Width = BitConverter.ToInt32(data, 16);
                return true;
            }
            try
            {
                using (MemoryStream stream = new MemoryStream(data))
                using (Image image = Image.FromStream(stream, false, false))
                {
                    information.Width = image.Width;
                    information.Height = image.Height;
                    return true;
                }
            }
            catch (Exception e) when (e is ArgumentException || e is OutOfMemoryException || e is ExternalException)
            {
                // Not an image: GDI+ reports that in these three ways.
                return false;
            }
        }
    }

    public abstract class BaseTexture : ComObject
    {
        /// <summary>The image's size without loading it (this code's own addition to SlimDX).</summary>
        public static ImageInformation SizeFromFile(Device device, string fileName)
        {
            if (!File.Exists(fileName))
            {
                Direct3D9Exception.Fail(ResultCode.NotFound);
                return new ImageInformation();
            }
            return SizeFromMemory(device, File.ReadAllBytes(fileName));
        }

        public static ImageInformation SizeFromMemory(Device device, byte[] memory)
        {
            ImageInformation information;
            if (ImageInformation.TryRead(memory, out information))
            {
                Result.Succeed();
            }
            else
            {
                Direct3D9Exception.Fail(ResultCode.InvalidData);
            }
            return information;
        }
    }

    /// <summary>A texture: one surface per mip level, each keeping its own pixels.</summary>
    public class Texture : BaseTexture
    {
        readonly Surface[] levels;

        /// <summary>levelCount 0 makes the whole mip chain down to 1x1.</summary>
        public Texture(Device device, int width, int height, int levelCount, Usage usage, Format format, Pool pool)
        {
            // Zero sizes and Format.Unknown are replaced here. Direct3D fails CreateTexture for
            // either.
            width = Math.Max(1, width);
            height = Math.Max(1, height);
            if (levelCount <= 0)
            {
                levelCount = 1;
                while ((Math.Max(width, height) >> levelCount) > 0)
                {
                    levelCount++;
                }
            }
            if (format == Format.Unknown)
            {
                format = Format.A8R8G8B8;
            }
            levels = new Surface[levelCount];
            for (int i = 0; i < levelCount; i++)
            {
                levels[i] = new Surface(Math.Max(1, width >> i), Math.Max(1, height >> i), format);
            }
            Result.Succeed();
        }

        public static Texture FromMemory(Device device, byte[] memory)
        {
            return FromMemory(device, memory, 0, 0, 0, Usage.None, Format.Unknown, Pool.Managed, Filter.Default, Filter.Default, 0);
        }

        public static Texture FromMemory(Device device, byte[] memory, int width, int height, int levelCount, Usage usage, Format format, Pool pool, Filter filter, Filter mipFilter, int colorKey)
        {
            ImageInformation information;
            return FromMemory(device, memory, width, height, levelCount, usage, format, pool, filter, mipFilter, colorKey, out information);
        }

        /// <summary>
        /// A texture the size of the image (or the size asked for; 0 and the negative D3DX_DEFAULT
        /// values take the image's). The pixels are not decoded.
        /// </summary>
        public static Texture FromMemory(Device device, byte[] memory, int width, int height, int levelCount, Usage usage, Format format, Pool pool, Filter filter, Filter mipFilter, int colorKey, out ImageInformation imageInformation)
        {
            if (!ImageInformation.TryRead(memory, out imageInformation))
            {
                Direct3D9Exception.Fail(ResultCode.InvalidData);
                return null;
            }
            // The image's size is used as is. D3DX rounds it up to a power of two when the width
            // or height passed is 0 or D3DX_DEFAULT.
            return new Texture(device, width > 0 ? width : imageInformation.Width, height > 0 ? height : imageInformation.Height,
                levelCount, usage, format, pool);
        }

        public static Texture FromFile(Device device, string fileName, int width, int height, int levelCount, Usage usage, Format format, Pool pool, Filter filter, Filter mipFilter, int colorKey)
        {
            if (!File.Exists(fileName))
            {
                Direct3D9Exception.Fail(ResultCode.NotFound);
                return null;
            }
            return FromMemory(device, File.ReadAllBytes(fileName), width, height, levelCount, usage, format, pool, filter, mipFilter, colorKey);
        }

        public Surface GetSurfaceLevel(int level)
        {
            return levels[level];
        }

        public SurfaceDescription GetLevelDescription(int level)
        {
            return levels[level].Description;
        }
    }

    /// <summary>Vertex or index memory of a fixed size that Lock hands out slices of.</summary>
    sealed class BufferMemory
    {
        readonly byte[] bytes;

        internal BufferMemory(int sizeInBytes)
        {
            bytes = new byte[sizeInBytes];
            Result.Succeed();
        }

        /// <summary>Offset and size 0 lock the whole buffer; size 0 alone locks up to the end.</summary>
        internal DataStream Lock(int offset, int size, LockFlags flags)
        {
            if (size == 0)
            {
                size = bytes.Length - offset;
            }
            Result.Succeed();
            return new DataStream(bytes, offset, size, (flags & LockFlags.ReadOnly) == 0);
        }
    }

    public class VertexBuffer : ComObject
    {
        readonly BufferMemory memory;

        public VertexBuffer(Device device, int sizeInBytes, Usage usage, VertexFormat format, Pool pool)
        {
            memory = new BufferMemory(sizeInBytes);
        }

        public DataStream Lock(int offset, int size, LockFlags flags)
        {
            return memory.Lock(offset, size, flags);
        }

        public Result Unlock()
        {
            return Result.Succeed();
        }
    }

    public class IndexBuffer : ComObject
    {
        readonly BufferMemory memory;

        public IndexBuffer(Device device, int sizeInBytes, Usage usage, Pool pool, bool sixteenBit)
        {
            memory = new BufferMemory(sizeInBytes);
        }

        public DataStream Lock(int offset, int size, LockFlags flags)
        {
            return memory.Lock(offset, size, flags);
        }

        public Result Unlock()
        {
            return Result.Succeed();
        }
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct VertexElement : IEquatable<VertexElement>
    {
        /// <summary>D3DDECL_END: stream 0xFF, type Unused.</summary>
        public static readonly VertexElement VertexDeclarationEnd = new VertexElement(0xFF, 0, DeclarationType.Unused, DeclarationMethod.Default, DeclarationUsage.Position, 0);

        public short Stream;
        public short Offset;
        public DeclarationType Type;
        public DeclarationMethod Method;
        public DeclarationUsage Usage;
        public byte UsageIndex;

        public VertexElement(short stream, short offset, DeclarationType declarationType, DeclarationMethod declarationMethod, DeclarationUsage declarationUsage, byte usageIndex)
        {
            Stream = stream;
            Offset = offset;
            Type = declarationType;
            Method = declarationMethod;
            Usage = declarationUsage;
            UsageIndex = usageIndex;
        }

        public static bool operator ==(VertexElement left, VertexElement right) => left.Equals(right);
        public static bool operator !=(VertexElement left, VertexElement right) => !left.Equals(right);

        public bool Equals(VertexElement other)
        {
            return Stream == other.Stream && Offset == other.Offset && Type == other.Type && Method == other.Method && Usage == other.Usage && UsageIndex == other.UsageIndex;
        }

        public override bool Equals(object obj)
        {
            return obj is VertexElement && Equals((VertexElement)obj);
        }

        public override int GetHashCode()
        {
            return Stream ^ (Offset << 8) ^ ((int)Type << 16) ^ ((int)Usage << 20) ^ (UsageIndex << 24);
        }
    }

    public class VertexDeclaration : ComObject
    {
        readonly VertexElement[] elements;

        public VertexDeclaration(Device device, VertexElement[] elements)
        {
            this.elements = (VertexElement[])elements.Clone();
            Result.Succeed();
        }

        /// <summary>A copy, as each call to the real one builds a new array.</summary>
        public VertexElement[] Elements => (VertexElement[])elements.Clone();
    }

    public struct Macro
    {
        public string Name { get; set; }
        public string Definition { get; set; }
    }

    public interface Include
    {
    }

    /// <summary>Compiled shader code; here it holds the source as given.</summary>
    public class ShaderBytecode : ComObject
    {
        internal ShaderBytecode(string source)
        {
            Source = source;
        }

        internal string Source { get; private set; }

        /// <summary>Does not compile: returns the source as bytecode, with no errors.</summary>
        public static ShaderBytecode Compile(string shaderSource, Macro[] defines, Include includeFile, string functionName, string profile, ShaderFlags flags, out string compilationErrors)
        {
            compilationErrors = string.Empty;
            Result.Succeed();
            return new ShaderBytecode(shaderSource);
        }
    }

    public class VertexShader : ComObject
    {
        public VertexShader(Device device, ShaderBytecode function)
        {
            Result.Succeed();
        }
    }

    public class PixelShader : ComObject
    {
        internal PixelShader()
        {
        }
    }

    /// <summary>Names a parameter, technique or pass of an effect; equal when they name the same one.</summary>
    public class EffectHandle : IDisposable
    {
        internal EffectHandle(string name, bool isTechnique)
        {
            Name = name;
            IsTechnique = isTechnique;
        }

        internal string Name { get; private set; }
        internal bool IsTechnique { get; private set; }

        public void Dispose()
        {
        }

        public static bool operator ==(EffectHandle left, EffectHandle right)
        {
            if (ReferenceEquals(left, null) || ReferenceEquals(right, null))
            {
                return ReferenceEquals(left, right);
            }
            return left.Name == right.Name && left.IsTechnique == right.IsTechnique;
        }

        public static bool operator !=(EffectHandle left, EffectHandle right) => !(left == right);

        public override bool Equals(object obj)
        {
            return this == obj as EffectHandle;
        }

        public override int GetHashCode()
        {
            return (Name ?? string.Empty).GetHashCode();
        }
    }

    public struct ParameterDescription
    {
        public string Name { get; set; }
        internal string Semantic { get; set; }
        public int Rows { get; set; }
        public int Elements { get; set; }
    }

    public struct TechniqueDescription
    {
        public string Name { get; set; }
        public int Passes { get; set; }
    }

    public class EffectPool : ComObject
    {
        internal EffectPool()
        {
        }
    }

    /// <summary>
    /// Effect parameters and techniques, read from the top-level declarations of the effect source
    /// without compiling it. Values set are kept per parameter. Source that declares nothing
    /// readable (not HLSL) answers every parameter name, so the caller can still set values.
    /// </summary>
    public abstract class BaseEffect : ComObject
    {
        readonly Dictionary<string, ParameterDescription> parameters = new Dictionary<string, ParameterDescription>();
        readonly List<TechniqueDescription> techniques = new List<TechniqueDescription>();
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        internal BaseEffect(string source, Macro[] defines)
        {
            Read(source ?? string.Empty, defines);
        }

        bool Opaque => parameters.Count == 0 && techniques.Count == 0;

        internal TechniqueDescription FindTechnique(EffectHandle technique)
        {
            if (technique == null)
            {
                return new TechniqueDescription { Name = string.Empty };
            }
            foreach (TechniqueDescription t in techniques)
            {
                if (t.Name == technique.Name)
                {
                    return t;
                }
            }
            return new TechniqueDescription { Name = technique.Name, Passes = 1 };
        }

        public EffectHandle GetParameter(EffectHandle parameter, string name)
        {
            return name != null && (parameters.ContainsKey(name) || Opaque) ? new EffectHandle(name, false) : null;
        }

        public EffectHandle GetParameterBySemantic(EffectHandle parameter, string semantic)
        {
            // An effect whose source declares nothing readable answers every semantic, as it does every name.
            if (Opaque && semantic != null)
                return new EffectHandle(semantic, false);
            foreach (ParameterDescription p in parameters.Values)
            {
                if (string.Equals(p.Semantic, semantic, StringComparison.OrdinalIgnoreCase))
                {
                    return new EffectHandle(p.Name, false);
                }
            }
            return null;
        }

        public ParameterDescription GetParameterDescription(EffectHandle parameter)
        {
            ParameterDescription description;
            if (!parameters.TryGetValue(parameter.Name, out description))
            {
                description = new ParameterDescription { Name = parameter.Name, Rows = 1 };
            }
            return description;
        }

        public EffectHandle GetTechnique(int index)
        {
            if (Opaque && index == 0)
            {
                return new EffectHandle(string.Empty, true);
            }
            return index >= 0 && index < techniques.Count ? new EffectHandle(techniques[index].Name, true) : null;
        }

        public EffectHandle GetTechnique(string name)
        {
            return Opaque || techniques.Any(t => t.Name == name) ? new EffectHandle(name, true) : null;
        }

        public TechniqueDescription GetTechniqueDescription(EffectHandle technique)
        {
            return FindTechnique(technique);
        }

        public Result SetValue<T>(EffectHandle parameter, T value) where T : struct
        {
            values[parameter.Name] = value;
            return Result.Succeed();
        }

        public Result SetValue<T>(EffectHandle parameter, T[] values) where T : struct
        {
            this.values[parameter.Name] = values.Clone();
            return Result.Succeed();
        }

        public T GetValue<T>(EffectHandle parameter) where T : struct
        {
            object value;
            return values.TryGetValue(parameter.Name, out value) && value is T ? (T)value : default(T);
        }

        public Result SetTexture(EffectHandle parameter, BaseTexture texture)
        {
            values[parameter.Name] = texture;
            return Result.Succeed();
        }

        /// <summary>
        /// Collects the top-level variables (type, name, array size, semantic) and the techniques
        /// with their pass counts. Preprocessor lines are skipped, but #define values and the macros
        /// given are used for array sizes.
        /// </summary>
        void Read(string source, Macro[] defines)
        {
            Dictionary<string, string> macros = new Dictionary<string, string>();
            foreach (Match m in Regex.Matches(source, @"^[ \t]*#[ \t]*define[ \t]+(\w+)[ \t]+([^\r\n]*)", RegexOptions.Multiline))
            {
                macros[m.Groups[1].Value] = m.Groups[2].Value.Trim();
            }
            foreach (Macro macro in defines ?? new Macro[0])
            {
                if (macro.Name != null)
                {
                    macros[macro.Name] = macro.Definition;
                }
            }
            string text = Regex.Replace(source, @"//[^\n]*|/\*.*?\*/", " ", RegexOptions.Singleline);
            text = Regex.Replace(text, @"^[ \t]*#[^\n]*", " ", RegexOptions.Multiline);

            int depth = 0, blockStart = 0;
            string head = string.Empty;
            System.Text.StringBuilder statement = new System.Text.StringBuilder();
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (c == '{')
                {
                    if (depth++ == 0)
                    {
                        head = statement.ToString().Trim();
                        blockStart = i + 1;
                    }
                }
                else if (c == '}')
                {
                    if (--depth == 0)
                    {
                        Match technique = Regex.Match(head, @"^technique\w*\s+(\w+)");
                        if (technique.Success)
                        {
                            int passes = Regex.Matches(text.Substring(blockStart, i - blockStart), @"\bpass\b").Count;
                            techniques.Add(new TechniqueDescription { Name = technique.Groups[1].Value, Passes = passes });
                            statement.Clear();
                        }
                        else if (head.Contains("(") || head.StartsWith("struct"))
                        {
                            // A function body or a struct type ends here.
                            statement.Clear();
                        }
                    }
                }
                else if (depth == 0)
                {
                    if (c == ';')
                    {
                        ReadDeclaration(statement.ToString(), macros);
                        statement.Clear();
                    }
                    else
                    {
                        statement.Append(c);
                    }
                }
            }
        }

        void ReadDeclaration(string statement, Dictionary<string, string> macros)
        {
            Match m = Regex.Match(statement, @"^\s*(?:(?:uniform|shared|extern|const|volatile|row_major|column_major)\s+)*(\w+)\s+(\w+)\s*(?:\[\s*(\w+)\s*\])?\s*(?::\s*(\w+))?");
            if (!m.Success || m.Groups[1].Value == "static" || m.Groups[1].Value == "struct" || m.Groups[1].Value == "typedef")
            {
                return;
            }
            string type = m.Groups[1].Value.ToLowerInvariant();
            // floatRxC and matrix have rows; scalars and vectors have one.
            int rows = 1;
            Match shape = Regex.Match(type, @"^(?:float|half|double|int|uint|bool)(\d)x\d$");
            if (shape.Success)
            {
                rows = int.Parse(shape.Groups[1].Value);
            }
            else if (type == "matrix")
            {
                rows = 4;
            }
            int elements = 0;
            string size = m.Groups[3].Value;
            for (int i = 0; i < 8 && size.Length > 0 && macros.ContainsKey(size); i++)
            {
                size = macros[size];
            }
            int.TryParse(size, out elements);
            string name = m.Groups[2].Value;
            parameters[name] = new ParameterDescription
            {
                Name = name,
                Semantic = m.Groups[4].Success ? m.Groups[4].Value : null,
                Rows = rows,
                Elements = elements
            };
        }
    }

    /// <summary>An effect: created from its source without compiling; Begin and the passes draw nothing.</summary>
    public class Effect : BaseEffect
    {
        Effect(string source, Macro[] defines)
            : base(source, defines)
        {
            Technique = GetTechnique(0);
            Result.Succeed();
        }

        public static Effect FromString(Device device, string sourceData, Macro[] preprocessorDefines, Include includeFile, string skipConstants, ShaderFlags flags, EffectPool pool, out string compilationErrors)
        {
            compilationErrors = string.Empty;
            return new Effect(sourceData, preprocessorDefines);
        }

        public EffectHandle Technique { get; set; }

        /// <summary>Returns the number of passes of the current technique.</summary>
        public int Begin(FX flags)
        {
            Result.Succeed();
            return FindTechnique(Technique).Passes;
        }

        public Result BeginPass(int pass)
        {
            return Result.Succeed();
        }

        public Result EndPass()
        {
            return Result.Succeed();
        }

        public Result End()
        {
            return Result.Succeed();
        }

        public Result CommitChanges()
        {
            return Result.Succeed();
        }
    }

    public class Sprite : ComObject
    {
        public Sprite(Device device)
        {
            Result.Succeed();
        }

        public Result Begin(SpriteFlags flags)
        {
            return Result.Succeed();
        }

        public Result End()
        {
            return Result.Succeed();
        }
    }

    public class Font : ComObject
    {
        public Font(Device device, int height, int width, FontWeight weight, int mipLevels, bool isItalic, CharacterSet characterSet, Precision outputPrecision, FontQuality quality, PitchAndFamily pitchAndFamily, string faceName)
        {
            Result.Succeed();
        }

        /// <summary>Draws nothing; returns the text height in logical units, as the real one does.</summary>
        public int DrawString(Sprite sprite, string text, int x, int y, Color4 color)
        {
            // Always 0 here, unlike the real DrawString, which returns the height of the drawn
            // text.
            return 0;
        }
    }

    public class Line : ComObject
    {
        public Line(Device device)
        {
            Result.Succeed();
        }

        public float Width { get; set; }
        public bool Antialias { get; set; }

        public Result Draw(Vector2[] vertices, Color4 color)
        {
            return Result.Succeed();
        }

        public Result DrawTransformed(Vector3[] vertices, Matrix transform, Color4 color)
        {
            return Result.Succeed();
        }
    }

    public class Mesh : ComObject
    {
        public Mesh(Device device, int faceCount, int vertexCount, MeshFlags options, VertexFormat fvf)
        {
            Result.Succeed();
        }
    }

    public struct ExtendedMaterial
    {
    }

    /// <summary>Renders into a surface between BeginScene and EndScene; draws nothing.</summary>
    public class RenderToSurface : ComObject
    {
        internal RenderToSurface()
        {
        }

        public Result BeginScene(Surface renderSurface, Viewport viewport)
        {
            return Result.Succeed();
        }

        public Result EndScene(Filter mipFilter)
        {
            return Result.Succeed();
        }
    }
}
