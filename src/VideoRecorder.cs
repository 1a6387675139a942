/*
 * Writes captured ARGB frames and 16-bit stereo 44.1 kHz PCM audio to an H.264/AAC file through a
 * Media Foundation sink writer. Calls go in this order: Initialize stores the path and frame rate,
 * WriteFrame runs once per frame, and Shutdown finalizes the file. Media Foundation and the sink
 * writer start on the first WriteFrame and are sized from that frame. Audio comes in through the
 * queue from GetSoundBuffer: from the second frame on, each WriteFrame dequeues one chunk and
 * stamps it with the video frame's time.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using MediaFoundation;
using MediaFoundation.Misc;
using MediaFoundation.ReadWrite;

/// <summary>
/// Represents an H.264 video encoder with AAC sound.
/// </summary>
[System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly")]
sealed class VideoRecorder : RecorderBase
{        
    /// <summary>
    /// Average H.264 bitrate in bits per second, written to MF_MT_AVG_BITRATE.
    /// </summary>
    readonly int targetBitrate;
    /// <summary>
    /// Stays 30 until Initialize replaces it. All time stamps and the audio chunk size derive from
    /// it.
    /// </summary>
    double FramesPerSeconds;
    IMFSinkWriter sinkWriter;
    int videoStreamIndex;
    int audioStreamIndex;
    int imageByteSize;
    int audioFrameByteSize;
    long dedicatedSampleTime;
    int imageWidth;
    int imageHeight;
    System.Threading.Thread previousThread;
    string fileName;
    /// <summary>
    /// Zero means setup has not yet succeeded. A failed setup returns before this is incremented,
    /// so the next call retries setup.
    /// </summary>
    int sampleCount;
    /// <summary>
    /// Created and locked once, then reused for every frame. dataPointer holds the address from
    /// that lock.
    /// </summary>
    IMFMediaBuffer buffer;
    IntPtr dataPointer = default(IntPtr);
    IMFMediaBuffer bufferAudio;
    IntPtr dataPointerAudio = default(IntPtr);
    /// <summary>
    /// The caller fills this through GetSoundBuffer. Each chunk must be exactly audioFrameByteSize
    /// bytes.
    /// </summary>
    readonly Queue<byte[]> soundBuffer = new Queue<byte[]>();

    VideoRecorder()
    {
        FramesPerSeconds = 30.0;
    }

    public VideoRecorder(int targetBitrate)
    {
        FramesPerSeconds = 30.0;
        this.targetBitrate = targetBitrate;
    }

    internal override void Initialize(string fileName, VideoExportSettings settings)
    {
        this.fileName = fileName;
        this.FramesPerSeconds = settings.FrameRate;
    }

    /// <summary>
    /// Throws a COMException carrying hr when hr is a failure code; otherwise a Code Contracts
    /// assumption that hr is S_OK.
    /// </summary>
    private void CheckHR(HResult hr)
    {
        if (!Succeeded(hr))
        {
            throw new COMException("Media Foundation call failed.", (int)hr);
        }
        System.Diagnostics.Contracts.Contract.Assume(hr == HResult.S_OK);
    }

    /// <summary>
    /// Every step goes through CheckHR, so a failure throws COMException out of the method, and
    /// WriteFrame turns it back into an HRESULT. Each input type follows its AddStream because
    /// SetInputMediaType needs the returned index. BeginWriting comes last, once both streams are
    /// configured.
    /// </summary>
    private HResult InitializeSinkWriter(string fileName, int width, int height)
    {
        IMFMediaType mediaTypeOut = null;
        IMFMediaType mediaTypeIn = null;
        IMFMediaType mediaAudioTypeOut = null;
        IMFMediaType mediaAudioTypeIn = null;
        IMFAttributes attributes = null;
        HResult result = HResult.S_OK;

        CheckHR(MFExtern.MFCreateAttributes(out attributes, 1));
        CheckHR(attributes.SetUINT32(MFAttributesClsid.MF_READWRITE_ENABLE_HARDWARE_TRANSFORMS, 1));
        CheckHR(MFExtern.MFCreateSinkWriterFromURL(fileName.Replace("file://", string.Empty), null, attributes, out sinkWriter));
        
        // Set the output media type.
        CheckHR(MFExtern.MFCreateMediaType(out mediaTypeOut));
        CheckHR(mediaTypeOut.SetGUID(MFAttributesClsid.MF_MT_MAJOR_TYPE, MFMediaType.Video));
        CheckHR(mediaTypeOut.SetGUID(MFAttributesClsid.MF_MT_SUBTYPE, MFMediaType.H264));
        CheckHR(mediaTypeOut.SetUINT32(MFAttributesClsid.MF_MT_AVG_BITRATE, targetBitrate));
        CheckHR(mediaTypeOut.SetUINT32(MFAttributesClsid.MF_MT_INTERLACE_MODE, (int)MFVideoInterlaceMode.Progressive));
        CheckHR(MFExtern.MFSetAttributeSize(mediaTypeOut, MFAttributesClsid.MF_MT_FRAME_SIZE, width, height));
        // The frame rate is stored as an integer over 1, so 29.97 becomes 29/1.
        CheckHR(MFExtern.MFSetAttributeRatio(mediaTypeOut, MFAttributesClsid.MF_MT_FRAME_RATE, (int)FramesPerSeconds, 1));
        CheckHR(MFExtern.MFSetAttributeRatio(mediaTypeOut, MFAttributesClsid.MF_MT_PIXEL_ASPECT_RATIO, 1, 1));
        CheckHR(sinkWriter.AddStream(mediaTypeOut, out videoStreamIndex));

        // Set the input media type.
        CheckHR(MFExtern.MFCreateMediaType(out mediaTypeIn));
        CheckHR(mediaTypeIn.SetGUID(MFAttributesClsid.MF_MT_MAJOR_TYPE, MFMediaType.Video));
        CheckHR(mediaTypeIn.SetGUID(MFAttributesClsid.MF_MT_SUBTYPE, MFMediaType.ARGB32));
        CheckHR(mediaTypeIn.SetUINT32(MFAttributesClsid.MF_MT_INTERLACE_MODE, (int)MFVideoInterlaceMode.Progressive));
        CheckHR(MFExtern.MFSetAttributeSize(mediaTypeIn, MFAttributesClsid.MF_MT_FRAME_SIZE, width, height));
        CheckHR(MFExtern.MFSetAttributeRatio(mediaTypeIn, MFAttributesClsid.MF_MT_FRAME_RATE, (int)FramesPerSeconds, 1));
        CheckHR(MFExtern.MFSetAttributeRatio(mediaTypeIn, MFAttributesClsid.MF_MT_PIXEL_ASPECT_RATIO, 1, 1));
        CheckHR(sinkWriter.SetInputMediaType(videoStreamIndex, mediaTypeIn, null));

        //Audio input stream
        CheckHR(MFExtern.MFCreateMediaType(out mediaAudioTypeIn));
        CheckHR(mediaAudioTypeIn.SetGUID(MFAttributesClsid.MF_MT_MAJOR_TYPE, MFMediaType.Audio));
        CheckHR(mediaAudioTypeIn.SetGUID(MFAttributesClsid.MF_MT_SUBTYPE, MFMediaType.PCM));
        CheckHR(mediaAudioTypeIn.SetUINT32(MFAttributesClsid.MF_MT_AUDIO_NUM_CHANNELS, 2));
        CheckHR(mediaAudioTypeIn.SetUINT32(MFAttributesClsid.MF_MT_AUDIO_SAMPLES_PER_SECOND, 44100));
        // Block alignment 4 is 2 channels times 2 bytes, and the average rate is 4 × 44,100 =
        // 176,400 bytes per second.
        CheckHR(mediaAudioTypeIn.SetUINT32(MFAttributesClsid.MF_MT_AUDIO_BLOCK_ALIGNMENT, 4));
        CheckHR(mediaAudioTypeIn.SetUINT32(MFAttributesClsid.MF_MT_AUDIO_AVG_BYTES_PER_SECOND, 2 * 2 * 44100));
        CheckHR(mediaAudioTypeIn.SetUINT32(MFAttributesClsid.MF_MT_AUDIO_BITS_PER_SAMPLE, 16));
        CheckHR(mediaAudioTypeIn.SetUINT32(MFAttributesClsid.MF_MT_ALL_SAMPLES_INDEPENDENT, 1));            

        //Audio output stream
        CheckHR(MFExtern.MFCreateMediaType(out mediaAudioTypeOut));
        CheckHR(mediaAudioTypeOut.SetGUID(MFAttributesClsid.MF_MT_MAJOR_TYPE, MFMediaType.Audio));
        CheckHR(mediaAudioTypeOut.SetGUID(MFAttributesClsid.MF_MT_SUBTYPE, MFMediaType.AAC));
        CheckHR(mediaAudioTypeOut.SetUINT32(MFAttributesClsid.MF_MT_AUDIO_NUM_CHANNELS, 2));
        CheckHR(mediaAudioTypeOut.SetUINT32(MFAttributesClsid.MF_MT_AUDIO_SAMPLES_PER_SECOND, 44100));
        CheckHR(mediaAudioTypeOut.SetUINT32(MFAttributesClsid.MF_MT_AUDIO_BITS_PER_SAMPLE, 16));
        // 24,000 bytes per second is 192 kbit/s of AAC.
        CheckHR(mediaAudioTypeOut.SetUINT32(MFAttributesClsid.MF_MT_AUDIO_AVG_BYTES_PER_SECOND, 24000));
        CheckHR(sinkWriter.AddStream(mediaAudioTypeOut, out audioStreamIndex));

        CheckHR(sinkWriter.SetInputMediaType(audioStreamIndex, mediaAudioTypeIn, null));            

        // result is still S_OK here, because every earlier failure has already thrown.
        if (Succeeded(result))
        { 
            // Tell the sink writer to start accepting data.
            result = sinkWriter.BeginWriting();
        }

        COMBase.SafeRelease(mediaTypeOut);
        COMBase.SafeRelease(mediaTypeIn);
        return result;
    }

    /// <summary>
    /// A non-negative HRESULT counts as success under the COM rule, so S_FALSE passes too.
    /// </summary>
    bool Succeeded(HResult hr)
    {
        return (int)hr >= 0;
    }

    internal override void Prepare(string fileName)
    {
    }

    /// <summary>
    /// Every frame must be 32 bpp ARGB and the same size as the first, since the first frame sizes
    /// the buffers. Once setup has succeeded the method returns true or throws; it returns false
    /// only when setup fails.
    /// </summary>
    internal override bool WriteFrame(AviFile.CapturedFrame bitmap, IWin32Window owner)
    {
        System.Diagnostics.Contracts.Contract.Requires((int)bitmap.PixelFormat == (int)System.Drawing.Imaging.PixelFormat.Format32bppArgb);
        HResult hr = HResult.S_OK;
        if (sampleCount == 0)
        {
            imageWidth = bitmap.Width;
            imageHeight = bitmap.Height;
            
            dedicatedSampleTime = 0;
            imageByteSize = 4 * imageWidth * imageHeight;
            // The audio size is whole samples per frame × 2 channels × 2 bytes. At 30 fps, 44,100
            // / 30 = 1,470 samples, or 5,880 bytes. At 29.97 fps, 1,471.47 truncates to 1,471,
            // giving 5,884 bytes.
            audioFrameByteSize = (int)(44100 / FramesPerSeconds) * 2 * 2;
            hr = MFExtern.MFStartup(0x00020070, MFStartup.Full);

            if (Succeeded(hr))
            {
                try
                {
                    hr = InitializeSinkWriter(fileName, imageWidth, imageHeight);
                }
                catch (COMException e)
                {
                    hr = (HResult)e.ErrorCode;
                }
            }

            if (!Succeeded(hr))
            {
                return false;
            }
        }
        
        IMFSample sample = null;
        IMFSample sampleAudio = null;

        if (buffer == null)
        {
            hr = MFExtern.MFCreateMemoryBuffer(imageByteSize, out buffer);

            if (Succeeded(hr))
            {
                hr = buffer.Lock(out dataPointer, out var currentLength, out var bufferSize);
            }
        }
        
        if (bufferAudio == null)
        {
            if (Succeeded(hr))
            {
                hr = MFExtern.MFCreateMemoryBuffer(audioFrameByteSize, out bufferAudio);
            }

            if (Succeeded(hr))
            {
                hr = bufferAudio.Lock(out dataPointerAudio, out var currentLength, out var bufferSizeAudio);
            }
        }

        if (Succeeded(hr))
        {
            bitmap.GetDataPointer(out var intPtr, out var stride);

            if (Succeeded(hr))
            {
                // Both pitches are width × 4, so the captured rows are read as tightly packed into
                // the locked video buffer.
                hr = MFExtern.MFCopyImage(dataPointer, imageWidth * 4, intPtr, imageWidth * 4, imageWidth * 4, imageHeight);
            }
        }

        // Times are in 100-nanosecond units: frame 3 at 30 fps starts at 10,000,000 × 3 / 30 =
        // 1,000,000 (0.1 s), and each frame lasts 333,333 units.
        long time = (long)(10000000L * dedicatedSampleTime / FramesPerSeconds);
        long duration = (long)(10000000 / FramesPerSeconds);            
        // The first frame carries no audio. Every later frame needs a chunk already queued,
        // because Dequeue on an empty queue throws InvalidOperationException.
        bool useAudio = sampleCount > 0;

        if (useAudio && Succeeded(hr))
        {
            byte[] soundBytes = soundBuffer.Dequeue();

            using (ByteBufferHandle block = new ByteBufferHandle(soundBytes))
            {
                // The length is set to a full chunk before locking. The assumptions then say that
                // the lock reports at least that maximum, exactly that current length, and a chunk
                // of the same size.
                bufferAudio.SetCurrentLength(audioFrameByteSize);

                bufferAudio.Lock(out IntPtr intPtr, out var num, out var num2);

                System.Diagnostics.Contracts.Contract.Assume(num >= audioFrameByteSize);
                System.Diagnostics.Contracts.Contract.Assume(num2 == audioFrameByteSize);
                System.Diagnostics.Contracts.Contract.Assume(soundBytes.Length == audioFrameByteSize);
                Marshal.Copy(soundBytes, 0, intPtr, audioFrameByteSize);
                bufferAudio.Unlock();
            }
        
            if (Succeeded(hr))
            {
                hr = bufferAudio.SetCurrentLength(audioFrameByteSize);
            }

            if (Succeeded(hr))
            {
                hr = MFExtern.MFCreateSample(out sampleAudio);
            }

            if (Succeeded(hr))
            {
                hr = sampleAudio.AddBuffer(bufferAudio);
            }

            if (Succeeded(hr))
            {
                hr = sampleAudio.SetSampleTime(time);
            }

            if (Succeeded(hr))
            {
                hr = sampleAudio.SetSampleDuration(duration);
            }

            if (Succeeded(hr))
            {
                hr = sinkWriter.WriteSample(audioStreamIndex, sampleAudio);
            }
        }

        if (Succeeded(hr))
        {
            hr = buffer.SetCurrentLength(imageByteSize);
        }

        if (Succeeded(hr))
        {
            hr = MFExtern.MFCreateSample(out sample);
        }

        if (Succeeded(hr))
        {
            hr = sample.AddBuffer(buffer);
        }

        if (Succeeded(hr))
        {
            hr = sample.SetSampleTime(time);
        }

        if (Succeeded(hr))
        {
            hr = sample.SetSampleDuration(duration);
        }

        if (Succeeded(hr))
        {
            hr = sinkWriter.WriteSample(videoStreamIndex, sample);
        }            

        // Both counters advance even after a failed step, just before the exception below.
        dedicatedSampleTime++;
        sampleCount++;

        COMBase.SafeRelease(sample);
        COMBase.SafeRelease(sampleAudio);

        if (!Succeeded(hr))
        {
            throw new InvalidOperationException("Error creating Media Foundation video. HR: "+hr.ToString());
        }

        return Succeeded(hr);
    }

    /// <summary>
    /// Any exception is swallowed, including the one raised when no frame was written and the sink
    /// writer was never created.
    /// </summary>
    internal override void Shutdown()
    {
        try
        {
            sinkWriter.Finalize_();
            COMBase.SafeRelease(sinkWriter);
            MFExtern.MFShutdown();
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Returns the live queue, so chunks the caller enqueues are the ones WriteFrame dequeues.
    /// </summary>
    internal override Queue<byte[]> GetSoundBuffer()
    {
        return this.soundBuffer;
    }
}
