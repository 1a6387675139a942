/*
 * Builds a random rotation matrix from a random z in [-1, 1] and a random angle in [0, 2π].
 */
using System;
using SlimDX;
using SlimEngine;

internal static class RandomRotation {
	internal static Matrix CreateRandomRotation() {
		float z = MyRandom.GetFloat(-1f, 1f);
		float angle = MyRandom.GetFloat(0d, 6.2831853071795862);
		// Yaw and pitch are the x and y of a unit-sphere point at height z; for z = 0 and angle 0,
		// yaw is 1, pitch 0 and roll 0.
		return Matrix.RotationYawPitchRoll((float)(Math.Cos((double)angle) * Math.Sqrt((double)(1f - z * z))), (float)(Math.Sin((double)angle) * Math.Sqrt((double)(1f - z * z))), z);
	}
}
