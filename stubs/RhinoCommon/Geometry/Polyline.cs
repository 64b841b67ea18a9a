// Stand-in for RhinoCommon: Polyline, plain value math over a point list.
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Collections;

namespace Rhino.Geometry
{
    /// <summary>
    /// Polyline keeps its vertices as a Point3dList and builds its segments, evaluation,
    /// closest-point search and cleanup from Line segments between consecutive vertices, with
    /// parameter t running from 0 at the first vertex to one per segment.
    /// </summary>
    [Serializable]
    public class Polyline : Point3dList
    {
        public Polyline()
        {
        }

        public Polyline(int initialCapacity) : base(initialCapacity)
        {
        }

        public Polyline(IEnumerable<Point3d> collection) : base(collection)
        {
        }

        // At least one segment, valid points and no zero-length segment.
        public bool IsValid
        {
            get
            {
                if (Count < 2 || !this[0].IsValid)
                {
                    return false;
                }
                for (var i = 1; i < Count; i++)
                {
                    if (!this[i].IsValid || this[i] == this[i - 1]) return false;
                }
                return true;
            }
        }

        public bool IsClosed => Count >= 4 && this[0].DistanceTo(this[Count - 1]) <= RhinoMath.ZeroTolerance;

        public bool IsClosedWithinTolerance(double tolerance) => Count >= 4 && this[0].DistanceTo(this[Count - 1]) <= tolerance;

        public int SegmentCount => Math.Max(0, Count - 1);

        public double Length
        {
            get
            {
                var l = 0.0;
                for (var i = 1; i < Count; i++) l += this[i - 1].DistanceTo(this[i]);
                return l;
            }
        }

        public Line SegmentAt(int index) => new Line(this[index], this[index + 1]);

        public Line[] GetSegments()
        {
            if (Count < 2)
            {
                return null;
            }
            var r = new Line[Count - 1];
            for (var i = 0; i < r.Length; i++) r[i] = SegmentAt(i);
            return r;
        }

        public Point3d PointAt(double t)
        {
            if (Count == 0)
            {
                return Point3d.Unset;
            }
            if (Count == 1)
            {
                return this[0];
            }
            var i = (int)Math.Floor(t);
            i = RhinoMath.Clamp(i, 0, Count - 2);
            return SegmentAt(i).PointAt(t - i);
        }

        public Vector3d TangentAt(double t)
        {
            if (Count < 2)
            {
                return Vector3d.Unset;
            }
            var i = RhinoMath.Clamp((int)Math.Floor(t), 0, Count - 2);
            return SegmentAt(i).UnitTangent;
        }

        public Point3d CenterPoint()
        {
            if (Count == 0)
            {
                return Point3d.Unset;
            }
            var n = IsClosed ? Count - 1 : Count;
            var c = new Point3d();
            for (var i = 0; i < n; i++) c += this[i];
            return c / n;
        }

        public double ClosestParameter(Point3d testPoint)
        {
            if (Count < 2)
            {
                return 0;
            }
            var best = 0.0;
            var bestD = double.MaxValue;
            for (var i = 0; i < Count - 1; i++)
            {
                var s = SegmentAt(i);
                var t = RhinoMath.Clamp(s.ClosestParameter(testPoint), 0, 1);
                var d = s.PointAt(t).DistanceToSquared(testPoint);
                if (d < bestD)
                {
                    bestD = d;
                    best = i + t;
                }
            }
            return best;
        }

        public Point3d ClosestPoint(Point3d testPoint) => PointAt(ClosestParameter(testPoint));

        public int DeleteShortSegments(double tolerance)
        {
            if (Count < 2)
            {
                return 0;
            }
            var last = this[Count - 1];
            var kept = new List<Point3d>();
            foreach (var p in this)
            {
                if (kept.Count == 0 || kept[kept.Count - 1].DistanceTo(p) > tolerance) kept.Add(p);
            }
            if (kept[kept.Count - 1] != last)
            {
                if (kept.Count > 1) kept[kept.Count - 1] = last;
                else kept.Add(last);
            }
            var removed = Count - kept.Count;
            Clear();
            AddRange(kept);
            return removed;
        }

        /// <summary>
        /// RhinoCommon's CollapseShortSegments collapses the shortest segment repeatedly and places
        /// the merged vertex at that segment's middle, whereas this stub just runs
        /// DeleteShortSegments, so the surviving vertices stay where they were.
        /// </summary>
        public int CollapseShortSegments(double tolerance) => DeleteShortSegments(tolerance);

        public new Polyline Duplicate() => new Polyline(this);

        public PolylineCurve ToPolylineCurve() => new PolylineCurve(this);

        public NurbsCurve ToNurbsCurve() => NurbsCurve.Create(false, 1, this);

        public static Polyline CreateInscribedPolygon(Circle circle, int sideCount)
        {
            var p = new Polyline(sideCount + 1);
            for (var i = 0; i <= sideCount; i++) p.Add(circle.PointAt(2 * Math.PI * (i % sideCount) / sideCount));
            return p;
        }
    }
}
