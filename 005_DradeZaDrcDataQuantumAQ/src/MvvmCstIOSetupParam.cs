/*
 * Wraps one Id2sCstIOSetupParam record as five string wrappers that are created on first use and
 * kept in the base's m_Fields array by property index. GetVal pulls one member from the record
 * into its wrapper's m_LocalVal, SetVal pushes that value back, and GetMembInfo describes the
 * member. All three share one index order, 0 IOType through 4 DefaultValue, and throw a
 * DrcKernelException for any other index.
 */
using System.Runtime.InteropServices;
using DradeZa.Drc.DataDirectAcces;

namespace DradeZa.Drc.Data.QuantumAQ
{
	/// <summary>
	/// The count 5 passed to every base constructor call matches the indices 0 to 4 below, so
	/// adding a member means raising it and extending all three switches.
	/// </summary>
	public sealed class MvvmCstIOSetupParam : ADrcMvvmObject<Id2sCstIOSetupParam>, IADrcMvvmInternUse
	{
		/// <summary>
		/// Runs once per type, before the first instance or static member access, so
		/// CstDrcCategTools.Init has been called before any wrapper of this class exists.
		/// </summary>
		static MvvmCstIOSetupParam()
    {
      CstDrcCategTools.Init();
  }

    #region Constructors

    public MvvmCstIOSetupParam(Id2sCstIOSetupParam DataRef, DrcBaseDataWrapper Parent, int propIndex) : 
      base(DataRef, 5, Parent, propIndex) 
    {
    }

    public MvvmCstIOSetupParam(Id2sCstIOSetupParam DataRef, DrcBaseDataWrapper Parent) : 
      base(DataRef, 5, Parent, -1)
    {
    }
    /// <summary>
    /// Builds a detached object with no record and no parent, using -1 as the index like the
    /// two-argument form.
    /// </summary>
    public MvvmCstIOSetupParam() : base(null, 5, null, -1) {}
    #endregion

    #region Properties

    /// <summary>
    /// The first read creates the wrapper with this object as owner and index 0 and caches it in
    /// m_Fields[0], so later reads return the same instance. The other properties repeat this with
    /// their own index.
    /// </summary>
    public DrcSimpleDataWrapper<string> IOType
    {
      get
      {
        if (m_Fields[0] == null)
          m_Fields[0] = new DrcSimpleDataWrapper<string>(this, 0, 0);

        return (DrcSimpleDataWrapper<string>)m_Fields[0];
      }
    }

    public DrcSimpleDataWrapper<string> Name
    {
      get
      {
        if (m_Fields[1] == null)
          m_Fields[1] = new DrcSimpleDataWrapper<string>(this, 1, 0);

        return (DrcSimpleDataWrapper<string>)m_Fields[1];
      }
    }

    public DrcSimpleDataWrapper<string> LanguageId
    {
      get
      {
        if (m_Fields[2] == null)
          m_Fields[2] = new DrcSimpleDataWrapper<string>(this, 2, 0);

        return (DrcSimpleDataWrapper<string>)m_Fields[2];
      }
    }

    public DrcSimpleDataWrapper<string> Value
    {
      get
      {
        if (m_Fields[3] == null)
          m_Fields[3] = new DrcSimpleDataWrapper<string>(this, 3, 0);

        return (DrcSimpleDataWrapper<string>)m_Fields[3];
      }
    }

    public DrcSimpleDataWrapper<string> DefaultValue
    {
      get
      {
        if (m_Fields[4] == null)
          m_Fields[4] = new DrcSimpleDataWrapper<string>(this, 4, 0);

        return (DrcSimpleDataWrapper<string>)m_Fields[4];
      }
    }
    #endregion

    #region Methodes intern d'acces aux membres

