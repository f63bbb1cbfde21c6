/*
 * Presents IO setup entries as a map from 64-bit keys to Id2sCstIOSetupOneEntry that can also be
 * addressed by position handle, over a native struct pointer and its owning file object. Change
 * notifications passed to OnObjectChanged are re-raised through ObjectChanged with this map as
 * sender, and GetMvvmInstance wraps the entry at a handle. Enumeration follows handles from Head
 * through Next until a zero handle, recording each one in m_hPosIEnum so IEnumCurrentPos shows the
 * last step of whichever enumerator moved most recently.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Collections;
using System.Collections.Generic;
using DradeZa.Drc.DataDirectAcces;

namespace DradeZa.Drc.Data.QuantumAQ
{
internal partial class D2oQuantumAQ_FT_IOSETUP_IOs : DrcIndexsHandle, IDrcObjMap<UInt64,Id2sCstIOSetupOneEntry>,
  IDrcMvvmObsInternUse<MvvmCstIOSetupOneEntry>
{
 // *************** Start of event ObjectChanged ***************

  private ObjectChangedEventHandler m_ObjectChanged = null;
  public virtual event ObjectChangedEventHandler ObjectChanged
  {
    // The Synchronized accessors lock this instance while the handler list is combined or reduced.
    [MethodImpl(MethodImplOptions.Synchronized)]
    add { m_ObjectChanged = (ObjectChangedEventHandler) Delegate.Combine(m_ObjectChanged, value); }
    [MethodImpl(MethodImplOptions.Synchronized)]
    remove { m_ObjectChanged = (ObjectChangedEventHandler) Delegate.Remove(m_ObjectChanged, value); }
  }

  protected virtual void raise_ObjectChanged(
      System.Object value0,
      DrcObjectChangedEventArgs value1
   )
  {
    ObjectChangedEventHandler handler = m_ObjectChanged;
    if (handler != null) handler(value0, value1);
  }

  public virtual void OnObjectChanged(object Sender, DrcObjectChangedEventArgs args)
  {
   	// Forwards any incoming change with this map as the sender instead of the original Sender.
   	raise_ObjectChanged(this, args);
  }
  // *************** End   of event ObjectChanged ***************

  internal DrcObjectHelper m_pObjHelp;
  internal D2fQuantumAQ_FT_IOSETUP m_pFileM;
  internal unsafe CstQuantumAQFT_IOSETUPIOs* m_pObj;
  internal uint m_hPosIEnum; // handle of last current element of IEnumerator

  public unsafe D2oQuantumAQ_FT_IOSETUP_IOs(
    CstQuantumAQFT_IOSETUPIOs* pObj,
    D2fQuantumAQ_FT_IOSETUP pFileM
    )
  {
    m_pObj = pObj;
    m_pFileM = pFileM;
    m_pObjHelp = new DrcObjectHelper();
    m_pObjHelp.m_csaNames = new string[3] { "Name1", "Name2", "Name3" };
    m_pObjHelp.m_iaSizes = new int[3, 2] { { 24, 240 }, { 12, 120 }, { 100, 1000 } };
    m_hPosIEnum = 0; // handle of last current element of IEnumerator
    NewIndexs(null, this);
  }

  /// <summary>
  /// Key lookup takes a ulong; a uint or an int literal such as 5 binds to the handle indexer below
  /// instead, so keys must be passed as ulong, for example 5UL.
  /// </summary>
  public virtual Id2sCstIOSetupOneEntry this[ulong lwKey]
  { get { return GetItem(lwKey); }
    set
    {
    }
  }

  public virtual Id2sCstIOSetupOneEntry this[uint hPosM]
  { get { return GetItem(hPosM); }
    set
    {
    }
  }

  public virtual MvvmCstIOSetupOneEntry GetMvvmInstance(DrcBaseDataWrapper parent,
    uint i1, uint i2, uint i3, uint i4)
  {
    // i1 is read as a position handle; i2 to i4 are ignored at this depth.
    return new MvvmCstIOSetupOneEntry(this[i1], parent);
  }

  public virtual uint IEnumCurrentPos
  { get { return this.m_hPosIEnum; } }


  public virtual int GetDeep()
  {
    return 0;
  }

  /// <summary>
  /// Returns slot m_iI1 to m_iI4 of row deep for index 1 to 4, or 0 when the table, row or index is
  /// out of range.
  /// </summary>
  public virtual uint GetHandleOrIndex(int deep, int index)
  {
    var ht = this.m_Indexs;
    if (ht != null && ht.Length > deep)
    {
      if (index == 1)
        return ht[deep].m_iI1;
      if (index == 2)
        return ht[deep].m_iI2;
      if (index == 3)
        return ht[deep].m_iI3;
      if (index == 4)
        return ht[deep].m_iI4;
    }
    return 0;
  }

  /// <summary>
  /// Replaces the slot only when it still equals oldValue; otherwise, or for a bad deep or index,
  /// nothing changes.
  /// </summary>
  public virtual void SetHandleOrIndex(int deep, int index, uint oldValue, uint newValue)
  {
    var ht = this.m_Indexs;
    if (ht != null && ht.Length > deep)
    {
      if (index == 1)
        { if (ht[deep].m_iI1 == oldValue) ht[deep].m_iI1 = newValue; return; }
      if (index == 2)
        { if (ht[deep].m_iI2 == oldValue) ht[deep].m_iI2 = newValue; return; }
      if (index == 3)
        { if (ht[deep].m_iI3 == oldValue) ht[deep].m_iI3 = newValue; return; }
      if (index == 4)
        { if (ht[deep].m_iI4 == oldValue) ht[deep].m_iI4 = newValue; return; }
    }
  }

  public virtual IEnumerator<Id2sCstIOSetupOneEntry> GetEnumerator()
  {
    return new D2oQuantumAQ_FT_IOSETUP_IOs_Enumerator(this);
  }

  IEnumerator IEnumerable.GetEnumerator()
  {
  return new D2oQuantumAQ_FT_IOSETUP_IOs_Enumerator( this );
  }

  public virtual void Update(DrcCmd liFlags, AppUpdateInfo UsrCmd, string csUpdCmdFormat, params object[] valueParams)
  {
    UpdateID(liFlags, UsrCmd, csUpdCmdFormat, valueParams);
  }

  private class D2oQuantumAQ_FT_IOSETUP_IOs_Enumerator : IEnumerator<Id2sCstIOSetupOneEntry>
  {
    private UInt32 m_hPosM;
    private D2oQuantumAQ_FT_IOSETUP_IOs m_Coll;

    public D2oQuantumAQ_FT_IOSETUP_IOs_Enumerator(D2oQuantumAQ_FT_IOSETUP_IOs Coll)
    {
      m_Coll = Coll;
        Reset();
    }

    /// <summary>
    /// Example: with Head giving 3, Next(3) giving 7 and Next(7) giving 0, three calls return true,
    /// true, false, leaving m_hPosM and m_hPosIEnum at 3, then 7, then 0.
    /// </summary>
    public virtual bool MoveNext()
    {
      var hPos = this.m_hPosM;
      if(hPos == 0xFFFFFFFF)
      { hPos = m_Coll.Head(); this.m_hPosM = hPos; m_Coll.m_hPosIEnum = hPos; }
      else if(hPos > 0)
      { hPos = m_Coll.Next(hPos); this.m_hPosM = hPos; m_Coll.m_hPosIEnum = hPos; }
      return (this.m_hPosM != 0);
    }

    public virtual void Reset()
    {
      // The sentinel makes the next MoveNext restart from Head; m_hPosIEnum is left as it was.
      this.m_hPosM = 0xFFFFFFFF;
    }

    public virtual Id2sCstIOSetupOneEntry Current
    {
     // Looks up the element by its handle through the uint indexer.
     get { return m_Coll[this.m_hPosM]; }
    }

    object IEnumerator.Current
    {
      get { return m_Coll[this.m_hPosM]; }
    }

    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
    }


    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }
  }
}
}
