// Stand-in for the maker's value wrappers (DRC data runtime): DrcSimpleDataWrapper<T> (one field of
// a record, read and written through its proxy by slot), CustomDataWrapper<T> (a value with a
// default and no record behind it) and MvvmSimpleObsItem<T> (one element of a fixed size array).
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using DradeZa.Drc;

namespace DradeZa.Drc.DataDirectAcces
{
    /// <summary>Untyped access to a wrapper's value, for linked storage.</summary>
    internal interface IDrcValue
    {
        object BoxedValue { get; set; }
        Type ValueType { get; }
    }

    public class DrcSimpleDataWrapper<T> : DrcBaseDataWrapper, IDrcValue
    {
        public DrcSimpleDataWrapper(IADrcMvvmInternUse parent, uint index, uint flags = 0)
            : base(parent as DrcBaseDataWrapper, (int)index)
        {
            m_Owner = parent;
        }

        private readonly IADrcMvvmInternUse m_Owner;
        private bool m_Loaded;

        /// <summary>The local value; the proxy's GetVal / SetVal move it from / to the record.</summary>
        public T m_LocalVal;

        public event Action<T> ValueChanged;

        object IDrcValue.BoxedValue { get { return Value; } set { Value = (T)value; } }
        Type IDrcValue.ValueType { get { return typeof(T); } }

        public T Value
        {
            get
            {
                if (!m_Loaded) Load(false);
                return Copy(m_LocalVal);
            }
            set
            {
                // As CustomDataWrapper: setting the value it holds changes nothing and notifies no one.
                if (!m_Loaded) Load(false);
                if (EqualityComparer<T>.Default.Equals(m_LocalVal, value)) return;
                m_LocalVal = Copy(value);
                if (IsAutoCommit && Write()) IsDirty = false;
                else MarkDirty();
                Changed();
            }
        }

        /// <summary>Times are handed out as copies, as data read from the record.</summary>
        private static T Copy(T value)
        {
            StTime t = value as StTime;
            return t == null ? value : (T)(object)(t + 0L);
        }

        private bool HasData
        {
            get { IDrcDataHolder h = m_Owner as IDrcDataHolder; return h == null || h.HasData; }
        }

        private void Load(bool clear)
        {
            m_Loaded = true;
            m_Owner.GetVal(m_PropIndex, clear);
        }

        private bool Write()
        {
            if (!HasData) return false;
            m_Owner.SetVal(m_PropIndex);
            return true;
        }

        private void Changed()
        {
            RaisePropertyChanged("Value");
            ValueChanged?.Invoke(m_LocalVal);
            if (m_Parent != null) m_Parent.ChildChanged(this);
        }

        protected override void SaveEdits(DrcCommitFlags flags)
        {
            if (IsDirty && (flags & DrcCommitFlags.NoCommit) == 0 && Write()) IsDirty = false;
        }

        public override void Cancel(bool useLocalValue = true)
        {
            T old = m_LocalVal;
            Load(false);
            IsDirty = false;
            if (!EqualityComparer<T>.Default.Equals(old, m_LocalVal)) Changed();
        }

        public override void Clear()
        {
            Load(true);
            if (IsAutoCommit && Write()) IsDirty = false;
            else MarkDirty();
            Changed();
        }

        public override void CopyTo(DrcBaseDataWrapper destination)
        {
            DrcSimpleDataWrapper<T> dst = destination as DrcSimpleDataWrapper<T>;
            if (dst != null) dst.Value = Value;
        }

        public override void ResetData()
        {
            Cancel();
        }

        public override void ResetUI()
        {
            RaisePropertyChanged("Value");
        }

        public override string ToString()
        {
            return ToString(null, null);
        }
    }

    /// <summary>A proxy that may have no record attached yet.</summary>
    internal interface IDrcDataHolder
    {
        bool HasData { get; }
    }

    public class CustomDataWrapper<T> : DrcBaseDataWrapper, IDrcValue
    {
        public CustomDataWrapper() : this(default(T), default(T)) { }

        public CustomDataWrapper(T initialValue, T defaultValue) : base(null, -1)
        {
            m_Value = m_Saved = initialValue;
            m_Default = defaultValue;
        }

        /// <summary>The value is kept in another wrapper (for example an enum in an int field).</summary>
        public CustomDataWrapper(DrcBaseDataWrapper linkedEnumStorage, T defaultValue) : base(null, -1)
        {
            m_Linked = linkedEnumStorage;
            m_Default = defaultValue;
            m_Saved = Value;
        }

