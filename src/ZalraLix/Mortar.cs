/*
 * Launch position and orientation of a mortar. RotateInFireworkSpace returns a new mortar whose
 * rotation applies an extra Z turn, in radians, before the current rotation, and leaves this one
 * unchanged.
 */
using SlimDX;

namespace ZalraLix
{
	public class Mortar
	{
		public Vector3 LaunchPosition = Vector3.Zero;
		public Matrix RotationMatrix = Matrix.Identity;

		public Mortar()
		{
		}

		public Mortar(Vector3 position, Matrix rotationMatrix)
		{
			LaunchPosition = position;
			RotationMatrix = rotationMatrix;
		}

		public Mortar(Mortar toCopy)
		{
			LaunchPosition = toCopy.LaunchPosition;
			RotationMatrix = toCopy.RotationMatrix;
		}

		public Mortar RotateInFireworkSpace(float zAngle)
		{
			return new Mortar(LaunchPosition, Matrix.RotationZ(zAngle) * RotationMatrix);
		}
	}
}