    /// <summary>
    /// Explicit interface member, reachable only through an IADrcMvvmInternUse reference. The bool
    /// is marshalled as one byte across interop.
    /// </summary>
    void IADrcMvvmInternUse.GetVal(int iPropIndex, [MarshalAs(UnmanagedType.U1)] bool bClear)
    {
      switch (iPropIndex) 
      {
       case 0: 
        // When the slot is empty, this branch only creates the wrapper through the property and
        // itself copies nothing from the record.
        if (m_Fields[0] == null)
          _ = this.IOType;
        else
        {
          Id2sCstIOSetupParam local0 = m_DrcData;
          // With a record and bClear false, the member is copied in. Otherwise the wrapper is
          // reset to the empty string, so GetVal(0, true) leaves IOType's m_LocalVal as ""
          // whatever the record holds.
          if (local0 != null && !bClear)
            ((DrcSimpleDataWrapper<string>)m_Fields[0]).m_LocalVal = local0.IOType;
          else
            ((DrcSimpleDataWrapper<string>)m_Fields[0]).m_LocalVal = "";
        }
        break;
       case 1: 
        if (m_Fields[1] == null)
          _ = this.Name;
        else
        {
          Id2sCstIOSetupParam local1 = m_DrcData;
          if (local1 != null && !bClear)
            ((DrcSimpleDataWrapper<string>)m_Fields[1]).m_LocalVal = local1.Name;
          else
            ((DrcSimpleDataWrapper<string>)m_Fields[1]).m_LocalVal = "";
        }
        break;
       case 2: 
        if (m_Fields[2] == null)
          _ = this.LanguageId;
        else
        {
          Id2sCstIOSetupParam local2 = m_DrcData;
          if (local2 != null && !bClear)
            ((DrcSimpleDataWrapper<string>)m_Fields[2]).m_LocalVal = local2.LanguageId;
          else
            ((DrcSimpleDataWrapper<string>)m_Fields[2]).m_LocalVal = "";
        }
        break;
       case 3: 
        if (m_Fields[3] == null)
          _ = this.Value;
        else
        {
          Id2sCstIOSetupParam local3 = m_DrcData;
          if (local3 != null && !bClear)
            ((DrcSimpleDataWrapper<string>)m_Fields[3]).m_LocalVal = local3.Value;
          else
            ((DrcSimpleDataWrapper<string>)m_Fields[3]).m_LocalVal = "";
        }
        break;
       case 4: 
        if (m_Fields[4] == null)
          _ = this.DefaultValue;
        else
        {
          Id2sCstIOSetupParam local4 = m_DrcData;
          if (local4 != null && !bClear)
            ((DrcSimpleDataWrapper<string>)m_Fields[4]).m_LocalVal = local4.DefaultValue;
          else
            ((DrcSimpleDataWrapper<string>)m_Fields[4]).m_LocalVal = "";
        }
        break;

      default :
        throw new DrcKernelException("DradeZa.Drc.Data.QuantumAQ.MvvmCstIOSetupParam<Id2sCstIOSetupParam>.GetVal ({0}):" +
          "\r\nInvalid property index !!!\r\n", iPropIndex);
		  }
    }

    /// <summary>
    /// The wrapper at the index and m_DrcData must both exist before this is called, since neither
    /// is checked before the cast and the assignment.
    /// </summary>
    void IADrcMvvmInternUse.SetVal(int iPropIndex)
    {
      switch (iPropIndex) 
      {
       case 0: 
        m_DrcData.IOType = ((DrcSimpleDataWrapper<string>)m_Fields[0]).m_LocalVal;
        break;
       case 1: 
        m_DrcData.Name = ((DrcSimpleDataWrapper<string>)m_Fields[1]).m_LocalVal;
        break;
       case 2: 
        m_DrcData.LanguageId = ((DrcSimpleDataWrapper<string>)m_Fields[2]).m_LocalVal;
        break;
       case 3: 
        m_DrcData.Value = ((DrcSimpleDataWrapper<string>)m_Fields[3]).m_LocalVal;
        break;
       case 4: 
        m_DrcData.DefaultValue = ((DrcSimpleDataWrapper<string>)m_Fields[4]).m_LocalVal;
        break;

      default :
        throw new DrcKernelException("DradeZa.Drc.Data.QuantumAQ.MvvmCstIOSetupParam<Id2sCstIOSetupParam>.SetVal ({0}):" +
        "\r\nInvalid property index !!!\r\n", iPropIndex);
		  }
    }

    /// <summary>
    /// Returns a new DrcMemberInfo on each call, naming the member at the same index GetVal and
    /// SetVal use. IOType's third argument is 1, while the other four members use 2.
    /// </summary>
    DrcMemberInfo IADrcMvvmInternUse.GetMembInfo(int iPropIndex)
    {
      switch (iPropIndex) 
      {
       case 0: 
        return new DrcMemberInfo("IOType", 24, 1, true);

       case 1: 
        return new DrcMemberInfo("Name", 24, 2, true);

       case 2: 
        return new DrcMemberInfo("LanguageId", 24, 2, true);

       case 3: 
        return new DrcMemberInfo("Value", 24, 2, true);

       case 4: 
        return new DrcMemberInfo("DefaultValue", 24, 2, true);

       default :
        throw new DrcKernelException("DradeZa.Drc.Data.QuantumAQ.MvvmCstIOSetupParam<Id2sCstIOSetupParam>.GetMembInfo ({0}):" +
          "\r\nInvalid property index !!!\r\n", iPropIndex);
		  }
    }
    #endregion
	}
}  
