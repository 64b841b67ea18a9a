using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper;
using Grasshopper.Kernel.Data;

namespace ELDEREX
{
    /// <summary>
    /// Cyclic cellular automaton (spiral crystallization) on a graph of cells: each cell starts in a random state of
    /// [0, states); at each step a cell in state k goes to (k + 1) mod states when at least threshold of its neighbours
    /// are in that next state. The states are recorded after every iterations / records steps, one branch a record (so
    /// the last record is the end state when records divides iterations).
    /// </summary>
    internal static class CyclicCellularAutomaton
    {
        public static DataTree<int> Run(int[][] neighbours, int states, int threshold, int iterations, int records, int seed)
        {
            states = Math.Max(1, states);
            var random = new Random(seed);
            var state = neighbours.Select(n => random.Next(states)).ToArray();
            var every = Math.Max(1, iterations / Math.Max(1, records));
            var tree = new DataTree<int>();
            for (var iteration = 0; iteration < iterations; iteration++)
            {
                var next = new int[state.Length];
                for (var c = 0; c < state.Length; c++)
                {
                    var successor = (state[c] + 1) % states;
                    next[c] = neighbours[c].Count(n => state[n] == successor) >= threshold ? successor : state[c];
                }
                state = next;
                if ((iteration + 1) % every == 0)
                {
                    tree.AddRange(state, new GH_Path(tree.BranchCount));
                }
            }
            return tree;
        }
    }
}
