// Stand-in for RhinoCommon: RhinoList<T> and Point3dList, plain lists.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;

namespace Rhino.Collections
{
    [Serializable]
    public class RhinoList<T> : IList<T>, IList
    {
        protected List<T> m_items;

        public RhinoList()
        {
            m_items = new List<T>();
        }

        public RhinoList(int initialCapacity)
        {
            m_items = new List<T>(Math.Max(0, initialCapacity));
        }

        public RhinoList(IEnumerable<T> collection)
        {
            m_items = collection == null ? new List<T>() : new List<T>(collection);
        }

        public int Count
        {
            get => m_items.Count;
            set
            {
                if (value < m_items.Count) m_items.RemoveRange(value, m_items.Count - value);
                while (m_items.Count < value) m_items.Add(default(T));
            }
        }

        public int Capacity
        {
            get => m_items.Capacity;
            // A value below Count is raised to Count here, where List<T>.Capacity would throw
            // instead.
            set => m_items.Capacity = Math.Max(value, m_items.Count);
        }

        public T this[int index]
        {
            get => m_items[index];
            set => m_items[index] = value;
        }

        public T First => m_items.Count > 0 ? m_items[0] : default(T);
        public T Last => m_items.Count > 0 ? m_items[m_items.Count - 1] : default(T);

        public void Add(T item) => m_items.Add(item);
        public void AddRange(IEnumerable<T> collection) => m_items.AddRange(collection);
        public void Insert(int index, T item) => m_items.Insert(index, item);
        public void InsertRange(int index, IEnumerable<T> collection) => m_items.InsertRange(index, collection);
        public bool Remove(T item) => m_items.Remove(item);
        public void RemoveAt(int index) => m_items.RemoveAt(index);
        public void RemoveRange(int index, int count) => m_items.RemoveRange(index, count);
        public int RemoveAll(Predicate<T> match) => m_items.RemoveAll(match);
        public void Clear() => m_items.Clear();
        public bool Contains(T item) => m_items.Contains(item);
        public int IndexOf(T item) => m_items.IndexOf(item);
        public T[] ToArray() => m_items.ToArray();
        public void Reverse() => m_items.Reverse();
        public void Sort() => m_items.Sort();
        public void Sort(Comparison<T> comparison) => m_items.Sort(comparison);
        public void CopyTo(T[] array, int arrayIndex) => m_items.CopyTo(array, arrayIndex);
        public List<T> GetRange(int index, int count) => m_items.GetRange(index, count);
        public RhinoList<T> Duplicate() => new RhinoList<T>(m_items);
        public IEnumerator<T> GetEnumerator() => m_items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => m_items.GetEnumerator();
        bool ICollection<T>.IsReadOnly => false;
        bool IList.IsReadOnly => false;
        bool IList.IsFixedSize => false;
        bool ICollection.IsSynchronized => false;
        object ICollection.SyncRoot => m_items;
        object IList.this[int index]
        {
            get => m_items[index];
            set => m_items[index] = (T)value;
        }

        int IList.Add(object value)
        {
            m_items.Add((T)value);
            return m_items.Count - 1;
        }

        bool IList.Contains(object value) => value is T t && m_items.Contains(t);
        int IList.IndexOf(object value) => value is T t ? m_items.IndexOf(t) : -1;
        void IList.Insert(int index, object value) => m_items.Insert(index, (T)value);
        void IList.Remove(object value)
        {
            if (value is T t) m_items.Remove(t);
        }

        void ICollection.CopyTo(Array array, int index) => ((ICollection)m_items).CopyTo(array, index);
    }

    [Serializable]
    public class Point3dList : RhinoList<Point3d>
    {
        public Point3dList()
        {
        }

        public Point3dList(int initialCapacity) : base(initialCapacity)
        {
        }

        public Point3dList(IEnumerable<Point3d> collection) : base(collection)
        {
        }

        public Point3dList(params Point3d[] initialPoints) : base(initialPoints)
        {
        }

        public BoundingBox BoundingBox => new BoundingBox(m_items);

        public void Add(double x, double y, double z) => Add(new Point3d(x, y, z));

        public void Transform(Transform xform)
        {
            for (var i = 0; i < m_items.Count; i++) m_items[i] = xform * m_items[i];
        }

        public void SetAllX(double x)
        {
            for (var i = 0; i < m_items.Count; i++) m_items[i] = new Point3d(x, m_items[i].Y, m_items[i].Z);
        }

        public void SetAllY(double y)
        {
            for (var i = 0; i < m_items.Count; i++) m_items[i] = new Point3d(m_items[i].X, y, m_items[i].Z);
        }

        public void SetAllZ(double z)
        {
            for (var i = 0; i < m_items.Count; i++) m_items[i] = new Point3d(m_items[i].X, m_items[i].Y, z);
        }

        public int ClosestIndex(Point3d testPoint) => ClosestIndexInList(m_items, testPoint);

        public static int ClosestIndexInList(IList<Point3d> list, Point3d testPoint)
        {
            var best = -1;
            var bestD = double.MaxValue;
            for (var i = 0; i < list.Count; i++)
            {
                var d = list[i].DistanceToSquared(testPoint);
                if (d < bestD)
                {
                    bestD = d;
                    best = i;
                }
            }
            return best;
        }

        public static Point3d ClosestPointInList(IEnumerable<Point3d> list, Point3d testPoint)
        {
            var l = list as IList<Point3d> ?? list.ToList();
            var i = ClosestIndexInList(l, testPoint);
            return i < 0 ? Point3d.Unset : l[i];
        }
    }
}
