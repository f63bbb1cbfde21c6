/*
 * Exposes the eight members of an Id2sCstCompetitor record as lazily created value wrappers and
 * moves values between those wrappers and the record by property index. Each property allocates
 * its wrapper in the m_Fields slot matching its index on first read. GetVal copies a record member
 * into its wrapper, or a default when there is no record or a clear is asked; SetVal copies the
 * wrapper value back into the record; GetMembInfo gives each index a fixed name and constant
 * arguments. All three share the index order 0 to 7, Name through Handicap, and throw
 * DrcKernelException for any other index.
 */
using System;
using DradeZa.Drc.DataDirectAcces;

namespace DradeZa.Drc.Data.QuantumAQ
{
    public sealed class MvvmCstCompetitor : ADrcMvvmObject<Id2sCstCompetitor>, IADrcMvvmInternUse
    {
        /// <summary>
        /// Runs before the first use of the class, so the shared open-files table of
        /// CstDrcCategTools exists; Init allocates it only once, under a lock.
        /// </summary>
        static MvvmCstCompetitor()
        {
            CstDrcCategTools.Init();
        }

        /// <summary>
        /// The 8 passed to the base matches the eight property indexes 0 to 7 that GetVal, SetVal
        /// and GetMembInfo accept.
        /// </summary>
        public MvvmCstCompetitor(Id2sCstCompetitor DataRef, DrcBaseDataWrapper Parent, int propIndex) :
            base(DataRef, 8, Parent, propIndex) { }
        public MvvmCstCompetitor(Id2sCstCompetitor DataRef, DrcBaseDataWrapper Parent) :
            base(DataRef, 8, Parent, -1) { }
        /// <summary>
        /// Without a record or parent, GetVal fills every existing wrapper with its default value,
        /// and SetVal has no record to write into.
        /// </summary>
        public MvvmCstCompetitor() :
            base(null, 8, null, -1) { }

        /// <summary>
        /// The wrapper is created on first read with its own index, 0 here, so later reads and
        /// GetVal find the same instance in m_Fields.
        /// </summary>
        public DrcSimpleDataWrapper<string> Name
        {
            get
            {
                if (m_Fields[0] == null) m_Fields[0] = new DrcSimpleDataWrapper<string>(this, 0, 0);
                return (DrcSimpleDataWrapper<string>)m_Fields[0];
            }
        }

        public DrcSimpleDataWrapper<string> SCBName1
        {
            get
            {
                if (m_Fields[1] == null) m_Fields[1] = new DrcSimpleDataWrapper<string>(this, 1, 0);
                return (DrcSimpleDataWrapper<string>)m_Fields[1];
            }
        }

        public DrcSimpleDataWrapper<string> Nation
        {
            get
            {
                if (m_Fields[2] == null) m_Fields[2] = new DrcSimpleDataWrapper<string>(this, 2, 0);
                return (DrcSimpleDataWrapper<string>)m_Fields[2];
            }
        }

        public DrcSimpleDataWrapper<string> BirthYear
        {
            get
            {
                if (m_Fields[3] == null) m_Fields[3] = new DrcSimpleDataWrapper<string>(this, 3, 0);
                return (DrcSimpleDataWrapper<string>)m_Fields[3];
            }
        }

        /// <summary>
        /// Unlike the string members, this wrapper holds an int, so GetVal clears it to 0 instead
        /// of an empty string.
        /// </summary>
        public DrcSimpleDataWrapper<int> CategoryId
        {
            get
            {
                if (m_Fields[4] == null) m_Fields[4] = new DrcSimpleDataWrapper<int>(this, 4, 0);
                return (DrcSimpleDataWrapper<int>)m_Fields[4];
            }
        }

        public DrcSimpleDataWrapper<int> CompetitorId
        {
            get
            {
                if (m_Fields[5] == null) m_Fields[5] = new DrcSimpleDataWrapper<int>(this, 5, 0);
                return (DrcSimpleDataWrapper<int>)m_Fields[5];
            }
        }

        public DrcSimpleDataWrapper<string> Club
        {
            get
            {
                if (m_Fields[6] == null) m_Fields[6] = new DrcSimpleDataWrapper<string>(this, 6, 0);
                return (DrcSimpleDataWrapper<string>)m_Fields[6];
            }
        }

