/*
 * Presents items of a native records object as an indexed, enumerable array of
 * Id2sCstRecordLapDistance with one index level. The constructor keeps the native pointer and its
 * managed owner and registers itself with the parent index list through NewIndexs. Enumerators
 * walk positions 0 to GetLength(0) - 1, or a range set beforehand with ForeachRange that may run
 * backwards. Each position reached is written into m_iPosIEnum, which IEnumCurrentPos reports.
 * GetHandleOrIndex and SetHandleOrIndex read and conditionally replace index values at a given
 * depth.
 */
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Security;
using DradeZa.Drc.DataDirectAcces;

namespace DradeZa.Drc.Data.QuantumAQ
{
/// <summary>
///  CstQuantumAQFT_GLOBALSRecordsLapDistances to D2 handle.
/// </summary>
  internal partial class D2iQuantumAQ_FT_GLOBALS_Records_LapDistances : DrcIndexsHandle,IDrcHandleFixInternUse, IDrcArray<Id2sCstRecordLapDistance>,
                        IDrcMvvmObsInternUse<MvvmCstRecordLapDistance>
  {
    internal D2oQuantumAQ_FT_GLOBALS_Records m_pObjM;
    internal unsafe CstQuantumAQFT_GLOBALSRecords *m_pObj;
    /// <summary>
    /// Range start from ForeachRange; a negative value means the whole array. It is shared by every
    /// enumerator of this instance.
    /// </summary>
    internal Int32 m_iForeachStart;
    /// <summary>
    /// A negative end, or one past the last index, is clamped to the last index at Reset, and the
    /// clamped value is written back here.
    /// </summary>
    internal Int32 m_iForeachEnd;
    /// <summary>
    /// Position last reached by any enumerator of this instance.
    /// </summary>
    internal Int32 m_iPosIEnum;

    public unsafe D2iQuantumAQ_FT_GLOBALS_Records_LapDistances (CstQuantumAQFT_GLOBALSRecords *pObj,D2oQuantumAQ_FT_GLOBALS_Records pObjM,DrcIndexsList Parent)
    {
      m_pObj = pObj;
      m_pObjM = pObjM;
      NewIndexs (Parent,this);
      m_iPosIEnum = 0;
      m_iForeachStart = -1;
      m_iForeachEnd = -1;
    }

    public new virtual Id2sCstRecordLapDistance this [UInt32 I1] { get { return GetItem(I1); } set { } }
    public virtual MvvmCstRecordLapDistance GetMvvmInstance(DrcBaseDataWrapper parent, UInt32 I1, UInt32 I2, UInt32 I3, UInt32 I4)
    {
      return(new MvvmCstRecordLapDistance(this[I1],parent));
    }
    public new virtual UInt32 IEnumCurrentPos { get { return ((UInt32)m_iPosIEnum); } }
    /// <summary>
    /// Applies at the next Reset, which each new enumerator runs in its constructor. Example:
    /// ForeachRange(5, 2) on 10 items yields 5, 4, 3, 2.
    /// </summary>
    public virtual void ForeachRange(Int32 iStart, Int32 iEnd) { m_iForeachStart = iStart; m_iForeachEnd = iEnd; }
    public virtual Int32 GetDeep()  { return(1); }
    /// <summary>
    /// A depth beyond the index array, or an index outside 1 to 4, yields 0.
    /// </summary>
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
    /// <summary>
    /// The value is replaced only while it still equals oldValue; a bad depth or index changes
    /// nothing.
    /// </summary>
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
    /// <summary>
    /// ForeachRange must come before this call, since the new enumerator resets at once.
    /// </summary>
    public new virtual System.Collections.Generic.IEnumerator<Id2sCstRecordLapDistance> GetEnumerator()
    {
      return(new D2iQuantumAQ_FT_GLOBALS_Records_LapDistances_Enumerator(this));
    }
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
      return(new D2iQuantumAQ_FT_GLOBALS_Records_LapDistances_Enumerator(this));
    }
    private class D2iQuantumAQ_FT_GLOBALS_Records_LapDistances_Enumerator : System.Collections.Generic.IEnumerator<Id2sCstRecordLapDistance>
    {
      private Int32 m_iPosition;
      private Int32 m_iLastPos;
      private Boolean m_bReverse;
      private D2iQuantumAQ_FT_GLOBALS_Records_LapDistances m_Coll;

      public D2iQuantumAQ_FT_GLOBALS_Records_LapDistances_Enumerator(D2iQuantumAQ_FT_GLOBALS_Records_LapDistances Coll)
      { m_Coll = Coll; Reset(); }
      /// <summary>
      /// Forward mode stops at the last position, and reverse mode stops on reaching m_iLastPos,
      /// which is then the range end. Each step also updates m_iPosIEnum.
      /// </summary>
      public virtual Boolean MoveNext()
      {
         Int32 iPos;
	 if(!m_bReverse)
	    {
	    iPos = m_iPosition;
	    if(iPos < m_iLastPos)
	       {
	       m_Coll.m_iPosIEnum = m_iPosition = iPos + 1;
	       return(true);
	       }
	    return(false);
	    }
	 iPos = m_iPosition;
	 if(iPos >  m_iLastPos)
	    {
	    m_Coll.m_iPosIEnum = m_iPosition = iPos - 1;
	    return(true);
	    }
	 return(false);
      }
      public virtual void Reset()
      {
         // Without a range the start is -1, so the first MoveNext lands on 0. An empty array gives
         // iLastPos -1, and MoveNext fails at once.
         Int32 iLastPos = m_iLastPos = (Int32)m_Coll.GetLength(0) - 1;
	 D2iQuantumAQ_FT_GLOBALS_Records_LapDistances Coll;
	 if((Coll = m_Coll).m_iForeachStart < 0)
	    { m_bReverse = false;
	      m_iPosition = -1;
	    }
	 else
	    { Int32 iEnd;
	      if( (iEnd = Coll.m_iForeachEnd) < 0 || iEnd > iLastPos)
	         Coll.m_iForeachEnd = iEnd = iLastPos;
	      Coll = m_Coll;
	      Int32 iStart = Coll.m_iForeachStart;
	      // A start above the end but inside the array runs in reverse from start + 1. Otherwise
	      // it runs forward from start - 1, so ForeachRange(2, 5) yields 2 to 5.
	      if(iStart > Coll.m_iForeachEnd && iStart  <=  m_iLastPos)
	         { m_bReverse = true; m_iPosition = Coll.m_iForeachStart + 1; }
	      else
	         { m_bReverse = false; m_iPosition = Coll.m_iForeachStart - 1; }

	      // From here m_iLastPos is the stopping point for either direction.
	      m_iLastPos = Coll.m_iForeachEnd;
	    }
      }
      public virtual Id2sCstRecordLapDistance Current { get { return(m_Coll[(UInt32)m_iPosition]); }}
      Object System.Collections.IEnumerator.Current { get { return(m_Coll[(UInt32)m_iPosition]); }}
      protected virtual void Dispose(Boolean disposing)
      { if (!disposing) GC.SuppressFinalize(this); }
      public void Dispose() { Dispose(true); GC.SuppressFinalize(this); }
    }
  };
}
