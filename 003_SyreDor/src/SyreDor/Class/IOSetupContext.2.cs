/*
 * Gives a view bindable access to the IO setup collections of a data object passed in at
 * initialization. Initialize stores that object and an ID, drops any cached collections, and
 * preloads the first five IO entries. The IOs and IODefaultTypeParams getters fetch their
 * collections lazily from the stored object and switch them to MvvmView mode on first use. Default
 * parameter lookup adds any missing name and type pair to the default collection, so later lookups
 * find the stored value.
 */
using System;
using System.Runtime.CompilerServices;
using System.CodeDom.Compiler;

using DradeZa.Drc;
using DradeZa.Drc.Data.QuantumAQ;
using DradeZa.Drc.DataDirectAcces;
using DradeZa.Drc.Data;


using SyreDor.DataAccess;


namespace SyreDor.Class
{
    public class IOSetupContext : ADrcContext
    {
        public IOSetupContext()
        {
        }

        /// <summary>
        /// args must hold at least two items: the IO setup object first, then the ID.
        /// </summary>
        public override void Initialize(params Object[] args)
        {
            // On re-initialization both cached collections are dropped so the getters re-fetch
            // from the new object.
            if (IOSetupFT != null)
            {
                m_IOs = null;
                m_IODefaultTypeParams = null;
            }
            IOSetupFT = args[0] as MvvmExtQuantumAQFT_IOSETUP;
            ID = args[1];

            UseMvvmNotification = true;
            NotifyPropertiesChanged();

            // A fresh wrapper on every Initialize, so any earlier selection is discarded.
            SelectedIO = new CustomDataWrapper<MvvmExtCstIOSetupOneEntry>();

            // Reads entries 0 to 4 through the indexer and discards them; the first read also
            // fetches and configures the IOs collection.
            for (Int32 ioId = 0; ioId < 5; ioId++)
            {
                _ = IOs[(UInt64)ioId];
            }
        }

        public Boolean UseMvvmNotification { get; private set; }

        #region Content

        private MvvmExtQuantumAQFT_IOSETUP IOSetupFT
        {
            get;
            set;
        }

        private MvvmExtCstIOSetupOneEntryObsMapBin m_IOs;
        public MvvmExtCstIOSetupOneEntryObsMapBin IOs
        {
            get
            {
                if (m_IOs == null)
                {
                    m_IOs = IOSetupFT.IOsMvvm;
                    m_IOs.SetDrcDataMode(DrcDataMode.MvvmView, true, true, true);
                }
                return m_IOs;
            }
        }

        private MvvmExtCstIOSetupParamObsArray m_IODefaultTypeParams;
        public MvvmExtCstIOSetupParamObsArray IODefaultTypeParams
        {
            get
            {
                if (m_IODefaultTypeParams == null)
                {
                    m_IODefaultTypeParams = IOSetupFT.IODefaultTypeParamsMvvm;
                    m_IODefaultTypeParams.SetDrcDataMode(DrcDataMode.MvvmView, true, true, true);
                }
                return m_IODefaultTypeParams;
            }
        }
        #endregion

        CustomDataWrapper<MvvmExtCstIOSetupOneEntry> m_SelectedIO;
        public CustomDataWrapper<MvvmExtCstIOSetupOneEntry> SelectedIO { get { return m_SelectedIO; } set { m_SelectedIO = value; } }

        #region Fonctions

        public MvvmExtCstIOSetupOneEntry CreateIOEntry(UInt64 IOId)
        {
            return IOs[IOId];
        }

        /// <summary>
        /// Returns the first value matching both name and IO type. Example: with no ("Delay", "DI")
        /// entry, a call with default "0" adds one whose LanguageId is IOSETUP_DI_Delay and returns
        /// "0". Empty name or type returns the default without adding.
        /// </summary>
        public String GetDefaultParameter(string paramName, string ioType, string defaultValue)
        {
            foreach (MvvmExtCstIOSetupParam param in IODefaultTypeParams)
            {
                if (param.Name.Value == paramName && param.IOType.Value == ioType)
                    return param.Value.Value;
            }
            if (!string.IsNullOrEmpty(paramName) && !string.IsNullOrEmpty(ioType))
                AddDefaultParameter(paramName, ioType, defaultValue);
            return defaultValue;
        }

        /// <summary>
        /// Scans again for a matching pair and appends only when none exists. The new row is the
        /// last one after Add. Returns the row count whether or not a row was added.
        /// </summary>
        public int AddDefaultParameter(string paramName, string ioType, string defaultValue)
        {
            bool found = false;
            foreach (MvvmExtCstIOSetupParam param in IODefaultTypeParams)
            {
                if (param.Name.Value == paramName && param.IOType.Value == ioType)
                {
                    found = true;
                    break;
                }
            }
            if (!found)
            {
                IODefaultTypeParams.Add();
                MvvmExtCstIOSetupParam param = IODefaultTypeParams[IODefaultTypeParams.Count - 1];
                param.Name.Value = paramName;
                param.IOType.Value = ioType;
                param.Value.Value = defaultValue;
                param.DefaultValue.Value = defaultValue;
                param.LanguageId.Value = $"IOSETUP_{ioType}_{paramName}";
            }
            return IODefaultTypeParams.Count;
        }
        #endregion

        #region Gestion des modifications effectuees en dehors de Web Service STEP1

        /// <summary>
        /// Raises the "IOs" change only when a collection was cached, after clearing it so the next
        /// read reloads it.
        /// </summary>
        private void NotifyPropertiesChanged()
        {
            if (m_IOs != null)
            {
                m_IOs = null;
                OnPropertyChanged("IOs");
            }
        }
        #endregion
    }
}