        public DrcSimpleDataWrapper<string> Handicap
        {
            get
            {
                if (m_Fields[7] == null) m_Fields[7] = new DrcSimpleDataWrapper<string>(this, 7, 0);
                return (DrcSimpleDataWrapper<string>)m_Fields[7];
            }
        }

        /// <summary>
        /// Refreshes one wrapper from the record. Index 2 with a record and bClear false copies
        /// Nation; with bClear true, or no record, the wrapper gets an empty string.
        /// </summary>
        void IADrcMvvmInternUse.GetVal(int iPropIndex, bool bClear)
        {
            Id2sCstCompetitor DrcData;
            DrcBaseDataWrapper Field;

            switch (iPropIndex)
            {
                case 0:
                    Field = m_Fields[0];
                    // A missing wrapper is only created by reading the property; no value is
                    // copied on this call, and the break leaves the rest of the case unrun.
                    if (Field == null) { object x = Name; break; }
                    DrcData = m_DrcData;
                    // The record is read once into a local, and both a missing record and a clear
                    // request lead to the default value.
                    if ((DrcData != null) && (!bClear))
                        ((DrcSimpleDataWrapper<string>)m_Fields[0]).m_LocalVal = DrcData.Name;
                    else ((DrcSimpleDataWrapper<string>)Field).m_LocalVal = "";
                    break;
                case 1:
                    Field = m_Fields[1];
                    if (Field == null) { object x = SCBName1; break; }
                    DrcData = m_DrcData;
                    if ((DrcData != null) && (!bClear))
                        ((DrcSimpleDataWrapper<string>)m_Fields[1]).m_LocalVal = DrcData.SCBName1;
                    else ((DrcSimpleDataWrapper<string>)Field).m_LocalVal = "";
                    break;
                case 2:
                    Field = m_Fields[2];
                    if (Field == null) { object x = Nation; break; }
                    DrcData = m_DrcData;
                    if ((DrcData != null) && (!bClear))
                        ((DrcSimpleDataWrapper<string>)m_Fields[2]).m_LocalVal = DrcData.Nation;
                    else ((DrcSimpleDataWrapper<string>)Field).m_LocalVal = "";
                    break;
                case 3:
                    Field = m_Fields[3];
                    if (Field == null) { object x = BirthYear; break; }
                    DrcData = m_DrcData;
                    if ((DrcData != null) && (!bClear))
                        ((DrcSimpleDataWrapper<string>)m_Fields[3]).m_LocalVal = DrcData.BirthYear;
                    else ((DrcSimpleDataWrapper<string>)Field).m_LocalVal = "";
                    break;
                case 4:
                    // The int cases test the slot directly. Int32.Parse("0") gives 0, so a cleared
                    // CategoryId reads 0.
                    if (m_Fields[4] == null) { object x = CategoryId; break; }
                    DrcData = m_DrcData;
                    if ((DrcData != null) && (!bClear))
                        ((DrcSimpleDataWrapper<int>)m_Fields[4]).m_LocalVal = DrcData.CategoryId;
                    else ((DrcSimpleDataWrapper<int>)m_Fields[4]).m_LocalVal = Int32.Parse("0");
                    break;
                case 5:
                    if (m_Fields[5] == null) { object x = CompetitorId; break; }
                    DrcData = m_DrcData;
                    if ((DrcData != null) && (!bClear))
                        ((DrcSimpleDataWrapper<int>)m_Fields[5]).m_LocalVal = DrcData.CompetitorId;
                    else ((DrcSimpleDataWrapper<int>)m_Fields[5]).m_LocalVal = Int32.Parse("0");
                    break;
                case 6:
                    Field = m_Fields[6];
                    if (Field == null) { object x = Club; break; }
                    DrcData = m_DrcData;
                    if ((DrcData != null) && (!bClear))
                        ((DrcSimpleDataWrapper<string>)m_Fields[6]).m_LocalVal = DrcData.Club;
                    else ((DrcSimpleDataWrapper<string>)Field).m_LocalVal = "";
                    break;
                case 7:
                    Field = m_Fields[7];
                    if (Field == null) { object x = Handicap; break; }
                    DrcData = m_DrcData;
                    if ((DrcData != null) && (!bClear))
                        ((DrcSimpleDataWrapper<string>)m_Fields[7]).m_LocalVal = DrcData.Handicap;
                    else ((DrcSimpleDataWrapper<string>)Field).m_LocalVal = "";
                    break;
                // Any index outside 0 to 7 is rejected, with the index formatted into the message.
                default:
                    throw new DrcKernelException("DradeZa.Drc.Data.QuantumAQ.MvvmCstCompetitor<Id2sCstCompetitor>.GetVal ({0}):\r\nInvalid property index !!!\r\n",
                                                 new object[] { iPropIndex });
            }
        }

