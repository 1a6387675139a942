namespace SlimEngine
{
    /// <summary>
    /// A direction and distance: Azimuth about Y and Elevation above the XZ plane, in radians (see
    /// MyMath.PolarToCartesian).
    /// </summary>
    public struct PolarCoordinates
    {
        public float Azimuth;
        public float Elevation;
        public float Radius;

        public PolarCoordinates(float azimuth, float elevation, float radius)
        {
            Azimuth = azimuth;
            Elevation = elevation;
            Radius = radius;
        }
    }
}
