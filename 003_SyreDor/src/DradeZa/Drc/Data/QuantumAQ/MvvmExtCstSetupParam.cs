using DradeZa.Drc;
using DradeZa.Drc.DataDirectAcces;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.Concurrent;

using BaseT = System.Int32;
using DrcT = System.String;
using PublicT = System.String;




namespace DradeZa.Drc.Data.QuantumAQ
{
  #region header
  
  ///////////////////////////////////////////////////////////////////////////////
  //             AUTO GENERATED CODE -- DO NOT EDIT !!!!!!!!!!!!!!!            //
  //                                                                           //
  // Implements the interfaces and methods required by the Drc framework       //
  // for the MVVM class MvvmExtCstSetupParam.                                  //
  // File generated when generating the object 'MvvmCstSetupParam'             //
  ///////////////////////////////////////////////////////////////////////////////

  #endregion



  /// <summary>
  /// MVVM class embedded in magic shell.
  /// MVVM sibling class 'Data.Quantum::MVVM::MvvmCstSetupParam'.
  /// Please use this class (or is editable sibling) in your Xaml files.
  /// </summary>
  public sealed class MvvmExtCstSetupParam : IMvvmPartialExtInterface, IDrcEditableObject, INotifyPropertyChanged, IDisposable

  {
    #region pr/in/doc-members
    
    /// <summary>
    /// Observed MVVM sibling <see cref="Data.Quantum::MVVM::MvvmCstSetupParam"/>.
    /// </summary>
    public MvvmCstSetupParam Data { get; private set; }


    /// <summary>
    /// Parent data for this observer.
    /// </summary>
    public Object Parent { get; private set; }



    List<DrcBaseDataWrapper> m_CustomsDW;
    internal CustomDataWrapper<FieldT> AddCustomDW<FieldT>(FieldT initialValue = default(FieldT), FieldT defaultValue = default(FieldT), string staticKey = null)
    {
      CustomDataWrapper<FieldT> customDw;
      if (staticKey == null)
      {
        if (m_CustomsDW == null)
          m_CustomsDW = new List<DrcBaseDataWrapper>();

        customDw = new CustomDataWrapper<FieldT>(initialValue, defaultValue);
        m_CustomsDW.Add(customDw);
      }
      else
      {
        if (m_SharedCustomsDW == null)
          m_SharedCustomsDW = new ConcurrentDictionary<string, DrcBaseDataWrapper>();
  
        DrcBaseDataWrapper objDw;
        if (!m_SharedCustomsDW.TryGetValue(staticKey, out objDw))
        {
          customDw = new CustomDataWrapper<FieldT>(initialValue, defaultValue);
          m_SharedCustomsDW.TryAdd(staticKey, customDw);
        }
        else 
          customDw = (CustomDataWrapper<FieldT>)objDw;
      }
      return customDw;
    }



    internal CustomDataWrapper<FieldT> AddCustomDW<FieldT>(DrcBaseDataWrapper linkedEnumStorage, FieldT defaultValue = default(FieldT), string staticKey = null)
    {
      CustomDataWrapper<FieldT> customDw;
      if (staticKey == null)
      {
        if (m_CustomsDW == null)
          m_CustomsDW = new List<DrcBaseDataWrapper>();

        customDw = new CustomDataWrapper<FieldT>(linkedEnumStorage, defaultValue);
        m_CustomsDW.Add(customDw);
      }
      else
      {
        if (m_SharedCustomsDW == null)
          m_SharedCustomsDW = new ConcurrentDictionary<string, DrcBaseDataWrapper>();
  
        DrcBaseDataWrapper objDw;
        if (!m_SharedCustomsDW.TryGetValue(staticKey, out objDw))
        {
          customDw = new CustomDataWrapper<FieldT>(linkedEnumStorage, defaultValue);
          m_SharedCustomsDW.TryAdd(staticKey, customDw);
        }
        else
          customDw = (CustomDataWrapper<FieldT>)objDw;
      }
      return customDw;
    }



    private MvvmExtCstSetupParam()
    {
    }



