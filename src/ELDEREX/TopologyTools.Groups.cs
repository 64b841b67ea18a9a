using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper;
using Grasshopper.Kernel.Data;

namespace ELDEREX
{
    public static partial class TopologyTools
    {
        // Connected groups of elements A, the i-th branch listing the A related to A number i.
        // One branch {g} per group, its indexes ascending, groups in the order of their smallest index.
        public static DataTree<int> FindIndependantGroupInTopology(DataTree<int> relationAA)
        {
            var count = Math.Max(relationAA.BranchCount, relationAA.AllData().DefaultIfEmpty(-1).Max() + 1);
            var neighbours = Enumerable.Range(0, count).Select(_ => new List<int>()).ToList();
            for (var i = 0; i < relationAA.BranchCount; i++)
            {
                foreach (var j in relationAA.Branch(i).Where(j => j >= 0))
                {
                    neighbours[i].Add(j);
                    neighbours[j].Add(i);
                }
            }
            return GroupsToTree(Groups(count, neighbours));
        }

        // Connected groups of a bipartite relation: the i-th branch of AB lists the B related to A number i, the j-th
        // of BA the A related to B number j. Groups of A and groups of B share their branch number.
        public static Tuple<DataTree<int>, DataTree<int>> FindIndependantGroupInTopology(DataTree<int> relationAB, DataTree<int> relationBA)
        {
            var countA = Math.Max(relationAB.BranchCount, relationBA.AllData().DefaultIfEmpty(-1).Max() + 1);
            var countB = Math.Max(relationBA.BranchCount, relationAB.AllData().DefaultIfEmpty(-1).Max() + 1);
            // Nodes 0..countA-1 are A, countA.. are B.
            var neighbours = Enumerable.Range(0, countA + countB).Select(_ => new List<int>()).ToList();
            for (var i = 0; i < relationAB.BranchCount; i++)
            {
                foreach (var j in relationAB.Branch(i))
                {
                    neighbours[i].Add(countA + j);
                    neighbours[countA + j].Add(i);
                }
            }
            for (var j = 0; j < relationBA.BranchCount; j++)
            {
                foreach (var i in relationBA.Branch(j))
                {
                    neighbours[i].Add(countA + j);
                    neighbours[countA + j].Add(i);
                }
            }
            var groups = Groups(countA + countB, neighbours);
            return Tuple.Create(GroupsToTree(groups.Select(g => g.Where(n => n < countA).ToList()).ToList()),
                GroupsToTree(groups.Select(g => g.Where(n => n >= countA).Select(n => n - countA).ToList()).ToList()));
        }

        private static List<List<int>> Groups(int count, List<List<int>> neighbours)
        {
            var group = Enumerable.Repeat(-1, count).ToArray();
            var groups = new List<List<int>>();
            for (var start = 0; start < count; start++)
            {
                if (group[start] >= 0)
                {
                    continue;
                }
                var members = new List<int> { start };
                group[start] = groups.Count;
                var queue = new Queue<int>(members);
                while (queue.Count > 0)
                {
                    foreach (var next in neighbours[queue.Dequeue()].Where(n => group[n] < 0))
                    {
                        group[next] = groups.Count;
                        members.Add(next);
                        queue.Enqueue(next);
                    }
                }
                members.Sort();
                groups.Add(members);
            }
            return groups;
        }

        private static DataTree<int> GroupsToTree(List<List<int>> groups)
        {
            var tree = new DataTree<int>();
            for (var g = 0; g < groups.Count; g++)
            {
                tree.AddRange(groups[g], new GH_Path(g));
            }
            return tree;
        }
    }
}
