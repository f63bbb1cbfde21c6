/*
 * Wraps an Id2sCstStatus record whose two string values, StatusDesc and StatusDescAbbrev, are
 * bound through DrcSimpleDataWrapper<string> objects in slots 0 and 1 of m_Fields. Each wrapper is
 * created lazily by its property. GetVal, SetVal and GetMembInfo choose the slot by property
 * index. GetVal loads from the record, or an empty string when clearing or when no record is
 * attached. SetVal stores back into the record. GetMembInfo reports the same two names. Indexes
 * other than 0 and 1 throw DrcKernelException.
 */
namespace DradeZa.Drc.Data.QuantumAQ {
    public sealed class MvvmCstStatus : DradeZa.Drc.DataDirectAcces.ADrcMvvmObject<Id2sCstStatus>, DradeZa.Drc.DataDirectAcces.IADrcMvvmInternUse {
        
        /// <summary>
        /// Runs CstDrcCategTools.Init once, before the first instance or static member of this
        /// class is used.
        /// </summary>
        static MvvmCstStatus() {
            DradeZa.Drc.DataDirectAcces.CstDrcCategTools.Init();
        }
        
        /// <summary>
        /// The 0x2 handed to the base matches the two property indexes, 0 and 1, that this class
        /// serves; the shorter overloads pass -1 for propIndex.
        /// </summary>
        public MvvmCstStatus(Id2sCstStatus DataRef, DradeZa.Drc.DataDirectAcces.DrcBaseDataWrapper Parent, int propIndex) : 
                base(DataRef, 0x2, Parent, propIndex) {
        }
        
        public MvvmCstStatus(Id2sCstStatus DataRef, DradeZa.Drc.DataDirectAcces.DrcBaseDataWrapper Parent) : 
                base(DataRef, 0x2, Parent, -1) {
        }
        
        /// <summary>
        /// With no record attached, GetVal on this instance clears both values to empty strings.
        /// </summary>
        public MvvmCstStatus() : 
                base(null, 0x2, null, -1) {
        }
        
        /// <summary>
        /// Slot 0 and index 0u belong to StatusDesc; the wrapper is built on first read and reused
        /// after that.
        /// </summary>
        public DradeZa.Drc.DataDirectAcces.DrcSimpleDataWrapper<string> StatusDesc {
            get {
                if ((m_Fields[0] == null)) {
                    m_Fields[0] = new DradeZa.Drc.DataDirectAcces.DrcSimpleDataWrapper<string>(this, 0u, 0);
                }
                return ((DradeZa.Drc.DataDirectAcces.DrcSimpleDataWrapper<string>)(m_Fields[0]));
            }
        }
        
        /// <summary>
        /// Slot 1 and index 1u belong to StatusDescAbbrev; this index pair has to match the branch
        /// for index 1 in GetVal, SetVal and GetMembInfo.
        /// </summary>
        public DradeZa.Drc.DataDirectAcces.DrcSimpleDataWrapper<string> StatusDescAbbrev {
            get {
                if ((m_Fields[1] == null)) {
                    m_Fields[1] = new DradeZa.Drc.DataDirectAcces.DrcSimpleDataWrapper<string>(this, 1u, 0);
                }
                return ((DradeZa.Drc.DataDirectAcces.DrcSimpleDataWrapper<string>)(m_Fields[1]));
            }
        }
        
