/*
 * Represents one IO setup parameter at index depth 1, reporting its member count and the current
 * position taken from its index table. Equals compares by reference, and handle slots are read and
 * conditionally replaced with the same rules as the other handle classes.
 */
using System;
using DradeZa.Drc.DataDirectAcces;

namespace DradeZa.Drc.Data.QuantumAQ
{
  internal partial class D2mQuantumAQ_FT_IOSETUP_IOs_IOParams : DrcIndexsList, IDrcHandleFixInternUse, IDrcObjInternal, IEquatable<Id2sCstIOSetupParam>,  Id2sCstIOSetupParam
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

        // Row 1 matches depth 1, so m_Indexs needs at least two rows or this throws
        // IndexOutOfRangeException.
        return this.m_Indexs[1].m_iI1;
      }
    }

    public virtual bool Equals(Id2sCstIOSetupParam other)
    {
      return this == other;
    }

    public virtual int GetDeep()
    {
      return 1;
    }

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
    /// Writes newValue only when the slot still equals oldValue; an unknown index or a deep past
    /// the last row is ignored.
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

  }
}
