using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ZalraLix;
using ZalraLix.Choreography_Data_Model;
using ZalraLix.Effects;
using ZalraLix.UI;

/// <summary>
/// Holds the show being edited and its timeline, and carries out the editor's file, clipboard
/// and keyboard commands: new, open, save, close; copy and paste of cues; seeking with the
/// arrow keys, playing, deleting. A double click on an empty place of the timeline adds a
/// firework cue there, with the effect chosen in the effect dialog.
/// </summary>
internal sealed class EditorHost : UserControl
{
    /// <summary>
    /// Seek step of the arrow keys, in seconds.
    /// </summary>
    private const float ArrowKeySeekStep = 0.1f;

    private readonly TimelineEditor timeline;

    private Choreography choreography;

    private FireworkEffectLibrary library;

    private CueCommandRouter commandRouter;

    private Form ownerForm;

    private ICueHandler commandTarget;

    private ChoreographyHub hub;

    private Action<Choreography> choreographyLoaded;

    private Action<EffectIdentifier> openEffectEditor;

    private Action<MusicCue> editBeats;

    private DateTime lastTimelineClick = DateTime.MinValue;

    private System.Drawing.Point lastTimelineClickPosition;

    public EditorHost()
    {
        timeline = new TimelineEditor();
        timeline.Dock = DockStyle.Fill;
        timeline.SetEditorHost(this);
        Controls.Add(timeline);
    }

    public FireworkEffectLibrary Library
    {
        get { return library; }
    }

    /// <summary>
    /// Height the layout gives the timeline below the 3D view.
    /// </summary>
    public int GetPreferredHeight()
    {
        return 250;
    }

    /// <summary>
    /// Connects the editor to the rest of the program and starts with an empty show, which
    /// stays until another one is loaded.
    /// </summary>
    public void Initialize(CueCommandRouter commandRouter, FireworkEffectLibrary library, Form ownerForm, ICueHandler commandTarget, ChoreographyHub hub)
    {
        this.commandRouter = commandRouter;
        this.library = library;
        this.ownerForm = ownerForm;
        this.commandTarget = commandTarget;
        this.hub = hub;
        if (choreography == null)
        {
            SetChoreography(Choreography.CreateDefault());
        }
    }

    public void AddChoreographyLoadedHandler(Action<Choreography> handler)
    {
        choreographyLoaded += handler;
    }

    public void AddOpenEffectEditorHandler(Action<EffectIdentifier> handler)
    {
        openEffectEditor += handler;
    }

    public void AddEditBeatsHandler(Action<MusicCue> handler)
    {
        editBeats += handler;
    }

    public Choreography GetChoreography()
    {
        return choreography;
    }

    /// <summary>
    /// The show whose scene is shown; its Environment holds the world.
    /// </summary>
    public Choreography GetCurrentWorld()
    {
        return choreography;
    }

    /// <summary>
    /// The 3D parts (mortars, sequence markers) of the selected cues.
    /// </summary>
    public Cue3DCollection GetSelection()
    {
        Cue3DCollection ret = new Cue3DCollection();
        if (choreography != null)
        {
            foreach (Cue cue in choreography.ChViewstate.Selection)
            {
                cue.GetAllPositionedElements(ret, false);
            }
        }
        return ret;
    }

    /// <summary>
    /// Replaces the show; the old show's listeners are dropped and the loaded handlers run.
    /// </summary>
    private void SetChoreography(Choreography value)
    {
        Choreography old = choreography;
        choreography = value;
        if (old != null && !ReferenceEquals(old, value))
        {
            old.ResetPlaybackHandlers();
        }
        if (hub != null)
        {
            timeline.BindChoreography(value, hub.viewContext, hub.seekCommand, hub.pasteBinder);
        }
        if (choreographyLoaded != null)
        {
            choreographyLoaded(value);
        }
        UpdateBindings();
    }

    #region File commands

    public void NewShow(object sender, EventArgs e)
    {
        if (!ConfirmClose())
        {
            return;
        }
        SetChoreography(Choreography.CreateDefault());
    }

