/*
 * Cue that plays a music file. Loading goes through the shared SoundEngine, fills Title and
 * Duration, and sets the fileNotFound and loadError flags. When performed, playback starts once
 * per run and the cue registers itself as the point the show synchronizes to; stopping ends
 * playback and allows a new start. Beat information is turned into important events, and the
 * export method follows ShouldGetChannel.
 */
namespace ZalraLix
{
	using System;
	using System.Collections.Generic;
	using System.Xml.Serialization;
	using ZalraLix.Effects;
	using ZalraLix.Export;
	using PyroSoundLib;
	using ZalraLix.UI;
	using SlimEngine;
	using Action = System.Action;
	using System.Diagnostics.CodeAnalysis;
	using System.IO;

	public class MusicCue : Cue, IPlayableCue
	{
		/// <summary>
		/// Shared by every music cue; while it is null, loading leaves no sound source and the
		/// title shows just the file name.
		/// </summary>
		[SuppressMessage("Microsoft.Usage", "CA2211:NonConstantFieldsShouldNotBeVisible")] public static PyroSoundEngine SoundEngine;
		[XmlIgnore] SoundSource _soundSource;
		/// <summary>
		/// Stops later OnPerform calls in the same run from restarting playback until a stop clears
		/// it.
		/// </summary>
		[XmlIgnore] bool _hasStarted;
		public bool fileNotFound;
		public bool loadError;
		float _volume = 0.5f;
		public string currentSyncERrror = "";

		/// <summary>
		/// Chains to the parameterless constructor first, so Beats and ShouldGetChannel are set
		/// before the file is loaded from MusicFileName.
		/// </summary>
		public MusicCue(string filename)
			: this()
		{
			this.MusicFileName = filename;
			CheckLoad(null);
		}

		public MusicCue()
		{
			Beats = new List<BeatInfo>();
			ShouldGetChannel = false;
		}

		static MusicCue()
		{
		}

		public float Volume
		{
			get { return this._volume; }
			set { this._volume = value; }
		}

