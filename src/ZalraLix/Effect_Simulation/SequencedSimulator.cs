/*
 * Node simulator with no behaviour beyond NodeSimulator's; its constructor does nothing.
 */
using ZalraLix.Effect_Simulation;

namespace ZalraLix.Effect_Simulation
{
   public class SequencedSimulator : NodeSimulator
   {
      public SequencedSimulator()
      {
      }
   }
}
