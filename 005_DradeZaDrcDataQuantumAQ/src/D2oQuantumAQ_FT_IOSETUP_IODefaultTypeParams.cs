/*
 * Presents a native array of IO setup parameters as an index-addressed collection of
 * Id2sCstIOSetupParam, with a change event, an MVVM wrapper factory and an enumerator that can be
 * limited to a range. The constructor keeps the native pointer and the owning file object, fills a
 * DrcObjectHelper with names and size pairs, and registers its index table with no parent.
 * ForeachRange stores bounds that the enumerator reads in Reset, so it must be called before
 * GetEnumerator; each MoveNext writes the position into m_iPosIEnum, which IEnumCurrentPos
 * reports.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Collections;
using System.Collections.Generic;
using DradeZa.Drc.DataDirectAcces;

namespace DradeZa.Drc.Data.QuantumAQ
{
internal partial class D2oQuantumAQ_FT_IOSETUP_IODefaultTypeParams : DrcIndexsHandle, IDrcObjArray<Id2sCstIOSetupParam>,
  IDrcMvvmObsInternUse<MvvmCstIOSetupParam>
{
 // *************** Start of event ObjectChanged ***************

  private ObjectChangedEventHandler m_ObjectChanged = null;
  /// <summary>
  /// Synchronized accessors lock the instance, so concurrent subscribe and unsubscribe calls cannot
  /// lose one another's handlers.
  /// </summary>
  public virtual event ObjectChangedEventHandler ObjectChanged
  {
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
    // The local copy keeps the null check and the call on the same delegate even if a handler is
    // removed in between.
    ObjectChangedEventHandler handler = m_ObjectChanged;
    if (handler != null) handler(value0, value1);
  }

  public virtual void OnObjectChanged(object Sender, DrcObjectChangedEventArgs args)
  {
   	// The incoming Sender is dropped; subscribers always see this collection as the sender.
   	raise_ObjectChanged(this, args);
  }
  // *************** End   of event ObjectChanged ***************

  internal DrcObjectHelper m_pObjHelp;
  internal D2fQuantumAQ_FT_IOSETUP m_pFileM;
  internal unsafe CstQuantumAQFT_IOSETUPIODefaultTypeParams* m_pObj;
  /// <summary>
  /// Range bounds for enumeration; -1 in m_iForeachStart means the whole array is walked.
  /// </summary>
  internal int m_iForeachStart;
  internal int m_iForeachEnd;
  internal int m_iPosIEnum;

  public unsafe D2oQuantumAQ_FT_IOSETUP_IODefaultTypeParams(
    CstQuantumAQFT_IOSETUPIODefaultTypeParams* pObj,
    D2fQuantumAQ_FT_IOSETUP pFileM
    )
  {
    m_pObj = pObj;
    m_pFileM = pFileM;
    m_pObjHelp = new DrcObjectHelper();
    m_pObjHelp.m_csaNames = new string[3] { "Name1", "Name2", "Name3" };
    m_pObjHelp.m_iaSizes = new int[3, 2] { { 24, 240 }, { 12, 120 }, { 100, 1000 } };
    NewIndexs(null, this);
    m_iPosIEnum = 0;
    m_iForeachStart = -1;
    m_iForeachEnd = -1;
  }

  public virtual Id2sCstIOSetupParam this[uint I1]
  { get { return GetItem(I1); }
    set
    {
    }
  }

  public virtual MvvmCstIOSetupParam GetMvvmInstance(DrcBaseDataWrapper parent,
    uint I1, uint I2, uint I3, uint I4)
  {
    return new MvvmCstIOSetupParam(this[I1], parent);
  }

  public virtual uint IEnumCurrentPos
  { get { return (uint)this.m_iPosIEnum; } }

  /// <summary>
  /// Only enumerators created or reset afterwards see the range: a negative iStart walks
  /// everything, a negative or too large iEnd means the last element, and iStart above iEnd walks
  /// backwards.
  /// </summary>
  public virtual void ForeachRange(int iStart, int iEnd)
  {
    this.m_iForeachStart = iStart;
    this.m_iForeachEnd = iEnd;
  }

  public virtual int GetDeep()
  {
    return 0;
  }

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

  public virtual IEnumerator<Id2sCstIOSetupParam> GetEnumerator()
  {
    return new D2oQuantumAQ_FT_IOSETUP_IODefaultTypeParams_Enumerator(this);
  }

  IEnumerator IEnumerable.GetEnumerator()
  {
  return new D2oQuantumAQ_FT_IOSETUP_IODefaultTypeParams_Enumerator( this );
  }

  public virtual void Update(DrcCmd liFlags, AppUpdateInfo UsrCmd, string csUpdCmdFormat, params object[] valueParams)
  {
    UpdateID(liFlags, UsrCmd, csUpdCmdFormat, valueParams);
  }

  private class D2oQuantumAQ_FT_IOSETUP_IODefaultTypeParams_Enumerator :
      IEnumerator<Id2sCstIOSetupParam>
  {
    private int m_iPosition;
    private int m_iLastPos;
    private bool m_bReverse;
    private D2oQuantumAQ_FT_IOSETUP_IODefaultTypeParams m_Coll;

    public D2oQuantumAQ_FT_IOSETUP_IODefaultTypeParams_Enumerator(D2oQuantumAQ_FT_IOSETUP_IODefaultTypeParams Coll)
    {
      m_Coll = Coll;
      Reset();
    }

    /// <summary>
    /// Forward mode stops after reaching m_iLastPos and reverse mode after stepping down to it, so
    /// both bounds are inclusive.
    /// </summary>
    public virtual bool MoveNext()
    {
      if (!m_bReverse)
      {
        int iPos = m_iPosition;
        if (iPos < m_iLastPos)
        {
          m_iPosition = ++iPos;
          m_Coll.m_iPosIEnum= iPos;
          return true;
        }
        return false;
      }
      else
      {
        int iPos = m_iPosition;
        if (iPos > m_iLastPos)
        {
          m_iPosition = --iPos;
          m_Coll.m_iPosIEnum = iPos;
          return true;
        }
        return false;
      }
    }


    public virtual void Reset()
    {
      D2oQuantumAQ_FT_IOSETUP_IODefaultTypeParams pColl;
      // Index of the last element; an empty array gives -1, so a full forward walk returns false
      // at once.
      int iLength = (int)m_Coll.GetLength(0) - 1;	// *************Klassenvariable reset
      this.m_iLastPos = iLength;

      pColl = m_Coll;
      if (pColl.m_iForeachStart < 0)
      { m_bReverse = false; m_iPosition = -1; }
      else
      {
        // The clamped end is written back into the collection, so it stays in effect for later
        // enumerators too.
        if (pColl.m_iForeachEnd < 0 || pColl.m_iForeachEnd > iLength)
          pColl.m_iForeachEnd = iLength;
        pColl = m_Coll;
        int start = pColl.m_iForeachStart;
        // Example with 10 elements (last index 9): ForeachRange(7, 2) picks reverse mode starting
        // at 8 and yields 7 down to 2; ForeachRange(2, 5) starts at 1 and yields 2 to 5;
        // ForeachRange(12, -1) clamps the end to 9, fails the second test, starts forward at 11
        // and yields nothing.
        if (start > pColl.m_iForeachEnd && start <= this.m_iLastPos)
        { m_bReverse = true; m_iPosition = pColl.m_iForeachStart + 1; }
        else
        { m_bReverse = false; m_iPosition = pColl.m_iForeachStart - 1; }
        this.m_iLastPos = pColl.m_iForeachEnd;
      }
    }

    public virtual Id2sCstIOSetupParam Current
    {
     // The int position is cast to uint and used as the element index.
     get { return m_Coll[(uint) m_iPosition]; }
    }

    object IEnumerator.Current
    {
      get { return m_Coll[(uint) m_iPosition]; }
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
