/*
 * Wraps Direct3D9 index buffers, vertex buffers and textures as engine resources, and drives the
 * form's render loop. IBGeometry writes 16-bit indices. When it renders, it first asks its
 * attached IGeometry to bind the vertex stream, format and declaration, then issues an indexed
 * draw over only the vertex range its indices touch. Geometry<VertexType> creates its declaration
 * and buffer in Load, which its constructor calls, and SetData has to run before Render because
 * the primitive count comes from the vertex count last written. DXTexture keeps its level-0
 * surface and size in step with whatever texture is assigned. Framework runs Init, fires the
 * init-finished handlers, and then renders frames whenever the message queue is empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using SlimDX;
using SlimDX.Direct3D9;

namespace SlimEngine
{
    public class IBGeometry : Resource, IRenderAndDisposable
    {
        public readonly IndexBuffer IndexBuffer;
        public IGeometry Geometry;
        /// <summary>
        /// Smallest and largest index from the last SetData; Render passes them so the device only
        /// considers that slice of the vertex buffer.
        /// </summary>
        ushort minUsedIndex;
        ushort maxUsedIndex;
        /// <summary>
        /// Index count from the last SetData and the basis of PrimitiveCount; it stays zero until
        /// SetData succeeds.
        /// </summary>
        int NrIndices;
        public readonly PrimitiveType primitiveType;
        readonly int maxIndexSupportedByDevice;

        int PrimitiveCount { get { return GeometryHelper.GetPrimitiveCount(NrIndices, primitiveType); } }

        /// <summary>
        /// The index buffer arrives empty and holds nothing usable until SetData writes to it.
        /// </summary>
        internal IBGeometry(IndexBuffer emptyIndexBuffer, IGeometry geometry, PrimitiveType pType, int maxIndexSupportedByDevice)
        {
            IndexBuffer = emptyIndexBuffer;
            this.Geometry = geometry;
            this.primitiveType = pType;
            this.maxIndexSupportedByDevice = maxIndexSupportedByDevice;
        }

        public void SetData(ushort[] data)
        {
            // Min and Max would also throw on an empty array, so this check gives a clearer
            // message.
            if (data.Length == 0)
                throw new ArgumentException("Cannot set IB to an empty array.");

            // Example: indices {4, 7, 5} give a min of 4, a max of 7 and a count of 3.
            this.minUsedIndex = data.Min();
            this.maxUsedIndex = data.Max();
            this.NrIndices = data.Length;
            if (maxUsedIndex > maxIndexSupportedByDevice)
                throw new SlimException(string.Format("Used index {0} which is greater than the maximum supported index {1}", maxUsedIndex, maxIndexSupportedByDevice));

            // In Direct3D9, a lock with offset 0 and size 0 covers the whole buffer, so the
            // indices are written from its start and the array must fit in it.
            using (var stream = IndexBuffer.Lock(0, 0, LockFlags.None))
                stream.WriteRange(data);
            IndexBuffer.Unlock();
        }

        public void Render(Renderer renderer)
        {
            if (Geometry == null)
                throw new InvalidOperationException("Cannot render an IB without a Geometry.");

            // The attached geometry binds the vertex stream, format and declaration; the index
            // buffer is bound after that, just before the draw.
            Geometry.SetupForDrawing(renderer);
            renderer.Device.Indices = IndexBuffer;

            // With the indices {4, 7, 5} this draws from start index 0 with a minimum vertex of 4
            // and a vertex count of 7 - 4 + 1 = 4, and the primitive count comes from the index
            // count and the primitive type.
            renderer.Device.DrawIndexedPrimitives(primitiveType, 0, minUsedIndex, (maxUsedIndex - minUsedIndex) + 1, 0, PrimitiveCount);
        }
        public override void Dispose()
        {
            if (this.IndexBuffer != null)
            {
                this.IndexBuffer.Dispose();
            }
            base.Dispose();
        }
    }
    public class DXTexture : Resource
    {
        Texture dxtex;
        public Texture Texture
        {
            get
            {
                return this.dxtex;
            }
            set
            {
                // The surface taken from the previous texture is released before the replacement,
                // because GetSurfaceLevel hands out a surface reference of its own.
                if (this.Surface != null)
                    this.Surface.Dispose();
                this.dxtex = value;
                if (this.dxtex != null)
                {
                    this.Surface = dxtex.GetSurfaceLevel(0);
                    // Size comes from the top mip level's description.
                    Size = new System.Drawing.Size(dxtex.GetLevelDescription(0).Width, dxtex.GetLevelDescription(0).Height);
                }
                else
                {
                    // A null texture clears the surface, but Size keeps its last value.
                    Surface = null;
                }
            }
        }
        protected Surface Surface
        {
            get;
            private set;
        }

        internal DXTexture(string name)
            : base(name) { }

        internal DXTexture(string name, Texture internalTex)
            : base(name)
        {
            this.Texture = internalTex;
        }
        /// <summary>
        /// A null DXTexture converts to a null Texture, so a wrapper can be passed straight to
        /// device calls that take a Texture.
        /// </summary>
        public static implicit operator Texture(DXTexture dxtex)
        {
            if (dxtex == null)
                return null;
            return dxtex.Texture;
        }

        public override void Dispose()
        {
            if (this.Texture != null)
            {
                this.Texture.Dispose();
            }
            // Assigning null goes through the setter, which also disposes the level-0 surface.
            this.Texture = null;
            base.Dispose();
        }

        internal Surface GetOnlySurface()
        {
            if (Surface == null) return null;
            return Surface;
        }


        public System.Drawing.Size Size { get; private set; }

        /// <summary>
        /// The size of the image that was used to initialize the texture.
        /// </summary>
        public System.Drawing.Size SourceImageSize { get; internal set; }
    }
    public class Framework
    {
        Form form;
        IApplication application;

        /// <summary>
        /// Combined delegate of all OnInitFinished handlers; Run invokes it once after a successful
        /// Init.
        /// </summary>
        Action t;
        public event Action OnInitFinished
        {
            // Compare-exchange loop: reads the current delegate, builds the combined one and swaps
            // it in only if no other thread changed it in the meantime, otherwise retries; this
            // avoids losing concurrent subscriptions without a lock.
            add
            {
                Action initial, newValue;
                do
                {
                    initial = t;
                    newValue = (Action)System.Delegate.Combine(initial, value);
                } while (System.Threading.Interlocked.CompareExchange(ref t, newValue, initial) != initial);

            }
            remove
            {
                Action initial, newValue;
                do
                {
                    initial = t;
                    newValue = (Action)System.Delegate.Remove(initial, value);
                } while (System.Threading.Interlocked.CompareExchange(ref t, newValue, initial) != initial);
            }
        }
        public Framework(Form form, IApplication application)
        {
            this.application = application;
            this.form = form;
        }
        /// <summary>
        /// The order is: Init (if it fails, Run stops), pending messages, init handlers, Idle hook,
        /// then the form's message loop. The finally block makes Terminate run on every path,
        /// including a failed Init or an exception.
        /// </summary>
        public void Run()
        {
            try
            {
                if (application.Init() == false)
                    return;

                Application.DoEvents();

                if (t != null)
                    t();

                Application.Idle += Application_Idle;

                // Init or an init handler may already have closed the form; Application.Run would
                // throw on a disposed form.
                if (form.Disposing == false && form.IsDisposed == false)
                {
                    Application.Run(form);
                }
            }
            finally
            {
                application.Terminate();
            }
        }
        public static bool AppStillIdle
        {
            get
            {
                NativeMethods.Message msg;
                // PeekMessage with flag 0 leaves any message in the queue, so this is true only
                // while nothing is waiting.
                return !NativeMethods.PeekMessage(out msg, IntPtr.Zero, 0, 0, 0);
            }
        }

        private void Application_Idle(object sender, EventArgs e)
        {
            // Mono raises Idle for every thread's message loop (the splash screen has its own);
            // frames belong to the form's thread only.
            if (form.InvokeRequired)
                return;
            // Windows shows the common file dialogs in a native message loop that raises no Idle,
            // so no frame is drawn while one is open; Mono shows them as forms of its own.
            foreach (Form open in Application.OpenForms)
            {
                if (open.GetType().DeclaringType == typeof(CommonDialog))
                    return;
            }
            // Mono goes on raising Idle while it closes the other open forms after the window is
            // closed and disposed; a disposed window draws no frame.
            while (!form.IsDisposed && AppStillIdle)
            {
                // Frames are drawn back to back until a message arrives; the handler then returns
                // so WinForms can process it, and Idle fires again once the queue is empty.
                application.Frame();
            }
        }
    }
    public class Geometry<VertexType> : Resource, IRenderAndDisposable, IGeometry
        where VertexType : struct, IVertexType
    {
        VertexBuffer vertexBuffer;
        public VertexBuffer VertexBuffer
        {
            get { return vertexBuffer; }
        }
        /// <summary>
        /// Records SlimDX's last result right after the vertex buffer is created in Load.
        /// </summary>
        internal Result AllocationResult { get; private set; }
        VertexElement[] elements;
        Usage usage;
        public Pool Pool;
        /// <summary>
        /// Set by Dispose; WriteToBuffer refuses to run once it is true.
        /// </summary>
        bool disposed;

        public PrimitiveType PrimitiveType { get; protected set; }
        public Usage Usage { get { return usage; } }
        public int AllocatedVertices { get; private set; }
        public int SizeInByte
        {
            get
            {
                // Capacity rather than content: for example, 128 allocated vertices at 12 bytes
                // each give 1536.
                return (AllocatedVertices * Renderer.GetVertexSize<VertexType>());
            }
        }
        public int UsedBytes
        {
            get { return UsedVertexCount * Renderer.GetVertexSize<VertexType>(); }
        }

        int usedVertices;
        public int UsedVertexCount { get { return usedVertices; } }
        /// <summary>
        /// Based on the vertices last written, not on the allocated capacity, so it is zero until
        /// SetData runs.
        /// </summary>
        public int PrimitiveCount { get { return GeometryHelper.GetPrimitiveCount(usedVertices, PrimitiveType); } }

        VertexDeclaration vertexDeclaration;
        public VertexDeclaration VertexDeclaration
        {
            get { return vertexDeclaration; }
            set
            {
                this.vertexDeclaration = value;
            }
        }

        public VertexFormat VertexFormat { get; private set; }

        /// <summary>
        /// The default VertexType instance supplies the element layout and FVF. Load then creates
        /// the GPU resources at once, so the geometry is usable as soon as it is built.
        /// </summary>
        internal Geometry(MyDevice dev, int totalVertexCount, PrimitiveType primitiveType, Usage usage, Pool pool)
            : base("Geometry " + totalVertexCount)
        {
            Pool = pool;
            this.usage = usage;
            this.AllocatedVertices = totalVertexCount;
            this.PrimitiveType = primitiveType;

            this.elements = new VertexType().Elements;
            VertexFormat = new VertexType().Format;

            Load(dev);
        }
        /// <summary>
        /// Called when you pass more than one array in your vertices param. 
        /// The set of arrays is expected to not mutate during the buffering.
        /// The totalCount param tells how many vertices one has to
        /// consider during rendering and must match the total length of the arrays.
        /// </summary>
        public void SetData(IList<VertexType[]> vertices, int totalCount)
        {
            try
            {
                if (vertexBuffer == null)
                    throw new ArgumentNullException("VB null");
                if (vertices == null)
                    throw new ArgumentNullException("vertices null");
                // The used count comes from totalCount as given, and the lock spans exactly that
                // many vertices. The arrays are written back to back from the start of the buffer.
                this.usedVertices = totalCount;
                using (var stream = vertexBuffer.Lock(0, totalCount * Marshal.SizeOf(typeof(VertexType)), LockFlags.None))
                {
                    if (stream == null)
                        throw new ArgumentNullException("vertexBuffer.Lock return value is null");
                    foreach (var list in vertices)
                    {
                        if (list == null)
                            throw new ArgumentNullException("list");
                        stream.WriteRange(list);
                    }
                }
                vertexBuffer.Unlock();
            }
            catch (NullReferenceException e)
            {
                // Wraps the original exception, adding the disposed flag, the buffer and the
                // arguments to aid diagnosis.
                throw new NullReferenceException("Disposed==" + this.disposed + ", vertexBuffer = " + vertexBuffer + ", vertices = " + vertices + ", totalCount = " + totalCount, e);
            }
        }
        public void SetData(VertexType[] vertices, int offsetInSource = 0, int count = 0)
        {
            // Offset and size 0 lock the whole buffer. A count of 0 means everything in the array
            // from offsetInSource onward.
            WriteToBuffer(0, 0, LockFlags.None, vertices, offsetInSource, count);
        }

        protected void WriteToBuffer(int offset, int size, LockFlags flags, VertexType[] vertices, int offsetInSource = 0, int count = 0)
        {
            if (disposed)
                throw new InvalidOperationException("Tried to render from a disposed Geometry.");
            if (vertices == null)
                throw new ArgumentException("WriteToBuffer: vertices null");
            if (vertexBuffer == null)
                throw new Exception("internal vertexBuffer object null");

            // Example: 200 vertices with offsetInSource 128 and count 0 give 72 used vertices.
            usedVertices = count == 0 ? vertices.Length - offsetInSource : count;

            var stream = vertexBuffer.Lock(offset, size, flags);

            if (stream == null)
                throw new Exception("WriteToBuffer: stream null");

            stream.WriteRange(vertices, offsetInSource, count);
            
            // The stream is disposed before Unlock, in the same order IBGeometry uses.
            stream.Dispose();

            vertexBuffer.Unlock();
        }

        public void SetupForDrawing(Renderer renderer)
        {
            // Stops a geometry with no written vertices from being drawn.
            if (PrimitiveCount == 0)
                throw new SlimException("Cannot SetupForDrawing with PrimitiveCount==0.");
            renderer.Device.SetStreamSource(0, VertexBuffer, 0, Renderer.GetVertexSize<VertexType>());

            renderer.Device.VertexFormat = VertexFormat;
            // In Direct3D9, setting a vertex declaration replaces the FVF, so the declaration set
            // last is the one that takes effect.
            renderer.Device.VertexDeclaration = vertexDeclaration;
        }

        /// <summary>
        /// Starting vertex for Render; NrPrimitivesToRender at 0 means draw all of PrimitiveCount.
        /// </summary>
        public int RenderOffset = 0;
        public int NrPrimitivesToRender = 0;

        public void Render(Renderer renderer)
        {
            SetupForDrawing(renderer);

            renderer.Device.DrawPrimitivesChunked(this.PrimitiveType, RenderOffset, NrPrimitivesToRender == 0 ? PrimitiveCount : NrPrimitivesToRender);
        }


        public override void Dispose()
        {
            // The flag is set first so that any later write is rejected even if disposing the
            // resources throws.
            disposed = true;
            if (vertexDeclaration != null)
                vertexDeclaration.Dispose();
            VertexDeclaration = null;
            if (vertexBuffer != null)
            {
                vertexBuffer.Dispose();
                vertexBuffer = null;
            }
            
            base.Dispose();
        }


        internal override void Load(MyDevice device)
        {
            // An existing declaration is kept, so calling Load again only recreates the vertex
            // buffer.
            if (vertexDeclaration == null)
                vertexDeclaration = new VertexDeclaration((Device)device, elements);
            if (vertexDeclaration == null)
            {
                throw new Exception("Cannot create VertexDeclaration.");
            }

            int vertexSize = Renderer.GetVertexSize<VertexType>();
            int bufferSize = this.AllocatedVertices * vertexSize;
            // A zero capacity is rejected, for example a geometry created with 0 vertices.
            if (bufferSize == 0)
                throw new Exception("Empty VB");


            vertexBuffer = new VertexBuffer((Device)device, bufferSize, usage, VertexFormat, Pool);
            
            AllocationResult = Result.Last;

            base.Load(device);
        }
    }
}
