/*
 * Orders particles for sorting: a higher particle type comes first, and within one type the
 * particle farther from the origin comes first. Two particles compare equal when their squared
 * distances differ by less than the sum of their radii.
 */
using System;
using System.Collections.Generic;
using SlimDX;

internal sealed class DistanceComparer : IComparer<Particle> {
	private Vector3 origin;
	public DistanceComparer(Vector3 origin) {
		this.origin = origin;
	}
	public int Compare(Particle first, Particle second) {
		float num = (first.Position - this.origin).LengthSquared();
		float num2 = (second.Position - this.origin).LengthSquared();
		bool flag = first.GetParticleType() > second.GetParticleType();
		int result;
		if (flag) {
			result = -1;
		} else {
			bool flag2 = first.GetParticleType() < second.GetParticleType();
			if (flag2) {
				result = 1;
			} else {
				bool flag3 = (double)Math.Abs(num - num2) < (double)first.Radius + (double)second.Radius;
				if (flag3) {
					result = 0;
				} else if (num > num2) {
					result = -1;
				} else if (num < num2) {
					result = 1;
				} else {
					result = 0;
				}
			}
		}
		return result;
	}
}
