/*
 * Lets the user place beat and phrase markers on a music cue's waveform while the cue plays,
 * working on a copy of the cue's beat list. The constructor clones the cue's beats, and only OK
 * assigns the copy back; Cancel and Escape drop it. StartPlayback builds a fresh GlobalTimer and
 * child timer at the cursor, and PumpFrames advances that timer and moves the cursor while the
 * application is idle. Every edit ends in RefreshBeats, which redraws the markers. Closing always
 * notifies the cue and stops playback.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZalraLix;
using ZalraLix.UI;
using PyroSoundLib;
using SlimEngine;

sealed class BeatEditorForm : Form {
	private bool playing;
	private MusicCue musicCue;
	private FireworkShow show;
	private ITimer timer;
	private GlobalTimer globalTimer;
	private List<BeatInfo> beats;

	private IContainer components;
	private WaveformDisplay waveform;
	private Button btnPlay;
	private Button btnAddBeat;
	private Button btnRemoveBeat;
	private Button btnAddPhrase;
	private Button btnEndPhrase;
	private Button btnPhraseSettings;
	private Button btnCancel;
	private System.Windows.Forms.Timer frameTimer;
	private Button btnHelp;
	private Button btnOk;

	/// <summary>
	/// InitializeComponent must run first because the waveform control is used below. The form
	/// spans the working-area width from the screen's left edge. This throws BeatConfigException
	/// when the cue is not loaded or its wave data has no samples, so callers must catch it.
	/// </summary>
	public BeatEditorForm(FireworkShow show, MusicCue cue) {
		this.show = show;
		InitializeComponent();
		Screen screen = Screen.FromControl(this);
		Left = screen.Bounds.Left;
		Width = screen.WorkingArea.Width;
		musicCue = cue;
		// Deep copy, so edits never reach musicCue.Beats unless btnOk_Click assigns the copy back.
		beats = SerializeHelper.CloneObject<List<BeatInfo>>(musicCue.Beats);

		if (!cue.IsLoaded) {
			string message;
			if (PyroSoundEngine.WasLoaded) {
				message = ResourceStrings.DecodeString(-412346841) + cue.MusicFileName;
			} else {
				message = ResourceStrings.DecodeString(-412346668);
			}
			throw new BeatConfigException(message);
		}

		WaveData waveData = cue.GetWaveData();
		if (waveData.NrSamples == 0) {
			throw new BeatConfigException(ResourceStrings.DecodeString(-412346729) + cue.MusicFileName + ResourceStrings.DecodeString(-412303241));
		}
		waveform.SetWaveData(waveData);
		RefreshBeats();
		// The seek handler is attached only after the wave data and markers are set.
		waveform.Seek += new TimelinePanel.SeekDelegate(waveform_Seek);
	}

	private float GetPlaybackPosition() {
		return waveform.PlaybackPosition;
	}

	/// <summary>
	/// Loops until Framework.AppStillIdle turns false, so one call uses up the idle period. Once
	/// the timer passes the cue's Duration (for example 180.01 against 180), playback stops. The
	/// cursor is still moved to that last timestamp.
	/// </summary>
	public void PumpFrames() {
		do {
			if (playing) {
				if (globalTimer != null) {
					globalTimer.Frame();
				}
				if (timer != null) {
					if (musicCue != null && timer.FrameTimestamp > musicCue.Duration) {
						StopPlayback();
					}
					if (waveform != null) {
						waveform.SetPlaybackPosition((float)timer.FrameTimestamp);
					}
				}
			}
		} while (Framework.AppStillIdle);
	}

	private void btnPlay_Click(object sender, EventArgs e) {
		if (playing) {
			StopPlayback();
			return;
		}
		StartPlayback();
	}

	private void StartPlayback() {
		playing = true;
		btnPlay.Text = ResourceStrings.DecodeString(-412348063);
		globalTimer = new GlobalTimer();
		// The child timer is created with rate 1 and the cursor position. PumpFrames then copies
		// its FrameTimestamp onto the cursor.
		timer = globalTimer.CreateChild(1d, waveform.PlaybackPosition);
		CuePlayingArgs args = new CuePlayingArgs(null, timer, true);
		musicCue.Perform(show, waveform.PlaybackPosition, waveform.PlaybackPosition, timer, args);
		// A sync point reported by Perform is resolved straight away in the same call.
		if (args.SyncPointEncountered) {
			args.ResolveSyncPoint();
		}
	}

	private void StopPlayback() {
		playing = false;
		btnPlay.Text = ResourceStrings.DecodeString(-412348044);
		musicCue.StopPerform();
	}

	/// <summary>
	/// The new position is set before StartPlayback, because StartPlayback reads
	/// waveform.PlaybackPosition for its timer and its Perform start.
	/// </summary>
	private void waveform_Seek(object sender, SeekEventArgs e) {
		bool wasPlaying = playing;
		if (playing) {
			StopPlayback();
		}
		waveform.SetPlaybackPosition(e.Time);
		if (wasPlaying) {
			StartPlayback();
		}
	}

	/// <summary>
	/// KeyPreview lets the form see keys before its controls do. Left and Right nudge the cursor by
	/// 0.01. Keys that are not handled leave Handled false, and SetRelativePosition then runs with
	/// offset 0.
	/// </summary>
	private void BeatEditorForm_KeyDown(object sender, KeyEventArgs e) {
		e.Handled = true;
		float offset = 0f;
		if (e.KeyCode == Keys.Space || e.KeyCode == Keys.F1) {
			btnPlay_Click(sender, EventArgs.Empty);
		} else if (e.KeyCode == Keys.Escape) {
			Close();
		} else if (e.KeyCode == Keys.Left) {
			offset = -0.01f;
		} else if (e.KeyCode == Keys.Right) {
			offset = 0.01f;
		} else {
			e.Handled = false;
		}
		waveform.SetRelativePosition(offset);
	}

	private void btnAddBeat_Click(object sender, EventArgs e) {
		SingleBeatInfo beat = new SingleBeatInfo();
		beat.StartTime = GetPlaybackPosition();
		AddBeat(beat);
	}

	private void btnAddPhrase_Click(object sender, EventArgs e) {
		PhraseInfo phrase = new PhraseInfo();
		phrase.StartTime = GetPlaybackPosition();
		AddBeat(phrase);
	}

	private void AddBeat(BeatInfo beat) {
		beats.Add(beat);
		RefreshBeats();
	}

	private void btnRemoveBeat_Click(object sender, EventArgs e) {
		// Takes the nearest beat of any kind within 30 in either direction of the cursor. When
		// none is in range, nothing changes.
		BeatInfo beat = FindBeat<BeatInfo>(TimeSearchDirection.Both, 30f);
		if (beat != null) {
			beats.Remove(beat);
			RefreshBeats();
		}
	}

	/// <summary>
	/// Returns null when TryFindNearest finds nothing, which callers test for.
	/// </summary>
	private TBeat FindBeat<TBeat>(TimeSearchDirection direction, float maxDistance) where TBeat : BeatInfo {
		TBeat result;
		if (Cue.TryFindNearest<TBeat, BeatInfo>(beats, GetPlaybackPosition(), maxDistance, direction, out result, null)) {
			return result;
		}
		return default(TBeat);
	}

	private void RefreshBeats() {
		// Only the beats chosen by GetImportantBeatsLocal become markers.
		waveform.SetBeatMarkers(MusicCue.GetImportantBeatsLocal(beats));
	}

	private void btnEndPhrase_Click(object sender, EventArgs e) {
		// Searches leftward with no distance limit and closes the nearest phrase found there at
		// the cursor.
		PhraseInfo phrase = FindBeat<PhraseInfo>(TimeSearchDirection.Left, float.MaxValue);
		if (phrase == null) {
			Dialogs.ShowMessage(ResourceStrings.DecodeString(-412348157));
			return;
		}
		phrase.EndTime = GetPlaybackPosition();
		RefreshBeats();
	}

	private void btnPhraseSettings_Click(object sender, EventArgs e) {
		PhraseInfo phrase = FindBeat<PhraseInfo>(TimeSearchDirection.Left, float.MaxValue);
		// A NaN EndTime marks a phrase that has not been ended, and such a phrase cannot be
		// configured. The popup edits the phrase with a range of 0 to 512.
		if (phrase == null || float.IsNaN(phrase.EndTime)) {
			Dialogs.ShowMessage(ResourceStrings.DecodeString(-412347959));
			return;
		}
		using (TrackbarRequestPopup popup = new TrackbarRequestPopup(ResourceStrings.DecodeString(-412347986), phrase, ResourceStrings.DecodeString(-412313702), 0, 512, 0, string.Empty)) {
			popup.ShowDialog();
		}
		RefreshBeats();
	}

	private void btnOk_Click(object sender, EventArgs e) {
		musicCue.Beats = beats;
		Close();
	}

	private void btnCancel_Click(object sender, EventArgs e) {
		Close();
	}

	/// <summary>
	/// Runs on OK, Cancel and Escape alike, so NotifyChanged fires even when the copy was
	/// discarded.
	/// </summary>
	private void BeatEditorForm_FormClosing(object sender, FormClosingEventArgs e) {
		if (musicCue != null) {
			musicCue.NotifyChanged();
		}
		if (playing) {
			StopPlayback();
		}
	}

	private void btnHelp_Click(object sender, EventArgs e) {
		SystemActions.OpenPath(ResourceStrings.DecodeString(-412347976), true);
	}

	protected override void Dispose(bool disposing) {
		if (disposing && components != null) {
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	private void InitializeComponent() {
		this.components = new Container();
		ComponentResourceManager resources = new ComponentResourceManager(typeof(BeatEditorForm));
		this.btnPlay = new Button();
		this.btnAddBeat = new Button();
		this.btnRemoveBeat = new Button();
		this.btnAddPhrase = new Button();
		this.btnEndPhrase = new Button();
		this.btnPhraseSettings = new Button();
		this.btnCancel = new Button();
		this.frameTimer = new System.Windows.Forms.Timer(this.components);
		this.btnHelp = new Button();
		this.btnOk = new Button();
		this.waveform = new WaveformDisplay();
		this.SuspendLayout();
		// 
		// btnPlay
		// 
		resources.ApplyResources(this.btnPlay, ResourceStrings.DecodeString(-412348319));
		this.btnPlay.Name = ResourceStrings.DecodeString(-412348319);
		this.btnPlay.UseVisualStyleBackColor = true;
		this.btnPlay.Click += new EventHandler(this.btnPlay_Click);
		// 
		// btnAddBeat
		// 
		resources.ApplyResources(this.btnAddBeat, ResourceStrings.DecodeString(-412348402));
		this.btnAddBeat.Name = ResourceStrings.DecodeString(-412348402);
		this.btnAddBeat.UseVisualStyleBackColor = true;
		this.btnAddBeat.Click += new EventHandler(this.btnAddBeat_Click);
		// 
		// btnRemoveBeat
		// 
		resources.ApplyResources(this.btnRemoveBeat, ResourceStrings.DecodeString(-412348394));
		this.btnRemoveBeat.Name = ResourceStrings.DecodeString(-412348394);
		this.btnRemoveBeat.UseVisualStyleBackColor = true;
		this.btnRemoveBeat.Click += new EventHandler(this.btnRemoveBeat_Click);
		// 
		// btnAddPhrase
		// 
		resources.ApplyResources(this.btnAddPhrase, ResourceStrings.DecodeString(-412348383));
		this.btnAddPhrase.Name = ResourceStrings.DecodeString(-412348383);
		this.btnAddPhrase.UseVisualStyleBackColor = true;
		this.btnAddPhrase.Click += new EventHandler(this.btnAddPhrase_Click);
		// 
		// btnEndPhrase
		// 
		resources.ApplyResources(this.btnEndPhrase, ResourceStrings.DecodeString(-412348209));
		this.btnEndPhrase.Name = ResourceStrings.DecodeString(-412348209);
		this.btnEndPhrase.UseVisualStyleBackColor = true;
		this.btnEndPhrase.Click += new EventHandler(this.btnEndPhrase_Click);
		// 
		// btnPhraseSettings
		// 
		resources.ApplyResources(this.btnPhraseSettings, ResourceStrings.DecodeString(-412348193));
		this.btnPhraseSettings.Name = ResourceStrings.DecodeString(-412348193);
		this.btnPhraseSettings.UseVisualStyleBackColor = true;
		this.btnPhraseSettings.Click += new EventHandler(this.btnPhraseSettings_Click);
		// 
		// btnCancel
		// 
		resources.ApplyResources(this.btnCancel, ResourceStrings.DecodeString(-412348180));
		this.btnCancel.Name = ResourceStrings.DecodeString(-412348180);
		this.btnCancel.UseVisualStyleBackColor = true;
		this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
		// 
		// frameTimer
		// 
		this.frameTimer.Enabled = true;
		this.frameTimer.Interval = 6;
		// 
		// btnHelp
		// 
		resources.ApplyResources(this.btnHelp, ResourceStrings.DecodeString(-412329888));
		this.btnHelp.Name = ResourceStrings.DecodeString(-412329888);
		this.btnHelp.UseVisualStyleBackColor = true;
		this.btnHelp.Click += new EventHandler(this.btnHelp_Click);
		// 
		// btnOk
		// 
		resources.ApplyResources(this.btnOk, ResourceStrings.DecodeString(-412349479));
		this.btnOk.Name = ResourceStrings.DecodeString(-412349479);
		this.btnOk.UseVisualStyleBackColor = true;
		this.btnOk.Click += new EventHandler(this.btnOk_Click);
		// 
		// waveform
		// 
		resources.ApplyResources(this.waveform, ResourceStrings.DecodeString(-412348165));
		this.waveform.BackColor = Color.White;
		this.waveform.Name = ResourceStrings.DecodeString(-412348165);
		// 
		// BeatEditorForm
		// 
		this.AutoScaleMode = AutoScaleMode.None;
		resources.ApplyResources(this, ResourceStrings.DecodeString(-412291851));
		this.Controls.Add(this.btnOk);
		this.Controls.Add(this.btnHelp);
		this.Controls.Add(this.btnCancel);
		this.Controls.Add(this.btnPhraseSettings);
		this.Controls.Add(this.btnEndPhrase);
		this.Controls.Add(this.btnAddPhrase);
		this.Controls.Add(this.btnRemoveBeat);
		this.Controls.Add(this.btnAddBeat);
		this.Controls.Add(this.btnPlay);
		this.Controls.Add(this.waveform);
		this.FormBorderStyle = FormBorderStyle.FixedDialog;
		this.KeyPreview = true;
		this.MaximizeBox = false;
		this.MinimizeBox = false;
		this.Name = ResourceStrings.DecodeString(-412348286);
		this.FormClosing += new FormClosingEventHandler(this.BeatEditorForm_FormClosing);
		this.KeyDown += new KeyEventHandler(this.BeatEditorForm_KeyDown);
		this.ResumeLayout(false);
	}
}
