/*
 * Exposes the native CstQuantumAQFT_RACESScheduleEntries object of a races file as a map of
 * Id2sCstScheduleOneEntry items, looked up by string key or by UInt32 position handle. The
 * constructor keeps the native pointer and owning file, fills a DrcObjectHelper with three names
 * and a size table, and makes itself an index-list root through NewIndexs(null, ...). Enumerators
 * follow handles from Head through Next until 0, recording each in m_hPosIEnum. Changes received
 * through OnObjectChanged are re-raised as ObjectChanged with this map as sender, and Update
 * forwards to UpdateID.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Security;
using DradeZa.Drc.DataDirectAcces;

namespace DradeZa.Drc.Data.QuantumAQ
{
/// <summary>
///  CstQuantumAQFT_RACESScheduleEntries to D2 handle.
/// </summary>
  internal partial class D2oQuantumAQ_FT_RACES_ScheduleEntries : DrcIndexsHandle, IDrcObjMap<String,Id2sCstScheduleOneEntry>,
                        IDrcMvvmObsInternUse<MvvmCstScheduleOneEntry>
  {
    internal DrcObjectHelper m_pObjHelp;
    internal D2fQuantumAQ_FT_RACES m_pFileM;
    internal unsafe CstQuantumAQFT_RACESScheduleEntries *m_pObj;
    internal UInt32 m_hPosIEnum;

    public unsafe D2oQuantumAQ_FT_RACES_ScheduleEntries (CstQuantumAQFT_RACESScheduleEntries *pObj,D2fQuantumAQ_FT_RACES pFileM)
    {
      m_pObj = pObj;
      m_pFileM = pFileM;
      m_pObjHelp = new DrcObjectHelper ();
      m_pObjHelp.m_csaNames = new String[3] { "Name1", "Name2", "Name3" };
      m_pObjHelp.m_iaSizes = new Int32 [3,2] { {24,240},{12,120},{100,1000} };
      m_hPosIEnum = 0;
      // A null parent makes this the root of its index list, consistent with GetDeep returning 0.
      NewIndexs (null,this);
    }

    /// <summary>
    /// Both indexer setters discard the value, so items are read-only through these indexers.
    /// </summary>
    public new virtual Id2sCstScheduleOneEntry this [String csKey] { get { return GetItem(csKey); } set {} }
    public new virtual Id2sCstScheduleOneEntry this [UInt32 hPosM] { get { return GetItem(hPosM); } set {} }
    /// <summary>
    /// Only i1 is used, as a position handle for the UInt32 indexer rather than a string key.
    /// </summary>
    public virtual MvvmCstScheduleOneEntry GetMvvmInstance(DrcBaseDataWrapper parent, UInt32 i1, UInt32 i2, UInt32 i3, UInt32 i4)
    {
      return(new MvvmCstScheduleOneEntry(this[i1], parent));
    }
    /// <summary>
    /// Handle last reached by an enumerator; it is 0 once one has run past the end.
    /// </summary>
    public virtual UInt32 IEnumCurrentPos { get { return(m_hPosIEnum); } }

    public virtual Int32 GetDeep()  { return(0); }
    public virtual UInt32 GetHandleOrIndex(Int32 deep, Int32 index)
    {
      DrcIndexsHandle[] pIndexs = m_Indexs;
      if (pIndexs != null && pIndexs.Length > deep)
      {
        switch (index)
        {
          case 1:
            return(pIndexs[deep].m_iI1);
          case 2:
            return(pIndexs[deep].m_iI2);
          case 3:
            return(pIndexs[deep].m_iI3);
          case 4:
            return(pIndexs[deep].m_iI4);
        }
      }
      return(0);
    }
    public virtual void SetHandleOrIndex(Int32 deep, Int32 index, UInt32 oldValue, UInt32 newValue)
    {
      DrcIndexsHandle[] pIndexs = m_Indexs;
      if (pIndexs != null && pIndexs.Length > deep)
      {
        switch (index)
        {
          case 1:
            DrcIndexsHandle ind1 = pIndexs[deep];
            if (ind1.m_iI1 == oldValue) ind1.m_iI1 = newValue;
            break;
          case 2:
            DrcIndexsHandle ind2 = pIndexs[deep];
            if (ind2.m_iI2 == oldValue) ind2.m_iI2 = newValue;
            break;
          case 3:
            DrcIndexsHandle ind3 = pIndexs[deep];
            if (ind3.m_iI3 == oldValue) ind3.m_iI3 = newValue;
            break;
          case 4:
            DrcIndexsHandle ind4 = pIndexs[deep];
            if (ind4.m_iI4 == oldValue) ind4.m_iI4 = newValue;
            break;
        }
      }
    }

    public new virtual System.Collections.Generic.IEnumerator<Id2sCstScheduleOneEntry> GetEnumerator()
    {
      return(new D2oQuantumAQ_FT_RACES_ScheduleEntries_Enumerator(this));
    }
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
      return(new D2oQuantumAQ_FT_RACES_ScheduleEntries_Enumerator(this));
    }

    private class D2oQuantumAQ_FT_RACES_ScheduleEntries_Enumerator : System.Collections.Generic.IEnumerator<Id2sCstScheduleOneEntry>
    {
      private UInt32 m_hPosM;
      private D2oQuantumAQ_FT_RACES_ScheduleEntries m_Coll;

      public D2oQuantumAQ_FT_RACES_ScheduleEntries_Enumerator(D2oQuantumAQ_FT_RACES_ScheduleEntries Coll)
      { m_Coll = Coll; Reset(); }
      /// <summary>
      /// 0xFFFFFFFF means not started, so the first call fetches Head; 0 means finished and stays
      /// so; any other value advances with Next. Example: handles 7 then 9 give true, true, then
      /// false with 0. If Head gives 0, the first call returns false.
      /// </summary>
      public virtual Boolean MoveNext()
      {
        switch (m_hPosM)
        {
          case 0xFFFFFFFF:
            m_hPosM = m_Coll.Head();
            m_Coll.m_hPosIEnum = m_hPosM;
            break;
          case 0:
            break;
          default:
            m_hPosM = m_Coll.Next(m_hPosM);
            m_Coll.m_hPosIEnum = m_hPosM;
            break;
        }
        return(m_hPosM != 0);
      }
      public virtual void Reset() { m_hPosM = 0xFFFFFFFF; }
      /// <summary>
      /// Looks up by handle, so it is only meaningful after MoveNext returned true.
      /// </summary>
      public virtual Id2sCstScheduleOneEntry Current { get {return (m_Coll[m_hPosM]); }}
      Object System.Collections.IEnumerator.Current { get { return (m_Coll[m_hPosM]); }}
      protected virtual void Dispose(Boolean disposing)
      { if (!disposing) GC.SuppressFinalize(this); }
      public void Dispose() { Dispose(true); GC.SuppressFinalize(this); }
    }
    /// <summary>
    /// Backing delegate for ObjectChanged; add and remove lock on this instance while combining or
    /// removing handlers.
    /// </summary>
    private ObjectChangedEventHandler m_ObjectChanged;
    public virtual event ObjectChangedEventHandler ObjectChanged
    {
      [MethodImpl(MethodImplOptions.Synchronized)] add { m_ObjectChanged = (ObjectChangedEventHandler)Delegate.Combine(m_ObjectChanged, value); }
      [MethodImpl(MethodImplOptions.Synchronized)] remove { m_ObjectChanged = (ObjectChangedEventHandler)Delegate.Remove(m_ObjectChanged, value); }
    }
    /// <summary>
    /// Invokes a local copy so a concurrent remove cannot clear it between the null check and the
    /// call.
    /// </summary>
    protected virtual void raise_ObjectChanged(object sender, DrcObjectChangedEventArgs args)
    { ObjectChangedEventHandler handler = m_ObjectChanged; handler?.Invoke(sender, args); }
    /// <summary>
    /// The incoming sender is dropped; subscribers always see this map as sender.
    /// </summary>
    public virtual void OnObjectChanged(Object Sender, DrcObjectChangedEventArgs args)
    {
      raise_ObjectChanged(this, args);
    }
    /// <summary>
    /// All arguments go to UpdateID unchanged.
    /// </summary>
    public virtual void Update(DrcCmd liFlags, AppUpdateInfo UsrCmd, String csUpdCmdFormat, params Object[] valueParams)
    {
      UpdateID(liFlags, UsrCmd, csUpdCmdFormat, valueParams);
    }
  };
}
