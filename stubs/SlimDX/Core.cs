// Stand-in for SlimDX's core types (SlimDX is not available here): results and error handling,
// object lifetime, and DataStream as a plain System.IO.Stream over managed memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace SlimDX
{
    /// <summary>An HRESULT with its name and description.</summary>
    public struct Result : IEquatable<Result>
    {
        readonly int code;
        readonly string name;
        readonly string description;

        internal Result(int code, string name, string description)
        {
            this.code = code;
            this.name = name;
            this.description = description;
        }

        public int Code => code;
        public string Name => name ?? "S_OK";
        public string Description => description ?? "The operation completed successfully.";
        public bool IsFailure => code < 0;

        /// <summary>The result of the last call into the library.</summary>
        public static Result Last { get; private set; }

        /// <summary>Records a success as the last result.</summary>
        internal static Result Succeed()
        {
            Last = new Result();
            return Last;
        }

        /// <summary>
        /// Records a failure as the last result and throws it, unless ThrowOnError is off or the
        /// code is watched with AlwaysIgnore; then the caller returns null.
        /// </summary>
        internal static void Fail(Result result, Func<Result, SlimDXException> exception)
        {
            Last = result;
            if (Configuration.ThrowOnError && !Configuration.IsIgnored(result))
            {
                throw exception(result);
            }
        }

        public static bool operator ==(Result left, Result right) => left.code == right.code;
        public static bool operator !=(Result left, Result right) => left.code != right.code;

        public bool Equals(Result other)
        {
            return code == other.code;
        }

        public override bool Equals(object obj)
        {
            return obj is Result && Equals((Result)obj);
        }

        public override int GetHashCode()
        {
            return code;
        }
    }

    public enum ResultWatchFlags
    {
        AlwaysIgnore = 1
    }

    public static class Configuration
    {
        static readonly Dictionary<int, ResultWatchFlags> watches = new Dictionary<int, ResultWatchFlags>();

        static Configuration()
        {
            ThrowOnError = true;
        }

        public static bool ThrowOnError { get; set; }
        public static bool EnableObjectTracking { get; set; }

        public static void AddResultWatch(Result result, ResultWatchFlags flags)
        {
            watches[result.Code] = flags;
        }

        internal static bool IsIgnored(Result result)
        {
            ResultWatchFlags flags;
            return watches.TryGetValue(result.Code, out flags) && flags == ResultWatchFlags.AlwaysIgnore;
        }
    }

    [Serializable]
    public class SlimDXException : Exception
    {
        public SlimDXException(Result result)
            : base(result.Description)
        {
            ResultCode = result;
        }

        public Result ResultCode { get; private set; }
    }

    /// <summary>Base of the Direct3D objects: they are released with Dispose.</summary>
    public abstract class ComObject : IDisposable
    {
        public bool Disposed { get; private set; }

        public void Dispose()
        {
            if (!Disposed)
            {
                Release();
                Disposed = true;
            }
        }

        /// <summary>Frees what the object holds; called once, by Dispose.</summary>
        protected virtual void Release()
        {
        }
    }

    /// <summary>
    /// A stream over managed memory: over a slice of a resource's bytes (what Lock hands out, so
    /// writes land in the resource), or over its own growable buffer.
    /// </summary>
    public class DataStream : MemoryStream
    {
        internal DataStream()
        {
        }

        internal DataStream(byte[] buffer, int offset, int count, bool writable)
            : base(buffer, offset, count, writable, true)
        {
        }

        public void Write<T>(T value) where T : struct
        {
            WriteRange(new[] { value }, 0, 1);
        }

        /// <summary>Writes data[offset..offset+count) as raw bytes; count 0 means up to the end of the array.</summary>
        public void WriteRange<T>(T[] data, int offset = 0, int count = 0) where T : struct
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            if (count == 0)
            {
                count = data.Length - offset;
            }
            if (offset < 0 || count < 0 || offset + count > data.Length)
            {
                throw new ArgumentOutOfRangeException("count");
            }
            int size = Marshal.SizeOf(typeof(T));
            byte[] bytes = new byte[size * count];
            GCHandle handle;
            try
            {
                handle = GCHandle.Alloc(data, GCHandleType.Pinned);
            }
            catch (ArgumentException)
            {
                // Not blittable: marshal element by element.
                IntPtr buffer = Marshal.AllocHGlobal(size);
                try
                {
                    for (int i = 0; i < count; i++)
                    {
                        Marshal.StructureToPtr(data[offset + i], buffer, false);
                        Marshal.Copy(buffer, bytes, i * size, size);
                    }
                }
                finally
                {
                    Marshal.FreeHGlobal(buffer);
                }
                Write(bytes, 0, bytes.Length);
                return;
            }
            try
            {
                Marshal.Copy(new IntPtr(handle.AddrOfPinnedObject().ToInt64() + (long)offset * size), bytes, 0, bytes.Length);
            }
            finally
            {
                handle.Free();
            }
            Write(bytes, 0, bytes.Length);
        }
    }

    /// <summary>A locked rectangle: its bytes and the distance in bytes from one row to the next.</summary>
    public class DataRectangle
    {
        internal DataRectangle(int pitch, DataStream data)
        {
            Pitch = pitch;
            Data = data;
        }

        public int Pitch { get; private set; }
        public DataStream Data { get; private set; }
    }
}
