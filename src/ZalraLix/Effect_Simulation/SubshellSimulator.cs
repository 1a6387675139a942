/*
 * Accepts only a BurstingSimulator parent and throws NotImplementedException otherwise, marks
 * itself finished at construction, and on each Simulate call passes the call on to every child
 * simulator.
 */
using System;
using SlimEngine;
using SlimDX;
using ZalraLix.Effects;

namespace ZalraLix.Effect_Simulation {
    public class SubshellSimulator : NodeSimulator {
        public SubshellSimulator(SubShells node, NodeSimulator parentSim) {
            if (!(parentSim is BurstingSimulator)) throw new NotImplementedException("Cannot simulate a " + parentSim.UIText + " under a " + this.UIText);
            Finished = true;
        }

        public override void Simulate(Manager manager, SimulationArgs simArgs) {
            foreach (var i in Children) {
                i.Simulate(manager, simArgs);
            }
        }

      


    }
}