		[SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
		public List<BeatInfo> Beats { get; set; }

		[XmlIgnore]
		public bool IsLoaded { get { return this._soundSource != null; } }

		[XmlIgnore]
		public bool HasBeatInformation { get
		{
			return Beats != null && Beats.Count > 0;
		} }

		[XmlIgnore]
		public float HeightInTracks
		{
			get { return ViewState.HeightInTracks; }
			set { viewState.HeightInTracks = value; }
		}

		public override string Description
		{
			get
			{
				return L.Loc("Music:") + " " + Path.GetFileName(MusicFileName);
			}
		}

		public string MusicFileName { get; set; }
		public override string GenericName { get { return L.Loc("MusicCue"); } }

		[LocDisplayName("AssignAChannel")]
		[Checkbox]
		[Context("export")]
		public bool ShouldGetChannel { get; set; }

		internal override int GetCount()
		{
			return 0;
		}

		internal override void ResetMethodsToDefault(Cue.FireModeHolder export)
		{
			if(ShouldGetChannel)
				ExportMethod = new SingleChannelMethod();
			else
				ExportMethod = new NoChannelExportMethod();
		}

		/// <summary>
		/// Example: with ShouldGetChannel true and a NoChannelExportMethod, the method is replaced
		/// by SingleChannelMethod before the base adds export cues; other method types are kept.
		/// </summary>
		internal override void AddExportCues(float activationTime, Cue.GetCuesForFiringArgs args, IList<ExportCue> cues, ChannelAssignmentConverter chnConv)
		{
			//Set the export method.
			if((this.ShouldGetChannel && this.ExportMethod is NoChannelExportMethod) ||
			   (!this.ShouldGetChannel && this.ExportMethod is SingleChannelMethod))
				ResetMethodsToDefault(new Cue.FireModeHolder(StepperFireMode.Default));
			base.AddExportCues(activationTime, args, cues, chnConv);
		}

		void CheckLoad(string overridePath)
		{
			loadError = false;
			fileNotFound = false;

			string targetPath;
			// Example: MusicFileName music/song.mp3 with overridePath lib gives lib/song.mp3,
			// because only the file name is kept from the stored path.
			if(overridePath.IsNullOrEmpty())
				targetPath = this.MusicFileName;
			else
				targetPath = System.IO.Path.Combine(overridePath, System.IO.Path.GetFileName(this.MusicFileName));

			// A missing file only sets fileNotFound and leaves any earlier source in place.
			if(File.Exists(targetPath))
			{
				try
				{
					if(SoundEngine != null)
						this._soundSource = SoundEngine.LoadMusic(targetPath);
					else
						this._soundSource = null;
				}
				catch
				{
					// Any exception while loading counts as a load error and clears the source.
					loadError = true;
					this._soundSource = null;
				}
			}
			else
			{
				fileNotFound = true;
			}

			if(this._soundSource != null)
			{
				Title = this._soundSource.FileName;
				Duration = this._soundSource.Duration;
			}
			else if(this._soundSource == null)
			{
				if(SoundEngine != null)
					Title = @"[" + L.Get("NOT LOADED", string.Empty) + @"] = " + MusicFileName;
				else
					Title = this.MusicFileName;
				// Without a source the cue gets a placeholder length of 60, so it still has a
				// duration.
				Duration = 60;
			}
		}

		public bool DataAvailable { get { return this._soundSource != null; } }

		internal void ReloadMusic(string p)
		{
			CheckLoad(p);
		}

		internal override void OnPerform(FireworkShow show, float alreadyTime, ITimer timer, CuePlayingArgs args)
		{
			if(!this._hasStarted)
			{
				this._hasStarted = true;
				if(this._soundSource != null)
				{
					// A start offset under 0.05 is treated as 0, so playback begins at the start
					// of the file.
					float startTime = alreadyTime;
					if(startTime < 0.05f)
						startTime = 0;
					// When the engine actually starts playback, it calls args.Synchro with this
					// cue; the cue is also marked as the sync target.
					this._soundSource.PlaybackStartDelegate = delegate
					                                          	{
					                                          		args.Synchro(this);
					                                          	};
					args.SyncPointEncountered = true;
					args.CueToSyncTo = this;
					this._soundSource.Play2D(startTime, Volume);
				}
			}
		}

		void StopPlayingSoundSource()
		{
			if(this._soundSource != null)
				this._soundSource.StopPlaying();
			// Clearing the flag lets the next OnPerform start playback again.
			this._hasStarted = false;
		}

		public override void StopPerform()
		{
			StopPlayingSoundSource();
			base.StopPerform();
		}

		protected override void OnStopPerform()
		{
			StopPlayingSoundSource();
		}

		public override void OnDeserialized(DeserializationArgs args)
		{
			// Reloads from MusicFileName as stored, because the sound source itself is not
			// serialized; this runs before the base handler.
			CheckLoad(string.Empty); //important for the deserialization, potentially unexpected.
			base.OnDeserialized(args);
		}

		public override void GetAllPositionedElements(Cue3DCollection collection, bool ignoreSubchoreographyCues)
		{
			//Not implemented. A positioning mode is not applicable.
		}

		/// <summary>
		/// Each BeatInfo appends its own events to the shared list. An empty list gives no events,
		/// and a null list throws in the loop.
		/// </summary>
		public static IList<CueEvent> GetImportantBeatsLocal(List<BeatInfo> beats)
		{
			List<CueEvent> events = new List<CueEvent>(0);
			foreach(BeatInfo info in beats)
				info.ToCueEvents(events);
			return events;
		}

		public override IList<CueEvent> GetImportantEventsLocal()
		{
			return GetImportantBeatsLocal(Beats);
		}

		/// <summary>
		/// Returns empty data instead of throwing when nothing is loaded, the file can no longer be
		/// decoded or the channel does not fit in memory.
		/// </summary>
		public PyroSoundLib.WaveData GetWaveData()
		{
			try
			{
				if(this._soundSource == null)
					return FullWaveData.Empty;
				return this._soundSource.GetFirstChannelData();
			}
			catch(SoundException)
			{
				return FullWaveData.Empty;
			}
			catch(OutOfMemoryException)
			{
				return FullWaveData.Empty;
			}
		}

		internal void NotifyChanged()
		{
			OnChanged();
		}

		internal float GetPlaybackPosition()
		{
			// Reports 0 when no music is loaded.
			if(this._soundSource == null)
				return 0;
			return this._soundSource.GetRealPlaybackPosition();
		}

		public override int GetNrUsed(EffectIdentifier id)
		{
			return 0;
		}
	}
}