    internal MvvmExtCstSetupParam(MvvmCstSetupParam data, object parent)
    {
      this.Data = data;
      Parent = parent;
    }

    
    #endregion



    #region IDataWrapper_ReadOnly
    #region Name
    /// <summary>
    /// <b>Data Wrapper owned by the UI.</b> Use this object to bind input data (read only).
    /// </summary>
    public DrcSimpleDataWrapper<string> Name { get { return Data.Name; } }
    #endregion
    #region LanguageId
    /// <summary>
    /// <b>Data Wrapper owned by the UI.</b> Use this object to bind input data (read only).
    /// </summary>
    public DrcSimpleDataWrapper<string> LanguageId { get { return Data.LanguageId; } }
    #endregion
    #region Value
    /// <summary>
    /// <b>Data Wrapper owned by the UI.</b> Use this object to bind input data (read only).
    /// </summary>
    public DrcSimpleDataWrapper<string> Value { get { return Data.Value; } }
    #endregion
    #region DefaultValue
    /// <summary>
    /// <b>Data Wrapper owned by the UI.</b> Use this object to bind input data (read only).
    /// </summary>
    public DrcSimpleDataWrapper<string> DefaultValue { get { return Data.DefaultValue; } }
    #endregion
    #endregion



    #region Implementation of IMvvmPartialExtInterface
    #region Obsolets
    static ConcurrentDictionary<string, DrcBaseDataWrapper> m_SharedCustomsDW;
    
    public void OnSave()
    {
      if (m_CustomsDW != null)
        foreach (DrcBaseDataWrapper customDW in m_CustomsDW)
          customDW.Save(DrcCommitFlags.CALLED_FROM_OBJECT_OBSERVERS);

      if (m_SharedCustomsDW != null)
        foreach (DrcBaseDataWrapper customDW in m_SharedCustomsDW.Values)
          customDW.Save(DrcCommitFlags.CALLED_FROM_OBJECT_OBSERVERS);
    }


    public void OnSaved()
    {
    }


    public void OnCommit()
    {
    }


    public void OnCancel()
    {
      if (m_CustomsDW != null)
        foreach (DrcBaseDataWrapper customDW in m_CustomsDW)
          customDW.Cancel(true);

      if (m_SharedCustomsDW != null)
        foreach (DrcBaseDataWrapper customDW in m_SharedCustomsDW.Values)
          customDW.Cancel(true);
    }


    public void OnClear()
    {
      if (m_CustomsDW != null)
        foreach (DrcBaseDataWrapper customDW in m_CustomsDW)
          customDW.Clear();


      if (m_SharedCustomsDW != null)
        foreach (DrcBaseDataWrapper customDW in m_SharedCustomsDW.Values)
          customDW.Clear();
    }


    public void OnCopyTo(IMvvmPartialExtInterface dest)
    {   
      if (dest is MvvmExtCstSetupParam t && m_CustomsDW != null && t.m_CustomsDW != null && m_CustomsDW.Count == t.m_CustomsDW.Count)
        for (int i = 0; i < m_CustomsDW.Count; i++)
          m_CustomsDW[i].CopyTo(t.m_CustomsDW[i]);
    }


    public void OnRemove()
    {
    }


    public void OnDispose()
    {
    }
    #endregion



    #region INotifyPropertyChanged
    /// <summary>
    /// <para>Occurs when a property value changes.</para>
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;


    /// <summary>
    /// Notfies the property name with the given args.
    /// <para><b>Do not call directly.</b></para>
    /// </summary>
    public void OnNotifyPropertyChange(PropertyChangedEventArgs args)
    {
      if (PropertyChanged != null)
        PropertyChanged(this, args);
    }
    #endregion



    #region INotifyCollectionChanged
    /// <summary>
    /// Returns <b>true</b> when the property PropertyChanged is not null.
    /// <para><b>Do not call directly.</b></para>
    /// </summary>
    public bool NeedsNotifyPropertyChange { get { return PropertyChanged != null; } }


