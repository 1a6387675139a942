/*
 * Reads a camera path from a scene file through Assimp, converted to left-handed coordinates, and
 * appends per-frame positions and rotations to lists the caller supplies. If the scene has
 * animations, the first channel of the first animation supplies the keys and names the camera
 * whose field of view is read. Otherwise a single pose is taken from the chosen camera's node
 * transform. Vertical field of view, frame rate and a scaling factor come back through out
 * parameters, and every position ends up multiplied by that scaling. Assimp and out-of-range index
 * exceptions become an UnknownError result instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assimp;
using SlimDX;
using System.Windows.Forms;

namespace SlimEngineAssimp
{
    public class CameraImporter
    {

        /// <summary>
        /// The lists are only appended to, never cleared, so the caller controls what they hold
        /// beforehand.
        /// </summary>
        public static ImportResultCode Import(string fn, List<SlimDX.Vector3> positions, List<SlimDX.Quaternion> quaternions, out double verticalFov, out double fps, out float scaling)
        {
            verticalFov = 0;
            fps = 0;
            scaling = 0;



            try
            {
                using (AssimpImporter importer = new AssimpImporter())
                {
                    Assimp.Scene scene = importer.ImportFile(fn, Assimp.PostProcessSteps.MakeLeftHanded);

                    Assimp.Camera camera = null;

                    NodeAnimationChannel nodeAnimation = null;

                    if (scene.Animations == null)
                    {

                        if (scene.Cameras == null || scene.Cameras.Length == 0)
                            return ImportResultCode.UnknownError;

                        camera = scene.Cameras[0];

                        foreach (Camera c in scene.Cameras)
                        {
                            // When a camera's name contains "zalralix", it is chosen over the first
                            // camera. If several match, the last one wins.
                            if (c.Name.ToLower().Contains("zalralix"))
                                camera = c;
                        }



                    }
                    else
                    {


                        Assimp.Animation anim = scene.Animations[0];

                        nodeAnimation = anim.NodeAnimationChannels[0];


                        // The frame rate comes from the key spacing: 101 position keys over 200
                        // ticks at 50 ticks per second (4 s) give 100 / 4 = 25 fps. A zero
                        // duration or tick rate falls back to 1 so there is no division by zero.
                        if (anim.DurationInTicks == 0 || anim.TicksPerSecond == 0)
                            fps = 1;
                        else
                            fps = (nodeAnimation.PositionKeyCount - 1) / (anim.DurationInTicks / anim.TicksPerSecond);

                        if (scene.Cameras != null)
                        {
                            foreach (Camera c in scene.Cameras)
                            {
                                // Only the camera named like the animated node is used; with no
                                // match, camera stays null and the default field of view applies.
                                if (c.Name == nodeAnimation.NodeName)
                                    camera = c;
                            }
                        }

                    }

                    // Otherwise FieldOfview is treated as a full horizontal angle and converted
                    // for a 16:9 aspect: for 90 degrees, tan(45°) = 1, times 9/16 = 0.5625, atan
                    // gives about 29.4°, doubled to about 58.7°.
                    if (camera == null)
                    {
                        MessageBox.Show("Info: Cannot read field-of-view, because no suitable camera was found.");

                        // Falls back to 60 degrees, expressed in radians.
                        verticalFov = 60 * Math.PI / 180;
                    }
                    else
                    {




                        // convert to vertical fov
                        verticalFov = Math.Atan(Math.Tan(camera.FieldOfview * 0.5f) / 16 * 9) * 2;
                        
                    }




                    // Without animation, one frame comes from the camera node's transform, with
                    // any scale dropped, and fps is forced to 1.
                    if (nodeAnimation == null)
                    {
                        var node = scene.RootNode.FindNode(camera.Name);

                        Assimp.Quaternion q;
                        Assimp.Vector3D pos;

                        node.Transform.DecomposeNoScaling(out q, out pos);

                        positions.Add(pos.ToVector());
                        quaternions.Add(q.ToQuaternion());

                        fps = 1;


                    }
                    else
                    {


                        // Positions and rotations are paired by index, so unequal key counts are
                        // rejected.
                        if (nodeAnimation.PositionKeyCount != nodeAnimation.RotationKeyCount)
                            return ImportResultCode.UnknownError;


                        // read animation "curves"
                        for (int i = 0; i < nodeAnimation.PositionKeyCount; i++)
                        {
                            positions.Add(nodeAnimation.PositionKeys[i].Value.ToVector());
                            quaternions.Add(nodeAnimation.RotationKeys[i].Value.ToQuaternion());
                       
                        }



                    }



                    // determine scaling
                    scaling = SlimEngine.AssimpLoader.DetermineScaling(fn);

                    // Scaling touches positions only, including any entries the list held before
                    // the call.
                    for (int i = 0; i < positions.Count; i++)
                    {
                        positions[i] = positions[i] * scaling;
                    }

                }
                return ImportResultCode.OK;
            }
            catch (IndexOutOfRangeException)
            {
                // Out-of-range indexing into the scene's arrays ends here.
                return ImportResultCode.UnknownError;
            }
            catch (AssimpException)
            {
                return ImportResultCode.UnknownError;
            }
            

        }



        public enum ImportResultCode
        {
            OK,
            UnknownError,
        }


        /// <summary>
        /// Imports with default settings and looks up a node named Camera; nothing is kept or
        /// returned.
        /// </summary>
        public static void Test(string fbxFile)
        {

            Assimp.AssimpImporter importer = new Assimp.AssimpImporter();
            Assimp.Scene scene = importer.ImportFile(fbxFile);
            var root = scene.RootNode;

            var camera = scene.RootNode.FindNode("Camera");
            var view = SlimDX.Matrix.Identity;

        }



    }
}
