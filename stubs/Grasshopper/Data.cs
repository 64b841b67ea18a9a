// Stand-in for Grasshopper's SDK (data trees): GH_Path, GH_Structure<T> and DataTree<T> for real.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel.Data;

namespace Grasshopper.Kernel.Data
{
    public interface IGH_Structure
    {
        IList<GH_Path> Paths { get; }
        IList<object> BranchObjects(GH_Path path);
    }

    public interface IGH_DataTree
    {
        IList<GH_Path> Paths { get; }
        IList<object> BranchObjects(GH_Path path);
    }

    public class GH_Path : IComparable<GH_Path>, IEquatable<GH_Path>
    {
        public GH_Path() : this(new int[] { 0 })
        {
        }

        public GH_Path(int index) : this(new[] { index })
        {
        }

        public GH_Path(params int[] indices)
        {
            Indices = (int[])indices.Clone();
        }

        public GH_Path(GH_Path other) : this(other.Indices)
        {
        }

        public int[] Indices { get; }

        public int Length => Indices.Length;

        public int this[int index] => Indices[index];

        public GH_Path AppendElement(int index) => new GH_Path(Indices.Concat(new[] { index }).ToArray());

        public int CompareTo(GH_Path other)
        {
            for (var i = 0; i < Math.Min(Length, other.Length); i++)
            {
                if (Indices[i] != other.Indices[i])
                {
                    return Indices[i].CompareTo(other.Indices[i]);
                }
            }
            return Length.CompareTo(other.Length);
        }

        public bool Equals(GH_Path other) => other is object && CompareTo(other) == 0;

        public override bool Equals(object obj) => Equals(obj as GH_Path);

        public override int GetHashCode() => Indices.Aggregate(17, (h, i) => h * 31 + i);

        public override string ToString() => "{" + string.Join(";", Indices) + "}";
    }

    /// <summary>
    /// T has no constraint here, while Grasshopper's GH_Structure&lt;T&gt; requires T to be an
    /// IGH_Goo, so this stub also accepts plain values.
    /// </summary>
    public class GH_Structure<T> : IGH_Structure, IEnumerable<T>
    {
        private readonly SortedDictionary<GH_Path, List<T>> branches = new SortedDictionary<GH_Path, List<T>>();

        public IList<GH_Path> Paths => branches.Keys.ToList();

        public IList<List<T>> Branches => branches.Values.ToList();

        public int PathCount => branches.Count;

        public int DataCount => branches.Values.Sum(b => b.Count);

        public bool IsEmpty => DataCount == 0;

        public List<T> get_Branch(GH_Path path) => branches.TryGetValue(path, out var b) ? b : null;

        public List<T> this[GH_Path path] => get_Branch(path);

        public List<T> EnsurePath(GH_Path path)
        {
            if (!branches.TryGetValue(path, out var b))
            {
                b = new List<T>();
                branches[path] = b;
            }
            return b;
        }

        public void Append(T data, GH_Path path) => EnsurePath(path).Add(data);

        public void Clear() => branches.Clear();

        public void AppendRange(IEnumerable<T> data, GH_Path path) => EnsurePath(path).AddRange(data);

        public List<T> FlattenData() => branches.Values.SelectMany(b => b).ToList();

        public IList<object> BranchObjects(GH_Path path) => get_Branch(path)?.Cast<object>().ToList();

        public IEnumerator<T> GetEnumerator() => FlattenData().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}

namespace Grasshopper
{
    public class DataTree<T> : IGH_DataTree
    {
        private readonly GH_Structure<T> structure = new GH_Structure<T>();

        public IList<GH_Path> Paths => structure.Paths;

        public List<List<T>> Branches => structure.Branches.ToList();

        public int BranchCount => structure.PathCount;

        public int DataCount => structure.DataCount;

        public GH_Path Path(int index) => Paths[index];

        public List<T> Branch(int index) => structure.get_Branch(Paths[index]);

        public List<T> Branch(GH_Path path) => structure.get_Branch(path);

        public List<T> Branch(params int[] path) => structure.get_Branch(new GH_Path(path));

        public bool PathExists(GH_Path path) => structure.get_Branch(path) != null;

        public List<T> EnsurePath(GH_Path path) => structure.EnsurePath(path);

        public List<T> EnsurePath(params int[] path) => structure.EnsurePath(new GH_Path(path));

        public void Add(T data) => Add(data, new GH_Path(0));

        public void Add(T data, GH_Path path) => structure.Append(data, path);

        public void AddRange(IEnumerable<T> data) => AddRange(data, new GH_Path(0));

        public void AddRange(IEnumerable<T> data, GH_Path path) => structure.AppendRange(data, path);

        public List<T> AllData() => structure.FlattenData();

        public IList<object> BranchObjects(GH_Path path) => structure.BranchObjects(path);
    }
}
