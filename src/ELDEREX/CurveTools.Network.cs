/*
 * Smooths a network of lines by repeated subdivision and returns it as polylines. Both public
 * methods feed SmoothNetwork, which welds line ends into nodes and edges, runs the requested
 * levels of moving old nodes and splitting every edge at its midpoint, then hands the final nodes
 * and edges to NetworkChains, which walks them into polylines. NetworkNeighbours builds the
 * adjacency lists that both stages read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;

namespace ELDEREX
{
    public static partial class CurveTools
    {
        // Subdivision of a network of lines as cubic B-splines: each level puts a node in the middle of every edge and
        // moves each old node towards 3/4 of itself plus 1/4 of its neighbours' mean, by the factor. Ends (one
        // neighbour) stay. The result is cut into polylines between nodes that have not two neighbours.
        public static List<Polyline> SmoothNetworkOfLines(List<Line> lines, double tolerance, int level, double factor)
        {
            return SmoothNetwork(lines, new List<Point3d>(), tolerance, level, factor);
        }

        // The same at full factor, Daniel Piker's way; nodes within tolerance of the fixed points stay too.
        public static List<Polyline> SmoothNetworkOfLinesDanielPiker(List<Line> lines, List<Point3d> fixedPoints, int level, double tolerance)
        {
            return SmoothNetwork(lines, fixedPoints, tolerance, level, 1);
        }

        private static List<Polyline> SmoothNetwork(List<Line> lines, List<Point3d> fixedPoints, double tolerance, int level, double factor)
        {
            var nodes = new List<Point3d>();
            // Welds a point to the first existing node within tolerance, else appends it; the scan
            // is linear, so welding n ends costs about n squared distance checks.
            int NodeOf(Point3d p)
            {
                for (var i = 0; i < nodes.Count; i++)
                {
                    if (nodes[i].DistanceTo(p) <= tolerance) return i;
                }
                nodes.Add(p);
                return nodes.Count - 1;
            }
            var edges = new HashSet<(int, int)>();
            foreach (var line in lines)
            {
                int a = NodeOf(line.From), b = NodeOf(line.To);
                // Lines whose ends weld to one node are dropped, and storing each pair with the
                // smaller index first makes duplicate or reversed lines a single edge.
                if (a != b) edges.Add((Math.Min(a, b), Math.Max(a, b)));
            }
            // The fixed flags are indexed like nodes; each level appends false for its midpoints
            // so the two lists stay aligned.
            var fixedNode = nodes.Select(p => fixedPoints.Any(f => f.DistanceTo(p) <= tolerance)).ToList();
            for (var l = 0; l < level; l++)
            {
                var neighbours = NetworkNeighbours(nodes.Count, edges);
                var moved = nodes.Select((p, i) =>
                {
                    if (fixedNode[i] || neighbours[i].Count < 2) return p;
                    var mean = new Point3d(neighbours[i].Average(k => nodes[k].X), neighbours[i].Average(k => nodes[k].Y), neighbours[i].Average(k => nodes[k].Z));
                    var smooth = 0.75 * p + 0.25 * mean;
                    // For example, with neighbours at (4,0,0) and (0,4,0), a node at the origin
                    // has mean (2,2,0) and smooth point (0.5,0.5,0), and at factor 0.5 it ends at
                    // (0.25,0.25,0).
                    return p + factor * (smooth - p);
                }).ToList();
                var next = new HashSet<(int, int)>();
                foreach (var (a, b) in edges)
                {
                    // Midpoints are taken from the unmoved nodes and appended after the old ones,
                    // so old indices still hold in the new edge set, where each edge becomes two.
                    moved.Add(0.5 * (nodes[a] + nodes[b]));
                    fixedNode.Add(false);
                    next.Add((a, moved.Count - 1));
                    next.Add((b, moved.Count - 1));
                }
                nodes = moved;
                edges = next;
            }
            return NetworkChains(nodes, edges);
        }

        private static List<List<int>> NetworkNeighbours(int count, IEnumerable<(int, int)> edges)
        {
            var neighbours = Enumerable.Range(0, count).Select(_ => new List<int>()).ToList();
            foreach (var (a, b) in edges)
            {
                neighbours[a].Add(b);
                neighbours[b].Add(a);
            }
            return neighbours;
        }

        // Polylines along the edges, from node to node that has not two neighbours; loops closed on themselves.
        private static List<Polyline> NetworkChains(List<Point3d> nodes, HashSet<(int, int)> edges)
        {
            var neighbours = NetworkNeighbours(nodes.Count, edges);
            var used = new HashSet<(int, int)>();
            var result = new List<Polyline>();
            bool Use(int a, int b) => used.Add((Math.Min(a, b), Math.Max(a, b)));
            void Walk(int start, int next)
            {
                var polyline = new Polyline { nodes[start] };
                int previous = start, current = next;
                while (true)
                {
                    polyline.Add(nodes[current]);
                    // Stops at a node with other than two neighbours, or on coming back to the
                    // start, which closes a loop.
                    if (current == start || neighbours[current].Count != 2) break;
                    var following = neighbours[current][0] == previous ? neighbours[current][1] : neighbours[current][0];
                    // Stops if the next edge is already taken, so no edge lands in two polylines.
                    if (!Use(current, following)) break;
                    previous = current;
                    current = following;
                }
                result.Add(polyline);
            }
            // First walks start from ends and junctions, so chains run between them.
            for (var i = 0; i < nodes.Count; i++)
            {
                if (neighbours[i].Count == 2) continue;
                foreach (var j in neighbours[i])
                {
                    if (Use(i, j)) Walk(i, j);
                }
            }
            // Edges still unused here lie on loops whose nodes all have two neighbours; each such
            // loop is walked once, from its lowest-index node.
            for (var i = 0; i < nodes.Count; i++)
            {
                foreach (var j in neighbours[i])
                {
                    if (Use(i, j)) Walk(i, j);
                }
            }
            return result;
        }
    }
}
