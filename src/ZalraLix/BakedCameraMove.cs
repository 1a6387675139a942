/*
 * Camera move played back from a list of recorded keyframes sampled at a fixed frame rate, with a
 * fixed vertical field of view. ImportFromFile fills the keyframes from a file through
 * CameraImporter and derives the duration from the frame count. During playback, ApplyBlended
 * picks the keyframe nearest the requested time and hands its position and look target to the
 * scene renderer's camera binding.
 */
namespace ZalraLix
{
    using SlimDX;
    using SlimEngine;
    using SlimEngineAssimp;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows.Forms;
    using ZalraLix.UI.GenericUI;
    using ZalraLix.UI;

    using ZalraLix.Graphics;
    using SlimDX.Direct3D9;

    public class BakedCameraMove : CameraMoveBase
    {
        List<BakedCameraMoveKeyframe> keyframes;
        public List<BakedCameraMoveKeyframe> Keyframes
        {
            get
            {
                return keyframes;
            }
            set
            {
                keyframes = value;
            }
        }
        double verticalFov;
        public double VerticalFov
        {
            get
            {
                return verticalFov;
            }
            set
            {
                this.verticalFov = value;
            }
        }

        double fps;
        public double Fps
        {
            get
            {
                return fps;
            }
            set
            {
                fps = value;
            }
        }

        /// <summary>
        /// Leaves Keyframes null, so it must be assigned before ApplyBlended.
        /// </summary>
        public BakedCameraMove()
        {
        }

        public BakedCameraMove(double fps, double verticalFov)
        {
            Keyframes = new List<BakedCameraMoveKeyframe>();
            this.Fps = fps;
            this.VerticalFov = verticalFov;
        }

        internal override void ApplyBlended(SceneRenderer2 gEngine, float time, CameraMoveBase next)
        {
            // Picks the nearest frame: at 25 fps, time 2.03 gives 50.75, which rounds to 51.
            // Math.Round rounds halves to even, so 12.5 becomes 12. Indices out of range clamp to
            // the first or last keyframe.
            int keyframeNumber = (int)Math.Round(time * Fps);
            if (keyframeNumber < 0) { keyframeNumber = 0; }
            if (keyframeNumber >= Keyframes.Count) { keyframeNumber = Keyframes.Count - 1; }

            var kf = Keyframes[keyframeNumber];
            // Rotating the local +Z axis by the keyframe rotation gives the view direction, and
            // the target sits one step along it from the position.
            Vector3 vec = new Vector3(0, 0, 1);
            vec = Vector3.Transform(vec, kf.Rotation).TakeXYZ();
            Vector3 target = kf.Position + vec;
            gEngine.cameraBinding.AddSegment(kf.Position, target, (float)VerticalFov);
        }

        public override string GenericName
        {
            get { return L.Loc("generic_baked_camera_move"); }
        }

        internal static BakedCameraMove ImportFromFile(string path)
        {
            List<Vector3> list = new List<Vector3>();
            List<Quaternion> rotations = new List<Quaternion>();
            double fov;
            double fps;
            float duration;

            // The importer fills positions and rotations side by side; entry i of each forms
            // keyframe i.
            var importres = CameraImporter.Import(path, list, rotations, out fov, out fps, out duration);
            if (importres == CameraImporter.ImportResultCode.OK)
            {
                BakedCameraMove cameraMove = new BakedCameraMove(fps, fov);
                for (int i = 0; i < list.Count; i++)
                {
                    cameraMove.Keyframes.Add(new BakedCameraMoveKeyframe() { Position = list[i], Rotation = rotations[i] });
                }
                // Duration is the frame count over fps, so 250 frames at 25 fps give 10 s. The
                // message also shows the importer's own duration and the fov converted from
                // radians to degrees.
                cameraMove.Duration = (float)(cameraMove.Keyframes.Count / fps);
                MessageBox.Show("Imported f = " + fps.ToString("0.00") + ", dt = " + cameraMove.Duration.ToString("0.00") + ", #kf = " + cameraMove.Keyframes.Count
                    + ", fov = " + MyMath.RadToDegree((float)fov).ToString("0.00") + "°, duration=" + duration.ToString("0.00"));
                return cameraMove;
            }
            else
            {
                // On failure, shows a dialog and returns null to the caller.
                Dialogs.Box("was_unable_to_import_spline", null);
                return null;
            }
        }
    }

    public class BakedCameraMoveKeyframe
    {
        Quaternion rotation;
        public Quaternion Rotation
        {
            get
            {
                return rotation;
            }
            set
            {
                rotation = value;
            }
        }
        Vector3 pos;
        public Vector3 Position
        {
            get
            {
                return pos;
            }
            set
            {
                pos = value;
            }
        }

    }
}
