/*
 * Describes a scene's surroundings: sky mode, skybox folder, background image, ground, ambient
 * light and the 3D world. The world is stored by identifier for XML serialization and is looked up
 * in WorldRepository after loading. Setters of visible values raise Changed so listeners can
 * react. ResolveWorld falls back to CreateNoneWorld when the identifier is None, null or unknown.
 */
using System.IO;
using System.Xml.Serialization;
using System.Drawing;
using System;
namespace ZalraLix.Graphics {
/// <summary>
/// XmlInclude lets the serializer write and read a WorldIdentifier through WorldID, which is typed
/// as BaseIdentifier. Empty is one shared instance, so a change to it is seen everywhere it is
/// used. SkyboxFolderResolved needs a constructed GlobalSettings and ends in a backslash.
/// </summary>
[XmlInclude(typeof(ZalraLix.World.WorldIdentifier))]
 public class FWEnvironment { public static readonly FWEnvironment Empty = new FWEnvironment() { SkyMode = SkyEnum.None }; Bg2DPositioningModeEnum positioningMode; public Bg2DPositioningModeEnum Bg2DPositioningMode { get { return positioningMode; } set { positioningMode = value; NotifyChanged(); } } string skyboxFolder; public string SkyboxFolder { get { return skyboxFolder; } set { skyboxFolder = value; NotifyChanged(); } } public string SkyboxFolderResolved { get { return GUIExtensionMethods.EnsureEndsWith(Path.Combine(GlobalSettings.GetInstance().SkyboxesPath, SkyboxFolder), @"\"); } }
 /// <summary>
 /// Raised by the setters of positioning mode, skybox folder, sky mode, background image, ground
 /// and ambient light; the other properties change silently.
 /// </summary>
 public event Action Changed;
 void NotifyChanged() { if (Changed != null) Changed(); }
 ZalraLix.World.FWWorld world; [XmlIgnore] public ZalraLix.World.FWWorld World { get { return world; } set { world = value; } }
 SkyEnum skyMode = SkyEnum.Skybox;
 bool showGround = true; float ambientLight = 0.13f;
 /// <summary>
 /// Seeds clouds1 as the skybox folder and brightness 1; the SkyboxFolder setter fires Changed, but
 /// no handler can be attached yet at this point.
 /// </summary>
 public FWEnvironment() { World = new ZalraLix.World.FWWorld(); BackgroundImgScreenquadSize = SizeF.Empty; ZoomBgImageWithStandardCamera = true; SkyboxFolder = @"clouds1"; BackgroundBrightness = 1; }
 string backgroundImg; bool zoomBgImageWithStandardCamera; SizeF lastUsedScreenquadSize; SizeF backgroundImgScreenquadSize; float backgroundBrightness;
 [XmlIgnore] public SizeF LastUsedScreenquadSized_NotSerialized { get { return lastUsedScreenquadSize; } set { lastUsedScreenquadSize = value; } }
 BaseIdentifier worldId; public BaseIdentifier WorldID { get { return worldId; } set { worldId = value; } }
 public bool NeedsZAndAA { get { return World != null && World.Objects.Count > 0; } } public SkyEnum SkyMode { get { return skyMode; } set { skyMode = value; NotifyChanged(); } } public bool AnySkyActivated { get { return SkyMode != SkyEnum.None; } }
 public string BackgroundImg { get { return backgroundImg; } set { backgroundImg = value; NotifyChanged(); } } public bool ZoomBgImageWithStandardCamera { get { return zoomBgImageWithStandardCamera; } set { zoomBgImageWithStandardCamera = value; } } public SizeF BackgroundImgScreenquadSize { get { return backgroundImgScreenquadSize; } set { backgroundImgScreenquadSize = value; } }
 public bool ShowGround { get { return showGround; } set { showGround = value; NotifyChanged(); } }
 public float AmbientLight { get { return ambientLight; } set { ambientLight = value; NotifyChanged(); } }
 public float BackgroundBrightness { get { return backgroundBrightness; } set { backgroundBrightness = value; } }
 /// <summary>
 /// Reciprocal of brightness: brightness 0.5 reads as 2, and setting 4 makes brightness 0.25.
 /// Brightness 0 reads as 1, and setting 0 is ignored.
 /// </summary>
 [XmlIgnore] public float BackgroundBrightnessInverted { get { if (BackgroundBrightness == 0) { return 1; } else { return 1f / BackgroundBrightness; } } set { if (value != 0) { BackgroundBrightness = 1f / value; } } }
 /// <summary>
 /// CopySettingsTo writes showGround straight to the field, so the target raises Changed for sky
 /// mode and background image but not for ground. ResolveWorld turns the None identifier into null
 /// and replaces a world that cannot be found with an empty world that still carries the unknown
 /// identifier.
 /// </summary>
 internal void CopySettingsTo(FWEnvironment target) { target.SkyMode = SkyMode; target.showGround = ShowGround; target.BackgroundImg = BackgroundImg; } public enum SkyEnum { SingleImage, Skybox, None } public enum Bg2DPositioningModeEnum { [ZalraLix.UI.Ld("Bg_Fill")]Fill, [ZalraLix.UI.Ld("Bg_AlignHeight")]AlignHeight } internal virtual void RestoreWorldAfterDeserialize(DeserializationArgs args) { SetWorldIdentifier(WorldID); } internal void SetWorldIdentifier(BaseIdentifier a) { WorldID = a; ResolveWorld(); } internal void ResolveWorld() { if (WorldID != null && WorldID.Equals(ZalraLix.World.WorldIdentifier.None)) { WorldID = null; } if (WorldID == null) { World = ZalraLix.World.FWWorld.CreateNoneWorld(); } else { ZalraLix.World.FWWorld found = WorldRepository.GetInstance().Find(WorldID); if (found == null) { World = ZalraLix.World.FWWorld.CreateNoneWorld(); World.Identifier = (ZalraLix.World.WorldIdentifier) WorldID; } else { World = found; } } } internal static FWEnvironment CreateDefaultEnvironment() { var env = new FWEnvironment(); env.ZoomBgImageWithStandardCamera = false; return env; }
 /// <summary>
 /// Looks the world up again by its identifier, so that a world saved in the world editor in the
 /// meantime is the one shown.
 /// </summary>
 internal void Reset() { ResolveWorld(); } } // class
} // ns
