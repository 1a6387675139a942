/*
 * Renders a show file to video or statistics output as a job. Construction checks the output
 * folder. Action loads the show, registers a completion callback and opens the video export dialog
 * with fixed settings. The callback then marks the job unavailable. BeginFrame counts frames and
 * seeds the random generator with a fixed value on the first frame. Action reseeds it with the
 * same value afterwards, so repeated runs draw the same random sequence.
 */
using SlimEngine;
using System;
using System.IO;
using System.Linq;

using ZalraLix;

sealed class VideoRenderJob : RenderJob {
    public string JobName;
    public string OutputFolder;
    private VideoRenderingModeEnum m_VideoRenderingMode;
    public int FrameCount;
    private bool NewVideoRenderingNeeded;
    private bool Randomizer;
    /// <summary>
    /// Starts true and is cleared by the completion callback, so IsAvailable reports false once a
    /// render has finished.
    /// </summary>
    private bool TestOutputDirectoryClean = true;

    public VideoRenderJob(string OutputFile, string OutputDirectory, string VideRenderingModeDescription, bool NewVideoRenderingNeeded = true) {

        this.NewVideoRenderingNeeded = NewVideoRenderingNeeded;
        JobName = OutputFile;
        OutputFolder = OutputDirectory;

        if (VideRenderingModeDescription.IsNullOrEmpty()) {
            m_VideoRenderingMode = VideoRenderingModeEnum.q360p;
        }
        else {
            // Enum.Parse is case-sensitive here and throws on a name that matches no
            // VideoRenderingModeEnum member.
            m_VideoRenderingMode = (VideoRenderingModeEnum)Enum.Parse(typeof(VideoRenderingModeEnum), VideRenderingModeDescription);
        }

        if (!Directory.Exists(OutputDirectory)) { Directory.CreateDirectory(OutputDirectory); }
        // A non-empty folder is rejected only when a new video is needed and the path lacks the
        // substring DEBUG. For example, a folder holding one file passes when
        // NewVideoRenderingNeeded is false.
        if ((Directory.GetFiles(OutputDirectory).Length > 0) && !OutputDirectory.Contains("DEBUG")) {
            if (NewVideoRenderingNeeded) { throw new InvalidOperationException("Das Ausgangsverzeichnis des Videos überprüfen, es sind noch Dateien vorhanden."); }
        }
    }

    public override bool IsAvailable() { return TestOutputDirectoryClean; }

    public override void BeginFrame(FrameContext context) {
        FrameCount++;
        // The seed is applied only on the first frame, because Randomizer stays true afterwards.
        if (!Randomizer) { Randomizer = true; MyRandom.Init(20100808); }
        base.BeginFrame(context);
    }

    public override void Action(FrameContext context) {
        context.MainForm.LoadShowFile(JobName);
        context.Show.AddRecordingFinished(new FireworkShow.FinishedHandler(VideoRenderingOutDone));

        // Without a new rendering, the export writes a statistics file instead of a video.
        VideoRenderingOutput outputType = NewVideoRenderingNeeded ? VideoRenderingOutput.VideoFile : VideoRenderingOutput.StatFile;
        MainForm mainForm = context.MainForm;
        VideoExportSettings settings = new VideoExportSettings(false, outputType, new DefaultSceneState());
        settings.PreviewEnabled = false;
        settings.FrameRate = 10d;
        settings.ShowProgress = false;
        settings.ValidateOutput = false;
        settings.UseCodecCompression = false;
        settings.RenderingMode = m_VideoRenderingMode;
        settings.OutputFolder = OutputFolder;
        settings.FileName = Path.Combine(OutputFolder, ResourceStrings.DecodeString(-412350206));
        mainForm.OpenVideoRenderDialog(settings);

        base.Action(context);

        // Reseeding after the export puts the generator back at the same starting state that
        // BeginFrame set.
        MyRandom.Init(20100808);
    }

    private void VideoRenderingOutDone(bool statefile, string outputInfo, string outputCode, VideoExportSettings outp) {

        TestOutputDirectoryClean = false;

        // The first argument is the show's success flag: a finished render returns normally, a
        // failed one throws.
        if (statefile) return;

        throw new InvalidOperationException("Error encoding Video using " + outputCode);
    }
}