    public void OpenShow(FireworkEffectLibrary effectLibrary)
    {
        if (!ConfirmClose())
        {
            return;
        }
        string path;
        using (OpenFileDialog dialog = new OpenFileDialog())
        {
            dialog.Filter = GetFileFilter();
            dialog.CheckFileExists = true;
            if (FileDialogManager.ShowRememberedDialog(dialog, StorageLocation.Shows) != DialogResult.OK)
            {
                return;
            }
            path = dialog.FileName;
        }
        TryLoad(effectLibrary, path, true);
    }

    /// <summary>
    /// Opens a show that comes with the program. Saving it asks for a new file.
    /// </summary>
    public void OpenDemoShow(FireworkEffectLibrary effectLibrary, string path, bool showLoadErrors)
    {
        if (!ConfirmClose())
        {
            return;
        }
        if (!File.Exists(path))
        {
            Dialogs.ShowError(L.Get(ResourceStrings.DecodeString(-412297779), string.Empty) + ResourceStrings.DecodeString(-412302727) + path, null);
            return;
        }
        TryLoad(effectLibrary, path, showLoadErrors);
    }

    private void TryLoad(FireworkEffectLibrary effectLibrary, string path, bool showLoadErrors)
    {
        try
        {
            LoadFromFile(effectLibrary, path, showLoadErrors);
        }
        catch (Exception e)
        {
            if (!(e is IOException || e is InvalidOperationException || e is UnauthorizedAccessException
                || e is System.Security.Cryptography.CryptographicException || e is System.Xml.XmlException))
            {
                throw;
            }
            Dialogs.ShowException(L.Get(ResourceStrings.DecodeString(-412297774), string.Empty) + ResourceStrings.DecodeString(-412302727) + path, e);
        }
    }

    /// <summary>
    /// Loads the show file and makes it the edited show. A file in the old format is not
    /// loaded (Choreography shows the notice); a broken file throws. With reportProblems the
    /// user is told about missing effects and music.
    /// </summary>
    public void LoadFromFile(FireworkEffectLibrary effectLibrary, string path, bool reportProblems)
    {
        Choreography loaded = Choreography.LoadChoreography(effectLibrary, path, reportProblems);
        if (loaded == null)
        {
            return;
        }
        library = effectLibrary;
        SetChoreography(loaded);
        if (path != GlobalSettings.GetInstance().RecoverFilename)
        {
            GlobalSettings.CurrentUserSettings.LastOpenedShow = path;
        }
    }

