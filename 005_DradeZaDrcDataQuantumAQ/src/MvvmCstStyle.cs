/*
 * Wraps a style data object that has two string members, Style and StyleAbbrev, held in wrappers
 * created on first read at slots 0 and 1. GetVal copies a member from the connected data object
 * into its wrapper or resets it to the empty string. SetVal writes it back, and GetMembInfo
 * describes it, each keyed by the same slot index.
 */
namespace DradeZa.Drc.Data.QuantumAQ
{
    /// <summary>
    /// Manager for Id2sCstStyle
    /// </summary>

    public sealed class MvvmCstStyle :
        DataDirectAcces.ADrcMvvmObject<Id2sCstStyle>,
        DataDirectAcces.IADrcMvvmInternUse
    {
        /// <summary>
        /// Runs once before the type is first used, initialising the category tools ahead of any
        /// instance.
        /// </summary>
        static MvvmCstStyle()
        {
            DataDirectAcces.CstDrcCategTools.Init();
        }

        /// <summary>
        /// The literal 2 equals the number of member indices, 0 and 1, used by the accessors and
        /// switches below.
        /// </summary>
        public MvvmCstStyle(Id2sCstStyle DataRef, DataDirectAcces.DrcBaseDataWrapper Parent, int propIndex) :
            base(DataRef, 2, Parent, propIndex)
        {
        }


        public MvvmCstStyle(Id2sCstStyle DataRef, DataDirectAcces.DrcBaseDataWrapper Parent) :
            base(DataRef, 2, Parent, -1)
        {
        }


        /// <summary>
        /// With no data object connected, GetVal resets both members to the empty string.
        /// </summary>
        public MvvmCstStyle() :
            base(null, 2, null, -1)
        {
        }


        /// <value>Manager for Property Style</value>
        public DataDirectAcces.DrcSimpleDataWrapper<string> Style {  get
                 { if (m_Fields[0] == null)
                          { m_Fields[0] =
                     new DataDirectAcces.DrcSimpleDataWrapper<string>(this, 0); }
                          // Cached in slot 0 on first read. The slot number must match case 0 in
                          // each switch below for the casts there to find this wrapper.
                          return (DataDirectAcces.DrcSimpleDataWrapper<string>)m_Fields[0]; }
        }
        /// <value>Manager for Property StyleAbbrev</value>
        public DataDirectAcces.DrcSimpleDataWrapper<string> StyleAbbrev {  get
                 { if (m_Fields[1] == null)
                          { m_Fields[1] =
                     new DataDirectAcces.DrcSimpleDataWrapper<string>(this, 1); }
                          return (DataDirectAcces.DrcSimpleDataWrapper<string>)m_Fields[1]; }
        }

        /// <summary>
        /// For a slot that has not been created yet, only the wrapper is created. Otherwise the
        /// value is copied from the data object, unless bClear is set or nothing is connected, in
        /// which case it becomes the empty string.
        /// </summary>
        void DataDirectAcces.IADrcMvvmInternUse.GetVal(int iPropIndex, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bClear)
        {
            switch (iPropIndex)
            {
                // 0: Property Style(String^)
                case 0 :
                    if (m_Fields [0] == null)
                     {  _ = Style;  }
                     else {
                    Id2sCstStyle origObj = m_DrcData;
                    // Both conditions must hold for a copy; if either fails, the local value is
                    // reset to the empty string rather than null.
                    if (origObj != null && !bClear)
                    {
                ((DataDirectAcces.DrcSimpleDataWrapper<string>)m_Fields[0]).m_LocalVal = origObj.Style;
                    }
                    else {
             ((DataDirectAcces.DrcSimpleDataWrapper<string>)m_Fields [0]).m_LocalVal  = "";
                        }
                      }
                    break;
                // 1: Property StyleAbbrev(String^)
                case 1 :
                    if (m_Fields [1] == null)
                     {  _ = StyleAbbrev;  }
                     else {
                    Id2sCstStyle origObj = m_DrcData;
                    if (origObj != null && !bClear)
                    {
                ((DataDirectAcces.DrcSimpleDataWrapper<string>)m_Fields[1]).m_LocalVal = origObj.StyleAbbrev;
                    }
                    else {
             ((DataDirectAcces.DrcSimpleDataWrapper<string>)m_Fields [1]).m_LocalVal  = "";
                        }
                      }
                    break;
                // Indices other than 0 and 1 throw, with the index passed as the message argument.
                default :  throw new DataDirectAcces.DrcKernelException(
                    "DradeZa.Drc.Data.QuantumAQ.MvvmCstStyle<Id2sCstStyle>.GetVal ({0}):\r\nInvalid property index !!!\r\n",
                    new object[] { iPropIndex });
            }
        }


        /// <summary>
        /// Needs a connected data object and an existing wrapper at the index, since both are used
        /// without a null check.
        /// </summary>
        void DataDirectAcces.IADrcMvvmInternUse.SetVal(int iPropIndex)
        {
            switch (iPropIndex)
            {
                // 0: Property  Style (String^)
                case 0 :
                m_DrcData.Style = ((DataDirectAcces.DrcSimpleDataWrapper<string>)m_Fields[ 0]).m_LocalVal;
                    break;
                // 1: Property  StyleAbbrev (String^)
                case 1 :
                m_DrcData.StyleAbbrev = ((DataDirectAcces.DrcSimpleDataWrapper<string>)m_Fields[ 1]).m_LocalVal;
                    break;
                default :  throw new DataDirectAcces.DrcKernelException(
                    "DradeZa.Drc.Data.QuantumAQ.MvvmCstStyle<Id2sCstStyle>.SetVal ({0}):\r\nInvalid property index !!!\r\n",
                    new object[] { iPropIndex });
            }
        }


        /// <summary>
        /// Both members are strings, so their descriptors carry the same two numbers and a true
        /// flag; any other index throws.
        /// </summary>
        DataDirectAcces.DrcMemberInfo DataDirectAcces.IADrcMvvmInternUse.
                                            GetMembInfo(int iPropIndex)
        {
            switch (iPropIndex)
            {
                // 0: Property  Style (String^)
                case 0 :
                    return new DataDirectAcces.DrcMemberInfo("Style", 24, 2, true);
                // 1: Property  StyleAbbrev (String^)
                case 1 :
                    return new DataDirectAcces.DrcMemberInfo("StyleAbbrev", 24, 2, true);
                default :  throw new DataDirectAcces.DrcKernelException(
                    "DradeZa.Drc.Data.QuantumAQ.MvvmCstStyle<Id2sCstStyle>.GetMembInfo ({0}):\r\nInvalid property index !!!\r\n",
                    new object[] { iPropIndex });
            }
        }
    }
}
