/*
 * Presents the parameters under one IO entry as a collection looked up by string key or by
 * position handle, over a native struct pointer and the owning IOs object. The constructor links
 * the instance into its parent's index list, and the handle slots kept there are read and patched
 * through GetHandleOrIndex and SetHandleOrIndex. Enumeration walks handles from Head through Next
 * until a zero handle, writing each one into m_hPosIEnum so IEnumCurrentPos reports the last step
 * taken.
 */
using System;
using System.Runtime.InteropServices;
using DradeZa.Drc.DataDirectAcces;
using System.Collections;
using System.Collections.Generic;

namespace DradeZa.Drc.Data.QuantumAQ
{
  internal partial class D2iQuantumAQ_FT_IOSETUP_IOs_IOParams : DrcIndexsHandle, IDrcHandleFixInternUse, IDrcMap<String, Id2sCstIOSetupParam>,
  IDrcMvvmObsInternUse<MvvmCstIOSetupParam>
  {
    internal D2oQuantumAQ_FT_IOSETUP_IOs m_pObjM;
    internal unsafe CstQuantumAQFT_IOSETUPIOs* m_pObj;
    internal UInt32 m_hPosIEnum; // handle of last current element of IEnumerator

    public unsafe D2iQuantumAQ_FT_IOSETUP_IOs_IOParams(
      CstQuantumAQFT_IOSETUPIOs* pObj,
      D2oQuantumAQ_FT_IOSETUP_IOs pObjM, DrcIndexsList Parent)
    {
      m_pObj = pObj;
      m_pObjM = pObjM;
      m_hPosIEnum = 0; // handle of last current element of IEnumerator
      NewIndexs(Parent, this);
    }

    public virtual Id2sCstIOSetupParam this[string csKey]
    { get { return GetItem(csKey); } set { } }

    public virtual Id2sCstIOSetupParam this[uint hPosM]
    { get { return GetItem(hPosM); } set { } }

    /// <summary>
    /// Only i1 is used, as a position handle for the uint indexer; i2 to i4 are ignored.
    /// </summary>
    public virtual MvvmCstIOSetupParam GetMvvmInstance(DrcBaseDataWrapper parent,
      UInt32 i1,UInt32 i2,UInt32 i3,UInt32 i4)
    { return new MvvmCstIOSetupParam(this[i1], parent); }

    public virtual uint IEnumCurrentPos
    { get { return this.m_hPosIEnum; } }

    public virtual int GetDeep()
    {
      return 1;
    }

    /// <summary>
    /// Picks slot m_iI1 to m_iI4 of row deep by index 1 to 4; a null table, a deep past the last
    /// row or any other index yields 0, so index 5 returns 0.
    /// </summary>
    public virtual uint GetHandleOrIndex(int deep, int index)
    {
      var ht = this.m_Indexs;
      if (ht != null && ht.Length > deep)
      {
        if (index == 1) return ht[deep].m_iI1;
        if (index == 2) return ht[deep].m_iI2;
        if (index == 3) return ht[deep].m_iI3;
        if (index == 4) return ht[deep].m_iI4;
      }
      return 0;
    }

    /// <summary>
    /// Acts as compare-and-set: the slot changes only while it still holds oldValue, so a stale
    /// oldValue leaves it untouched; a bad deep or index does nothing.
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


    public virtual IEnumerator<Id2sCstIOSetupParam> GetEnumerator()
    {
      return new D2iQuantumAQ_FT_IOSETUP_IOs_IOParams_Enumerator(this);
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return new D2iQuantumAQ_FT_IOSETUP_IOs_IOParams_Enumerator(this);
    }

    private class D2iQuantumAQ_FT_IOSETUP_IOs_IOParams_Enumerator : IEnumerator<Id2sCstIOSetupParam>
    {
      /// <summary>
      /// Holds 0xFFFFFFFF before the first MoveNext, the visited handle while walking, and 0 once
      /// the walk has ended.
      /// </summary>
      private UInt32 m_hPosM;
      private D2iQuantumAQ_FT_IOSETUP_IOs_IOParams m_Coll;

      public D2iQuantumAQ_FT_IOSETUP_IOs_IOParams_Enumerator(D2iQuantumAQ_FT_IOSETUP_IOs_IOParams Coll)
      {
        m_Coll = Coll;
          Reset();
      }

      public virtual bool MoveNext()
      {
        var hPos = this.m_hPosM;
        // Once the handle reaches 0 neither branch runs, so further calls keep returning false
        // without touching the collection.
        if(hPos == 0xFFFFFFFF)
        { hPos = m_Coll.Head(); this.m_hPosM = hPos; m_Coll.m_hPosIEnum = hPos; }
        else if(hPos > 0)
        { hPos = m_Coll.Next(hPos); this.m_hPosM = hPos; m_Coll.m_hPosIEnum = hPos; }
        return (this.m_hPosM != 0);
      }

      public virtual void Reset()
      {


        this.m_hPosM = 0xFFFFFFFF;
      }

      public virtual Id2sCstIOSetupParam Current
      {
       get { return m_Coll[this.m_hPosM];; }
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
