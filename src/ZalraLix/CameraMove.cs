/*
 * Moves the camera over a set time toward a target camera, as a cue with an adjustable duration.
 * During playback, ApplyBlended receives the time since this move started and the move after it.
 * If that next move is another CameraMove whose End has a matching mode and the time is still
 * inside the duration, it activates a camera that Interpolate derives from both End cameras.
 * Otherwise it activates this End directly.
 */
using System;
using ZalraLix.Camera_System;
using System.Xml.Serialization;
using SlimDX;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;

namespace ZalraLix
{
    /// <summary>
    /// This class moves the camera in an interpolated manner between two camera positions during a specified amount
    /// of time.
    /// </summary>
    public class CameraMove : CameraMoveBase
    {
        float duration;
        Camera end;

        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public CameraMove()
        {
            End = new StandardCamera();
            MoveDuration = 3;
        }

        public Camera End
        {
            get { return end; }
            set { end = value; }
        }

        public float MoveDuration
        {
            get { return duration; }
            // Writes both the field and the inherited Duration, so the cue's span matches the
            // interpolation span.
            set { duration = value; Duration = value; }
        }

        [XmlIgnore]
        public override bool CanChangeDuration { get { return true; } }

        public override string GenericName
        {
            get { return L.Get("Camera move", String.Empty); }
        }

        public override void SetFireDuration(float duration, int widthInPixels)
        {
            MoveDuration = duration;
        }

        public override float GetFireDuration()
        {
            return MoveDuration;
        }

        internal override void ApplyBlended(global::SceneRenderer2 gH, float time, CameraMoveBase next)
        {
            CameraMove nextCameraMove = next as CameraMove;

            // A next move that is not a CameraMove falls back to this one, which the check below
            // turns into a plain End activation.
            if (nextCameraMove == null)
                nextCameraMove = this;

            // Past the duration, with no distinct next move, or with a mode mismatch, the camera
            // snaps to End with no blending.
            if (time > MoveDuration || nextCameraMove == null || nextCameraMove == this ||
                !nextCameraMove.End.ModeEquals(End))
            {
                End.Activate(gH.cameraBinding);
                return;
            }

            Contract.Requires(nextCameraMove != null);
            Contract.Requires(nextCameraMove.End != null);
            Contract.Requires(End != null);


            float m = MoveDuration;

            // A NaN duration passes the time check above, because comparisons with NaN are false,
            // so it is replaced to keep the fraction finite.
            if (float.IsNaN(m))
                m = 0.001f;

            // The fraction is time over duration: with a duration of 3 and a time of 1.5 it is
            // 0.5.
            Camera c = nextCameraMove.End.Interpolate(End, time / (m));
            c.Activate(gH.cameraBinding);
        }
    }
}
