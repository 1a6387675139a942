using System.Collections.Generic;
using System.Windows.Forms;
using AviFile;

/// <summary>
/// Writes recorded frames and the sound into one video file. The exporter calls Initialize, then
/// AddFrame for each frame, AddAudio with the sound file, and Finish. A recorder overrides either
/// those names or the ones they lead to: AddFrame leads to WriteFrame, AddAudio to Prepare, Finish
/// to Shutdown and GetAudioBuffers to GetSoundBuffer.
/// </summary>
internal abstract class RecorderBase
{
    /// <summary>
    /// Sets the file to write and the settings of the recording.
    /// </summary>
    internal abstract void Initialize(string fileName, VideoExportSettings settings);

    /// <summary>
    /// Writes one frame; false when it could not be written.
    /// </summary>
    internal virtual bool AddFrame(CapturedFrame frame, IWin32Window owner)
    {
        return this.WriteFrame(frame, owner);
    }

    internal virtual bool WriteFrame(CapturedFrame frame, IWin32Window owner)
    {
        return false;
    }

    /// <summary>
    /// Adds the sound of the recording, a .wav file, to the video.
    /// </summary>
    internal virtual void AddAudio(string soundFile)
    {
        this.Prepare(soundFile);
    }

    internal virtual void Prepare(string soundFile)
    {
    }

    /// <summary>
    /// Completes and closes the file.
    /// </summary>
    internal virtual void Finish()
    {
        this.Shutdown();
    }

    internal virtual void Shutdown()
    {
    }

    /// <summary>
    /// The queue that takes the sound of each frame, or null when the sound comes as a file
    /// through AddAudio.
    /// </summary>
    internal virtual Queue<byte[]> GetAudioBuffers()
    {
        return this.GetSoundBuffer();
    }

    internal virtual Queue<byte[]> GetSoundBuffer()
    {
        return null;
    }

    /// <summary>
    /// Writes a line to the video encoding log.
    /// </summary>
    internal void Log(string text)
    {
        Dialogs.VideoEncoding.Write(this.GetType().Name + ": " + text);
    }

    /// <summary>
    /// Tells the user that the video codec could not be used, so no video is saved.
    /// </summary>
    internal static void ShowCodecError(string codecName)
    {
        string codec = string.IsNullOrEmpty(codecName) ? "The video codec" : "The video codec '" + codecName + "'";
        Dialogs.ShowError(codec + " could not be opened, so no video is saved.", null);
    }
}