        void DradeZa.Drc.DataDirectAcces.IADrcMvvmInternUse.GetVal(int iPropIndex, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bClear) {
            if ((iPropIndex == 0)) {
                DradeZa.Drc.DataDirectAcces.DrcBaseDataWrapper tmpFld = m_Fields[0];
                if ((tmpFld == null)) {
                    // Only creates the wrapper; its value is loaded on a later GetVal.
                    DradeZa.Drc.DataDirectAcces.DrcSimpleDataWrapper<string> tmp = StatusDesc;
                }
                else {
                    Id2sCstStatus DrcData = m_DrcData;
                    // Example: with a record whose StatusDesc is "Running" and bClear false,
                    // m_LocalVal becomes "Running"; with bClear true, or with no record attached,
                    // it becomes "".
                    if (((DrcData != null) 
                                && (bClear == false))) {
                        ((DradeZa.Drc.DataDirectAcces.DrcSimpleDataWrapper<string>)(m_Fields[0])).m_LocalVal = DrcData.StatusDesc;
                    }
                    else {
                        ((DradeZa.Drc.DataDirectAcces.DrcSimpleDataWrapper<string>)(tmpFld)).m_LocalVal = "";
                    }
                }
            }
            else {
                // Index 1 repeats the index 0 steps against slot 1 and StatusDescAbbrev.
                if ((iPropIndex == 1)) {
                    DradeZa.Drc.DataDirectAcces.DrcBaseDataWrapper tmpFld1 = m_Fields[1];
                    if ((tmpFld1 == null)) {
                        // Only creates the slot 1 wrapper; nothing is copied from the record on
                        // this call.
                        DradeZa.Drc.DataDirectAcces.DrcSimpleDataWrapper<string> tmp1 = StatusDescAbbrev;
                    }
                    else {
                        Id2sCstStatus DrcData1 = m_DrcData;
                        if (((DrcData1 != null) 
                                    && (bClear == false))) {
                            ((DradeZa.Drc.DataDirectAcces.DrcSimpleDataWrapper<string>)(m_Fields[1])).m_LocalVal = DrcData1.StatusDescAbbrev;
                        }
                        else {
                            ((DradeZa.Drc.DataDirectAcces.DrcSimpleDataWrapper<string>)(tmpFld1)).m_LocalVal = "";
                        }
                    }
                }
                else {
                    object[] parms = new object[] {
                            iPropIndex};
                    // Reached for any index other than 0 or 1, negative ones included.
                    throw new DradeZa.Drc.DataDirectAcces.DrcKernelException("DradeZa.Drc.Data.QuantumAQ.MvvmCstStatus<Id2sCstStatus>.GetVal ({0}):\r\nI" +
                            "nvalid property index !!!\r\n", parms);
                }
            }
        }
        
        void DradeZa.Drc.DataDirectAcces.IADrcMvvmInternUse.SetVal(int iPropIndex) {
            if ((iPropIndex == 0)) {
                // Writes without checking, so m_DrcData and the wrapper in the chosen slot must
                // already exist; reading the matching property or calling GetVal first creates the
                // wrapper.
                m_DrcData.StatusDesc = ((DradeZa.Drc.DataDirectAcces.DrcSimpleDataWrapper<string>)(m_Fields[0])).m_LocalVal;
            }
            else {
                if ((iPropIndex == 1)) {
                    // Copies the abbreviation back from slot 1, the slot that the StatusDescAbbrev
                    // property fills.
                    m_DrcData.StatusDescAbbrev = ((DradeZa.Drc.DataDirectAcces.DrcSimpleDataWrapper<string>)(m_Fields[1])).m_LocalVal;
                }
                else {
                    object[] parms = new object[] {
                            iPropIndex};
                    throw new DradeZa.Drc.DataDirectAcces.DrcKernelException("DradeZa.Drc.Data.QuantumAQ.MvvmCstStatus<Id2sCstStatus>.SetVal ({0}):\r\nI" +
                            "nvalid property index !!!\r\n", parms);
                }
            }
        }
        
        DradeZa.Drc.DataDirectAcces.DrcMemberInfo DradeZa.Drc.DataDirectAcces.IADrcMvvmInternUse.GetMembInfo(int iPropIndex) {
            DradeZa.Drc.DataDirectAcces.DrcMemberInfo tmp;
            if ((iPropIndex == 0)) {
                // Both string members are described with the same remaining arguments, so they
                // differ only by name.
                tmp = new DradeZa.Drc.DataDirectAcces.DrcMemberInfo("StatusDesc", 24, 2, true);
            }
            else {
                if ((iPropIndex == 1)) {
                    tmp = new DradeZa.Drc.DataDirectAcces.DrcMemberInfo("StatusDescAbbrev", 24, 2, true);
                }
                else {
                    object[] parms = new object[] {
                            iPropIndex};
                    // Any other index fails the same way as in GetVal and SetVal.
                    throw new DradeZa.Drc.DataDirectAcces.DrcKernelException("DradeZa.Drc.Data.QuantumAQ.MvvmCstStatus<Id2sCstStatus>.GetMembInfo ({0" +
                            "}):\r\nInvalid property index !!!\r\n", parms);
                }
            }
            return tmp;
        }
    }
}
