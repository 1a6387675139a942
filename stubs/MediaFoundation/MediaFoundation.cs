// Stand-in for MF.Net (namespaces MediaFoundation, MediaFoundation.Misc,
// MediaFoundation.ReadWrite), the wrapper of Windows Media Foundation. Written from its caller
// (VideoRecorder). Media Foundation is part of Windows, so this is a plain stand-in: MFStartup
// fails with E_NOTIMPL, so the caller takes its failure path. Every other function also fails
// and hands out null; the interfaces and attribute ids exist so the code compiles.
using System;
using MediaFoundation.Misc;
using MediaFoundation.ReadWrite;

namespace MediaFoundation.Misc
{
    public enum HResult
    {
        S_OK = 0,
        E_NOTIMPL = unchecked((int)0x80004001),
    }

    public static class COMBase
    {
        /// <summary>
        /// Nothing is a COM object here, so there is nothing to release.
        /// </summary>
        public static void SafeRelease(object comObject)
        {
        }
    }
}

namespace MediaFoundation.ReadWrite
{
    public interface IMFSinkWriter
    {
        HResult AddStream(IMFMediaType pTargetMediaType, out int pdwStreamIndex);
        HResult SetInputMediaType(int dwStreamIndex, IMFMediaType pInputMediaType, IMFAttributes pEncodingParameters);
        HResult BeginWriting();
        HResult WriteSample(int dwStreamIndex, IMFSample pSample);
        HResult Finalize_();
    }
}

namespace MediaFoundation
{
    public enum MFStartup
    {
        Full = 0,
    }

    public enum MFVideoInterlaceMode
    {
        Progressive = 2,
    }

    public interface IMFAttributes
    {
        HResult SetUINT32(Guid guidKey, int unValue);
        HResult SetGUID(Guid guidKey, Guid guidValue);
    }

    public interface IMFMediaType : IMFAttributes
    {
    }

    public interface IMFMediaBuffer
    {
        HResult Lock(out IntPtr ppbBuffer, out int pcbMaxLength, out int pcbCurrentLength);
        HResult Unlock();
        HResult SetCurrentLength(int cbCurrentLength);
    }

    public interface IMFSample
    {
        HResult AddBuffer(IMFMediaBuffer pBuffer);
        HResult SetSampleTime(long hnsSampleTime);
        HResult SetSampleDuration(long hnsSampleDuration);
    }

    public static class MFExtern
    {
        /// <summary>
        /// Nothing is started in this stub and the version and flags are ignored. Windows'
        /// MFStartup initialises Media Foundation and returns S_OK when it succeeds, and callers
        /// make it before any other Media Foundation call.
        /// </summary>
        public static HResult MFStartup(int version, MFStartup dwFlags)
        {
            return HResult.E_NOTIMPL;
        }

        public static HResult MFShutdown()
        {
            return HResult.E_NOTIMPL;
        }

        public static HResult MFCreateAttributes(out IMFAttributes ppMFAttributes, int cInitialSize)
        {
            ppMFAttributes = null;
            return HResult.E_NOTIMPL;
        }

        public static HResult MFCreateSinkWriterFromURL(string pwszOutputURL, object pByteStream, IMFAttributes pAttributes, out IMFSinkWriter ppSinkWriter)
        {
            ppSinkWriter = null;
            return HResult.E_NOTIMPL;
        }

        public static HResult MFCreateMediaType(out IMFMediaType ppMFType)
        {
            ppMFType = null;
            return HResult.E_NOTIMPL;
        }

        public static HResult MFSetAttributeSize(IMFAttributes pAttributes, Guid guidKey, int unWidth, int unHeight)
        {
            return HResult.E_NOTIMPL;
        }

        public static HResult MFSetAttributeRatio(IMFAttributes pAttributes, Guid guidKey, int unNumerator, int unDenominator)
        {
            return HResult.E_NOTIMPL;
        }

        public static HResult MFCreateMemoryBuffer(int cbMaxLength, out IMFMediaBuffer ppBuffer)
        {
            ppBuffer = null;
            return HResult.E_NOTIMPL;
        }

        /// <summary>
        /// No bytes are copied here. Windows' MFCopyImage copies dwLines rows of dwWidthInBytes
        /// bytes from pSrc to pDest, stepping each pointer by its own stride.
        /// </summary>
        public static HResult MFCopyImage(IntPtr pDest, int lDestStride, IntPtr pSrc, int lSrcStride, int dwWidthInBytes, int dwLines)
        {
            return HResult.E_NOTIMPL;
        }

        /// <summary>
        /// Windows' MFCreateSample gives a new empty sample with S_OK. Here the caller gets null
        /// and E_NOTIMPL.
        /// </summary>
        public static HResult MFCreateSample(out IMFSample ppIMFSample)
        {
            ppIMFSample = null;
            return HResult.E_NOTIMPL;
        }
    }

    /// <summary>
    /// Attribute keys. The values are this stand-in's own distinct ids, not Windows' GUIDs.
    /// </summary>
    public static class MFAttributesClsid
    {
        public static readonly Guid MF_READWRITE_ENABLE_HARDWARE_TRANSFORMS = Id(1);
        public static readonly Guid MF_MT_MAJOR_TYPE = Id(2);
        public static readonly Guid MF_MT_SUBTYPE = Id(3);
        public static readonly Guid MF_MT_AVG_BITRATE = Id(4);
        public static readonly Guid MF_MT_INTERLACE_MODE = Id(5);
        public static readonly Guid MF_MT_FRAME_SIZE = Id(6);
        public static readonly Guid MF_MT_FRAME_RATE = Id(7);
        public static readonly Guid MF_MT_PIXEL_ASPECT_RATIO = Id(8);
        public static readonly Guid MF_MT_AUDIO_NUM_CHANNELS = Id(9);
        public static readonly Guid MF_MT_AUDIO_SAMPLES_PER_SECOND = Id(10);
        public static readonly Guid MF_MT_AUDIO_BLOCK_ALIGNMENT = Id(11);
        public static readonly Guid MF_MT_AUDIO_AVG_BYTES_PER_SECOND = Id(12);
        public static readonly Guid MF_MT_AUDIO_BITS_PER_SAMPLE = Id(13);
        public static readonly Guid MF_MT_ALL_SAMPLES_INDEPENDENT = Id(14);

        internal static Guid Id(int n)
        {
            return new Guid(n, 0x4d46, 0x5354, 0x55, 0x42, 0, 0, 0, 0, 0, 0);
        }
    }

    /// <summary>
    /// Media type ids, distinct from the attribute keys; not Windows' GUIDs.
    /// </summary>
    public static class MFMediaType
    {
        public static readonly Guid Video = MFAttributesClsid.Id(101);
        public static readonly Guid Audio = MFAttributesClsid.Id(102);
        public static readonly Guid H264 = MFAttributesClsid.Id(103);
        public static readonly Guid ARGB32 = MFAttributesClsid.Id(104);
        public static readonly Guid PCM = MFAttributesClsid.Id(105);
        public static readonly Guid AAC = MFAttributesClsid.Id(106);
    }
}
