/*
 * Renders each effect in a list to its own AVI file in a chosen folder, one after another, and
 * then reports where the files went. Run asks for the folder and then calls Start. RenderNext
 * starts each recording, and the show's recording-finished event calls OnRenderFinished. That
 * handler stores the result, advances the shared enumerator and calls RenderNext again. The chain
 * ends when the enumerator's Current is null. It ends early when a recording cannot be started,
 * and in that case the caller of RenderNext disposes the wait dialog.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Collections.Generic;

internal sealed class FireworkExportJob : IDisposable
{
    private System.Collections.Generic.IList<ZalraLix.Effects.FireworkEffect> effects;

    private System.Collections.Generic.IEnumerator<ZalraLix.Effects.FireworkEffect> enumerator;

    private string outputDirectory;

    private FireworkShow show;

    private WaitDialog waitDialog;

    #region Existing Constructors and Methods.

    /// <summary>
    /// One entry per finished recording, in effect order. The summary reads the first entry when
    /// exactly one effect was exported.
    /// </summary>
    private List<string> results = new List<string>();

    protected FireworkExportJob(System.Collections.Generic.IList<ZalraLix.Effects.FireworkEffect> effects, string dir, FireworkShow pm)
    {
        this.show = pm;
        this.effects = effects;
        this.outputDirectory = dir;
    }

    /// <summary>
    /// Shows the progress notice and starts rendering the first effect.
    /// </summary>
    public void Start()
    {
        this.waitDialog = new WaitDialog(string.Empty);
        this.waitDialog.ShowInSeparateThread();

        this.enumerator = this.effects.GetEnumerator();
        // Positions the enumerator on the first effect before RenderNext reads Current. If there
        // is no effect and Current is null, RenderNext goes straight to the summary message.
        this.enumerator.MoveNext();
        // False means StartRecording failed. No finished event will come to continue the chain, so
        // the dialog is closed here.
        if (!this.RenderNext())
        {
            this.waitDialog.Dispose();
        }
    }

    /// <summary>
    /// Writes out a simulation video for the current effect, or reports the results once all are done.
    /// </summary>
    /// <returns>False if the video output could not be prepared, otherwise true.</returns>
    private bool RenderNext()
    {
        // A null Current is taken as the end of the list.
        if (this.enumerator.Current == null)
        {
            if (this.waitDialog != null)
            {
                this.waitDialog.Dispose();
            }

            this.waitDialog = null;

            var o = ZalraLix.L.Loc(ResourceStrings.DecodeString(-412287189)) + ResourceStrings.DecodeString(-412301973);

            string m;
            // With exactly one effect, the message names that effect's result. Otherwise,
            // including the empty case, it names the output folder, so three effects give the
            // prefix followed by the folder path.
            if (this.effects.Count == 1)
            {
                m = o + this.results[0];
            }
            else
            {
                m = o + this.outputDirectory;
            }

            MessageBox.Show(m, ZalraLix.L.Loc(ResourceStrings.DecodeString(-412297418)), MessageBoxButtons.OK, MessageBoxIcon.Information);
            // Puts the renderer back on the main view camera once the last video is written.
            this.show.RecreateRenderer(new MainViewCameraTarget());
            return true;
        }

        // Clears the previous effect so that each video shows only the current one.
        this.show.ClearEffects();
        // The file name is the effect's Identifier made filename-safe, placed under the chosen
        // folder.
        var location = Path.Combine(this.outputDirectory, ZalraLix.ExtensionMethodsShared.FormatAsFilename(this.enumerator.Current.Identifier.ToString()));
        // Settings for a batch run: AVI output, with preview, codec compression, progress display
        // and output validation all off, and the rendering mode taken from the current user
        // settings.
        var vro2 = new VideoExportSettings(true, ZalraLix.VideoRenderingOutput.AVI, new DefaultSettingsCue());
        vro2.PreviewEnabled = false;
        vro2.RenderingMode = ZalraLix.GlobalSettings.CurrentUserSettings.VideoRenderingMode;
        vro2.UseCodecCompression = false;
        vro2.ShowProgress = false;
        vro2.ValidateOutput = false;
        vro2.FileName = location;

        if (!this.show.StartRecording(vro2))
        {
            return false;
        }

        var currentTitle = this.enumerator.Current.Identifier.Name;
        // The effect's title is drawn into the video only when this check passes.
        if (ActivationForm.IsKeyAccepted(MainForm.errorLogText))
        {
            this.show.GetRenderer().RenderTextSprite(currentTitle, false);
        }

        if (this.waitDialog != null)
        {
            this.waitDialog.SetTextInvoke(ZalraLix.L.Loc(ResourceStrings.DecodeString(-412287183)) + ResourceStrings.DecodeString(-412302727) + currentTitle);
        }

        var dc = new ZalraLix.Camera_System.DirectCamera();
        float f;
        // ComputeFlashTime fills the camera dc, which is then activated on the renderer's camera
        // binding before the effect is loaded.
        this.enumerator.Current.ComputeFlashTime(out f, ref dc);
        dc.Activate(this.show.GetRenderer().cameraBinding);

        this.show.LoadEffect(this.enumerator.Current, new ZalraLix.Mortar());
        // OnRenderFinished unsubscribes before it calls RenderNext, so each recording's handler is
        // removed before the next one is added.
        this.show.AddRecordingFinished(new FireworkShow.FinishedHandler(this.OnRenderFinished));

        return true;
    }

    /// <summary>
    /// Records the finished video and moves on to the next effect.
    /// </summary>
    private void OnRenderFinished(bool hideData, string result, string message, VideoExportSettings settings)
    {
        this.show.RemoveRecordingFinished(new FireworkShow.FinishedHandler(this.OnRenderFinished));
        // The result is stored before MoveNext, so results line up with effects by index.
        this.results.Add(result);
        this.enumerator.MoveNext();
        if (!this.RenderNext())
        {
            this.waitDialog.Dispose();
        }
    }

    /// <summary>
    /// Asks for an output directory and renders the given effects into it.
    /// </summary>
    internal static void Run(IList<ZalraLix.Effects.FireworkEffect> effects, FireworkShow show)
    {
        var selectedPath = ControlHelpers.ShowFolderDialog();
        // A cancelled or empty folder choice ends the export before any job is created.
        if (ZalraLix.ExtensionMethodsShared.IsNullOrEmpty(selectedPath))
        {
            return;
        }

        var pm = new FireworkExportJob(effects, selectedPath, show);
        pm.Start();
    }

    #endregion

    #region Disposal

    [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed", MessageId = "ilb")]
    public void Dispose()
    {
        ZalraLix.Utility.DisposeAndNull(ref this.waitDialog);
    }

    #endregion
}
