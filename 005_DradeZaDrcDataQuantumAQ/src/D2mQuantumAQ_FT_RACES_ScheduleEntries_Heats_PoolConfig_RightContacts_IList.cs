/*
 * Lets a DrcIndexsList-based list of right contacts be used as an Id2sCstOneContact, in the same
 * way as the left-contacts list. The count is the inherited m_NbMember, the current position is
 * slot 1 of level 2 in m_Indexs, and equality is by identity. GetHandleOrIndex and
 * SetHandleOrIndex bounds-check their level and slot before reading or conditionally writing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using DradeZa.Drc.DataDirectAcces;

#pragma warning disable CS1572
#pragma warning disable CS1573
#pragma warning disable CS3021
namespace DradeZa.Drc.Data.QuantumAQ
{
    internal partial class D2mQuantumAQ_FT_RACES_ScheduleEntries_Heats_PoolConfig_RightContacts : DrcIndexsList, IDrcHandleFixInternUse, IDrcObjInternal
              , IEquatable<Id2sCstOneContact>, Id2sCstOneContact
    {
        /// <summary>
        /// Owner handed in from outside; this reference keeps it alive as long as the list.
        /// </summary>
        internal D2oQuantumAQ_FT_RACES_ScheduleEntries m_pObjM;
        internal unsafe CstQuantumAQFT_RACESScheduleEntries* m_pObj;

        #region IEnumerable<Id2sCstOneContact>
        /// <summary>
        /// Passes on the inherited m_NbMember unchanged.
        /// </summary>
        public virtual int NbMember
        {
            get
            {
                return m_NbMember;
            }
        }

        /// <summary>
        /// Direct access to m_Indexs[2] with no guard, so the array must be present with three or
        /// more entries. The result then equals GetHandleOrIndex(2, 1).
        /// </summary>
        public virtual uint IEnumCurrentPos
        {
            get
            {
                return m_Indexs[2].m_iI1;
            }
        }
        #endregion IEnumerable<Id2sCstOneContact>

        #region IEquatable<Id2sCstOneContact>
        /// <summary>
        /// True only if other is this same object; null, or a separate instance holding identical
        /// data, compares unequal.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool Equals(Id2sCstOneContact other)
        {
            return (object)(this) == other;
        }
        #endregion IEquatable<Id2sCstOneContact>

        #region Index
        /// <summary>
        /// Fixed at 2, matching the level used by IEnumCurrentPos.
        /// </summary>
        public virtual int GetDeep()
        {
            return 2;
        }

        /// <summary>
        /// Returns slot index of m_Indexs[deep], and 0 for a null array, a deep at or past its
        /// length, or an index other than 1 to 4. Example: index 3 at deep 1 returns m_iI3 of entry
        /// 1. A negative deep is not caught by the check.
        /// </summary>
        public virtual uint GetHandleOrIndex(int deep, int index)
        {
            var aIndex = m_Indexs;
            if (aIndex != null && aIndex.Length > deep)
            {
                switch (index)
                {
                    case 1:
                        return aIndex[deep].m_iI1;
                    case 2:
                        return aIndex[deep].m_iI2;
                    case 3:
                        return aIndex[deep].m_iI3;
                    case 4:
                        return aIndex[deep].m_iI4;
                }
            }

            return 0;
        }

        /// <summary>
        /// Overwrites the slot only if it currently equals oldValue. Example: 2 changes to 5 with
        /// oldValue 2 and is kept with oldValue 1. Bad arguments do nothing, and no result is
        /// returned.
        /// </summary>
        public virtual void SetHandleOrIndex(int deep, int index, uint oldValue, uint newValue)
        {
            var aIndex = m_Indexs;
            if (aIndex != null && aIndex.Length > deep)
            {
                switch (index)
                {
                    case 1:
                        if (aIndex[deep].m_iI1 == oldValue)
                            aIndex[deep].m_iI1 = newValue;
                        break;
                    case 2:
                        if (aIndex[deep].m_iI2 == oldValue)
                            aIndex[deep].m_iI2 = newValue;
                        break;
                    case 3:
                        if (aIndex[deep].m_iI3 == oldValue)
                            aIndex[deep].m_iI3 = newValue;
                        break;
                    case 4:
                        if (aIndex[deep].m_iI4 == oldValue)
                            aIndex[deep].m_iI4 = newValue;
                        break;
                    default:
                        break;
                }
            }
        }
        #endregion Index
    }
}
#pragma warning restore CS3021
#pragma warning restore CS1573
#pragma warning restore CS1572
