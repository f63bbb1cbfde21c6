/*
 * Gives access to the pool events of a raw pulses file through two classes.
 * D2oQuantumAQ_FT_RAW_PULSES_PoolEvents pairs the native pool events object with its owning file,
 * enumerates entries by walking Head and Next handles, builds an MVVM wrapper per entry, forwards
 * updates and re-raises change events. Each enumerator step copies its handle into the
 * collection's m_hPosIEnum, which IEnumCurrentPos exposes, so that value follows whichever
 * enumerator moved last. D2mQuantumAQ_FT_RAW_PULSES_PoolEvents stands for one entry and, like the
 * collection, reads and swaps handle slots of m_Indexs by level and slot number.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using DradeZa.Drc.DataDirectAcces;

namespace DradeZa.Drc.Data.QuantumAQ
{
    internal partial class D2mQuantumAQ_FT_RAW_PULSES_PoolEvents : DrcIndexsList, IDrcHandleFixInternUse, IDrcObjInternal, IEquatable<Id2sCstPoolEventsOnePulse>, Id2sCstPoolEventsOnePulse
    {
        internal D2oQuantumAQ_FT_RAW_PULSES_PoolEvents m_pObjM;
        internal unsafe CstQuantumAQFT_RAW_PULSESPoolEvents* m_pObj;
        public virtual Int32 NbMember { get { return this.m_NbMember; } }
        /// <summary>
        /// The entry's position is slot 1 of level 0, unlike the collection, whose position is the
        /// last enumerated handle.
        /// </summary>
        public virtual UInt32 IEnumCurrentPos { get { return this.m_Indexs[0].m_iI1; } }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual Boolean Equals(Id2sCstPoolEventsOnePulse other)
        {
            // Reference equality: an entry equals only itself.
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
            // Returns 0 for a null array, a level past its end, or a slot outside 1 to 4.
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
            // A slot is replaced only if it still holds oldValue; otherwise, or for an unknown
            // slot or level, nothing changes and nothing is reported.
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

    internal partial class D2oQuantumAQ_FT_RAW_PULSES_PoolEvents : DrcIndexsHandle, IDrcObjMap<UInt64, Id2sCstPoolEventsOnePulse>, IDrcMvvmObsInternUse<MvvmCstPoolEventsOnePulse>
    {
        /// <summary>
        /// Walks the collection by handle rather than by position. Head gives the first handle,
        /// Next gives the following one, and 0 marks the end.
        /// </summary>
        private class D2oQuantumAQ_FT_RAW_PULSES_PoolEvents_Enumerator : IEnumerator<Id2sCstPoolEventsOnePulse>
        {
            /// <summary>
            /// UInt32.MaxValue means not started yet, 0 means finished, and any other value is the
            /// current entry's handle.
            /// </summary>
            private UInt32 m_hPosM;

            private D2oQuantumAQ_FT_RAW_PULSES_PoolEvents m_Coll;

            public D2oQuantumAQ_FT_RAW_PULSES_PoolEvents_Enumerator(D2oQuantumAQ_FT_RAW_PULSES_PoolEvents Coll)
            {
                m_Coll = Coll;
                this.Reset();
            }

            [return: MarshalAs(UnmanagedType.U1)]
            public virtual Boolean MoveNext()
            {
                UInt32 yM0;
                UInt32 yM1;
                yM0 = this.m_hPosM;
                // The first move asks for Head; if the collection is empty Head gives 0 and
                // MoveNext returns false.
                if (yM0 == UInt32.MaxValue)
                {
                    yM1 = this.m_Coll.Head();
                    this.m_hPosM = yM1;
                    this.m_Coll.m_hPosIEnum = yM1;
                }
                else
                {
                    // Once the handle is 0 it stays 0, so MoveNext keeps returning false after the
                    // end instead of restarting. For example, if Head gives 5, Next(5) gives 8 and
                    // Next(8) gives 0, then three calls return true, true, false.
                    if (yM0 > 0)
                    {
                        yM1 = this.m_Coll.Next(yM0);
                        this.m_hPosM = yM1;
                        this.m_Coll.m_hPosIEnum = yM1;
                    }
                }
                return this.m_hPosM > 0;
            }

            public virtual void Reset()
            {
                // Returning to the sentinel makes the next MoveNext start again from Head.
                this.m_hPosM = UInt32.MaxValue;
            }

            /// <summary>
            /// Looks the entry up through the collection indexer with the current handle, so a new
            /// entry object is fetched on each read.
            /// </summary>
            public virtual Id2sCstPoolEventsOnePulse Current { get { return this.m_Coll[this.m_hPosM]; } }
            Object IEnumerator.Current { get { return this.m_Coll[this.m_hPosM]; } }

            protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] Boolean disposing)
            {
            }

            public void Dispose()
            {
                this.Dispose(true);
                GC.SuppressFinalize(this);
            }
        }

        internal DrcObjectHelper m_pObjHelp;
        internal D2fQuantumAQ_FT_RAW_PULSES m_pFileM;
        internal unsafe CstQuantumAQFT_RAW_PULSESPoolEvents* m_pObj;
        internal UInt32 m_hPosIEnum;

        public unsafe D2oQuantumAQ_FT_RAW_PULSES_PoolEvents(CstQuantumAQFT_RAW_PULSESPoolEvents* pObj, D2fQuantumAQ_FT_RAW_PULSES pFileM)
        {
            // The pointer and owning file are stored as given; neither is checked for null.
            m_pObj = pObj;
            this.m_pFileM = pFileM;
            this.m_pObjHelp = new DrcObjectHelper();
            this.m_pObjHelp.m_csaNames = new String[3] { "Name1", "Name2", "Name3" };
            this.m_pObjHelp.m_iaSizes = new Int32[3, 2] { { 24, 240 }, { 12, 120 }, { 100, 1000 } };
            // 0 is the same value the enumerator uses for no entry, so IEnumCurrentPos reads 0
            // until an enumeration moves.
            this.m_hPosIEnum = 0U;
            this.NewIndexs(null, this);
        }

        public virtual MvvmCstPoolEventsOnePulse GetMvvmInstance(DrcBaseDataWrapper parent, UInt32 i1, UInt32 i2, UInt32 i3, UInt32 i4)
        {
            // Only i1 selects the entry; i2 to i4 are accepted for the interface but ignored.
            return new MvvmCstPoolEventsOnePulse(this[i1], parent);
        }

        /// <summary>
        /// Reflects the handle of the most recent MoveNext on any enumerator of this collection,
        /// not a per-enumerator position.
        /// </summary>
        public virtual UInt32 IEnumCurrentPos { get { return this.m_hPosIEnum; } }

        public virtual Int32 GetDeep()
        {
            return 0;
        }

        public virtual UInt32 GetHandleOrIndex(Int32 deep, Int32 index)
        {
            DrcIndexsHandle[] aM;
            aM = this.m_Indexs;
            // Same rules as the entry class: 0 for a null array, a level past its end, or a slot
            // outside 1 to 4.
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
            // Compare-and-set as in the entry class: the slot changes only while it still holds
            // oldValue.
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

        public virtual IEnumerator<Id2sCstPoolEventsOnePulse> GetEnumerator()
        {
            // Each call gives an independent enumerator, but they all write their position into
            // the shared m_hPosIEnum.
            return new D2oQuantumAQ_FT_RAW_PULSES_PoolEvents_Enumerator(this);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return new D2oQuantumAQ_FT_RAW_PULSES_PoolEvents_Enumerator(this);
        }

        public virtual void Update(DrcCmd liFlags, AppUpdateInfo UsrCmd, String csUpdCmdFormat, params Object[] valueParams)
        {
            // Everything is forwarded unchanged to UpdateID.
            this.UpdateID(liFlags, UsrCmd, csUpdCmdFormat, valueParams);
        }

        public virtual event ObjectChangedEventHandler ObjectChanged;

        [SpecialName]
        protected virtual void raise_ObjectChanged(Object value0, DrcObjectChangedEventArgs value1)
        {
            ObjectChangedEventHandler handler;
            // Copying the delegate into a local first means an unsubscribe between the check and
            // the call cannot lead to invoking null.
            handler = this.ObjectChanged;
            if (handler != null)
            {
                handler(value0, value1);
            }
        }

        public virtual void OnObjectChanged(Object Sender, DrcObjectChangedEventArgs args)
        {
            // The event is re-raised with this collection as sender, so subscribers never see the
            // original Sender.
            this.raise_ObjectChanged(this, args);
        }
    }
}
