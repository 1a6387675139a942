namespace ZalraLix.Graphics
{
	using System.Diagnostics.CodeAnalysis;
	using System.Runtime.InteropServices;
	using SlimDX;

	/// <summary>
	/// A light as the scenery shaders take it: position, brightness and colour, laid out as the
	/// shaders' LightInfo struct {float3 Position; float Brightness; float4 Color;}. Unlike a
	/// LightInfoStruct, the colour is kept apart from the brightness.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	[SuppressMessage("Microsoft.Performance", "CA1815:OverrideEqualsAndOperatorEqualsOnValueTypes")]
	public struct LightInfo
	{
		/// <summary>
		/// World space light position.
		/// </summary>
		public Vector3 Position;

		public float Brightness;

		public Color4 Color;

		public LightInfo(Vector3 position, Color4 color, float brightness)
		{
			Position = position;
			Color = color;
			Brightness = brightness;
		}

		/// <summary>
		/// The same light with its brightness multiplied by factor.
		/// </summary>
		public static void MultiplyBrightness(ref LightInfo light, out LightInfo result, float factor)
		{
			result = light;
			result.Brightness = light.Brightness * factor;
		}
	}
}
