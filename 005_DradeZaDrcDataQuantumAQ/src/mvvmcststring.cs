/*
 * Wraps the single str member of an Id2sCstString record in a lazily created string wrapper at
 * index 0. GetVal fills the wrapper from the record, or with an empty string when there is no
 * record or a clear is asked. SetVal writes the wrapper back, and any index other than 0 throws
 * DrcKernelException.
 */
using DradeZa.Drc.DataDirectAcces;

namespace DradeZa.Drc.Data.QuantumAQ
{
    public sealed class MvvmCstString : ADrcMvvmObject<Id2sCstString>, IADrcMvvmInternUse
    {
        static MvvmCstString()
        {
            // Makes sure the shared open-files table exists before the class is first used.
            CstDrcCategTools.Init();
        }

        public MvvmCstString(Id2sCstString DataRef, DrcBaseDataWrapper Parent, int propIndex) :
            base(DataRef, 1, Parent, propIndex) { }
        public MvvmCstString(Id2sCstString DataRef, DrcBaseDataWrapper Parent) :
            base(DataRef, 1, Parent, -1) { }
        public MvvmCstString() :
            base(null, 1, null, -1) { }

        public DrcSimpleDataWrapper<string> str
        {
            get
            {
                // Created on first read with index 0, matching its m_Fields slot.
                if (m_Fields[0] == null) m_Fields[0] = new DrcSimpleDataWrapper<string>(this, 0, 0);
                return (DrcSimpleDataWrapper<string>)m_Fields[0];
            }
        }

        void IADrcMvvmInternUse.GetVal(int iPropIndex, bool bClear)
        {
            Id2sCstString DrcData;
            DrcBaseDataWrapper Field;

            switch (iPropIndex)
            {
                case 0:
                    Field = m_Fields[0];
                    // When the wrapper does not exist yet, reading str only creates it; no value
                    // is copied on this call.
                    if (Field == null) { object x = str; break; }
                    DrcData = m_DrcData;
                    if ((DrcData != null) && (!bClear))
                        ((DrcSimpleDataWrapper<string>)m_Fields[0]).m_LocalVal = DrcData.str;
                    else ((DrcSimpleDataWrapper<string>)Field).m_LocalVal = "";
                    break;
                default:
                    throw new DrcKernelException("DradeZa.Drc.Data.QuantumAQ.MvvmCstString<Id2sCstString>.GetVal ({0}):\r\nInvalid property index !!!\r\n",
                                                 new object[] { iPropIndex });
            }
        }

        /// <summary>
        /// Requires m_DrcData and the slot 0 wrapper to be non-null, since neither is checked
        /// before the write.
        /// </summary>
        void IADrcMvvmInternUse.SetVal(int iPropIndex)
        {
            switch (iPropIndex)
            {
                case 0:
                    m_DrcData.str = ((DrcSimpleDataWrapper<string>)m_Fields[0]).m_LocalVal;
                    break;
                default:
                    throw new DrcKernelException("DradeZa.Drc.Data.QuantumAQ.MvvmCstString<Id2sCstString>.SetVal ({0}):\r\nInvalid property index !!!\r\n",
                                                 new object[] { iPropIndex });
            }
        }

        DrcMemberInfo IADrcMvvmInternUse.GetMembInfo(int iPropIndex)
        {
            DrcMemberInfo MembInfo;
            switch (iPropIndex)
            {
                case 0:
                    // Its arguments 132, 2 and false differ from the 24, 2 and true that the
                    // competitor record's strings use.
                    MembInfo = new DrcMemberInfo("str", 132, 2, false);
                    break;
                default:
                    throw new DrcKernelException("DradeZa.Drc.Data.QuantumAQ.MvvmCstString<Id2sCstString>.GetMembInfo ({0}):\r\nInvalid property index !!!\r\n",
                                                 new object[] { iPropIndex });
            }
            return MembInfo;
        }
    }
}
