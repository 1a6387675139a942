using System;
using System.Linq;
using SlimDX;
using SlimEngine;

namespace ZalraLix.World
{
    /// <summary>
    /// Specification for a terrain: heightmap plus size.
    /// </summary>
    [Serializable]
    public class FWWorldTerrain
    {
        /// <summary>
        /// Creates a new terrain with the specified heightmap and size.
        /// </summary>
        public FWWorldTerrain(Heightmap hmap, float realWorldSize)
        {
            HMap = hmap;
            RealWorldSize = realWorldSize;
        }

        /// <summary>
        /// Create a terrain without heightmap and size.
        /// </summary>
        public FWWorldTerrain()
        {
        }

        /// <summary>
        /// Specifies the heights on various parts of the terrain.
        /// </summary>
        public Heightmap HMap { get; set; }

        /// <summary>
        /// Total terrain size in terrain patch units. Since HMap is interpreted as a discrete function, this makes sense.
        /// </summary>
        public float RealWorldSize { get; set; }

        /// <summary>
        /// Get the matrix that transforms from a world with dimension 1x1x1 to dimensions of this terrain
        /// </summary>
        public Matrix TerrainWorldMatrix
        {
            get
            {
                // Scales X and Z from heightmap cells to world size; for example 64 size over a
                // 65-wide map gives 64/65 per cell. Height is not scaled.
                return Matrix.Scaling(this.RealWorldSize / HMap.Width, 1, this.RealWorldSize / HMap.Height);
            }
        }

        public static FWWorldTerrain GroundPlane
        { 
            get { 
                // A 2x2 map filled with zero is a flat plane, stretched to 50000 units.
                var map = new Heightmap(2,2,Vector3.Zero);
                map.FillValues(0);
                return new FWWorldTerrain(map, 50000);
            }
        }

        internal static FWWorldTerrain CreateFromParams(ZalraLix.Graphics.Terrain.TerrainGenParams p)
        {
            // N patches need N+1 grid points per side; checked throws if SizeInPatches+1
            // overflows.
            var pmap = Heightmap.CreateRandomPerlin(checked(p.SizeInPatches+1), checked(p.SizeInPatches+1), p.Octaves, p.Persistence, p.Frequency, p.Height);
            // The world size equals the patch count, so one patch is one unit.
            return new FWWorldTerrain(pmap, p.SizeInPatches);
        }
    }
}