        private readonly DrcBaseDataWrapper m_Linked;
        private readonly T m_Default;
        private T m_Value;
        private T m_Saved;

        public event Action<T> ValueChanged;

        object IDrcValue.BoxedValue { get { return Value; } set { Value = (T)value; } }
        Type IDrcValue.ValueType { get { return typeof(T); } }

        public T Value
        {
            get
            {
                IDrcValue linked = m_Linked as IDrcValue;
                if (linked == null) return m_Value;
                object v = linked.BoxedValue;
                if (v == null) return m_Default;
                return typeof(T).IsEnum ? (T)Enum.ToObject(typeof(T), v) : (T)Convert.ChangeType(v, typeof(T));
            }
            set
            {
                IDrcValue linked = m_Linked as IDrcValue;
                if (linked != null)
                {
                    Type target = linked.ValueType;
                    linked.BoxedValue = value == null ? null : (target.IsEnum ? Enum.ToObject(target, value) : Convert.ChangeType(value, target));
                }
                else
                {
                    if (EqualityComparer<T>.Default.Equals(m_Value, value)) return;
                    m_Value = value;
                }
                IsDirty = true;
                RaisePropertyChanged("Value");
                ValueChanged?.Invoke(value);
            }
        }

        protected override void SaveEdits(DrcCommitFlags flags)
        {
            if ((flags & DrcCommitFlags.NoCommit) != 0) return;
            m_Saved = Value;
            if (m_Linked != null) m_Linked.Save(flags);
            IsDirty = false;
        }

        public override void Cancel(bool useLocalValue = true)
        {
            if (m_Linked != null) m_Linked.Cancel(useLocalValue);
            else Value = m_Saved;
            IsDirty = false;
        }

        public override void Clear()
        {
            Value = m_Default;
        }

        public override void CopyTo(DrcBaseDataWrapper destination)
        {
            CustomDataWrapper<T> dst = destination as CustomDataWrapper<T>;
            if (dst != null) dst.Value = Value;
        }

        public override void ResetUI()
        {
            RaisePropertyChanged("Value");
        }

        public override string ToString()
        {
            return ToString(null, null);
        }
    }

    /// <summary>One element of a DrcMvvmObsArray1D; Item reads and writes the array slot.</summary>
    public class MvvmSimpleObsItem<T> : DrcBaseDataWrapper, IADrcMvvmInternUse, IDrcDataHolder
    {
        public MvvmSimpleObsItem(T value, DrcBaseDataWrapper parent) : base(parent, -1)
        {
            m_Item = new DrcSimpleDataWrapper<T>(this, 0);
            m_Item.m_LocalVal = value;
        }

        private readonly DrcSimpleDataWrapper<T> m_Item;
        internal IDrcArray1D<T> m_Array;
        internal uint m_Index;
        internal T m_Default;

        public DrcSimpleDataWrapper<T> Item { get { return m_Item; } }

        public IMvvmObjectInfo ObjectInfo { get { return m_ObjectInfo; } }

        bool IDrcDataHolder.HasData { get { return m_Array != null; } }

        void IADrcMvvmInternUse.GetVal(int iPropIndex, bool bClear)
        {
            m_Item.m_LocalVal = (m_Array == null || bClear) ? m_Default : m_Array[m_Index];
        }

        void IADrcMvvmInternUse.SetVal(int iPropIndex)
        {
            m_Array[m_Index] = m_Item.m_LocalVal;
        }

        DrcMemberInfo IADrcMvvmInternUse.GetMembInfo(int iPropIndex)
        {
            return new DrcMemberInfo("Item", 0, 0, false);
        }

        protected override void SaveEdits(DrcCommitFlags flags) { m_Item.Save(flags); IsDirty = false; }
        public override void Cancel(bool useLocalValue = true) { m_Item.Cancel(useLocalValue); IsDirty = false; }
        public override void Clear() { m_Item.Clear(); }

        public override void CopyTo(DrcBaseDataWrapper destination)
        {
            MvvmSimpleObsItem<T> dst = destination as MvvmSimpleObsItem<T>;
            if (dst != null) dst.m_Item.Value = m_Item.Value;
        }

        internal override XElement ToXml(string name) { return m_Item.ToXml(name); }
        internal override void FromXml(XElement element, StPrecision precision) { m_Item.FromXml(element, precision); }
    }
}
