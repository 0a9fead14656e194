// Stand-in for the host framework's data model: one current model per process, saved as Data.xml in
// the solution folder. DataChanged is raised when a property of the model's data changes, and by
// RaiseFileChanged; page-model state does not count.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Serialization;

namespace DALMELIO.Framework
{
    public abstract class DataModelBase
    {
        /// <summary>The current model of this process, whatever its type.</summary>
        internal static DataModelBase Active { get; set; }

        public bool 是否已生成 { get; set; }

        public bool 是否已转换 { get; set; }

        public event Action<DataModelBase> DataChanged;

        public void RaiseFileChanged()
        {
            DataChanged?.Invoke(this);
        }

        /// <summary>Makes this instance the current model of its type.</summary>
        internal abstract void MakeCurrent();

        internal static void OnModelChanged(NotifyModel changed)
        {
            var model = Active;
            if (model != null && model.Holds(changed))
            {
                model.RaiseFileChanged();
            }
        }

        /// <summary>Whether the object is part of the data saved with this model.</summary>
        private bool Holds(object target)
        {
            var seen = new HashSet<object>(ReferenceEqualityComparer.Instance);
            var pending = new Stack<object>();
            pending.Push(this);
            while (pending.Count > 0)
            {
                var item = pending.Pop();
                if (item == null || !seen.Add(item)) continue;
                if (ReferenceEquals(item, target)) return true;
                if (item is IEnumerable list && !(item is string))
                {
                    foreach (var child in list) pending.Push(child);
                    continue;
                }
                if (!(item is NotifyModel) && !(item is DataModelBase)) continue;
                foreach (var p in item.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
                {
                    if (p.GetIndexParameters().Length == 0 && p.CanRead && !p.IsDefined(typeof(XmlIgnoreAttribute), true)
                        && (typeof(NotifyModel).IsAssignableFrom(p.PropertyType) || typeof(IEnumerable).IsAssignableFrom(p.PropertyType)) && p.PropertyType != typeof(string))
                    {
                        pending.Push(p.GetValue(item));
                    }
                }
            }
            return false;
        }

        private sealed class ReferenceEqualityComparer : IEqualityComparer<object>
        {
            public static readonly ReferenceEqualityComparer Instance = new ReferenceEqualityComparer();
            public new bool Equals(object x, object y) => ReferenceEquals(x, y);
            public int GetHashCode(object obj) => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(obj);
        }
    }

    public abstract class DataModel<T> : DataModelBase where T : DataModel<T>, new()
    {
        public static T Current { get; private set; }

        public static T GetInstance()
        {
            if (Current == null)
            {
                new T().MakeCurrent();
            }
            return Current;
        }

        internal override void MakeCurrent()
        {
            Current = (T)this;
            Active = this;
        }
    }
}
