/*
 * Represents one IO entry at index depth 0, reporting its member count and the current position
 * held in the first handle slot of its index table. Equals compares by reference, and the handle
 * slots follow the same read and compare-and-set rules as the collection classes.
 */
using System;
using DradeZa.Drc.DataDirectAcces;

namespace DradeZa.Drc.Data.QuantumAQ
{
  internal partial class D2mQuantumAQ_FT_IOSETUP_IOs : DrcIndexsList, IDrcHandleFixInternUse, IDrcObjInternal, IEquatable<Id2sCstIOSetupOneEntry>, Id2sCstIOSetupOneEntry
  {
    internal D2oQuantumAQ_FT_IOSETUP_IOs m_pObjM;
    internal unsafe CstQuantumAQFT_IOSETUPIOs* m_pObj;

    public virtual int NbMember
    {
      get { return this.m_NbMember; }
    }

    public virtual uint IEnumCurrentPos
    {
      get
      {

        // Row 0 is this object's own depth, so m_Indexs must already hold at least one row.
        return this.m_Indexs[0].m_iI1;
      }
    }

    public virtual bool Equals(Id2sCstIOSetupOneEntry other)
    {
      return this == other;
    }

    public virtual int GetDeep()
    {
      return 0;
    }

    /// <summary>
    /// Index 1 to 4 selects m_iI1 to m_iI4 of row deep; anything else, or a missing row, returns 0.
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

  }
}
