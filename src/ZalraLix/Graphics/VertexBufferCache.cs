/*
 * Pools write-only point-list geometries in power-of-two vertex counts, so buffers are reused
 * instead of recreated. The constructor builds the size ladder and prefills each size with
 * buffersPerSize geometries from the resource pool. Pop lends out the smallest size strictly above
 * the request, wrapped in a handle whose Dispose returns it through Push. Push keeps a returned
 * buffer only while that size's stack is not overfull. Dispose frees only the geometries currently
 * held, not those lent out.
 */
using System;
using System.Collections.Generic;
using SlimDX.Direct3D9;
using SlimEngine;

namespace ZalraLix.Graphics {
    public class VertexBufferCache<VT> : IDisposable where VT : struct, IVertexType {
        private enum Behaviour {
            Unlimited,
            Limited
        }

        ResourcePool pool;
        /// <summary>
        /// Fixed at Limited, so Push always applies its count and size caps.
        /// </summary>
        readonly Behaviour AllocBehaviour = Behaviour.Limited;

        int maxSizeInVertices = 16 * 1024;
        int buffersPerSize = 20;
        int factor = 2;

        List<int> AvailableSizes = new List<int>();
        protected Dictionary<int, Stack<Geometry<VT>>> buffers = new Dictionary<int, Stack<Geometry<VT>>>();

        private PrimitiveType type = PrimitiveType.PointList;

        public VertexBufferCache(ResourcePool pool, bool lowAllocation) {
            if (lowAllocation)
                buffersPerSize = 2;

            this.pool = pool;

            // Starts at 16 and doubles while size stays within maxSizeInVertices, so the largest
            // prefilled size is 16384.
            int size = factor * 8;

            AvailableSizes.Add(size);

            while (size <= maxSizeInVertices) {
                AvailableSizes.Add(size);
                size *= factor;
            }

            Init();
        }

        /// <summary>
        /// Appends doubled sizes until the largest reaches vertexCount and gives each new size an
        /// empty stack. These sizes are not prefilled; Pop fills them on demand.
        /// </summary>
        private void ExtendRange(int vertexCount) {
            do {
                int size = AvailableSizes[AvailableSizes.Count - 1] * factor;
                AvailableSizes.Add(size);

                if (!buffers.ContainsKey(size)) {
                    buffers[size] = new Stack<Geometry<VT>>();
                }
            }
            while (AvailableSizes[AvailableSizes.Count - 1] < vertexCount);
        }

        /// <summary>
        /// Initializes the cache for the given range
        /// </summary>
        private void Init() {
            int totalSize = 0;
            foreach (int size in AvailableSizes) {
                for (int i = 0; i < buffersPerSize; i++) {
                    totalSize += Add(size);
                }
            }
        }

        /// <summary>
        /// Returns the new geometry's byte size, or -1 without pushing anything when the pool
        /// returns null.
        /// </summary>
        private int Add(int size) {
            if (!buffers.ContainsKey(size)) {
                buffers[size] = new Stack<Geometry<VT>>();
            }

            Geometry<VT> geo = Create(size);
            if (geo == null) return -1;

            buffers[size].Push(geo);

            return geo.SizeInByte;
        }

        private Geometry<VT> Create(int size) {
            return pool.CreateGeometry<VT>(size, Usage.Points | Usage.WriteOnly, type);
        }

        public void Push(CachedGeometryHandle<VT> geo) {
            // The stack is looked up by the geometry's AllocatedVertices, so only geometries
            // created at one of this cache's sizes can be pushed back.
            Stack<Geometry<VT>> geoStack = buffers[geo.Value.AllocatedVertices];

            if (AllocBehaviour == Behaviour.Limited) { // in that case dont add the buffer if it is too large.
                // Example with buffersPerSize 20: a stack holding 20 accepts the buffer and grows
                // to 21, while a stack holding 21 disposes it. Sizes above 16384, which come from
                // ExtendRange, are always disposed.
                if (geoStack.Count > buffersPerSize || geo.Value.AllocatedVertices > maxSizeInVertices) {
                    geo.Value.Dispose();
                    return;
                }
            }

            geoStack.Push(geo.Value);
        }

        /// <summary>
        /// Returns a point buffer approximatially as large as desiredSize. You can push the buffer
        /// back into the cache by passing it to Push when you are done.
        /// </summary>
        public CachedGeometryHandle<VT> Pop(int desiredSize) {
            // The size must be strictly larger. Example: a request for 100 gets 128, and a request
            // for 128 gets 256.
            int validSize = GetNextValidSize(desiredSize); // get the point buffer size that is larger than desiredSize

            if (validSize == -1) {
                // Above the ladder the range is extended and Pop retried. A request for 32768
                // takes two rounds, since an added 32768 is not strictly larger.
                ExtendRange(desiredSize);

                return Pop(desiredSize);
            }
            else {
                if (buffers[validSize].Count == 0) {
                    Add(validSize);
                }
            }

            return new CachedGeometryHandle<VT>(this, buffers[validSize].Pop());
        }

        private int GetNextValidSize(int desiredSize) {
            int sizeIndex = 0;
            bool found = false;
            do {
                if (AvailableSizes[sizeIndex] > desiredSize) {
                    found = true;
                    break;
                }
                sizeIndex++;
            } while (sizeIndex < AvailableSizes.Count);

            if (found)  return AvailableSizes[sizeIndex];
            return -1;
        }

        public void Dispose() {
            foreach(Stack<Geometry<VT>> stack in buffers.Values) {
                while (stack.Count > 0) {

                    stack.Pop().Dispose();
                }
            }
        }
    }

    /// <summary>
    /// A geometry lent out by a VertexBufferCache; Dispose pushes it back. The handle made with
    /// the parameterless constructor holds nothing and gives nothing back.
    /// </summary>
    public class CachedGeometryHandle<VT> : IDisposable where VT : struct, IVertexType {
        VertexBufferCache<VT> cache;

        public Geometry<VT> Value { get; private set; }

        public CachedGeometryHandle() {
        }

        public CachedGeometryHandle(VertexBufferCache<VT> cache, Geometry<VT> geometry) {
            this.cache = cache;
            Value = geometry;
        }

        public int SizeInByte { get { return Value.SizeInByte; } }

        /// <summary>
        /// Gives the geometry back only once.
        /// </summary>
        public void Dispose() {
            if (cache == null) return;
            cache.Push(this);
            cache = null;
            Value = null;
        }
    }
}