    /// <summary>
    /// Saves the show to its file, or asks for one when it has none, when asNew is set, or when
    /// the file is a demo show or the recovery file. Returns whether the show was saved.
    /// </summary>
    public bool Save(object sender, EventArgs e, bool asNew)
    {
        if (choreography == null)
        {
            return false;
        }
        string path = choreography.FileName;
        if (asNew || string.IsNullOrEmpty(path) || IsProtectedFile(path))
        {
            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                dialog.Filter = GetFileFilter();
                dialog.DefaultExt = choreography.Extension;
                dialog.AddExtension = true;
                dialog.FileName = choreography.HumanReadableFilenameWithoutExtension;
                if (FileDialogManager.ShowRememberedDialog(dialog, StorageLocation.Shows) != DialogResult.OK)
                {
                    return false;
                }
                path = dialog.FileName;
            }
        }
        // Stops the playback and frees the renderer's resources before writing.
        choreography.RaiseBeforeSaving();
        string previousPath = choreography.FileName;
        choreography.FileName = path;
        try
        {
            choreography.SaveToFile();
        }
        catch (Exception ex)
        {
            if (!(ex is IOException || ex is UnauthorizedAccessException))
            {
                throw;
            }
            choreography.FileName = previousPath;
            Dialogs.ShowError(ex.Message, null);
            return false;
        }
        choreography.OriginalFilename = path;
        GlobalSettings.CurrentUserSettings.LastOpenedShow = path;
        return true;
    }

    /// <summary>
    /// Asks whether to save a show with unsaved changes. Returns false when the user cancels,
    /// or when saving fails.
    /// </summary>
    public bool ConfirmClose()
    {
        if (choreography == null || !HasUnsavedChanges())
        {
            return true;
        }
        DialogResult answer = MessageBox.Show(ownerForm, L.Loc("Do you want to save the changes to the show?"), choreography.HumanReadableFilename,
            MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
        if (answer == DialogResult.Cancel)
        {
            return false;
        }
        if (answer == DialogResult.Yes)
        {
            return Save(this, EventArgs.Empty, false);
        }
        return true;
    }

    /// <summary>
    /// A show never saved counts as changed once it holds cues; a saved one when it differs
    /// from its file.
    /// </summary>
    private bool HasUnsavedChanges()
    {
        string path = choreography.FileName;
        if (string.IsNullOrEmpty(path) || path == GlobalSettings.GetInstance().RecoverFilename)
        {
            return !choreography.IsEmpty;
        }
        try
        {
            return choreography.HasChangesSinceFile(path, library);
        }
        catch (Exception e)
        {
            if (e is IOException || e is InvalidOperationException || e is UnauthorizedAccessException
                || e is System.Security.Cryptography.CryptographicException)
            {
                return true;
            }
            throw;
        }
    }

    private static bool IsProtectedFile(string path)
    {
        GlobalSettings settings = GlobalSettings.GetInstance();
        return path == settings.RecoverFilename || settings.GetDemoShowNames().Contains(path)
            || path == settings.BostonHatchShow;
    }

    private string GetFileFilter()
    {
        Choreography sample = choreography ?? new Choreography();
        return L.Loc(sample.FileTypeDescription) + "|*." + sample.Extension;
    }

    #endregion

    #region Clipboard and selection

    /// <summary>
    /// Remembers the selected cues for pasting.
    /// </summary>
    public void Copy()
    {
        timeline.SaveCueSnapshot();
        UpdateBindings();
    }

    /// <summary>
    /// Pastes copies of the remembered cues, at the place of the context menu or at the mouse.
    /// </summary>
    internal void PasteCues(bool atContextMenuPosition)
    {
        timeline.PasteCues(atContextMenuPosition);
    }

    internal bool CanPaste()
    {
        return timeline.HasCueSnapshot();
    }

    /// <summary>
    /// Edits the firework and the metadata of the one selected firework cue.
    /// </summary>
    internal void EditSelectedFirework(FireworkEffectLibrary effectLibrary)
    {
        timeline.EditSelectedFirework(effectLibrary);
    }

    public void DeleteViewstateCues()
    {
        if (choreography == null)
        {
            return;
        }
        foreach (Cue cue in choreography.ChViewstate.Selection.ToList())
        {
            choreography.Remove(cue);
        }
    }

    /// <summary>
    /// Lets the menu items follow the selection again, e.g. after the layout was rebuilt.
    /// </summary>
    public void UpdateBindings()
    {
        if (hub != null && choreography != null)
        {
            hub.Refresh(choreography.ChViewstate.Selection);
        }
    }

    #endregion

    #region Keys and playback

    /// <summary>
    /// Left and right move the playhead by a tenth of a second, except while text is typed.
    /// </summary>
    public void HandleArrowKey(Keys keyData)
    {
        if (choreography == null || IsTyping(ownerForm))
        {
            return;
        }
        float delta;
        if (keyData == Keys.Left)
        {
            delta = -ArrowKeySeekStep;
        }
        else if (keyData == Keys.Right)
        {
            delta = ArrowKeySeekStep;
        }
        else
        {
            return;
        }
        float target = Math.Max(0f, Math.Min(choreography.EndTime, choreography.PlaybackPosition + delta));
        if (hub != null)
        {
            hub.seekCommand.Execute(target);
        }
        else
        {
            choreography.PlaybackPosition = target;
        }
    }

    /// <summary>
    /// P and F9 start or stop the playback, Delete removes the selected cues, F2 edits the
    /// comment of the selected cue. Keys typed into a text field are left alone.
    /// </summary>
    public void ProcessKey(Form embeddingForm, KeyEventArgs e, Control activeControl)
    {
        if (e.Handled || choreography == null || activeControl is TextBoxBase || IsTyping(embeddingForm))
        {
            return;
        }
        switch (e.KeyData)
        {
            case Keys.P:
            case Keys.F9:
                if (hub != null)
                {
                    hub.viewContext.Execute(new ViewContext.LiveRunCommand());
                    e.Handled = true;
                }
                break;
            case Keys.Delete:
                DeleteViewstateCues();
                e.Handled = true;
                break;
            case Keys.F2:
                timeline.ActivateSelectedCue();
                e.Handled = true;
                break;
        }
    }

    private static bool IsTyping(Form form)
    {
        if (PageCaching_Placeholder.IsEditingComment)
        {
            return true;
        }
        Control active = form != null ? form.ActiveControl : null;
        while (active is ContainerControl && ((ContainerControl)active).ActiveControl != null)
        {
            active = ((ContainerControl)active).ActiveControl;
        }
        return active is TextBoxBase || active is NumericUpDown || active is ComboBox;
    }

    public void StopPlayback()
    {
        if (hub != null && hub.viewContext.IsPlaying())
        {
            hub.viewContext.Execute(new ViewContext.LiveRunCommand());
        }
    }

    /// <summary>
    /// Lays the cue panels out again, e.g. after the cue height setting changed.
    /// </summary>
    public void RefreshTimeline()
    {
        timeline.timelinePanel.SetScale(timeline.GetPixelsPerSecond());
    }

    #endregion

    #region Timeline requests

    /// <summary>
    /// A double click on an empty place adds a firework cue at that time and track, with the
    /// effect chosen in the effect dialog. Returns whether a cue was added.
    /// </summary>
    internal bool OnTimelineClick(float time, int contentY)
    {
        System.Drawing.Point mouse = Control.MousePosition;
        System.Drawing.Size range = SystemInformation.DoubleClickSize;
        bool doubleClick = (DateTime.Now - lastTimelineClick).TotalMilliseconds <= SystemInformation.DoubleClickTime
            && Math.Abs(mouse.X - lastTimelineClickPosition.X) <= range.Width
            && Math.Abs(mouse.Y - lastTimelineClickPosition.Y) <= range.Height;
        lastTimelineClick = doubleClick ? DateTime.MinValue : DateTime.Now;
        lastTimelineClickPosition = mouse;
        if (!doubleClick || choreography == null || commandRouter == null || library == null)
        {
            return false;
        }
        EffectChoice choice = commandRouter.RequestEffect();
        if (choice == null || choice.Effect == null)
        {
            return false;
        }
        FireworkCue cue = new FireworkCue(choice.Effect, choice.Override, library);
        cue.StartTime = Math.Max(0f, time);
        CueViewstate viewState = cue.ViewState;
        viewState.TrackNr = choreography.ChViewstate.GetTrackNr(contentY);
        viewState.YCoordinate = contentY;
        cue.ViewState = viewState;
        return choreography.Add(cue);
    }

    /// <summary>
    /// Opens the effect editor on the effect, to preview or change it.
    /// </summary>
    internal void ApplyEffectIdentifier(EffectIdentifier identifier)
    {
        if (openEffectEditor != null)
        {
            openEffectEditor(identifier);
        }
    }

    /// <summary>
    /// Gives the firework cue the effect and override chosen in the effect dialog.
    /// </summary>
    internal void OnUserRequestChangeFW(ICueWithFirework cue)
    {
        EffectChoice choice = commandRouter == null ? null : commandRouter.RequestEffect();
        if (choice != null && choice.Effect != null)
        {
            cue.Model = choice.Effect;
            cue.Ovr = choice.Override;
            RefreshTimeline();
        }
    }

    /// <summary>
    /// Opens the beat editor for the music cue.
    /// </summary>
    internal void ApplyMusicCue(MusicCue cue)
    {
        if (editBeats != null)
        {
            editBeats(cue);
        }
    }

    /// <summary>
    /// Fires the fireworks of the selected cues now.
    /// </summary>
    internal void NotifyEditorChanged()
    {
        if (choreography == null || commandTarget == null)
        {
            return;
        }
        foreach (Cue cue in choreography.ChViewstate.Selection.ToList())
        {
            commandTarget.HandleCue(cue);
        }
    }

    #endregion
}