    /// <summary>
    /// There is no implementation for generic objects.
    /// <para><b>Do not call directly.</b></para>
    /// </summary>
    public void OnNotifyCollectionChange(System.Collections.Specialized.NotifyCollectionChangedEventArgs args)
    {
    }


    /// <summary>
    /// There is no implementation generic objects.
    /// <para><b>Do not call directly.</b></para>
    /// </summary>
    public void OnCollectionChange()
    {
    }
    #endregion



    #region IDrcMvvmObject
    /// <summary>
    /// Returns <see cref="DradeZa.Drc.DataDirectAcces.IMvvmObjectInfo"/>.
    /// 
    /// For this class, ObjectInfo is embedded inside MvvmCstSetupParam. MvvmCstSetupParam is based on sibling
    /// drc class CstSetupParam.
    /// 
    /// <para><b>Do not call directly.</b></para>
    /// </summary>
    public DradeZa.Drc.DataDirectAcces.IMvvmObjectInfo ObjectInfo { get { return Data.ObjectInfo; } }


    /// <summary>
    /// There is no implementation for generic objects.
    /// <para><b>Do not call directly.</b></para>
    /// </summary>
    public void OnCreateItem(DradeZa.Drc.DataDirectAcces.IMvvmObjectInfo objectInfo)
    {
    }
    #endregion
    #endregion



    #region IDradeZaDataExternalExtentions
    /// <summary>
    /// <para>Return value is 5.</para>
    /// <para>Number to help to detect possible incompatibility between the Magic Shell and the Data.</para>
    /// </summary>
    public int ExtVersion { get { return 5; } }
    #endregion



    #region DrcBaseDataWrapper
    /// <summary>
    /// Column type is boolean.
    /// Return the value of <b>IDrcEditableObject.IsDirty</b>.<br></br>
    /// </summary>
    public bool IsDirty { set { Data.IsDirty = value; } get { return Data.IsDirty; } }


    public bool IsDrcNotificationActive { set { Data.IsDrcNotificationActive = value; } get { return Data.IsDrcNotificationActive; } }


    public string MemberName { get { return Data.MemberName; } }


    public bool IsLocal { get { return Data.IsLocal; } }


    public bool IsMvvmNotificationActive { set { Data.IsMvvmNotificationActive = value; } get { return Data.IsMvvmNotificationActive; } }


    public bool IsNotValidIfMaxVal { set { Data.IsNotValidIfMaxVal = value; } get { return Data.IsNotValidIfMaxVal; } }


    public bool IsNotValidIfMinVal { set { Data.IsNotValidIfMinVal = value; } get { return Data.IsNotValidIfMinVal; } }


    public bool IsReadOnly { set { Data.IsReadOnly = value; } get { return Data.IsReadOnly; } }
    #endregion
    #region IDrcEditableObject
    /// <summary>
    /// Cancel any pending changes and change back the
    /// wrapper to the latest value received from the DRC Shell.
    /// </summary>
    /// <param name="useLocalValue">when true, it defaults to the local
    /// value defined by the validator.</param>
    public void Cancel(bool useLocalValue = true) { Data.Cancel(useLocalValue); }
    #endregion
    #region IDrcWrapper
    /// <summary>
    /// From <see cref="IDrcWrapper"/>:
    /// DRC could populate this raw data which will be converted to DradeZa.Drc.Data.Quantum::MVVM::MvvmCstSetupParam
    /// once Save() will be called.
    /// </summary>
    public void Parse(string s, StPrecision stTimePrecision = StPrecision.Ms) { Data.Parse(s, stTimePrecision); }
    

    /// <summary>
    /// From <see cref="IDrcWrapper"/>:
    /// Create a DRC string from DradeZa.Drc.Data.Quantum::MVVM::MvvmCstSetupParam.
    /// </summary>
    public void Save(DradeZa.Drc.DataDirectAcces.DrcCommitFlags autoCommit = DrcCommitFlags.CALLED_FROM_REST_API) { Data.Save(autoCommit); }


