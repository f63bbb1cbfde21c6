/*
 * Wraps one Id2sCstRecordLapTime element of a native records object as a node in an index list
 * with one index level. It keeps the native pointer and its managed owner, and treats two elements
 * as equal only when they are the same reference.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Security;
using DradeZa.Drc.DataDirectAcces;

namespace DradeZa.Drc.Data.QuantumAQ
{
/// <summary>
///  CstQuantumAQFT_GLOBALSRecordsLapTimes to D2 handle.
/// </summary>
  internal partial class D2mQuantumAQ_FT_GLOBALS_Records_LapTimes : DrcIndexsList,IDrcHandleFixInternUse,IDrcObjInternal,IEquatable<Id2sCstRecordLapTime>,Id2sCstRecordLapTime
  {
    internal D2oQuantumAQ_FT_GLOBALS_Records m_pObjM;
    internal unsafe CstQuantumAQFT_GLOBALSRecords *m_pObj;
    public new virtual Int32 NbMember { get { return(m_NbMember); }}
    /// <summary>
    /// Takes the first index value of depth 1, which requires m_Indexs to have at least two
    /// entries.
    /// </summary>
    public new virtual UInt32 IEnumCurrentPos { get { return(m_Indexs[1].m_iI1); }}
    public virtual Boolean Equals(Id2sCstRecordLapTime other) { return(this == other); }

    public virtual Int32 GetDeep()  { return(1); }
    /// <summary>
    /// An out-of-range depth, or an index other than 1 to 4, gives 0.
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
    /// Compare-and-replace: newValue is stored only if the current value equals oldValue, and a bad
    /// depth or index is ignored.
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
  };
}
