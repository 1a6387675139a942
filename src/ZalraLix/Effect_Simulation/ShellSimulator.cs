/*
 * Simulates a firework shell from launch to flight or rest. The constructor picks a billboard by
 * appearance and chooses one of three starts: lifted by a lift charge, thrown with the node's
 * start velocity, or resting at the parent pose with no flight simulator. Each Simulate call
 * advances the flight simulator and rewrites simArgs with the shell's own position, velocity and
 * rotation. It then hands the billboard and pose to the base Simulate. GetRotationMatrix always
 * returns the explosion rotation fixed at construction.
 */
using System;
using ZalraLix.Effect_Simulation;
using ZalraLix.Effects;
using SlimDX;
using SlimDX.Direct3D9;
using SlimEngine;

namespace ZalraLix.Effect_Simulation {
    public class ShellSimulator : FlyingObjectSimulator {
        public Shell Node {
            get { return node; }
        }

        private Shell node;

        private bool isInitialized;
        private Vector3 position;
        private Matrix rotationMatrix = Matrix.Identity;
        private FlightSimulator simulator;
        private Billboard shellBillboard;
        private Matrix scalingMatrix;
        private Vector3 launchVector;
        private Vector3 parentPosition;
        private float previousLocalTime;

        private Matrix explosionRotationMatrix = Matrix.Identity;

        /// <summary>
        /// Recomputed on every read from the node's BurstingCharge children. If any exist and the
        /// largest Delay is below 1e-3, the shell counts as having no lift charge, whatever
        /// node.HasLiftCharge says. Otherwise the node's flag decides. The maximum starts at 0, so
        /// negative delays count as zero.
        /// </summary>
        private bool HasLiftCharge {
            get {
                float maxLiftChargeDelay = 0;
                bool foundAnyLiftChargeDelay = false;

                foreach (BurstingCharge burstingCharge in node.GetChildrenByType<BurstingCharge>()) {
                    maxLiftChargeDelay = Math.Max(maxLiftChargeDelay, burstingCharge.Delay);

                    foundAnyLiftChargeDelay = true;
                }

                if (foundAnyLiftChargeDelay && maxLiftChargeDelay < 1e-3f /* we have a delay of 0 */) {
                    return false;
                }

                return node.HasLiftCharge;
            }
        }

        public ShellSimulator(Manager manager, Shell node, SimulationArgs launchArgs)
            : base(false) {
            this.node = node;

            if (node.Appearance == Shell.AppearanceEnum.MainShell) {
                shellBillboard = manager.Graphics.GetShellBillboard();
            }
            else if (node.Appearance == Shell.AppearanceEnum.SubShell) {
                shellBillboard = manager.Graphics.GetSubShellBillboard();
            }
            else {
                throw new NotSupportedException();
            }


            // Example: Diameter 1.5 gives 2 + 1 * 2 = 4. This scaling lasts only until the first
            // Simulate, which replaces it with the plain Diameter scaling.
            float size = 2 + ( node.Diameter - .5f ) * 2f;

            shellBillboard.Scaling = Matrix.Scaling(size, size, size);

            // A shell that neither lifts nor has a start velocity keeps the parent's orientation;
            // a moving shell gets a random rotation about X, then Z.
            if (!HasLiftCharge && node.StartVelocity == Vector3.Zero) {
                explosionRotationMatrix = launchArgs.ParentRotationMatrix;
            }
            else {
                explosionRotationMatrix = Matrix.RotationX(MyRandom.GetRadian()) * Matrix.RotationZ(MyRandom.GetRadian());
            }

            // parentPosition and launchVector must be set before GetFlightSim is called, because
            // it reads both.
            this.parentPosition = launchArgs.ParentPosition;

            if (HasLiftCharge) {
                launchVector = node.GetLaunchVector(launchArgs.ParentRotationMatrix) * MyRandom.GetGaussianFloat(1f, .1f);
                simulator = GetFlightSim();

                IsOnGround = false;
            }
            else if (node.StartVelocity != Vector3.Zero) {
                launchVector = Vector3.TransformCoordinate(node.StartVelocity, launchArgs.ParentRotationMatrix);
                simulator = GetFlightSim();

                IsOnGround = false;
            }
            else {
                IsOnGround = true;
                simulator = null;
                position = launchArgs.ParentPosition;
                rotationMatrix = launchArgs.ParentRotationMatrix;
            }

            // For airborne shells rotationMatrix is still Identity here, so it becomes exactly the
            // explosion rotation.
            if (!IsOnGround) {
                rotationMatrix *= explosionRotationMatrix;
            }

            scalingMatrix = Matrix.Scaling(node.Diameter, node.Diameter, node.Diameter);
        }

        public override void Dispose() {
            base.Dispose();
        }



        public override FlightSimulator GetFlightSim() {
            return new ShellFlightSimulator(parentPosition, launchVector, node.Mass, node.ReferenceArea);
        }

        public override void Simulate(Manager manager, SimulationArgs simArgs) {
            Matrix matrix = Matrix.Identity;
            Vector3 selfPosition = Vector3.Zero;

            parentPosition = simArgs.ParentPosition;

            if (!Finished) {
                // Only the first call, and only for lifted shells, reports a launch. The report
                // goes at one unit along the parent's rotated Y axis from the parent position.
                if (!isInitialized) { // first call to Simulate()
                    isInitialized = true;

                    if (HasLiftCharge) {
                        Vector3 pos = Vector3.TransformCoordinate(new Vector3(0, 1, 0), simArgs.ParentRotationMatrix) + simArgs.ParentPosition;

                        manager.OnLaunch(pos, simArgs.ParentRotationMatrix, node.LaunchEnergy);
                    }
                }

                if (simulator != null) {
                    // Steps by the manager's frame time, not by simArgs.LocalTime.
                    simulator.Update(manager.FrameTime);
                    selfPosition = simulator.CurrentPosition;

                    if (node.Appearance == Shell.AppearanceEnum.MainShell) {
                        matrix = simulator.RotationMatrix;
                    }
                    else {
                        matrix = Matrix.Identity;
                    }

                    // From here on, simArgs carries the shell's position and velocity as the
                    // parent values.
                    simArgs.ParentPosition = simulator.CurrentPosition;
                    simArgs.ParentVelocity = simulator.CurrentVelocity;
                }
                else {
                    selfPosition = position;
                    matrix = rotationMatrix;
                }

                // While running, the rotation handed on is the fixed rotationMatrix followed by
                // the flight rotation when airborne. Once Finished, simArgs keeps the caller's
                // values, and the base call gets an identity matrix at the zero position.
                simArgs.ParentRotationMatrix = rotationMatrix;

                if (simulator != null)
                    simArgs.ParentRotationMatrix = simArgs.ParentRotationMatrix * simulator.RotationMatrix;
            }

            previousLocalTime = simArgs.LocalTime;

            shellBillboard.Scaling = scalingMatrix;

            Simulate(manager, simArgs, shellBillboard, selfPosition, matrix, simulator, 40);
        }
        internal override Matrix GetRotationMatrix(float RealExplosionTime) {
            return explosionRotationMatrix;
        }
    }
}