    public void SaveAsXml(string csFullPath) { Data.SaveAsXml(csFullPath); }
    

    /// <summary>
    /// Commit any pending changes through the DRC Binding Engine.
    ///
    /// If the wrapper is clean from any modification, the commit
    /// is silently aborted by the binding engine.
    /// </summary>
    public void Commit(DrcCommitFlags flags = DrcCommitFlags.CALLED_FROM_WPF) { Data.Commit(flags); }


    /// <summary>
    /// By default, the wrapper is in two-way mode.
    ///
    /// This method will change the way the engine is binding the
    /// wrapper to your UI.
    ///
    /// You can
    /// change the way the binding re-queries or send data to DRC. Do not
    /// forget to commit before hand your new value.
    /// </summary>
    /// <param name="dataMode">null means that you dont want to specify anything.</param>
    /// <param name="enableMvvmNotification">null means that you dont want to specify anything.</param>
    /// <param name="enableDrcNotification">null means that you dont want to specify anything.</param>
    /// <param name="enableAutomaticCommit">null means that you dont want to specify anything.</param>
    public void SetDrcDataMode(Nullable<DradeZa.Drc.DataDirectAcces.DrcDataMode> dataMode, Nullable<bool> enableMvvmNotification = null, Nullable<bool> enableDrcNotification = null, Nullable<bool> enableAutomaticCommit = null) { Data.SetDrcDataMode(dataMode, enableMvvmNotification, enableDrcNotification, enableAutomaticCommit); }


    /// <summary>
    /// For WPF data binding engine.
    /// </summary>
    public string ToString(string format, IFormatProvider formatProvider) { return Data.ToString(format, formatProvider); }


    /// <summary>
    /// For WinForm bindings and UI Library Framework.
    ///
    /// Transform string in <see cref="DradeZa.Drc.Data.Quantum::MVVM::MvvmCstSetupParam"/>.
    /// If the string is wrong then no parsing will occur and DradeZa.Drc.Data.Quantum::MVVM::MvvmCstSetupParam will
    /// not be changed.
    /// </summary>
    public bool TryParse(string s, StPrecision stTimePrecision = StPrecision.Ms) { return Data.TryParse(s, stTimePrecision); }


    /// <summary>
    /// Tool method that copies the value and 2way status to another copy
    /// of this wrapper.
    ///
    /// <a href="DradeZa.Drc.DataDirectAcces.Bit_IDataWrapper{T}.html#DradeZa_Drc_DataDirectAcces_Bit_IDataWrapper_1_Set_CopyTo_DradeZa_Drc_DataDirectAcces_Bit_IDataWrapper_0__">See online documentation.</a>
    /// </summary>
    /// <param name="destination"></param>
    public void CopyTo(MvvmExtCstSetupParam destination) { Data.CopyTo(destination.Data); }


    /// <summary>
    /// Clear the Last and Pending state to allow a new retreival
    /// of the value from the DRC ds+.
    ///
    /// This method resets the set IsLocal and you will need to reset it after
    /// calling this method.
    ///
    /// <a href="DradeZa.Drc.DataDirectAcces.Bit_IDataWrapper{T}.html#DradeZa_Drc_DataDirectAcces_Bit_IDataWrapper_1_Set_Clear">See online documentation.</a>
    /// </summary>
    public void Clear() { Data.Clear(); }


    /// <summary>
    /// Internal method, you don't need to call it yourself.
    ///
    /// This method resets both last read and last written DRC value
    /// to the value stored in this data wrapper.
    /// </summary>
    public void ResetData() { Data.ResetData(); }


    /// <summary>
    /// Internal method, you don't need to call it yourself.
    ///
    /// This method resets pending data and forget about this object.
    /// </summary>
    public void ResetUI() { Data.ResetUI(); }


    public ADrcContext DataContext { get { return Data.DataContext; } set { Data.DataContext = value; } }
    #endregion
    #region IDisposable
    /// <summary>
    /// Frees resources used by this object.
    /// </summary>
    public void Dispose() { Data.Dispose(); }
    #endregion
  }
}
