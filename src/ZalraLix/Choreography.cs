/*
 * Represents a whole show: a cue collection that also holds fronts, firing-system modules, the
 * static camera, the environment and export settings, and it is saved as a fixed 4-byte header
 * followed by encrypted serialized data. A nested Specification decides which editors, limits and
 * effect filters apply; only its Type is stored (in SpecType), and the matching instance is
 * rebuilt when the file is read back. Fronts are object references in memory but are written as
 * integer IDs, so NormalizeIDs must run before serialization and DeserializeConnectFronts after
 * it. Changes to playback position, playing state and redraw requests reach views through the
 * OtherPropertyChanged event, and the timeline helpers work out overlaps, free tracks and snapped
 * start times from the top-level Items.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Drawing;
using System.ComponentModel;
using System.IO;
using System.Linq.Bridge;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using ZalraLix.Choreography_Data_Model;
using ZalraLix.Serialization;
using ZalraLix.Camera_System;
using ZalraLix.UI;
using ZalraLix.UI.Effect_Editing;
using ZalraLix.Export;
using ZalraLix.Effects;
using ZalraLix.Graphics;
using MiscUtil.Collections;
using SlimEngine;
using System.Windows.Forms;
using SlimDX;

namespace ZalraLix
{
    /// <summary>
    /// The show document: a cue collection that also implements file serialization and provides the
    /// firing-system adapter.
    /// </summary>
    public class Choreography : CueCollection, IFileSerializable, IMySerializable, AdapterHost
    {
        /// <summary>
        /// Keeps every permissive default set by the Specification constructor and overrides
        /// nothing else.
        /// </summary>
        public class DefaultSpecification : Specification
        {
            public override Specification.Type T { get { return Specification.Type.Default; } }
        }

        /// <summary>
        /// Base set of editing rules. The constructor sets permissive defaults, and subclasses
        /// narrow them through the protected setters or by overriding the virtual methods.
        /// </summary>
        public abstract class Specification : IEffectFilter
        {
            /// <summary>
            /// The member value is what BeforeSerialized writes into SpecType and what
            /// OnDeserialized passes back to Create, so every member needs a branch in Create.
            /// </summary>
            public enum Type { Default = 0, FeuxDeChantilly2011 = 1 }
            /// <summary>
            /// Bundles the editor host, the show and the effect list handed to DoUIModifications
            /// and UndoUIModifications.
            /// </summary>
            public class UIModArgs
            {
                internal readonly IList<FireworkEffect> effects;
                internal readonly Choreographer uiHost;
                internal readonly Choreography choreography;
                internal UIModArgs(Choreographer uiHost, Choreography choreography, IList<FireworkEffect> effects)
                {
                    this.uiHost = uiHost;
                    this.choreography = choreography;
                    this.effects = effects;
                }
            }

            public abstract Type T { get; }

            public float MaxLength
            {
                get { return maxlength; }
                protected set { maxlength = value; }
            }

            public bool AllowCameraMove
            {
                get { return allowCameraMove; }
                protected set { allowCameraMove = value; }
            }

            public bool ShowCameraSidebar
            {
                get { return showCameraSidebar; }
                protected set { showCameraSidebar = value; }
            }

            public bool AllowFrontEditor
            {
                get { return allowFrontEditor; }
                protected set { allowFrontEditor = value; }
            }

            public bool AllowSceneryEditor
            {
                get { return allowSceneryEditor; }
                protected set { allowSceneryEditor = value; }
            }

            public bool EnforceQuantityLimitation
            {
                get { return enforceQuantityLimitation; }
                protected set { enforceQuantityLimitation = value; }
            }

            public bool DoesAdditionalFiltering
            {
                get { return doesAdditionalFiltering; }
                protected set { doesAdditionalFiltering = value; }
            }

            public bool AllowOverride
            {
                get { return allowOverride; }
                protected set { allowOverride = value; }
            }

            public int MaxMusicFilesize
            {
                get { return maxMusicFilesize; }
                protected set { maxMusicFilesize = value; }
            }


            public bool AlwaysRebuildOnLibraryPopup;

            public bool Chantilly2011;

            public bool HasEndDate;

            public DateTime EndDate;

            /// <summary>
            /// Defaults mean no limits: unlimited show length (float.MaxValue) and music size
            /// (int.MaxValue), all camera and editor features on, quantities not enforced,
            /// overriding allowed.
            /// </summary>
            protected Specification()
            {
                this.MaxLength = float.MaxValue;
                this.AllowCameraMove = true;
                this.ShowCameraSidebar = true;
                this.AllowFrontEditor = true;
                this.AllowSceneryEditor = true;
                this.EnforceQuantityLimitation = false;
                this.DoesAdditionalFiltering = true;
                this.AllowOverride = true;
                this.MaxMusicFilesize = int.MaxValue;
            }

            /// <summary>
            /// Maps a stored type to a new instance. An unknown value throws
            /// NotImplementedException, which makes OnDeserialized fail for a file holding such a
            /// SpecType.
            /// </summary>
            public static Specification Create(Type t)
            {
                if (t == Type.Default)
                    return new DefaultSpecification();
                if (t == Type.FeuxDeChantilly2011)
                    return new IxvavexSpecification();
                throw new NotImplementedException("missing entry for " + t);
            }

            public virtual bool AllowEffect(FireworkEffect effect)
            {
                return true;
            }

            public virtual void DoUIModifications(UIModArgs comp)
            {
            }

            public virtual void UndoUIModifications(UIModArgs comp)
            {
            }

            /// <summary>
            /// int.MaxValue stands for no quantity limit on the effect.
            /// </summary>
            public virtual int GetMaxQuantity(EffectIdentifier effect)
            {
                return int.MaxValue;
            }

            /// <summary>
            /// Builds a new list sized to the input count and copies into it every effect except
            /// those whose Author equals the fixed marker string; the input list is left unchanged.
            /// </summary>
            public virtual IList<FireworkEffect> Filter(IList<FireworkEffect> effects, int minquantity, Choreography choreography)
            {
                List<FireworkEffect> ret = new List<FireworkEffect>(effects.Count);
                foreach (FireworkEffect effect in effects)
                {
                    if (!string.Equals(effect.Author, "ZALRALIX_NATIVE_STRING_FWMSD")) //Exclude these in lists
                        ret.Add(effect);
                }
                return ret;
            }


            private float maxlength;
            private bool allowCameraMove;
            private bool showCameraSidebar;
            private bool allowFrontEditor;
            private bool allowSceneryEditor;
            private bool enforceQuantityLimitation;
            private bool doesAdditionalFiltering;
            private bool allowOverride;
            private int maxMusicFilesize;
        }

        public enum ActiveCamEnum { Static, Moving }

        /// <summary>
        /// Which camera is active; the constructor starts with Static.
        /// </summary>
        private ActiveCamEnum activeCam;
        /// <summary>
        /// Event backing fields are NonSerialized so subscribers are never written into the file.
        /// </summary>
        [NonSerialized]
        private Action beforeSaving;
        [NonSerialized]
        private Action otherPropertyChanged;
        
        /// <summary>
        /// View state for the fronts list; XmlIgnore keeps it out of the saved show.
        /// </summary>
        [XmlIgnore]
        public readonly FrontCollectionViewstate FrontsViewstate = new FrontCollectionViewstate();

        [XmlIgnore]
        public readonly CollectionViewstate<FiringSystemModule> ModulesViewstate = new CollectionViewstate<FiringSystemModule>();

        private BindingList<FiringSystemModule> modules;

        /// <summary>
        /// Set by LoadChoreography to the path that was read.
        /// </summary>
        [XmlIgnore]
        public string OriginalFilename;

        private string filename;
        [NonSerialized]
        private Action<string> fileNameChanged;

        [NonSerialized]
        [XmlIgnore]
        private float playbackPosition;
        [NonSerialized]
        [XmlIgnore]
        private bool isplaying;
        private Specification.Type specType;
        /// <summary>
        /// Starts as the default rules; OnDeserialized replaces it with the one named by the stored
        /// SpecType.
        /// </summary>
        private Specification spec = Specification.Create(Specification.Type.Default);

        private ZalraLix.Choreography_Data_Model.ChoreographyViewstate chViewstate;

        private Camera_System.Camera staticCamera;

        private BindingList<Choreography_Data_Model.Front> fronts;

        /// <summary>
        /// Marks the encrypted file format: WriteToStream writes these bytes first, and
        /// LoadChoreography compares a file's first four bytes with them.
        /// </summary>
        private static readonly byte[] fileHeader = new byte[] { 0x03, 0x09, 0x0C, 0x14 };

        /// <summary>
        /// The same key and IV are used by WriteToStream to encrypt and by LoadChoreography to
        /// decrypt, so both must stay in step for saved shows to load.
        /// </summary>
        private static readonly byte[] preshared_key = new byte[32];

        private static readonly byte[] preshared_iv = new byte[16];

        private ZalraLix.Graphics.FWEnvironment environment;

        private ZalraLix.UI.TimelineSnapping snapping;

        /// <summary>
        /// Localized once per instance and returned by the filename properties when the show has no
        /// path.
        /// </summary>
        private readonly string untitled = L.Loc("ZALRALIX_NATIVE_STRING_UNTITLED");

        private ZalraLix.Export.ChoreographyExportSettings exportSettings;
        private MyVersion authorSoftwareVersion;

        private Hash16Byte md5Hash;

        /// <summary>
        /// Sets the defaults shared by new and loaded shows. Fronts starts empty; CreateDefault or
        /// OnDeserialized adds the first front.
        /// </summary>
        public Choreography()
        {
            this.exportSettings = new ZalraLix.Export.ChoreographyExportSettings();
            this.ActiveCam = ActiveCamEnum.Static;
            this.StaticCamera = Camera_System.Camera.CreateDefault();
            this.Environment = ZalraLix.Graphics.FWEnvironment.CreateDefaultEnvironment();
            this.ChViewstate = new ChoreographyViewstate();
            this.Fronts = new BindingList<Front>();
            this.modules = new BindingList<FiringSystemModule>();
            // When a front is deleted, each module drops from its ConnectedFronts any non-null
            // front no longer in Fronts, so modules never point at removed fronts.
            this.Fronts.ListChanged += delegate(object a, ListChangedEventArgs b)
                                       {
                                           if (b.ListChangedType == ListChangedType.ItemDeleted)
                                           {
                                               foreach (FiringSystemModule mod in this.modules)
                                               {
                                                   BindingList<Front> ebuf = mod.ConnectedFronts;
                                                   // ToList takes a snapshot because the loop removes
                                                   // from the same list it filters; enumerating the
                                                   // live list while removing would throw.
                                                   foreach (Front front in ebuf.Where(l => l != null && !Fronts.Contains(l)).ToList())
                                                       mod.ConnectedFronts.Remove(front);
                                               }
                                           }
                                       };
            // Also called from OnDeserialized, because deserialization builds the object without
            // this constructor's handler setup.
            InitializeHandlers();
        }

        public override string Description { get { return string.Empty; } }

        [XmlIgnore]
        public ZalraLix.Choreography.Specification Spec { get { return spec; } set { spec = value; } }

        public Specification.Type SpecType { get { return specType; } set { specType = value; } }

        public ChoreographyViewstate ChViewstate { get { return chViewstate; } set { chViewstate = value; } }

        public override string GenericName { get { return "ZalraLix.Choreography"; } }

        public ActiveCamEnum ActiveCam { get { return activeCam; } set { activeCam = value; } }

        public Camera_System.Camera StaticCamera { get { return staticCamera; } set { staticCamera = value; } }

        public bool IsEmpty { get { return this.Items.Count == 0; } }

        public event Action BeforeSaving { add { this.beforeSaving += value; } remove { this.beforeSaving -= value; } }

        public event Action OtherPropertyChanged { add { this.otherPropertyChanged += value; } remove { this.otherPropertyChanged -= value; } }

        public event Action<string> FileNameChanged { add { this.fileNameChanged += value; } remove { this.fileNameChanged -= value; } }

        /// <summary>
        /// Path of the show file; empty for a show that was never saved. Not stored in the file.
        /// </summary>
        [XmlIgnore]
        public string FileName
        {
            get { return filename; }
            set
            {
                filename = value;
                if (this.fileNameChanged != null)
                    this.fileNameChanged(value);
            }
        }

        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
        public BindingList<Front> Fronts
        {
            get
            {
                return this.fronts;
            }
            set
            {
                this.fronts = value;
            }
        }

        public BindingList<FiringSystemModule> Modules { get { return this.modules; } }

        public ZalraLix.Graphics.FWEnvironment Environment { get { return environment; } set { environment = value; } }

        /// <summary>
        /// The first front in the list, or null while Fronts is empty.
        /// </summary>
        [XmlIgnore]
        public Front DefaultFront { get { return this.Fronts.Count == 0 ? null : this.Fronts[0]; } }

        [XmlIgnore]
        public string HumanReadableFilename
        {
            get
            {
                // With no path yet, the localized untitled text is shown instead of a file name.
                if (string.IsNullOrEmpty(FileName))
                    return this.untitled;
                return Path.GetFileName(FileName);
            }
        }

        [XmlIgnore]
        public string HumanReadableFilenameWithoutExtension
        {
            get
            {
                if (string.IsNullOrEmpty(FileName))
                    return this.untitled;
                return Path.GetFileNameWithoutExtension(FileName);
            }
        }

        [XmlIgnore]
        public float PlaybackPosition { get { return playbackPosition; }
            set
            {
                // NaN is rejected because SeekBy's clamping and the formatted time both compare
                // against this value.
                Contract.Requires(!float.IsNaN(value));
                this.playbackPosition = value;
                if (this.otherPropertyChanged != null)
                    this.otherPropertyChanged();
            }
        }

        [XmlIgnore]
        public string PlaybackPosition_NicelyFormatted
        {
            get
            {
                string format = string.Empty;
                // Below one hour only minutes are shown: 75.5 s gives "01:15,500", while 3725.25 s
                // gives "01:02:05,250". Negative positions are clamped to 0 before formatting.
                if (playbackPosition < 3600)
                    format = "mm:ss\\,fff";
                else
                    format = "HH:mm:ss\\,fff";

                return new DateTime(TimeSpan.FromSeconds(Math.Max(0, playbackPosition)).Ticks).ToString(format);
            }
        }

        /// <summary>
        /// Like PlaybackPosition, a change raises OtherPropertyChanged so bound views refresh.
        /// </summary>
        [XmlIgnore]
        public bool IsPlaying { get { return isplaying; } set { isplaying = value; if (this.otherPropertyChanged != null) this.otherPropertyChanged(); } }

        [XmlIgnore]
        public TimelineSnapping Snapping { get { return snapping; } set { snapping = value; } }

        public ChoreographyExportSettings ExportSettings
        {
            get
            {
                return exportSettings;
            }
            set
            {
                exportSettings = value;
            }
        }

        /// <summary>
        /// Unlike the plain constructor, adds one front (named "A") and aligns the 2D background by
        /// height.
        /// </summary>
        public static Choreography CreateDefault()
        {
            Choreography ret = new Choreography();
            InitDefaultFronts(ret);
            ret.Environment.Bg2DPositioningMode = ZalraLix.Graphics.FWEnvironment.Bg2DPositioningModeEnum.AlignHeight;
            return ret;
        }

        public static void InitDefaultFronts(Choreography chore)
        {
            chore.Fronts.Add(CreateDefaultFront(chore.Fronts));
        }

        /// <summary>
        /// Picks the first letter A–Z that no existing front uses as its name: with fronts A and B
        /// the new one is C. If all 26 are taken, FirstOrDefault yields null and the name falls
        /// back to "A".
        /// </summary>
        public static Front CreateDefaultFront(BindingList<Front> existingFronts)
        {
            string name = Enumerable.Range('A', 26).Select(a => ((char)a).ToString()).FirstOrDefault(l => !existingFronts.Any(a => a.Name == l));
            if (ExtensionMethodsShared.IsNullOrEmpty(name))
                name = "A";

            Front ret = new Front();
            ret.Name = name;

            return ret;
        }

        /// <summary>
        /// Besides the base handlers, drops the view state's change-notifier handlers and every
        /// OtherPropertyChanged subscriber.
        /// </summary>
        internal override void ResetPlaybackHandlers()
        {
            base.ResetPlaybackHandlers();
            this.ChViewstate.ClearChangeNotifierHandlers();
            this.otherPropertyChanged = null;
        }

        /// <summary>
        /// Stops each top-level cue that is still performing before the base class finishes
        /// stopping.
        /// </summary>
        protected override void OnStopPerform()
        {
            foreach (Cue cue in this.Items)
            {
                if (cue.IsPerforming)
                    cue.StopPerform();
            }
            base.OnStopPerform();
        }




        /// <summary>
        /// Detects one of three layouts. A header match means encrypted data, which is decrypted
        /// and deserialized. Text starting with "&lt;Choreography " is the old format: a notice is
        /// shown and null is returned. Anything else is loaded as a plain file. After loading,
        /// effect IDs and music files are checked, with dialogs only when loadMissingMusicFiles is
        /// true.
        /// </summary>
        internal static Choreography LoadChoreography(ZalraLix.Effects.IEffectLibrary effects, string file, bool loadMissingMusicFiles)
        {
            Choreography ret;
            byte[] key;

            bool encrypted = false;
            bool isoldformat = false;
            using (FileStream ifs = File.OpenRead(file))
            {
                try
                {
                    byte[] data = new byte[4];
                    for (int i = 0; i < 4; i++)
                    {
                        // ReadByte returns -1 at the end of the stream, and the checked cast of -1
                        // to byte throws OverflowException. A file shorter than 4 bytes therefore
                        // reaches the catch and is treated as not encrypted.
                        data[i] = checked((byte)ifs.ReadByte());
                    }
                    if (SlimEngine.SlimUtility.ArrayEquals(fileHeader, data))
                        encrypted = true;
                    else
                    {
                        // Rewinds so the text check reads the whole file from its first byte.
                        ifs.Seek(0, SeekOrigin.Begin);
                        using (StreamReader sr = new StreamReader(ifs))
                        {
                            string all = sr.ReadToEnd();
                            if (all.StartsWith("<Choreography "))
                                isoldformat = true;
                        }
                    }
                }
                catch //Not even 4 chars inside => not encrypted
                {
                    encrypted = false;
                }
            }
            if (encrypted)
            {
                // The file is read again in full, and everything after the 4 header bytes is the
                // encrypted payload; a header-only file throws.
                byte[] all = File.ReadAllBytes(file);
                key = new byte[all.Length - 4];
                Array.Copy(all, 4, key, 0, key.Length);
                if (key.Length == 0)
                    throw new InvalidOperationException("empty file");

                key = SerializeHelper.Decrypt(key, Choreography.preshared_key, Choreography.preshared_iv);

                using (MemoryStream ms = new MemoryStream(key))
                {
                    ret = SerializeHelper.LoadFromStream<Choreography>(ms, effects, false, file);
                }
            }
            else if (isoldformat)
            {
                OldFormatNotice.Show(file);
                return null;
            }
            else
                ret = SerializeHelper.LoadFromFile<Choreography>(file, effects, false);


            ret.OriginalFilename = file;
            // The same flag gates the version check and every dialog below, so
            // HasChangesSinceFile, which passes false, loads silently.
            if (loadMissingMusicFiles)
                GlobalSettings.CheckVersionMismatch(ret);


            if (ret != null)
            {
                // Collects every effect ID used in the show, handles each distinct ID once, skips
                // null IDs, and joins the ones missing from the library with newlines for a single
                // warning.
                List<EffectIdentifier> ids = new List<EffectIdentifier>();
                ret.GetAllUsedFireworkIDs(ids);

                List<EffectIdentifier> uniqueIDs = new List<EffectIdentifier>();
                string missingstr = string.Empty;
                foreach (EffectIdentifier id in ids)
                {
                    if (!uniqueIDs.Contains(id))
                    {
                        uniqueIDs.Add(id);
                        if (id != null)
                        {
                            if (!effects.IDExists(id))
                                missingstr += id + System.Environment.NewLine;
                        }
                    }
                }

                if (missingstr != string.Empty)
                {
                    if (loadMissingMusicFiles)
                        Dialogs.ShowWarning(L.Loc("ZALRALIX_NATIVE_STRING_459") + GlobalSettings.GetInstance().GetLibraryPathList() + System.Environment.NewLine + System.Environment.NewLine + missingstr, null);
                }



                // A music file not found at its stored path is retried relative to the show file's
                // folder. Only if it is still missing, or failed to load, is an error shown.
                foreach (MusicCue musicCue in ret.GetAllElements<MusicCue>())
                {
                    if (musicCue.fileNotFound)
						musicCue.ReloadMusic(Path.GetDirectoryName(file));

                    if (musicCue.fileNotFound && loadMissingMusicFiles)
                        Dialogs.ShowError(L.Get("ZALRALIX_NATIVE_STRING_453", string.Empty) + musicCue.MusicFileName);
                    else if (musicCue.loadError)
                    {
                        if (loadMissingMusicFiles)
                            Dialogs.ShowError(L.Get("ZALRALIX_NATIVE_STRING_438", string.Empty) + musicCue.MusicFileName);
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Order matters: front references are turned into IDs and the spec's type is copied into
        /// SpecType before the base class serializes, so both survive the round trip.
        /// </summary>
        public override void BeforeSerialized(SerializationArgs arguments)
        {
            this.NormalizeIDs();

            this.SpecType = this.Spec.T;

            base.BeforeSerialized(arguments);
        }

        /// <summary>
        /// Serializes to memory first and only then creates the file. An exception during
        /// serialization therefore happens before the existing file is opened and truncated.
        /// </summary>
        public void SaveToFile()
        {
            if (string.IsNullOrEmpty(this.filename))
                throw new InvalidOperationException("this.filename==null");

            using (MemoryStream ms = new MemoryStream())
            {
                this.WriteToStream(ms);

                using (FileStream fs = new FileStream(this.filename, FileMode.Create))
                {
                    ms.WriteTo(fs);
                }
            }
        }

        /// <summary>
        /// Writes the header followed by the encrypted payload, the layout that the encrypted
        /// branch of LoadChoreography reads back.
        /// </summary>
        public void WriteToStream(Stream fs)
        {
            fs.Write(fileHeader, 0, fileHeader.Length);

            SerializeHelper.SavetoStreamE(this, fs, Choreography.preshared_key, Choreography.preshared_iv);
        }

        /// <summary>
        /// Reloads the saved file silently, re-serializes both it and this show, and compares the
        /// bytes. A missing or old-format file counts as changed. The current zoom setting is
        /// copied onto the reloaded copy so that zooming alone never counts as a change.
        /// </summary>
        internal bool HasChangesSinceFile(string file, FireworkEffectLibrary effectLib)
        {
            if (!File.Exists(file))
                return true;

            Choreography ch2 = Choreography.LoadChoreography(effectLib, file, false);
            if (ch2 == null)
                return true;
            byte[] lhs;
            using (MemoryStream ms = new MemoryStream(10000))
            {
                ch2.ChViewstate.ZoomTrackbarSetting = ChViewstate.ZoomTrackbarSetting;
                ch2.WriteToStream(ms);
                lhs = ms.ToArray();
                ms.Seek(0, SeekOrigin.Begin);
            }


            using (MemoryStream ms = new MemoryStream(lhs.Length))
            {
                this.WriteToStream(ms);
                ms.Seek(0, SeekOrigin.Begin);
                return !SlimEngine.SlimUtility.ArrayEquals(ms.ToArray(), lhs);
            }
        }

        /// <summary>
        /// Typed wrapper that fills a new list through the base GetAllElements.
        /// </summary>
        public IEnumerable<T1> GetAllElements<T1>() where T1 : Cue
        {
            List<T1> ret = new List<T1>();
            this.GetAllElements(ret);
            return ret;
        }

        /// <summary>
        /// Fronts are renumbered 1..n in list order. Each front element stores its front's ID, or
        /// -1 when it has none, and each module's ID list is rebuilt from its references. Example:
        /// with fronts [A, B, C], an element on B gets FrontID 2.
        /// </summary>
        private void NormalizeIDs()
        {
            int nextID = 1;
            foreach (Front front in this.Fronts)
                front.ID = nextID++;

            foreach (IFrontElement elem in GetAllFrontElements())
            {
                if (elem.Front == null)
                    elem.FrontID = -1;
                else
                    elem.FrontID = elem.Front.ID;
            }

            foreach (FiringSystemModule mod in modules)
            {
                mod.ConnectedFrontIDs.Clear();
                mod.ConnectedFrontIDs.AddRange(mod.ConnectedFronts.Select(a => a.ID));
            }
        }

        /// <summary>
        /// Order matters: at least one front must exist before IDs are resolved into references.
        /// Shows with no version or one below 2.0 switch to free-moving view. A missing environment
        /// is created before restoring its world. The spec is rebuilt from SpecType, and null
        /// overrides become Override.None.
        /// </summary>
        void IMySerializable.OnDeserialized(DeserializationArgs a)
        {
            if (this.Fronts == null || this.Fronts.Count == 0)
                Choreography.InitDefaultFronts(this);

            DeserializeConnectFronts();

            if (AuthorSoftwareVersion == null || AuthorSoftwareVersion.IsLowerThan(2, 0))
                this.ChViewstate.Mode = ChoreographyViewMode.FreeMoving;

            if (Environment == null)
                Environment = new ZalraLix.Graphics.FWEnvironment();
            Environment.RestoreWorldAfterDeserialize(a);

            this.Spec = Specification.Create(SpecType);

            foreach (ZalraLix.Choreography_Data_Model.ICueWithFirework cue3 in this.GetAllElements<Cue>().OfType<ZalraLix.Choreography_Data_Model.ICueWithFirework>().ToList())
            {
                if (cue3.Ovr == null)
                    cue3.Ovr = Override.None;
            }

            // Reattaches the view-state handler and snapping, which the constructor set up but
            // deserialization does not.
            InitializeHandlers();

            base.OnDeserialized(a);
        }

        /// <summary>
        /// Subscribes so that when the view state's selection changes, the selected cue gets
        /// OnViewStateChanged. Also replaces Snapping with a new instance bound to this show.
        /// </summary>
        private void InitializeHandlers()
        {
            this.ChViewstate.AddChangeHandler(delegate(CueList obj)
            {
                Cue ch = obj.Single();
                if (ch != null)
                    ch.OnViewStateChanged(this);
            }
            );

            Snapping = new TimelineSnapping(this);
        }

        /// <summary>
        /// A cue that changes while held by the view state's change notifier is told about it as
        /// well, before the base handling.
        /// </summary>
        protected override void OnAnyCueChanged(Cue cue)
        {
            if (cue != null && this.ChViewstate.changeNotifier.Contains(cue))
                cue.OnViewStateChanged(this);
            base.OnAnyCueChanged(cue);
        }

        #region IFileSerializable

        public string FileTypeDescription { get { return "ZALRALIX_NATIVE_STRING_34"; } }

        public string Extension { get { return "chfw"; } }
        #endregion

        /// <summary>
        /// Gathers all front elements and adds each AutoSequence's Start and End markers to the
        /// list, so NormalizeIDs and DeserializeConnectFronts treat the markers like any other
        /// front element.
        /// </summary>
        private IList<IFrontElement> GetAllFrontElements()
        {
            List<IFrontElement> ret = new List<IFrontElement>();
            this.GetAllElements(ret);

            List<AutoSequence> autoseqs = new List<AutoSequence>();
            this.GetAllElements(autoseqs);
            foreach (AutoSequence autoseq in autoseqs)
            {
                ret.Add(autoseq.Start);
                ret.Add(autoseq.End);
            }
            return ret;
        }

        /// <summary>
        /// AutoSequence start and end markers first take the sequence's FrontID if they have none
        /// of their own. Then every element's ID is resolved to a front, with unknown IDs giving
        /// null. Each module's list is rebuilt in the order of its stored IDs.
        /// </summary>
        private void DeserializeConnectFronts()
        {
            IEnumerable<AutoSequence> autoseqs = this.GetAllElements<AutoSequence>();
            foreach (AutoSequence autoseq in autoseqs)
            {
                autoseq.Start.SetFrontIdIfUnset(autoseq.FrontID);
                autoseq.End.SetFrontIdIfUnset(autoseq.FrontID);
            }

            foreach (IFrontElement elem in GetAllFrontElements())
            {
                elem.Front = FindFrontByID(elem.FrontID);
            }

            foreach (FiringSystemModule mod in modules)
            {
                mod.InitLists();
                mod.ConnectedFronts.Clear();
                mod.ConnectedFronts.AddRange(mod.ConnectedFrontIDs.Select(a => FindFrontByID(a)).ToList());
            }
        }

        /// <summary>
        /// Linear search through Fronts; -1, and any ID that matches no front, return null.
        /// </summary>
        private ZalraLix.Choreography_Data_Model.Front FindFrontByID(int id)
        {
            if (id == -1)
                return null;
            foreach (Front front in this.Fronts)
            {
                if (front.ID == id)
                    return front;
            }
            return null;
        }

        /// <summary>
        /// Adds 2 to the duration computed by the base class; for example, 120 becomes 122.
        /// </summary>
        protected override void UpdateDuration()
        {
            base.UpdateDuration();
            this.Duration += 2;
        }

        public MyVersion AuthorSoftwareVersion
        {
            get
            {
                return authorSoftwareVersion;
            }
            set
            {
                authorSoftwareVersion = value;
            }
        }

        /// <summary>
        /// Only top-level Items are visited; each cue holding a firework is asked to update.
        /// </summary>
        internal void UpdateFireworkCues()
        {
            foreach (Cue cue in this.Items)
            {
                ZalraLix.Choreography_Data_Model.ICueWithFirework cuewfw = cue as ZalraLix.Choreography_Data_Model.ICueWithFirework;
                if (cuewfw != null)
                    cuewfw.Update();
            }
        }

        [XmlIgnore]
        public Hash16Byte MD5Hash
        {
            get
            {
                return md5Hash;
            }
            set
            {
                md5Hash = value;
            }
        }

        /// <summary>
        /// True when the cue is on the same track and the range's end lies inside it, its start
        /// lies inside it, or it encloses the cue. Bounds are inclusive, so ranges 10–15 and 15–20
        /// count as overlapping.
        /// </summary>
        private static bool Overlaps(CueViewstate v, float rangeStart, float rangeEnd, Cue cue)
        {
            if (v.TrackNr == cue.ViewState.TrackNr && ((rangeEnd >= cue.StartTime && rangeEnd <= cue.EndTime) || ((rangeStart <= cue.EndTime && rangeStart >= cue.StartTime)) ||
                (rangeStart <= cue.StartTime && rangeEnd >= cue.EndTime)))
                return true;
            return false;
        }

        /// <summary>
        /// Returns the top-level cues, other than theCue itself, whose time span overlaps theCue's
        /// on the track held by v.
        /// </summary>
        internal IList<Cue> GetOverlappingCues(Cue theCue, CueViewstate v)
        {
            List<Cue> ret = new List<Cue>();
            foreach (Cue cue in this.Items)
            {
                if (!ReferenceEquals(cue, theCue))
                {
                    if (Overlaps(v, theCue.StartTime, theCue.EndTime, cue))
                        ret.Add(cue);
                }
            }
            return ret;
        }

        /// <summary>
        /// The clicked cue is moved to the front so that it decides the track shift. Every moving
        /// cue gets a cloned view state with the new Y, and the clone is assigned back through the
        /// ViewState setter. In Tracks mode the shift is the target track minus the clicked cue's
        /// track. It is clamped so the lowest moving track stays at 0 or above: with the lowest at
        /// 2, a shift of -3 becomes -2. In other modes the shift stays 0.
        /// </summary>
        internal void ReorderTracks(IEnumerable<Cue> movingCues, Cue clickedOn, int newY, int prevTrackNr)
        {
            int deltaXTrackNr = 0;

            List<Cue> newOrder = movingCues.ToList();

            newOrder.Remove(clickedOn);
            newOrder.Insert(0, clickedOn);

            int globalminx = movingCues.Min(a => a.ViewState.TrackNr);
            foreach (SmartEnumerable<Cue>.Entry entry in ExtensionMethodsShared.ToSmartEnumerable(newOrder))
            {
                Cue cue = entry.Value;
                CueViewstate x = cue.ViewState.Clone();

                x.YCoordinate = newY;

                if (entry.IsFirst)
                {
                    if (ChViewstate.Mode == ChoreographyViewMode.Tracks)
                    {
                        int traw = ChViewstate.GetTrackNr(prevTrackNr);
                        deltaXTrackNr = traw - x.TrackNr;
                        deltaXTrackNr = Math.Max(deltaXTrackNr, 0 - globalminx);
                    }
                    else
                        x.TrackNr = cue.ViewState.TrackNr;
                }

                x.TrackNr += deltaXTrackNr;

                cue.ViewState = x;
            }
        }

        /// <summary>
        /// Highest track number used by a top-level cue; 0 when there are none.
        /// </summary>
        internal int GetMaxTrackNr()
        {
            int ret = 0;
            foreach (Cue cue in this.Items)
                ret = Math.Max(cue.ViewState.TrackNr, ret);
            return ret;
        }

        /// <summary>
        /// Returns the lowest track in 0..9999 that no top-level cue uses (tracks 0, 1 and 3 give
        /// 2), or -1 if all are taken.
        /// </summary>
        internal int FindFreeTrackNr()
        {
            IEnumerable<int> tracksInUse = this.Items.Select(a => a.ViewState.TrackNr).Distinct();
            for (int i = 0; i < 10000; i++)
            {
                if (!tracksInUse.Contains(i))
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Searches all elements of the given type, not just top-level Items, and keeps those
        /// playing at the position.
        /// </summary>
        internal IList<CueType> GetCuesPlayingAt<CueType>(float playbackPosition) where CueType : Cue
        {
            List<CueType> ret = new List<CueType>();
            List<CueType> all = new List<CueType>();
            this.GetAllElements(all);

            foreach (CueType cue in all)
            {
                if (cue.IsPlayingAt(playbackPosition))
                    ret.Add(cue);
            }
            return ret;
        }

        /// <summary>
        /// Only in Tracks mode: sets the start time, then tries tracks 0, 1, 2, … until the cue
        /// overlaps nothing on that track.
        /// </summary>
        internal void AssignFreeTrack(float timePos, Cue cue)
        {
            if (ChViewstate.Mode != ZalraLix.Choreography_Data_Model.ChoreographyViewMode.Tracks)
                return;

            cue.StartTime = timePos;
            CueViewstate v = cue.ViewState;
            v.TrackNr = 0;
            while (GetOverlappingCues(cue, v).Count > 0)
                v.TrackNr++;
            cue.ViewState = v;
        }

        /// <summary>
        /// New cues are first clamped to the spec's maximum length and then quantized. They are
        /// selected if their view state asks for it, and only then passed to the base class.
        /// </summary>
        protected override void OnItemAdded(Cue cue)
        {
            if (cue.StartTime > Spec.MaxLength)
                cue.StartTime = Spec.MaxLength;
            cue.StartTime = SnapStartTime(cue.StartTime, cue, new Cue[0]);

            if (cue.ViewState.SelectAfterAdding)
                ChViewstate.changeNotifier.SetCue(cue);

            base.OnItemAdded(cue);
        }

        /// <summary>
        /// The cue is dropped from the view state's change notifier before removal, and OnDeleted
        /// runs only after the base class has removed it.
        /// </summary>
        protected override void OnItemRemoved(Cue cue, bool delayUpdateDuration)
        {
            this.ChViewstate.changeNotifier.RemoveCue(cue);

            base.OnItemRemoved(cue, delayUpdateDuration);
            cue.OnDeleted();
        }

        /// <summary>
        /// Moves the playhead by the change and clamps it to 0..EndTime. Assigning PlaybackPosition
        /// raises OtherPropertyChanged.
        /// </summary>
        internal void SeekBy(float change)
        {
            float veccrsr = PlaybackPosition + change;
            if (veccrsr < 0)
                veccrsr = 0;
            else if (veccrsr > EndTime)
                veccrsr = EndTime;
            PlaybackPosition = veccrsr;
        }

        /// <summary>
        /// Fills the stack with the ancestors of cue, from this show at the bottom to its direct
        /// parent on top; the cue itself is not pushed. If the cue is not found, the stack ends up
        /// empty.
        /// </summary>
        internal void GetPathToCue(Cue cue, out Stack<Cue> stack)
        {
            stack = new Stack<Cue>();
            GetParentsImpl(this, cue, stack);
        }

        /// <summary>
        /// Depth-first: pushes the current node, searches its children recursively, and pops it
        /// again if the target is not below it.
        /// </summary>
        private static bool GetParentsImpl(Cue now, Cue cue, Stack<Cue> stack)
        {
            stack.Push(now);
            IList<Cue> children = now.GetChildren();
            foreach (Cue c in children)
            {
                if (ReferenceEquals(c, cue))
                    return true;
                else if (GetParentsImpl(c, cue, stack))
                    return true;
            }
            stack.Pop();
            return false;
        }

        /// <summary>
        /// Returns the value quantized by the export settings' position quantizer.
        /// </summary>
        internal float SnapStartTime(float val, Cue movingCue, IEnumerable<Cue> cuesToDrag)
        {
            float newstart = this.ExportSettings.QuantizePosition().Apply(val);
            return newstart;
        }

        /// <summary>
        /// Moves a dragged start time onto the start or end of a cue that is not being dragged
        /// when it, or the dragged cue's end, comes within 0.1 s of it.
        /// </summary>
        internal float SnapToNeighbors(float val, Cue movingCue, IEnumerable<Cue> cuesToDrag)
        {
            // Strict comparison keeps the nearest edge. If the dragged end snaps, the start
            // becomes that edge minus the duration: with a start of 4.95, a duration of 2 and a
            // neighbor starting at 7.02, the end is 0.07 away and the result is 5.02. The result
            // never goes below 0.
            const float snapRange = 0.1f;
            float best = val;
            float bestDistance = snapRange;
            foreach (Cue cue in this.Items)
            {
                if (ReferenceEquals(cue, movingCue) || cuesToDrag.Contains(cue))
                    continue;
                foreach (float edge in new float[] { cue.StartTime, cue.EndTime })
                {
                    if (Math.Abs(edge - val) < bestDistance)
                    {
                        bestDistance = Math.Abs(edge - val);
                        best = edge;
                    }
                    if (Math.Abs(edge - (val + movingCue.Duration)) < bestDistance)
                    {
                        bestDistance = Math.Abs(edge - (val + movingCue.Duration));
                        best = edge - movingCue.Duration;
                    }
                }
            }
            return Math.Max(0, best);
        }

        /// <summary>
        /// Clears the automatically given channels of all cues before they are given again; fixed
        /// assignments stay.
        /// </summary>
        internal void Reset_CueOutputNumber()
        {
            // Visits every nested cue, not just top-level Items.
            foreach (Cue cue in this.GetAllElements<Cue>())
                cue.FixChannelAssignment();
        }

        /// <summary>
        /// Returns a new list holding the music cues playing at the position.
        /// </summary>
        internal List<MusicCue> GetMusicPlayingAt(float playbackPosition)
        {
            return new List<MusicCue>(GetCuesPlayingAt<MusicCue>(playbackPosition));
        }

        /// <summary>
        /// Tells the views bound to the show to show it again.
        /// </summary>
        internal void Redraw()
        {
            if (this.otherPropertyChanged != null)
                this.otherPropertyChanged();
        }

        /// <summary>
        /// True when a music cue playing at the position has an important event within range of it.
        /// </summary>
        private bool HasMusicCueAround(float playbackPosition, float range)
        {
            IList<MusicCue> musicCues = GetCuesPlayingAt<MusicCue>(playbackPosition);
            return musicCues.Any(a => HasMusicCueAroundImpl(playbackPosition, range, a));
        }

        private static bool HasMusicCueAroundImpl(float playbackPosition, float range, MusicCue a)
        {
            MusicCue musicCue = a;
            return musicCue.GetImportantEventsLocal().Any(delegate(CueEvent cueEvent)
                                                          {
                                                              // Event times are local to the music cue, so the
                                                              // cue's start is added first: a cue at 10 s with an
                                                              // event at 3 s gives 13 s, which is within 0.1 of
                                                              // position 13.05.
                                                              return Math.Abs((cueEvent.StartTime + musicCue.StartTime) - playbackPosition) < range;
                                                          });
        }

        internal static void ShowMessage()
        {
            MessageBox.Show("ZALRALIX_NATIVE_STRING_401");
        }

        /// <summary>
        /// Collects all positioned elements, then keeps only mortars with a diameter above zero.
        /// </summary>
        internal Cue3DCollection GetCue3DElements()
        {
            Cue3DCollection dummy2 = new Cue3DCollection();
            Cue3DCollection ret = new Cue3DCollection();
            GetAllPositionedElements(dummy2, false);
            foreach (ICue3D cue3 in dummy2)
            {
                if (cue3.Type == Cue3DType.Mortar && cue3.MortarDiameter > 0)
                    ret.Add(cue3);
            }
            return ret;
        }

        /// <summary>
        /// Notifies BeforeSaving subscribers through the shared Fire helper.
        /// </summary>
        internal void RaiseBeforeSaving()
        {
            ExtensionMethodsShared.Fire(beforeSaving);
        }

        /// <summary>
        /// Builds the module type and constraints from the preset named in the export settings and
        /// passes the live Modules list.
        /// </summary>
        FiringSystemInformationToGUIAdapter AdapterHost.GetAdapter()
        {
            return new FiringSystemInformationToGUIAdapter(ModuleBase.CreateByName(this.ExportSettings.ConstraintsPreset), FiringSystemConstraints.FromPreset(this.ExportSettings.ConstraintsPreset), Modules);
        }
    }
}
