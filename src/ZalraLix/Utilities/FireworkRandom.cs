using SlimEngine;
using SlimDX;

namespace ZalraLix.Utilities
{
   public sealed class FireworkRandom
   {
      /// <summary>
      /// Uniformly distributed point within an axis-aligned Cube with a side-length of "diameter",
      /// scaled by a random multiplicator between (diameter/2 -1) and (diameter/2+1).
      /// This is usefull for explosion particle velocity distribution..
      /// </summary>
      /// <param name="diameter"></param>
      /// <returns></returns>
      public static Vector3 RandomVelocity(float diameter)
      {
         // Only the direction of the sampled vector is kept. Its length is replaced by a random
         // value between halfDiameter-1 and halfDiameter+1, so diameter 10 gives speeds from 4 to
         // 6.
         Vector3 result = new Vector3();

         float halfDiameter = diameter / 2;

         //generate a vector with a fixed length between diameter/2 -1 and diameter/2 +1
         do
         {
            result.X = halfDiameter * MyRandom.GetFloat(-1, 1);
            result.Y = halfDiameter * MyRandom.GetFloat(-1, 1);
            result.Z = halfDiameter * MyRandom.GetFloat(-1, 1);
         } while (result.LengthSquared() > diameter);

         //normalize and rescale
         result *= (MyRandom.GetFloat(halfDiameter - 1, halfDiameter + 1)) / result.Length();

         return result;
      }
   }
}