        /// <summary>
        /// Writes one wrapper value into the record. It needs both m_DrcData and the wrapper at
        /// that index to be non-null, since neither is checked before the cast and the member
        /// access.
        /// </summary>
        void IADrcMvvmInternUse.SetVal(int iPropIndex)
        {
            switch (iPropIndex)
            {
                case 0:
                    m_DrcData.Name = ((DrcSimpleDataWrapper<string>)m_Fields[0]).m_LocalVal;
                    break;
                case 1:
                    m_DrcData.SCBName1 = ((DrcSimpleDataWrapper<string>)m_Fields[1]).m_LocalVal;
                    break;
                case 2:
                    m_DrcData.Nation = ((DrcSimpleDataWrapper<string>)m_Fields[2]).m_LocalVal;
                    break;
                case 3:
                    m_DrcData.BirthYear = ((DrcSimpleDataWrapper<string>)m_Fields[3]).m_LocalVal;
                    break;
                case 4:
                    m_DrcData.CategoryId = ((DrcSimpleDataWrapper<int>)m_Fields[4]).m_LocalVal;
                    break;
                case 5:
                    m_DrcData.CompetitorId = ((DrcSimpleDataWrapper<int>)m_Fields[5]).m_LocalVal;
                    break;
                case 6:
                    m_DrcData.Club = ((DrcSimpleDataWrapper<string>)m_Fields[6]).m_LocalVal;
                    break;
                case 7:
                    m_DrcData.Handicap = ((DrcSimpleDataWrapper<string>)m_Fields[7]).m_LocalVal;
                    break;
                default:
                    throw new DrcKernelException("DradeZa.Drc.Data.QuantumAQ.MvvmCstCompetitor<Id2sCstCompetitor>.SetVal ({0}):\r\nInvalid property index !!!\r\n",
                                                 new object[] { iPropIndex });
            }
        }

        /// <summary>
        /// Returns a new DrcMemberInfo for each call. Its name always equals the property name for
        /// that index.
        /// </summary>
        DrcMemberInfo IADrcMvvmInternUse.GetMembInfo(int iPropIndex)
        {
            DrcMemberInfo MembInfo;
            switch (iPropIndex)
            {
                case 0:
                    // All six string members share the same constant arguments 24, 2 and true.
                    MembInfo = new DrcMemberInfo("Name", 24, 2, true);
                    break;
                case 1:
                    MembInfo = new DrcMemberInfo("SCBName1", 24, 2, true);
                    break;
                case 2:
                    MembInfo = new DrcMemberInfo("Nation", 24, 2, true);
                    break;
                case 3:
                    MembInfo = new DrcMemberInfo("BirthYear", 24, 2, true);
                    break;
                case 4:
                    // Both int members share the arguments 4, 4 and false instead of the string
                    // values.
                    MembInfo = new DrcMemberInfo("CategoryId", 4, 4, false);
                    break;
                case 5:
                    MembInfo = new DrcMemberInfo("CompetitorId", 4, 4, false);
                    break;
                case 6:
                    MembInfo = new DrcMemberInfo("Club", 24, 2, true);
                    break;
                case 7:
                    MembInfo = new DrcMemberInfo("Handicap", 24, 2, true);
                    break;
                default:
                    throw new DrcKernelException("DradeZa.Drc.Data.QuantumAQ.MvvmCstCompetitor<Id2sCstCompetitor>.GetMembInfo ({0}):\r\nInvalid property index !!!\r\n",
                                                 new object[] { iPropIndex });
            }
            return MembInfo;
        }
    }
}
