namespace ZalraLix.Graphics
{
	using System.Diagnostics.CodeAnalysis;
	using SlimDX;
	using System.Diagnostics.Contracts;

	/// <summary>
	/// Holds information about a single light for shadow mapping and/or lighting shaders.
	/// </summary>
	[SuppressMessage("Microsoft.Performance", "CA1815:OverrideEqualsAndOperatorEqualsOnValueTypes")]
	public struct LightInfoStruct
	{
		/// <summary>
		/// World space light position.
		/// </summary>
		public Vector3 Position;

		/// <summary>
		/// Color, including intensity.
		/// </summary>
		public Color4 Color;

		/// <summary>
		/// Returns a string that represents the current object.
		/// </summary>
		/// <returns>
		/// A string that represents the current object.
		/// </returns>
		[Pure]
		public override string ToString()
		{
			// Only the color goes into the text; the position is not included.
			string r = Color.ToString();
			// Tells the contract checker the result is not null, so callers of a Pure ToString
			// need no null check.
			Contract.Assume(r != null);
			return r;
		}
	}
}
