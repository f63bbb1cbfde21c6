// Stand-in for the maker's DrcBaseDataWrapper (DRC data runtime): base of every bindable value,
// record proxy and collection. Edits stay local until Save, unless auto-commit is on for the node
// or one of its parents (4th argument of SetDrcDataMode).
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Xml.Linq;
using DradeZa.Drc;

namespace DradeZa.Drc.DataDirectAcces
{
    public abstract class DrcBaseDataWrapper : INotifyPropertyChanged, IDrcEditableObject, IDisposable
    {
        protected DrcBaseDataWrapper(DrcBaseDataWrapper parent, int propIndex)
        {
            m_Parent = parent;
            m_PropIndex = propIndex;
        }

        internal DrcBaseDataWrapper m_Parent;
        internal int m_PropIndex;
        internal IMvvmObjectInfo m_ObjectInfo;
        internal string m_RootName;
        private bool? m_AutoCommit;
        private bool? m_MvvmNotif;
        private ADrcContext m_DataContext;
        private int m_ReadCount;

        /// <summary>The MVVM extension object (MvvmExt*) kept with this wrapper.</summary>
        public object m_PartialExt;

        internal IMvvmPartialExtInterface Ext { get { return m_PartialExt as IMvvmPartialExtInterface; } }

        public event PropertyChangedEventHandler PropertyChanged;

        public virtual bool IsDirty { get; set; }
        public bool IsReadOnly { get; set; }
        public bool IsNotValidIfMaxVal { get; set; }
        public bool IsNotValidIfMinVal { get; set; }
        public bool IsDrcNotificationActive { get; set; }

        public bool IsMvvmNotificationActive
        {
            get { return m_MvvmNotif ?? (m_Parent == null || m_Parent.IsMvvmNotificationActive); }
            set { m_MvvmNotif = value; }
        }

        internal bool IsAutoCommit
        {
            get { return m_AutoCommit ?? (m_Parent != null && m_Parent.IsAutoCommit); }
        }

        /// <summary>True while edits are kept here until Save.</summary>
        public bool IsLocal { get { return !IsAutoCommit; } }

        public string MemberName
        {
            get
            {
                IADrcMvvmInternUse owner = m_Parent as IADrcMvvmInternUse;
                if (owner != null && m_PropIndex >= 0) return owner.GetMembInfo(m_PropIndex).Name;
                return m_RootName;
            }
        }

        public ADrcContext DataContext
        {
            get { return m_DataContext ?? (m_Parent == null ? null : m_Parent.DataContext); }
            set { m_DataContext = value; }
        }

        public void SetDrcDataMode(DrcDataMode? dataMode, bool? enableMvvmNotification = null, bool? enableDrcNotification = null, bool? enableAutomaticCommit = null)
        {
            if (enableMvvmNotification.HasValue) m_MvvmNotif = enableMvvmNotification;
            if (enableDrcNotification.HasValue) IsDrcNotificationActive = enableDrcNotification.Value;
            if (enableAutomaticCommit.HasValue)
            {
                m_AutoCommit = enableAutomaticCommit;
                if (enableAutomaticCommit.Value) Save();
            }
        }

        /// <summary>Writes the local edits to the data (not with DrcCommitFlags.NoCommit); the engine writes each
        /// changed file once, when the outermost save ends.</summary>
        public void Save(DrcCommitFlags flags = DrcCommitFlags.None)
        {
            DrcNative.DeferWrites(true);
            try { SaveEdits(flags); }
            finally { DrcNative.DeferWrites(false); }
        }

        protected abstract void SaveEdits(DrcCommitFlags flags);

        public virtual void Commit(DrcCommitFlags flags = DrcCommitFlags.None)
        {
            Save(flags);
            IMvvmPartialExtInterface ext = Ext;
            if (ext != null) ext.OnCommit();
        }

        /// <summary>Drops the local edits and reads the data again.</summary>
        public abstract void Cancel(bool useLocalValue = true);

        /// <summary>Sets the default (empty) values.</summary>
        public abstract void Clear();

        public abstract void CopyTo(DrcBaseDataWrapper destination);

