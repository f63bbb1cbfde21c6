/*
 * Wraps an Id2sCstRecordLapTime record so that its one StTime value, LapTime, can be bound through
 * a DrcSimpleDataWrapper<StTime> kept in slot 0 of m_Fields. The wrapper is created lazily. GetVal
 * loads the record's value into the wrapper's m_LocalVal, or a parsed zero-like StTime when
 * clearing or when no record is attached. SetVal writes m_LocalVal back into the record. Any index
 * other than 0 makes GetVal, SetVal and GetMembInfo throw DrcKernelException.
 */
namespace DradeZa.Drc.Data.QuantumAQ {
    public sealed class MvvmCstRecordLapTime : DradeZa.Drc.DataDirectAcces.ADrcMvvmObject<Id2sCstRecordLapTime>, DradeZa.Drc.DataDirectAcces.IADrcMvvmInternUse {
        
        /// <summary>
        /// Runs CstDrcCategTools.Init once, before the first instance or static member of this
        /// class is used.
        /// </summary>
        static MvvmCstRecordLapTime() {
            DradeZa.Drc.DataDirectAcces.CstDrcCategTools.Init();
        }
        
        /// <summary>
        /// The 0x1 handed to the base matches the single property index, 0, that this class serves;
        /// the two shorter overloads pass -1 for propIndex instead.
        /// </summary>
        public MvvmCstRecordLapTime(Id2sCstRecordLapTime DataRef, DradeZa.Drc.DataDirectAcces.DrcBaseDataWrapper Parent, int propIndex) : 
                base(DataRef, 0x1, Parent, propIndex) {
        }
        
        public MvvmCstRecordLapTime(Id2sCstRecordLapTime DataRef, DradeZa.Drc.DataDirectAcces.DrcBaseDataWrapper Parent) : 
                base(DataRef, 0x1, Parent, -1) {
        }
        
        /// <summary>
        /// With no record attached, GetVal on this instance always yields the cleared StTime.
        /// </summary>
        public MvvmCstRecordLapTime() : 
                base(null, 0x1, null, -1) {
        }
        
        /// <summary>
        /// The wrapper is built on first read and the same instance is reused on later reads.
        /// </summary>
        public DradeZa.Drc.DataDirectAcces.DrcSimpleDataWrapper<StTime> LapTime {
            get {
                if ((m_Fields[0] == null)) {
                    m_Fields[0] = new DradeZa.Drc.DataDirectAcces.DrcSimpleDataWrapper<StTime>(this, 0u, 0);
                }
                return ((DradeZa.Drc.DataDirectAcces.DrcSimpleDataWrapper<StTime>)(m_Fields[0]));
            }
        }
        
        void DradeZa.Drc.DataDirectAcces.IADrcMvvmInternUse.GetVal(int iPropIndex, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bClear) {
            if ((iPropIndex == 0)) {
                DradeZa.Drc.DataDirectAcces.DrcBaseDataWrapper tmpFld = m_Fields[0];
                if ((tmpFld == null)) {
                    // Only creates the wrapper; the record value is copied in on a later GetVal,
                    // not on this one.
                    DradeZa.Drc.DataDirectAcces.DrcSimpleDataWrapper<StTime> tmp = LapTime;
                }
                else {
                    Id2sCstRecordLapTime DrcData = m_DrcData;
                    // The record value is taken only when a record is attached and bClear is
                    // false; otherwise the clear branch below runs.
                    if (((DrcData != null) 
                                && (bClear == false))) {
                        ((DradeZa.Drc.DataDirectAcces.DrcSimpleDataWrapper<StTime>)(m_Fields[0])).m_LocalVal = DrcData.LapTime;
                    }
                    else {
                        ((DradeZa.Drc.DataDirectAcces.DrcSimpleDataWrapper<StTime>)(m_Fields[0])).m_LocalVal = StTime.Parse("        0.000m");
                    }
                }
            }
            else {
                object[] parms = new object[] {
                        iPropIndex};
                throw new DradeZa.Drc.DataDirectAcces.DrcKernelException("DradeZa.Drc.Data.QuantumAQ.MvvmCstRecordLapTime<Id2sCstRecordLapTime>.Ge" +
                        "tVal ({0}):\r\nInvalid property index !!!\r\n", parms);
            }
        }
        
        void DradeZa.Drc.DataDirectAcces.IADrcMvvmInternUse.SetVal(int iPropIndex) {
            if ((iPropIndex == 0)) {
                // Writes without checking, so m_DrcData and the wrapper in slot 0 must both exist
                // before this is called.
                m_DrcData.LapTime = ((DradeZa.Drc.DataDirectAcces.DrcSimpleDataWrapper<StTime>)(m_Fields[0])).m_LocalVal;
            }
            else {
                object[] parms = new object[] {
                        iPropIndex};
                throw new DradeZa.Drc.DataDirectAcces.DrcKernelException("DradeZa.Drc.Data.QuantumAQ.MvvmCstRecordLapTime<Id2sCstRecordLapTime>.Se" +
                        "tVal ({0}):\r\nInvalid property index !!!\r\n", parms);
            }
        }
        
        DradeZa.Drc.DataDirectAcces.DrcMemberInfo DradeZa.Drc.DataDirectAcces.IADrcMvvmInternUse.GetMembInfo(int iPropIndex) {
            DradeZa.Drc.DataDirectAcces.DrcMemberInfo tmp;
            if ((iPropIndex == 0)) {
                tmp = new DradeZa.Drc.DataDirectAcces.DrcMemberInfo("LapTime", 8, 8, false);
            }
            else {
                object[] parms = new object[] {
                        iPropIndex};
                // Reached for every index except 0, with the offending index formatted into the
                // message.
                throw new DradeZa.Drc.DataDirectAcces.DrcKernelException("DradeZa.Drc.Data.QuantumAQ.MvvmCstRecordLapTime<Id2sCstRecordLapTime>.Ge" +
                        "tMembInfo ({0}):\r\nInvalid property index !!!\r\n", parms);
            }
            return tmp;
        }
    }
}
