// Stand-in for RhinoCommon: Interval, plain value math.
using System;
using System.Globalization;

namespace Rhino.Geometry
{
    [Serializable]
    public struct Interval : IEquatable<Interval>, IComparable<Interval>
    {
        public Interval(double t0, double t1)
        {
            T0 = t0;
            T1 = t1;
        }

        public Interval(Interval other) : this(other.T0, other.T1)
        {
        }

        public double T0 { get; set; }
        public double T1 { get; set; }

        public static Interval Unset => new Interval(RhinoMath.UnsetValue, RhinoMath.UnsetValue);

        /// <summary>
        /// Any index other than 0 reads or writes T1 in this stub, unlike RhinoCommon, which throws
        /// IndexOutOfRangeException for indices other than 0 and 1.
        /// </summary>
        public double this[int index]
        {
            get => index == 0 ? T0 : T1;
            set
            {
                if (index == 0) T0 = value;
                else T1 = value;
            }
        }

        public double Min => Math.Min(T0, T1);
        public double Max => Math.Max(T0, T1);
        public double Mid => 0.5 * (T0 + T1);
        public double Length => T1 - T0;
        public bool IsValid => RhinoMath.IsValidDouble(T0) && RhinoMath.IsValidDouble(T1);
        public bool IsSingleton => IsValid && T0 == T1;
        public bool IsIncreasing => IsValid && T0 < T1;
        public bool IsDecreasing => IsValid && T0 > T1;

        public double ParameterAt(double normalizedParameter) => (1 - normalizedParameter) * T0 + normalizedParameter * T1;

        public Interval ParameterIntervalAt(Interval normalizedInterval)
        {
            return new Interval(ParameterAt(normalizedInterval.T0), ParameterAt(normalizedInterval.T1));
        }

        public double NormalizedParameterAt(double intervalParameter)
        {
            return T1 == T0 ? (intervalParameter == T0 ? 0 : RhinoMath.UnsetValue) : (intervalParameter - T0) / (T1 - T0);
        }

        public bool IncludesParameter(double t) => IncludesParameter(t, false);

        public bool IncludesParameter(double t, bool strict)
        {
            return strict ? t > Min && t < Max : t >= Min && t <= Max;
        }

        public bool IncludesInterval(Interval interval) => IncludesParameter(interval.T0) && IncludesParameter(interval.T1);

        public void Swap()
        {
            var t = T0;
            T0 = T1;
            T1 = t;
        }

        public void Reverse()
        {
            var t = T0;
            T0 = -T1;
            T1 = -t;
        }

        public void MakeIncreasing()
        {
            if (T0 > T1) Swap();
        }

        public void Grow(double value)
        {
            if (!IsValid)
            {
                T0 = T1 = value;
            }
            else if (T0 <= T1)
            {
                T0 = Math.Min(T0, value);
                T1 = Math.Max(T1, value);
            }
            else
            {
                T1 = Math.Min(T1, value);
                T0 = Math.Max(T0, value);
            }
        }

        public static Interval FromUnion(Interval a, Interval b) => new Interval(Math.Min(a.Min, b.Min), Math.Max(a.Max, b.Max));

        public static Interval operator +(Interval a, double n) => new Interval(a.T0 + n, a.T1 + n);
        public static Interval operator -(Interval a, double n) => new Interval(a.T0 - n, a.T1 - n);
        public static Interval operator *(Interval a, double n) => new Interval(a.T0 * n, a.T1 * n);
        public static bool operator ==(Interval a, Interval b) => a.T0 == b.T0 && a.T1 == b.T1;
        public static bool operator !=(Interval a, Interval b) => !(a == b);

        public int CompareTo(Interval other)
        {
            var c = T0.CompareTo(other.T0);
            return c != 0 ? c : T1.CompareTo(other.T1);
        }

        public bool Equals(Interval other) => this == other;
        public override bool Equals(object obj) => obj is Interval i && this == i;
        public override int GetHashCode() => T0.GetHashCode() ^ (T1.GetHashCode() * 397);
        public override string ToString() => T0.ToString(CultureInfo.InvariantCulture) + "," + T1.ToString(CultureInfo.InvariantCulture);
    }
}
