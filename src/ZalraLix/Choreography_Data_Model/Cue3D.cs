/*
 * Declares enums for box assignment, view mode and cue kind, plus contracts for a cue placed in
 * 3D: its front, mortar geometry, environment-height flags, attached firework effect and per-cue
 * overrides.
 */
using System;
using SlimDX;
using ZalraLix.Effects;
using ZalraLix.Graphics;
using ZalraLix.UI;

namespace ZalraLix.Choreography_Data_Model
{
    public enum BoxAssignmentModeEnum
    {
        /// <summary>
        /// Each Ld key follows the EnumName_Member pattern.
        /// </summary>
        [Ld("BoxAssignmentModeEnum_AnyNearbyBoxes")]
        AnyNearby = 0,
        [Ld("BoxAssignmentModeEnum_OnlySpecificFronts")]
        OnlySpecific = 1,
    }

    public enum ChoreographyViewMode
    {
        FreeMoving = 0,
        Tracks = 1,
    }

    public enum Cue3DType
    {
        Mortar = 0,
        SequenceMarker = 1,
    }

    /// <summary>
    /// Because ICue3D extends IGraphicsObject, an implementer must also supply a settable Position
    /// and a Radius.
    /// </summary>
    public interface ICue3D : IGraphicsObject, IAngled
    {
        Cue3DType Type { get; }
        Front Front { get; set; }
        /// <summary>
        /// DelayUpdate is write-only, so the interface gives no way to read it back.
        /// </summary>
        bool DelayUpdate { set; }
        bool CanUserEdit { get; }
        /// <summary>
        /// Environment height is flagged separately for firing and for the GUI, so the two can
        /// differ.
        /// </summary>
        bool AddEnvironmentHeightForFiring { get; }
        bool AddEnvironmentHeightInGUI { get; }
        float UserDefinedHeight { get; }
        Matrix MortarRotationMatrix { get; }
        Vector3 TransformedPosition { get; }
        float MortarDiameter { get; }
    }

    public interface ICueWithFirework : IMySerializable
    {
        /// <summary>
        /// The handler receives the cue itself, so one handler can serve many cues.
        /// </summary>
        event Action<ICueWithFirework> EffectIDChanged;

        EffectIdentifier Model { get; set; }

        Override Ovr { get; set; }

        [Context("MetadataOvr")]
        [EffectMetadataOverridePerCueControl.Attribute]
        [LocDisplayName("Change Metadata for this Cue")]
        MetadataOverridePerCue MetadataOvr { get; set; }

        void Update();
    }

    public interface IFrontElement
    {
        int FrontID { get; set; }
        Front Front { get; set; }
        /// <summary>
        /// FrontChanged carries no arguments, so a handler must read FrontID or Front from the
        /// object it subscribed to.
        /// </summary>
        event System.Action FrontChanged;
    }

    public interface IObjectInSpace
    {
        Vector3 AbsolutePosition { get; set; }
    }
}
