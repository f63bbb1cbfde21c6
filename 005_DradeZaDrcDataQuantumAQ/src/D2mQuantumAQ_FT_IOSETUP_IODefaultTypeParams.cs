/*
 * Holds the index slots of one IO setup parameter entry and exposes them through a level-and-slot
 * scheme. GetDeep reports level 0, GetHandleOrIndex reads slot 1 to 4 of a level in m_Indexs, and
 * SetHandleOrIndex replaces a slot only while it still holds the expected old value.
 */
using System;
using System.Runtime.InteropServices;
using DradeZa.Drc.DataDirectAcces;

namespace DradeZa.Drc.Data.QuantumAQ
{
    internal partial class D2mQuantumAQ_FT_IOSETUP_IODefaultTypeParams : DrcIndexsList, IDrcHandleFixInternUse, IDrcObjInternal, IEquatable<Id2sCstIOSetupParam>, Id2sCstIOSetupParam
    {
        internal D2oQuantumAQ_FT_IOSETUP_IODefaultTypeParams m_pObjM;
        internal unsafe CstQuantumAQFT_IOSETUPIODefaultTypeParams* m_pObj;

        public virtual Int32 NbMember { get { return this.m_NbMember; } }

        /// <summary>
        /// Slot 1 of level 0 serves as the enumeration position.
        /// </summary>
        public virtual UInt32 IEnumCurrentPos { get { return this.m_Indexs[0].m_iI1; } }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual Boolean Equals(Id2sCstIOSetupParam other)
        {
            // Equality is by reference, so two distinct objects with the same slots are not equal.
            return (Object)this == (Object)other;
        }

        public virtual Int32 GetDeep()
        {
            return 0;
        }

        public virtual UInt32 GetHandleOrIndex(Int32 deep, Int32 index)
        {
            DrcIndexsHandle[] aM;
            aM = this.m_Indexs;
            // A null array, a level past its end, or an index outside 1 to 4 all return 0, so 0
            // also stands for a missing value.
            if ((aM != null) && aM.Length > deep)
            {
                if (index == 1)
                {
                    return aM[deep].m_iI1;
                }
                if (index == 2)
                {
                    return aM[deep].m_iI2;
                }
                if (index == 3)
                {
                    return aM[deep].m_iI3;
                }
                if (index == 4)
                {
                    return aM[deep].m_iI4;
                }
            }
            return 0;
        }

        public virtual void SetHandleOrIndex(Int32 deep, Int32 index, UInt32 oldValue, UInt32 newValue)
        {
            DrcIndexsHandle[] aM;
            aM = this.m_Indexs;
            // Compare-and-set: at level 0, slot 2 holding 7, oldValue 7 with newValue 9 stores 9,
            // but oldValue 5 leaves 7. An unknown slot or level changes nothing, and no outcome is
            // reported.
            if ((aM != null) && aM.Length > deep)
            {
                if (index == 1)
                {
                    if (aM[deep].m_iI1 == oldValue)
                    {
                        aM[deep].m_iI1 = newValue;
                    }
                    else
                    {
                        return;
                    }
                }
                else if (index == 2)
                {
                    if (aM[deep].m_iI2 == oldValue)
                    {
                        aM[deep].m_iI2 = newValue;
                    }
                    else
                    {
                        return;
                    }
                }
                else if (index == 3)
                {
                    if (aM[deep].m_iI3 == oldValue)
                    {
                        aM[deep].m_iI3 = newValue;
                    }
                    else
                    {
                        return;
                    }
                }
                else
                {
                    if (index != 4)
                    {
                        return;
                    }
                    if (aM[deep].m_iI4 == oldValue)
                    {
                        aM[deep].m_iI4 = newValue;
                    }
                    else
                    {
                        return;
                    }
                }
            }
        }
    }
}
