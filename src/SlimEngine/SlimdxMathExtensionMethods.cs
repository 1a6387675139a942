/*
 * Adds small helpers for SlimDX bounding boxes and colours: a box's centre and per-axis extents,
 * and the maximum, sum and average of a colour's red, green and blue, ignoring alpha.
 */
using System;
using SlimDX;

namespace SlimEngine {
	public static class SlimdxMathExtensionMethods {
		public static Vector3 GetMiddle(this BoundingBox bb) {
			return bb.Minimum + (bb.Maximum - bb.Minimum) * 0.5f;
		}

		public static float GetXDimensions(this BoundingBox bb) {
			return bb.Maximum.X - bb.Minimum.X;
		}

		public static float GetZDimensions(this BoundingBox bb) {
			return bb.Maximum.Z - bb.Minimum.Z;
		}

		public static float GetYDimensions(this BoundingBox bb) {
			return bb.Maximum.Y - bb.Minimum.Y;
		}

		public static float MaxColorComponent(this Color4 color) {
			return Math.Max(Math.Max(color.Red, color.Green), color.Blue);
		}

		public static float ColorComponentSum(this Color4 color) {
			return color.Red + color.Blue + color.Green;
		}

		public static float ColorComponentAverage(this Color4 color) {
			return color.ColorComponentSum() / 3f;
		}

		public static int GetBiggestDimension(this BoundingBox bb) {
			var x = bb.GetXDimensions();
			var y = bb.GetYDimensions();
			var z = bb.GetZDimensions();
			// Returns axis index 0, 1 or 2 for X, Y or Z, and ties go to the earlier axis; a 2 by
			// 2 by 1 box gives 0.
			if (x >= y && x >= z) return 0;
			if (y >= x && y >= z) return 1;
			return 2;
		}
	}
}
