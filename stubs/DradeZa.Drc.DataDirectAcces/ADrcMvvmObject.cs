// Stand-in for the maker's ADrcMvvmObject<T> (DRC data runtime): base of the generated MvvmCst*
// record proxies. It holds the record (m_DrcData), one wrapper per member slot (m_Fields) and the
// MVVM extension (m_PartialExt); Save / Cancel / Clear / CopyTo walk the member wrappers.
using System.Xml.Linq;
using DradeZa.Drc;

namespace DradeZa.Drc.DataDirectAcces
{
    public abstract class ADrcMvvmObject<T> : DrcBaseDataWrapper, IDrcDataHolder where T : class
    {
        protected ADrcMvvmObject(T data, int nbFields, DrcBaseDataWrapper parent, int propIndex) : base(parent, propIndex)
        {
            m_Data = data;
            m_Fields = new DrcBaseDataWrapper[nbFields];
        }

        private T m_Data;

        protected internal DrcBaseDataWrapper[] m_Fields;

        /// <summary>The record; setting it points the created members at the new record.</summary>
        public T m_DrcData
        {
            get { return m_Data; }
            set
            {
                m_Data = value;
                Reload();
            }
        }

        public IMvvmObjectInfo ObjectInfo { get { return m_ObjectInfo; } }

        bool IDrcDataHolder.HasData { get { return m_Data != null; } }

        private IADrcMvvmInternUse Intern { get { return (IADrcMvvmInternUse)this; } }

        /// <summary>Reads every created member again from the record (or its defaults).</summary>
        private void Reload()
        {
            for (int i = 0; i < m_Fields.Length; i++)
            {
                DrcBaseDataWrapper f = m_Fields[i];
                // Members that are collections or records need a record to point at.
                if (f == null || (m_Data == null && !(f is IDrcValue))) continue;
                Intern.GetVal(i, false);
                f.IsDirty = false;
            }
        }

        /// <summary>Binds a detached proxy to its new record and writes its local values there.</summary>
        internal void Attach(T data)
        {
            m_Data = data;
            Save();
            Reload();
        }

        protected override void SaveEdits(DrcCommitFlags flags)
        {
            IMvvmPartialExtInterface ext = Ext;
            if (ext != null) ext.OnSave();
            foreach (DrcBaseDataWrapper f in m_Fields)
                if (f != null) f.Save(flags);
            if ((flags & DrcCommitFlags.NoCommit) == 0 && m_Data != null) IsDirty = false;
            if (ext != null) ext.OnSaved();
        }

        public override void Cancel(bool useLocalValue = true)
        {
            foreach (DrcBaseDataWrapper f in m_Fields)
                if (f != null) f.Cancel(useLocalValue);
            IsDirty = false;
            IMvvmPartialExtInterface ext = Ext;
            if (ext != null) ext.OnCancel();
            RaisePropertyChanged(string.Empty);
        }

        public override void Clear()
        {
            for (int i = 0; i < m_Fields.Length; i++)
            {
                if (m_Fields[i] == null) Intern.GetVal(i, true);
                m_Fields[i].Clear();
            }
            IMvvmPartialExtInterface ext = Ext;
            if (ext != null) ext.OnClear();
        }

        public override void CopyTo(DrcBaseDataWrapper destination)
        {
            ADrcMvvmObject<T> dst = destination as ADrcMvvmObject<T>;
            if (dst == null || dst == this) return;
            for (int i = 0; i < m_Fields.Length; i++)
            {
                if (m_Fields[i] == null) Intern.GetVal(i, false);
                if (dst.m_Fields[i] == null) dst.Intern.GetVal(i, false);
                m_Fields[i].CopyTo(dst.m_Fields[i]);
            }
            IMvvmPartialExtInterface ext = Ext, dstExt = dst.Ext;
            if (ext != null && dstExt != null) ext.OnCopyTo(dstExt);
        }

        public override void ResetData()
        {
            Reload();
            IsDirty = false;
            RaisePropertyChanged(string.Empty);
        }

        public override void ResetUI()
        {
            foreach (DrcBaseDataWrapper f in m_Fields)
                if (f != null) f.ResetUI();
            RaisePropertyChanged(string.Empty);
        }

        public override void Dispose()
        {
            foreach (DrcBaseDataWrapper f in m_Fields)
                if (f != null) f.Dispose();
            base.Dispose();
        }

        internal override void ChildChanged(DrcBaseDataWrapper child)
        {
            base.ChildChanged(child);
            if (m_Parent != null) m_Parent.ChildChanged(this);
        }

        internal override XElement ToXml(string name)
        {
            XElement e = new XElement(name);
            for (int i = 0; i < m_Fields.Length; i++)
            {
                if (m_Fields[i] == null) Intern.GetVal(i, false);
                e.Add(m_Fields[i].ToXml(Intern.GetMembInfo(i).Name));
            }
            return e;
        }

        internal override void FromXml(XElement element, StPrecision precision)
        {
            for (int i = 0; i < m_Fields.Length; i++)
            {
                XElement c = element.Element(Intern.GetMembInfo(i).Name);
                if (c == null) continue;
                if (m_Fields[i] == null) Intern.GetVal(i, false);
                m_Fields[i].FromXml(c, precision);
            }
        }
    }
}
