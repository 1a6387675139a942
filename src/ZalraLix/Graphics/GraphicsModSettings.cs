/*
 * Holds a single light-on-environment factor, which the constructor sets to 1.
 */
namespace ZalraLix.Graphics {
public class GraphicsModSettings { public GraphicsModSettings() { LightOnEnvironmentFactor = 1; } float lightOnEnvironmentFactor; public float LightOnEnvironmentFactor { get { return lightOnEnvironmentFactor; } set { lightOnEnvironmentFactor = value; } } } // class
} // ns