        public virtual void ResetData()
        {
            Cancel();
        }

        public virtual void ResetUI()
        {
            RaisePropertyChanged(string.Empty);
        }

        public virtual void Dispose()
        {
            IMvvmPartialExtInterface ext = Ext;
            if (ext != null) ext.OnDispose();
        }

        public void Parse(string s, StPrecision stTimePrecision = StPrecision.Default)
        {
            if (!TryParse(s, stTimePrecision)) throw new FormatException("DrcBaseDataWrapper.Parse: invalid text for " + MemberName);
        }

        /// <summary>Reads a value from its text, or a record / collection from its XML (see ToString).</summary>
        public bool TryParse(string s, StPrecision stTimePrecision = StPrecision.Default)
        {
            try
            {
                IDrcValue v = this as IDrcValue;
                if (v != null) v.BoxedValue = FromText(v.ValueType, s, stTimePrecision);
                else FromXml(XElement.Parse(s), stTimePrecision);
                return true;
            }
            catch (Exception ex) when (ex is FormatException || ex is System.Xml.XmlException || ex is InvalidCastException || ex is ArgumentException || ex is OverflowException)
            {
                return false;
            }
        }

        public string ToString(string format, IFormatProvider formatProvider = null)
        {
            IDrcValue v = this as IDrcValue;
            if (v == null) return ToXml(XmlName).ToString();
            object value = v.BoxedValue;
            IFormattable f = value as IFormattable;
            return f != null ? f.ToString(format, formatProvider) : (value == null ? string.Empty : value.ToString());
        }

        public void SaveAsXml(string csFullPath)
        {
            File.WriteAllText(csFullPath, ToXml(XmlName).ToString());
        }

        /// <summary>Counts the readers walking the collection (begin / end commands); false when an end has no begin.</summary>
        public bool CheckParentCollection(CheckParentCmd cmd)
        {
            if (cmd == CheckParentCmd.WantRead) System.Threading.Interlocked.Increment(ref m_ReadCount);
            else if (cmd == CheckParentCmd.ReleaseRead && System.Threading.Interlocked.Decrement(ref m_ReadCount) < 0)
            {
                m_ReadCount = 0;
                return false;
            }
            return true;
        }

        internal string XmlName
        {
            get { string n = MemberName; return string.IsNullOrEmpty(n) ? GetType().Name.Split('`')[0] : n; }
        }

        internal virtual XElement ToXml(string name)
        {
            return new XElement(name, ToText(((IDrcValue)this).BoxedValue));
        }

        internal virtual void FromXml(XElement element, StPrecision precision)
        {
            IDrcValue v = (IDrcValue)this;
            v.BoxedValue = FromText(v.ValueType, element.Value, precision);
        }

        /// <summary>Raises PropertyChanged here and tells the parent that this member changed.</summary>
        internal void RaisePropertyChanged(string propertyName)
        {
            if (!IsMvvmNotificationActive) return;
            PropertyChangedEventArgs args = new PropertyChangedEventArgs(propertyName);
            PropertyChanged?.Invoke(this, args);
            IMvvmPartialExtInterface ext = Ext;
            if (ext != null && ext.NeedsNotifyPropertyChange) ext.OnNotifyPropertyChange(args);
        }

        internal void MarkDirty()
        {
            for (DrcBaseDataWrapper w = this; w != null && !w.IsDirty; w = w.m_Parent) w.IsDirty = true;
        }

        internal virtual void ChildChanged(DrcBaseDataWrapper child)
        {
            string name = child.MemberName;
            if (name != null) RaisePropertyChanged(name);
        }

        internal static string ToText(object value)
        {
            IFormattable f = value as IFormattable;
            if (value is DateTime) return ((DateTime)value).ToString("o", CultureInfo.InvariantCulture);
            return f != null ? f.ToString(null, CultureInfo.InvariantCulture) : Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        internal static object FromText(Type type, string text, StPrecision precision)
        {
            if (type == typeof(string)) return text;
            if (type == typeof(StTime)) return new StTime(precision, text);
            if (type == typeof(DateTime)) return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            if (type.IsEnum) return Enum.Parse(type, text);
            return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }
    }
}
