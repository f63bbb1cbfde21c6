using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using DradeZa.Drc;
using DradeZa.Drc.DataDirectAcces;
using SyreDor.DataAccess;
using SyreDor.Class;

/*
 *  Xaml syntax :
 *      DataContext="{Binding Data, Source={StaticResource MVVMCstCompetitorsIdsMVVM}}"
 *  Resource :
 *     <res:ResourceMvvmProxy x:Key="MVVMCstCompetitorsIdsMVVM" Source="{x:Type datas:MvvmCstCompetitorsIds}" Mode="Static"/>
 *     
 ****************************************/

namespace DradeZa.Drc.Data.QuantumAQ
{
    /// <summary>
    /// This class represents the MVVM wrapper for the DRC data:
    /// It is represented by the following instance : MvvmCstCompetitorsIds Data
    /// The constructor is called by the DRC infrastructure at data building
    /// 
    /// Naming of variables:
    ///     The optional suffix "_Ext" in the variable name indicates that it is a variable added to the generated code
    /// 
    /// The structure of this class is as follows :
    ///     1/ The Data fields (accessed via DataAccess through Data.<fieldname> or Data["path_in_model"] )
    ///     2/ The local fields        (accessed by Data.<fieldname>_Ext) 
    ///     3/ The constructor         ( Xxxx_Ext()
    ///     4/ The specific notification behaviors (OnSave, OnCommit, OnCancel..) 
    ///     5/ The DRC level processing called by MvvmCstCompetitorsIds class (initially empty, to be implemented as need, but the function is called anyway by MvvmCstCompetitorsIds)
    ///     6/ The MVVM/XAML parameters exposed to the UI  
    ///     7/ DRC level IDrcEditableObject ids forwarded to the Data field in the In Model (CSCompetitorsIds class) 
    ///     
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("Quantum Class Model Generator", "6.1.24.0")]
    public sealed class MvvmExtCstCompetitorsIds: IMvvmPartialExtInterface, IDrcEditableObject, System.ComponentModel.INotifyPropertyChanged, IDisposable
    {


        //
        // 2/ Local fields
        //

        /// <summary>
        /// List containing all the custom omponents created for this wrapper
        /// </summary>
        List<DrcBaseDataWrapper> m_CustomsDW = null;

        /// <summary>
        /// This dictionary manages the shared instances of custom components
        /// </summary>
        static ConcurrentDictionary<string, DrcBaseDataWrapper> m_SharedCustomsDW = null;


        /// <summary>
        /// The reference to the MvvmCstCompetitorsIds
        /// </summary>
        public MvvmCstCompetitorsIds Data { get; private set; }

        /// <summary>
        /// The reference to the parent data
        /// </summary>
        public object Parent { get; private set; }


        //
        // 3/ Constructor
        //   
        private void ConstructExt()
        {
            //Set custom code after the customized code goes below this line
            UpdateCompetitorData();
            this.CompetitorId.PropertyChanged += (s, a) => OnCompetitorIdChanged(a);
        }



        /// <summary>
        /// Factory mode used to add a custom DRC data. See CustomDataWrapper for an example of a user defined DRC custom data.
        /// </summary>
        /// <typeparam name="FieldT">The type of the  custom DRC data</typeparam>
        /// <returns></returns>
        internal CustomDataWrapper<FieldT> AddCustomDW<FieldT>(FieldT initialValue = default(FieldT), FieldT defaultValue = default(FieldT), string staticKey = null)
        {
            CustomDataWrapper<FieldT> dataNode;
            if (staticKey == null)
            {
                if (m_CustomsDW == null)
                    m_CustomsDW = new List<DrcBaseDataWrapper>();
                dataNode = new CustomDataWrapper<FieldT>(initialValue, defaultValue);
                m_CustomsDW.Add(dataNode);
            }
            else
            {
                if (m_SharedCustomsDW == null)
                    m_SharedCustomsDW = new ConcurrentDictionary<string, DrcBaseDataWrapper>();
                DrcBaseDataWrapper value;
                if (!m_SharedCustomsDW.TryGetValue(staticKey, out value))
                {
                    dataNode = new CustomDataWrapper<FieldT>(initialValue, defaultValue);
                    m_SharedCustomsDW.TryAdd(staticKey, dataNode);
                }
                else
                    dataNode = (CustomDataWrapper<FieldT>) value;
            }
            return dataNode;
        }

        /// <summary>
        /// Factory mode used to add a custom DRC data linked to a reference to a DRC enum data. See CustomDataWrapper for an example of a user defined DRC custom data.
        /// </summary>
        /// <typeparam name="FieldT">The type of the  custom DRC data</typeparam>
        /// <returns></returns>
        internal CustomDataWrapper<FieldT> AddCustomDW<FieldT>(DrcBaseDataWrapper linkedEnumStorage, FieldT defaultValue = default(FieldT), string staticKey = null)
        {
            CustomDataWrapper<FieldT> dataNode;
            if (staticKey == null)
            {
                if (m_CustomsDW == null)
                    m_CustomsDW = new List<DrcBaseDataWrapper>();
                dataNode = new CustomDataWrapper<FieldT>(linkedEnumStorage, defaultValue);
                m_CustomsDW.Add(dataNode);
            }
            else
            {
                if (m_SharedCustomsDW == null)
                    m_SharedCustomsDW = new ConcurrentDictionary<string, DrcBaseDataWrapper>();
                DrcBaseDataWrapper value;
                if (!m_SharedCustomsDW.TryGetValue(staticKey, out value))
                {
                    dataNode = new CustomDataWrapper<FieldT>(linkedEnumStorage, defaultValue);
                    m_SharedCustomsDW.TryAdd(staticKey, dataNode);
                }
                else
                    dataNode = (CustomDataWrapper<FieldT>) value;
            }
            return dataNode;
        }


        /// <summary>
        /// Enforce the use of the constructor Xxxx_Ext(MvvmXXXXX data) to guaranty constructor deals with the mandatory DRC data
        /// </summary>
        //Generator:DonotGenerate
        MvvmExtCstCompetitorsIds()
        {
        }

        //
        // 1/ Constructor
        //   

        /// <summary>
        /// Constructor, Not meant to be called by user code (System)
        /// </summary>
        /// <param name="data">The wrapper of DRC data from which this class must be ctonstructed</param>
        //Generator:DonotGenerate
        internal MvvmExtCstCompetitorsIds(MvvmCstCompetitorsIds data, object parent)
        {
            this.Data = data;
            this.Parent = parent;
            ConstructExt();
        }



        //
        // 6/ XAML parameters
        //   

        /// <summary>
        /// Getter to DRC data in the Model to be used in the bindings
        /// </summary>
        /// <value>
        /// CompetitorId data for quick access
        /// </value>
        public DrcSimpleDataWrapper<Int32> CompetitorId
        {
            get { return this.Data.CompetitorId; }
        }


        //Set custom code after the customized code goes below this line 

        #region 10/ Specific Notification behavior (OnSave, OnCommit, OnCancel...)

        void SaveExt()
        {
        }

        void CancelExt()
        {
        }

        void ClearExt()
        {
        }

        void CopyToExt(MvvmExtCstCompetitorsIds destination)
        {
        }


        /// <summary>
        /// Notification called by the DRC framework before the save of this data only (must call the OnSave() for embedded data)
        /// </summary>
        public void OnSave()
        {
            if (m_CustomsDW != null)
                foreach (var customDW in m_CustomsDW)
                    customDW.Save(DrcCommitFlags.LocalOnly | DrcCommitFlags.DrcEvent);
            if (m_SharedCustomsDW != null)
                foreach (var customDW in m_SharedCustomsDW.Values)
                    customDW.Save(DrcCommitFlags.LocalOnly | DrcCommitFlags.DrcEvent);

            SaveExt();
       }

        /// <summary>
        /// Notification called by the DRC framework after the save of this data only (must call the OnSaved() for embedded data)
        /// </summary>
        public void OnSaved()
        {
        }

        /// <summary>
        /// Notification called by the DRC framework after a side effect commit in the table (Not supported yet)
        /// </summary>
        public void OnCommit()
        {
        }

        /// <summary>
        /// Notification called by the DRC framework after a cancel on this data only (must call the OnCancel() for embedded data)
        /// </summary>
        public void OnCancel()
        {
           if (m_CustomsDW != null)
                foreach (var customDW in m_CustomsDW)
                    customDW.Cancel();
            if (m_SharedCustomsDW != null)
                foreach (var customDW in m_SharedCustomsDW.Values)
                    customDW.Cancel();

            CancelExt();
        }

        /// <summary>
        /// Notification called by the DRC framework after a clear on this data only (must call the OnClear() for embedded data)
        /// </summary>
        public void OnClear()
        {
            if (m_CustomsDW != null)
                foreach (var customDW in m_CustomsDW)
                    customDW.Clear();
            if (m_SharedCustomsDW != null)
                foreach (var customDW in m_SharedCustomsDW.Values)
                    customDW.Clear();

            ClearExt();
        }

        /// <summary>
        /// Notification called by the DRC framework after a copyTo on this data only (must call the OnCopyTo()   for embedded data)
        /// </summary>
        public void OnCopyTo(IMvvmPartialExtInterface dest)
        {
            var dataDest = dest as MvvmExtCstCompetitorsIds;
            if (dataDest != null)
            {
                if ((m_CustomsDW != null) && (dataDest.m_CustomsDW != null) && (m_CustomsDW.Count == dataDest.m_CustomsDW.Count))
                {
                    for (int i = 0; i < m_CustomsDW.Count; ++i)
                        this.m_CustomsDW[i].CopyTo(dataDest.m_CustomsDW[i]);
                }
                CopyToExt(dataDest);
            }
        }

        /// <summary>
        /// Notification called by the DRC framework after a remove on this data only (must call the OnRemove() for embedded data)
        /// </summary>
        public void OnRemove()
        {
        }

        /// <summary>
        /// Notification called by the DRC framework after a dispose on this data only (must call the OnDispose() for embedded data)
        /// </summary>
        public void OnDispose()
        {
        }


        /// <summary>
        /// MVVM event notifier
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Notification called by the DRC framework if a property event is detected
        /// </summary>
        public void OnNotifyPropertyChange(System.ComponentModel.PropertyChangedEventArgs args)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, args);
            }
        }

        /// <summary>
        /// Return true if some homolog event exists. This flag is set if the MVVM client connects some code to this data instance. 
        /// </summary>
        public bool NeedsNotifyPropertyChange
        {
            get { return PropertyChanged != null; }
        }

        /// <summary>
        /// Notification called by the DRC framework if a ObservableCollection event is detected
        /// </summary>
        public void OnNotifyCollectionChange(System.Collections.Specialized.NotifyCollectionChangedEventArgs args)
        {
        }

        /// <summary>
        /// Notification generated by the DRC framework if a collection item changes because of a DRC request (item changed, item added, inserted or removed)
        /// </summary>
        public void OnCollectionChange()
        {
        }





        /// <summary>
        /// Generic Wrapper Accessor
        /// </summary>
        public IMvvmObjectInfo ObjectInfo
        {
            get { return ((ADrcMvvmObject<Id2sCstCompetitorsIds>) Data).ObjectInfo; }  
        }

        /// <summary>
        /// Generic Wrapper Constructor if the Wrapper is a collection item
        /// </summary>
        public void OnCreateItem(IMvvmObjectInfo objectInfo)
        {
        }

        /// <summary>
        /// Expose a unique value for each wrapper implementation
        /// </summary>
        public int ExtVersion
        {
            get { return 5; }
        }


        #endregion


        #region 11/ Implementation of DRC Methods from IDrcEditableObject

        /// <summary>
        /// Cancel pending save of all the data of this object. (call the Cancel() for embedded collection)
        /// </summary>
        public void Cancel(bool useLocalValue = true)
        {
            Data.Cancel(useLocalValue);
        }

        /// <summary>
        /// True if one of the embedded data (including embedded collection descendants) is dirty (some editable have been changed)
        /// </summary>
        public bool IsDirty
        {
            get { return Data.IsDirty; }
            set { Data.IsDirty = value; }
        }

        /// <summary>
        /// Enable/Disable DRC notifications when the data is commited. Every single embedded data supports this property. (call the IsDrcNotificationActive for embedded collection)
        /// </summary>
        public bool IsDrcNotificationActive
        {
            get { return Data.IsDrcNotificationActive; }
            set { Data.IsDrcNotificationActive = value; }
        }

        /// <summary>
        /// Represents the name to identify the MyMemberName member among the collection returned by MvvmXXXXX ObjectInfo property.
        /// </summary>
        public string MemberName
        {
            get { return Data.MemberName; }
        }


        /// <summary>
        /// If true, means the value of this data is local to the current DRC host and will never be shared when an update is sent by the host to the model. This ( see AddCustomDW Method)
        /// </summary>
        public bool IsLocal
        {
            get { return Data.IsLocal; }
        }

        /// <summary>
        /// Enable/Disable MVVM notifications when the data is commited. Every single embedded data supports this property. (call the IsMvvmNotificationActive for embedded collection)
        /// </summary>
        public bool IsMvvmNotificationActive
        {
            get { return Data.IsMvvmNotificationActive; }
            set { Data.IsMvvmNotificationActive = value; }
        }

        /// <summary>
        /// DRC flag activating the "Not a value" on Integer simple Data (Filter on max value).
        /// </summary>
        public bool IsNotValidIfMaxVal
        {
            get { return Data.IsNotValidIfMaxVal; }
            set { Data.IsNotValidIfMaxVal = value; }
        }

        /// <summary>
        /// DRC flag activating the "Not a value" on Integer simple Data (Filter on min value).
        /// </summary>
        public bool IsNotValidIfMinVal
        {
            get { return Data.IsNotValidIfMinVal; }
            set { Data.IsNotValidIfMinVal = value; }
        }

        /// <summary>
        /// DRC flag activating the "Read only" on embedded data. Every single embedded data supports this property. (call the IsReadOnly for embedded collection)
        /// </summary>
        public bool IsReadOnly
        {
            get { return Data.IsReadOnly; }
            set { Data.IsReadOnly = value; }
        }

        /// <summary>
        /// Parse a data from its string representation (call it for embedded collection).
        /// </summary>
        public void Parse(string s, StPrecision stTimePrecision = StPrecision.Day)
        {
            Data.Parse(s, stTimePrecision);
        }
        /// <summary>
        /// Commit pending save of all the data of this object. (call the Save() for embedded collection)
        /// </summary>
        public void Save(DrcCommitFlags autoCommit = DrcCommitFlags.Commit)
        {
            Data.Save(autoCommit);
        }

        /// <summary>
        /// Save data as XML format meant to model unit test
        /// </summary>
        public void SaveAsXml(string csFullPath)
        {
            Data.SaveAsXml(csFullPath);
        }

        /// <summary>
        /// Commit pending save of all the data of this object. (call the Commit() for embedded collection)
        /// </summary>
        public void Commit(DrcCommitFlags flags = DrcCommitFlags.CommitFlush)
        {
            Data.Commit(flags);
        }

        /// <summary>
        /// Change data.IsMvvmNotificationActive, data.IsDrcNotificationActive and data.AutoCommit at once. 
        /// dataMode = DrcDataMode.View ==> null, false, true
        /// DataMode.DataEntry ==> true, true, true
        /// DataMode.Model==> true, true, false
        /// </summary>
        public void SetDrcDataMode(DrcDataMode?dataMode, bool? enableMvvmNotification = null, bool? enableDrcNotification = null, bool? enableAutomaticCommit = null)
        {
            Data.SetDrcDataMode(dataMode, enableMvvmNotification, enableDrcNotification, enableAutomaticCommit);
        }


        /// <summary>
        /// Convert DRC data to its string representation (call it for embedded collection).
        /// </summary>
        public string ToString(string format, IFormatProvider formatProvider)
        {
            return Data.ToString(format, formatProvider);
        }
        /// <summary>
        /// Try Parse a data from its string representation (call it for embedded collection).
        /// </summary>
        public bool TryParse(string s, StPrecision stTimePrecision = StPrecision.Day)
        {
            return Data.TryParse(s, stTimePrecision);
        }

        /// <summary>
        /// Copy all data from another ADrcMvvmObject of same type. The DRC variables are copied, but rather localy, the external DRC class does not receive notifications.
        /// </summary>
        public void CopyTo(MvvmExtCstCompetitorsIds destination)
        {
            Data.CopyTo(destination.Data);
        }

        /// <summary>
        /// Clear all embedded data to their default values (call the Clear() for embedded collection)
        /// </summary>
        public void Clear()
        {
            Data.Clear();
        }

        /// <summary>
        /// Reset to their default values the data wrapper DRC values (not the MVVM properties)
        /// </summary>
        public void ResetData()
        {
            Data.ResetData();
        }

        /// <summary>
        /// Reset to their default values MVVM properties of the data wrapper (not the DRC values)
        /// </summary>
        public void ResetUI()
        {
            Data.ResetUI();
        }


        /// <summary>
        /// Type-Safe accessor to the context associated to this data
        /// </summary>
        public ADrcContext DataContext
        {
            get { return ((IDrcEditableObject) Data).DataContext; }
            set { ((IDrcEditableObject) Data).DataContext = value; }
        }


        #endregion

        #region IDisposable 

        /// <summary>
        /// Standard dispose pattern based on IDisposable
        /// </summary>
        public void Dispose()
        {
            Data.Dispose();
        }
        #endregion

               
        //
        // 9/ Custom code
        //         


        /* Developer can add DRC behaviour in this part to replace the standard DRC behaviour defined for each single data in the CstCompetitorsIds class:
         *  ==> OnSave(), OnCommit(), OnCancel()....
         */

        //Set custom code after the customized code goes below this line 


        MvvmExtCstCompetitor Competitor
        {
            get
            {
                if (this.CompetitorId.Value <= 0)
                    return null;

                CompetitorsContext ctx = DRCAccessCompetitors.Instance.CompetitorsContext;

                if (ctx == null)
                    return null;

                if(ctx.Competitors.ContainsKey((UInt64)this.CompetitorId.Value)==false)
                {
                    return null;
                }
                var comp = ctx.Competitors[((UInt64)CompetitorId.Value)];
                return comp; 
            }
        }

        public string CompetitorName
        {
            get
            {
                if (Competitor == null)
                    return "";

                return Competitor.Name.Value;
            }
        }

        public string CompetitorHandicap
        {
            get
            {
                if (Competitor == null)
                    return "";

                return Competitor.Handicap.Value;
            }
            set
            {
                if (Competitor == null)
                    return;
                Competitor.Handicap.Value = value;
            }
        }

        public string CompetitorCategory
        {
            get
            {
                if (Competitor == null)
                    return "";

                GlobalsContext ctxG = DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx;
                if (ctxG == null)
                    return "";
                return ctxG.Categories[((UInt64)Competitor.CategoryId.Value)].Category.Value;
            }
        }

        public string CompetitorNation
        {
            get
            {
                if (Competitor == null)
                    return "";

                return Competitor.Nation.Value;
            }
        }

        public string CompetitorClub
        {
            get
            {
                if (Competitor == null)
                    return "";

                return Competitor.Club.Value;
            }
        }

        public string CompetitorBirthYear
        {
            get
            {
                if (Competitor == null)
                    return "";

                return Competitor.BirthYear.Value;
            }
        }

        void OnCompetitorIdChanged(System.ComponentModel.PropertyChangedEventArgs a)
        {
            if (a.PropertyName != "Value")
                return;
            UpdateCompetitorData();
        }

        /// <summary>
        /// Notification of change of competitor object ID
        /// </summary>
        void UpdateCompetitorData()
        {
            return;
        }

       
    }

    
}
