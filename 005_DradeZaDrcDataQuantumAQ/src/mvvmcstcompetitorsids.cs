/*
 * Wraps the single CompetitorId member of an Id2sCstCompetitorsIds record in a lazily created int
 * wrapper at index 0. GetVal, SetVal and GetMembInfo move and describe that one value by index and
 * throw DrcKernelException for any other index.
 */
using System;
using DradeZa.Drc.DataDirectAcces;

namespace DradeZa.Drc.Data.QuantumAQ
{
    public sealed class MvvmCstCompetitorsIds : ADrcMvvmObject<Id2sCstCompetitorsIds>, IADrcMvvmInternUse
    {
        static MvvmCstCompetitorsIds()
        {
            // Makes sure the shared open-files table exists before the class is first used.
            CstDrcCategTools.Init();
        }

        /// <summary>
        /// The 1 passed to the base matches the single property index 0.
        /// </summary>
        public MvvmCstCompetitorsIds(Id2sCstCompetitorsIds DataRef, DrcBaseDataWrapper Parent, int propIndex) :
            base(DataRef, 1, Parent, propIndex) { }
        public MvvmCstCompetitorsIds(Id2sCstCompetitorsIds DataRef, DrcBaseDataWrapper Parent) :
            base(DataRef, 1, Parent, -1) { }
        public MvvmCstCompetitorsIds() :
            base(null, 1, null, -1) { }

        public DrcSimpleDataWrapper<int> CompetitorId
        {
            get
            {
                // Created on first read at slot 0, so GetVal and SetVal find this same instance.
                if (m_Fields[0] == null) m_Fields[0] = new DrcSimpleDataWrapper<int>(this, 0, 0);
                return (DrcSimpleDataWrapper<int>)m_Fields[0];
            }
        }

        void IADrcMvvmInternUse.GetVal(int iPropIndex, bool bClear)
        {
            Id2sCstCompetitorsIds DrcData;

            switch (iPropIndex)
            {
                case 0:
                    // A missing wrapper is only created here; nothing is copied until the next
                    // GetVal call.
                    if (m_Fields[0] == null) { object x = CompetitorId; break; }
                    DrcData = m_DrcData;
                    // Int32.Parse("-1") gives -1, so here a missing record or a clear yields -1,
                    // not the 0 used by the competitor record's ids.
                    if ((DrcData != null) && (!bClear))
                        ((DrcSimpleDataWrapper<int>)m_Fields[0]).m_LocalVal = DrcData.CompetitorId;
                    else ((DrcSimpleDataWrapper<int>)m_Fields[0]).m_LocalVal = Int32.Parse("-1");
                    break;
                default:
                    throw new DrcKernelException("DradeZa.Drc.Data.QuantumAQ.MvvmCstCompetitorsIds<Id2sCstCompetitorsIds>.GetVal ({0}):\r\nInvalid property index !!!\r\n",
                                                 new object[] { iPropIndex });
            }
        }

        /// <summary>
        /// Requires m_DrcData and the slot 0 wrapper to be non-null, since neither is checked.
        /// </summary>
        void IADrcMvvmInternUse.SetVal(int iPropIndex)
        {
            switch (iPropIndex)
            {
                case 0:
                    m_DrcData.CompetitorId = ((DrcSimpleDataWrapper<int>)m_Fields[0]).m_LocalVal;
                    break;
                default:
                    throw new DrcKernelException("DradeZa.Drc.Data.QuantumAQ.MvvmCstCompetitorsIds<Id2sCstCompetitorsIds>.SetVal ({0}):\r\nInvalid property index !!!\r\n",
                                                 new object[] { iPropIndex });
            }
        }

        DrcMemberInfo IADrcMvvmInternUse.GetMembInfo(int iPropIndex)
        {
            DrcMemberInfo MembInfo;
            switch (iPropIndex)
            {
                case 0:
                    // Uses the same constant arguments 4, 4 and false as the int members of the
                    // competitor record.
                    MembInfo = new DrcMemberInfo("CompetitorId", 4, 4, false);
                    break;
                default:
                    throw new DrcKernelException("DradeZa.Drc.Data.QuantumAQ.MvvmCstCompetitorsIds<Id2sCstCompetitorsIds>.GetMembInfo ({0}):\r\nInvalid property index !!!\r\n",
                                                 new object[] { iPropIndex });
            }
            return MembInfo;
        }
    }
}
