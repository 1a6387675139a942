/*
 * Holds the options for one video export: frame rate, output format, paths and rendering choices.
 * Some of these are defaulted from the current user settings when an instance is created.
 */
using ZalraLix;

internal sealed class VideoExportSettings
{
    public VideoExportSettings(bool multiThreadedCueExport, VideoRenderingOutput format, ProcessingFlags core)
    {
        // An override of 0 falls back to 30 fps, and any other value is used as it is.
        if (GlobalSettings.CurrentUserSettings.FramerateOverride == 0.0)
        {
            this.FrameRate = 30.0;
        }
        else
        {
            this.FrameRate = GlobalSettings.CurrentUserSettings.FramerateOverride;
        }
        this.outputFormat = format;
        // The constructor writes into the flags it is given: trails are on for AVI output and off
        // for every other format.
        core.showTrails = (format == VideoRenderingOutput.AVI);
        // IncludeVideo takes its value from the first constructor argument.
        this.IncludeVideo = multiThreadedCueExport;
        this.TargetCues = core;
    }

    private VideoExportSettings()
    {
    }

    public VideoRenderingOutput GetOutput()
    {
        return this.outputFormat;
    }

    public bool ShouldCopyAudioFile()
    {
        return this.copyAudioFile;
    }

    public void SetCopyAudioFile(bool value)
    {
        this.copyAudioFile = value;
    }

    public bool ShowProgress = true;

    public bool UseCodecCompression;

    public bool ValidateOutput = true;

    public bool PreviewEnabled;

    public bool ExportAudio;

    public readonly bool IncludeVideo;

    public double FrameRate;

    /// <summary>
    /// These initializers read the user settings anew each time an instance is created.
    /// </summary>
    public bool UseMultithreadedExport = GlobalSettings.CurrentUserSettings.MultithreadedVideoExport;

    public VideoRenderingModeEnum RenderingMode = GlobalSettings.CurrentUserSettings.VideoRenderingMode;

    internal readonly ProcessingFlags TargetCues;

    public string FileName = "";

    public string OutputFolder = "";

    public string TempFolder = "";

    private readonly VideoRenderingOutput outputFormat;

    private bool copyAudioFile;

    public float Scale;

    public float MinDistance = float.MaxValue;
}
