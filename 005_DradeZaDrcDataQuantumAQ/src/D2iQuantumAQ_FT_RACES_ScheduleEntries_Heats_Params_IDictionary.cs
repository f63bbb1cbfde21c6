/*
 * Serves a keyed collection of Id2sCstString items, looked up by string key or by position handle,
 * enumerated, and wrapped for MVVM binding. Both indexers read items through the inherited GetItem
 * overloads. Enumeration walks a chain of handles: it starts from Head, follows Next, and stops at
 * 0. Each step is copied into m_hPosIEnum, which IEnumCurrentPos reports. GetHandleOrIndex and
 * SetHandleOrIndex read, and conditionally rewrite, the four slots of one level of the inherited
 * m_Indexs array.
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
    internal partial class D2iQuantumAQ_FT_RACES_ScheduleEntries_Heats_Params : DrcIndexsHandle, IDrcHandleFixInternUse
              , IDrcMap<string, Id2sCstString>       //Add Dictionary
              , IDrcMvvmObsInternUse<MvvmCstString> //Add Mvvm
    {
        /// <summary>
        /// Owner object given to the constructor; holding this reference keeps it alive for as long
        /// as the collection is.
        /// </summary>
        internal D2oQuantumAQ_FT_RACES_ScheduleEntries m_pObjM;
        internal unsafe CstQuantumAQFT_RACESScheduleEntries* m_pObj;
        /// <summary>
        /// Handle that the most recent MoveNext of any enumerator over this collection landed on,
        /// read back through IEnumCurrentPos; it becomes 0 again once an enumeration runs past the
        /// end.
        /// </summary>
        internal uint m_hPosIEnum;

        #region CTor
        /// <summary>
        /// Constructor for D2iQuantumAQ_FT_RACES_ScheduleEntries_Heats_Params
        /// </summary>
        public unsafe D2iQuantumAQ_FT_RACES_ScheduleEntries_Heats_Params(CstQuantumAQFT_RACESScheduleEntries* pObj, D2oQuantumAQ_FT_RACES_ScheduleEntries pObjM, DrcIndexsList Parent)
        {
            m_pObj = pObj;
            m_pObjM = pObjM;

            // Starting at 0, the value MoveNext uses for the end, means IEnumCurrentPos reads 0
            // until an enumerator first advances.
            m_hPosIEnum = 0;
            NewIndexs(Parent, this);
        }
        #endregion CTor

        #region IDictionary<string, Id2sCstString>
        /// <summary>
        /// Key lookup goes through the inherited GetItem overload that takes the string key.
        /// </summary>
        public virtual Id2sCstString this[string csKey]
        { get { return GetItem(csKey); }
            set
            {

            }
        }
        #endregion IDictionary<string, Id2sCstString>

        #region IList<Id2sCstString>
        /// <summary>
        /// The argument is a handle of the kind Head and Next return, not a zero-based index;
        /// enumerator Current and GetMvvmInstance both fetch items through this indexer.
        /// </summary>
        public virtual Id2sCstString this[uint hPosM]
        { get { return GetItem(hPosM); }
            set
            {
            }
        }
        #endregion IList<Id2sCstString>

        #region IMvvmCollection
        /// <summary>
        /// Only i1 is used, as a position handle for the uint indexer, and i2 to i4 do not change
        /// the result; every call builds a new MvvmCstString around the item and the given parent.
        /// </summary>
        public virtual MvvmCstString GetMvvmInstance(DrcBaseDataWrapper parent, uint i1, uint i2, uint i3, uint i4)
        {
            return new MvvmCstString(this[i1], parent);
        }
        #endregion IMvvmCollection

        #region IEnumerable<Id2sCstString>

        /// <summary>
        /// Shared by all enumerators of this collection, so with two loops running at once it shows
        /// whichever advanced last.
        /// </summary>
        public virtual uint IEnumCurrentPos
        {
            get
            {
                return m_hPosIEnum;
            }
        }

        /// <summary>
        /// Returns the constant level 2, the same level the D2m lists' IEnumCurrentPos reads from
        /// m_Indexs.
        /// </summary>
        public virtual int GetDeep()
        {
            return 2;
        }

        /// <summary>
        /// Returns slot 1 to 4 of the m_Indexs entry at level deep. It falls back to 0 when
        /// m_Indexs is null, when deep is not below its length, or when index lies outside 1..4.
        /// For example, with three entries deep 2 reads entry 2, while deep 3 gives 0. Only the
        /// upper bound is checked, so deep must not be negative.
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
        /// Compare-and-set on one slot: the write happens only if the slot still holds oldValue, so
        /// a caller whose oldValue no longer matches changes nothing. Example: slot 1 at level 2
        /// holds 7; (2, 1, 7, 12) stores 12, while (2, 1, 5, 12) leaves 7. A null array, an
        /// out-of-range deep or an index outside 1..4 also do nothing, and the caller gets no sign
        /// of whether the write happened.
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

        /// <summary>
        /// Each call returns a fresh enumerator positioned before the first item, so separate loops
        /// keep separate positions while still sharing m_hPosIEnum.
        /// </summary>
        public virtual IEnumerator<Id2sCstString> GetEnumerator()
        {
            return new D2iQuantumAQ_FT_RACES_ScheduleEntries_Heats_Params_Enumerator(this);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return new D2iQuantumAQ_FT_RACES_ScheduleEntries_Heats_Params_Enumerator(this);
        }
        #endregion IEnumerable<Id2sCstString>

        #region private C#
        #region IEnumerable<Id2sCstString>
        /// <summary>
        /// Position state has three cases: 0xFFFFFFFF set by Reset means not started, any other
        /// nonzero value is the current handle, and 0 means finished.
        /// </summary>
        private class D2iQuantumAQ_FT_RACES_ScheduleEntries_Heats_Params_Enumerator : IEnumerator<Id2sCstString>
        {
            private uint m_hPosM;
            private D2iQuantumAQ_FT_RACES_ScheduleEntries_Heats_Params m_Coll;
            public D2iQuantumAQ_FT_RACES_ScheduleEntries_Heats_Params_Enumerator(D2iQuantumAQ_FT_RACES_ScheduleEntries_Heats_Params Coll)
            {
                m_Coll = Coll;
                Reset();
            }

            #region IEnumerator
            /// <summary>
            /// The U1 marshalling only matters when this bool crosses an interop boundary, where it
            /// travels as a single byte.
            /// </summary>
            [return: MarshalAs(UnmanagedType.U1)]
            public virtual bool MoveNext()
            {
                // From the start marker the first handle comes from Head; from a live handle, Next
                // gives the following one. Once m_hPosM is 0 neither branch runs, so later calls
                // keep returning false without calling Next. Example: if Head gives 4, Next(4)
                // gives 9 and Next(9) gives 0, the calls return true, true, false, false.
                var hPosCur = m_hPosM;
                if (hPosCur == 0xFFFFFFFF)
                {
                    var hPosM = m_Coll.Head();
                    m_hPosM = hPosM;
                    m_Coll.m_hPosIEnum = hPosM;
                }
                else if (hPosCur > 0)
                {
                    var hPosM = m_Coll.Next(hPosCur);
                    m_hPosM = hPosM;
                    m_Coll.m_hPosIEnum = hPosM;
                }

                return m_hPosM != 0;
            }

            /// <summary>
            /// Putting back the start marker makes the next MoveNext begin again at Head; the
            /// collection's m_hPosIEnum keeps its last value.
            /// </summary>
            public virtual void Reset()
            {
                m_hPosM = 0xFFFFFFFF;
            }

            /// <summary>
            /// Fetches the item through the collection's uint indexer on every read rather than
            /// caching it.
            /// </summary>
            public virtual Id2sCstString Current
            {
                get
                {
                    return m_Coll[m_hPosM];
                }
            }

            Object IEnumerator.Current
            {
                get
                {
                    return m_Coll[m_hPosM];
                }
            }

            /// <summary>
            /// The enumerator holds only a handle and a collection reference, so disposing has
            /// nothing to release; Dispose is present because IEnumerator&lt;T&gt; extends
            /// IDisposable.
            /// </summary>
            protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
            {
            }
            public void Dispose()
            {
                this.Dispose(true);
                GC.SuppressFinalize(this);
            }
            #endregion IEnumerator
        }
        #endregion IEnumerable<Id2sCstString>
        #endregion private C#
    }
}
#pragma warning restore CS3021
#pragma warning restore CS1573
#pragma warning restore CS1572
