/*
 * Finds the smallest enclosing sphere. GetMinimumBoundingSphere puts the points, shuffled or not,
 * in a linked list and runs Welzl once over all of it. Welzl scans that list, and each point
 * outside the current ball starts a nested scan of the nodes before it, with that point added to a
 * shared support list. Afterwards the point moves to the front of the list. FromSupport turns one
 * to four support points into a ball. A single counter, passed by ref through every level, caps
 * the total number of point tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;

namespace ELDEREX
{
    /// <summary>Smallest sphere enclosing points: Welzl's algorithm in its move-to-front form, points taken one by one.</summary>
    public static class MinimumBoundingSphereIncrement
    {
        // innerPoints: the points lying on the sphere. Past maxIterations point tests the sphere is left unset.
        public static Sphere GetMinimumBoundingSphere(List<Point3d> points, out List<Point3d> innerPoints, int maxIterations, bool random)
        {
            innerPoints = new List<Point3d>();
            if (points.Count == 0)
            {
                return Sphere.Unset;
            }
            var rnd = new Random();
            var list = new LinkedList<Point3d>(random ? points.OrderBy(p => rnd.Next()) : (IEnumerable<Point3d>)points);
            // Tolerances grow with the bounding box diagonal but never below their values for a
            // diagonal of 1: a diagonal of 100 gives eps 1e-7 here and 1e-4 for the inner points.
            var scale = Math.Max(1, new BoundingBox(points).Diagonal.Length);
            var iterations = 0;
            // A null end makes the scan cover the whole list.
            var ball = Welzl(list, null, new List<Point3d>(), ref iterations, maxIterations, 1e-9 * scale);
            // When the cap is passed, innerPoints stays the empty list set above.
            if (iterations > maxIterations)
            {
                return Sphere.Unset;
            }
            var (center, radius) = ball;
            // Inner points are those lying within 1e-6 * scale of the surface, duplicates removed.
            innerPoints = points.Where(p => Math.Abs(p.DistanceTo(center) - radius) <= 1e-6 * scale).Distinct().ToList();
            return new Sphere(center, radius);
        }

        private static (Point3d, double) Welzl(LinkedList<Point3d> list, LinkedListNode<Point3d> end, List<Point3d> support, ref int iterations, int maxIterations, double eps)
        {
            var ball = FromSupport(support);
            // Four support points already fix the sphere, so nothing is scanned.
            if (support.Count == 4)
            {
                return ball;
            }
            var node = list.First;
            while (node != end && iterations <= maxIterations)
            {
                // next is read before the node may be moved to the front, so the scan continues in
                // the original order.
                var next = node.Next;
                iterations++;
                if (node.Value.DistanceTo(ball.Item1) > ball.Item2 + eps)
                {
                    support.Add(node.Value);
                    // The nodes before this one are scanned again, now with this point forced onto
                    // the sphere.
                    ball = Welzl(list, node, support, ref iterations, maxIterations, eps);
                    // All levels share one support list, so the point is removed to give the
                    // caller back its own support.
                    support.RemoveAt(support.Count - 1);
                    list.Remove(node);
                    // Moving the node to the front makes later scans test it early.
                    list.AddFirst(node);
                }
                node = next;
            }
            return ball;
        }

        // Smallest sphere through all the support points (radius -1 for none).
        private static (Point3d, double) FromSupport(List<Point3d> s)
        {
            switch (s.Count)
            {
                case 0:
                    // A negative radius makes every point test as outside while the support is
                    // still empty.
                    return (Point3d.Origin, -1);
                case 1:
                    return (s[0], 0);
                case 2:
                    return (0.5 * (s[0] + s[1]), 0.5 * s[0].DistanceTo(s[1]));
                case 3:
                    {
                        Vector3d a = s[0] - s[2], b = s[1] - s[2];
                        var n = Vector3d.CrossProduct(a, b);
                        // Since |a x b|² = |a|²|b|² sin², this is true when the sine of the angle
                        // at s[2] is below 1e-12.
                        if (n.SquareLength < 1e-24 * a.SquareLength * b.SquareLength)
                        {
                            // Collinear: the farthest pair.
                            var pair = new[] { (0, 1), (0, 2), (1, 2) }.OrderByDescending(q => s[q.Item1].DistanceTo(s[q.Item2])).First();
                            return FromSupport(new List<Point3d> { s[pair.Item1], s[pair.Item2] });
                        }
                        // This is the circumcentre of the triangle, lying in its plane.
                        var c = s[2] + Vector3d.CrossProduct(a.SquareLength * b - b.SquareLength * a, n) / (2 * n.SquareLength);
                        return (c, c.DistanceTo(s[0]));
                    }
                default:
                    {
                        Vector3d a = s[1] - s[0], b = s[2] - s[0], c = s[3] - s[0];
                        // det is six times the signed volume of the tetrahedron.
                        var det = a * Vector3d.CrossProduct(b, c);
                        if (Math.Abs(det) < 1e-12 * a.Length * b.Length * c.Length)
                        {
                            // Coplanar: the smallest sphere through three of them holding the fourth.
                            return new[] { new[] { 0, 1, 2 }, new[] { 0, 1, 3 }, new[] { 0, 2, 3 }, new[] { 1, 2, 3 } }
                                .Select(t => FromSupport(t.Select(i => s[i]).ToList()))
                                .Where(x => s.All(p => p.DistanceTo(x.Item1) <= x.Item2 * (1 + 1e-9)))
                                .DefaultIfEmpty(FromSupport(s.Take(3).ToList()))
                                .OrderBy(x => x.Item2).First();
                        }
                        // This is the centre, relative to s[0], at equal distance from all four
                        // points.
                        var v = (a.SquareLength * Vector3d.CrossProduct(b, c) + b.SquareLength * Vector3d.CrossProduct(c, a) + c.SquareLength * Vector3d.CrossProduct(a, b)) / (2 * det);
                        return (s[0] + v, v.Length);
                    }
            }
        }
    }
}
