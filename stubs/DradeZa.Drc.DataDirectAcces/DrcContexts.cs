// Stand-in for the maker's data contexts (DRC data runtime): ADrcContext (a program's view over a
// data file), ADrcContextManager (one context per type, handed out by GetContext), the generic
// per-file context manager the generated files use, and DrcObsViewCol<T> (a WPF collection view).
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;

namespace DradeZa.Drc.DataDirectAcces
{
    public abstract class ADrcContext : INotifyPropertyChanged, IDisposable
    {
        internal ADrcContextManager m_Manager;

        public object ID { get; set; }

        public Type MyType { get { return GetType(); } }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>Binds the context to its data; the arguments are those given to GetContext.</summary>
        public abstract void Initialize(params object[] args);

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected virtual void OnDispose()
        {
        }

        public void Dispose()
        {
            OnDispose();
            if (m_Manager != null) m_Manager.m_Contexts.Remove(this);
            m_Manager = null;
        }
    }

    public abstract class ADrcContextManager
    {
        internal readonly List<ADrcContext> m_Contexts = new List<ADrcContext>();

        public IEnumerable<ADrcContext> DrcContexts { get { return m_Contexts.ToList(); } }

        /// <summary>The context of type T, created and initialized with args on first use.</summary>
        public T GetContext<T>(params object[] args) where T : ADrcContext, new()
        {
            T ctx = m_Contexts.OfType<T>().FirstOrDefault();
            if (ctx == null)
            {
                ctx = new T();
                ctx.m_Manager = this;
                m_Contexts.Add(ctx);
                ctx.Initialize(args);
            }
            return ctx;
        }
    }

    public delegate T GetMvvmObjForDC<T>();

    /// <summary>A context over one root object of a file.</summary>
    public class DrcGenericDataContext<T> : ADrcContext
    {
        /// <summary>args: the factory of the root, then the data mode, MVVM notification, DRC notification, auto-commit.</summary>
        public override void Initialize(params object[] args)
        {
            T root = ((GetMvvmObjForDC<T>)args[0])();
            DrcBaseDataWrapper w = root as DrcBaseDataWrapper ?? (DrcBaseDataWrapper)(root as dynamic)?.Data;
            if (w != null)
            {
                w.SetDrcDataMode((DrcDataMode)args[1], (bool)args[2], (bool)args[3], (bool)args[4]);
                w.DataContext = this;
            }
            OnPropertyChanged(string.Empty);
        }
    }

    /// <summary>One manager (and one file object) per key; hands out data contexts over the file's roots.</summary>
    public class DrcGenericContextManager<TFile> : ADrcContextManager where TFile : new()
    {
        private static readonly Dictionary<object, DrcGenericContextManager<TFile>> s_Instances = new Dictionary<object, DrcGenericContextManager<TFile>>();
        private readonly Dictionary<Type, ADrcContext> m_Shared = new Dictionary<Type, ADrcContext>();

        public static DrcGenericContextManager<TFile> Instance(object key)
        {
            lock (s_Instances)
            {
                DrcGenericContextManager<TFile> manager;
                if (!s_Instances.TryGetValue(key ?? string.Empty, out manager))
                {
                    manager = new DrcGenericContextManager<TFile> { TheFile = new TFile() };
                    s_Instances[key ?? string.Empty] = manager;
                }
                return manager;
            }
        }

        public TFile TheFile { get; private set; }

        public DrcGenericDataContext<T> GetDC<T>(GetMvvmObjForDC<T> getMvvmObj, bool shared, DrcDataMode dataMode, bool useMvvmNotification, bool useDrcNotification, bool useAutoCommit)
        {
            ADrcContext ctx;
            if (shared && m_Shared.TryGetValue(typeof(T), out ctx) && ctx.m_Manager != null) return (DrcGenericDataContext<T>)ctx;
            DrcGenericDataContext<T> dc = new DrcGenericDataContext<T> { m_Manager = this };
            m_Contexts.Add(dc);
            dc.Initialize(getMvvmObj, dataMode, useMvvmNotification, useDrcNotification, useAutoCommit);
            if (shared) m_Shared[typeof(T)] = dc;
            return dc;
        }
    }

    /// <summary>A sortable, filterable view over an MVVM collection.</summary>
    public class DrcObsViewCol<T> : ListCollectionView
    {
        public DrcObsViewCol(IEnumerable<T> source) : base(source as IList ?? source.ToList())
        {
        }
    }
}
