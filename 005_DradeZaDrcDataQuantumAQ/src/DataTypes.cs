/*
 * Wraps two record tables, Records and Parameters, that are reached through raw pointers. Each is
 * exposed as a map keyed by string and by handle, with a lap-time array nested under Records and
 * per-entry member classes for records, parameters and status defaults. Map containers walk their
 * entries as a handle chain from Head() through Next() until handle 0, while the lap-time array
 * walks integer positions, optionally over a backward or partial range set by ForeachRange. Each
 * enumerator writes its current position back into its container, which IEnumCurrentPos then
 * reports. Handle and index slots per nesting depth sit in m_Indexs, read through GetHandleOrIndex
 * and conditionally written through SetHandleOrIndex, and change notifications reach subscribers
 * through ObjectChanged with the container as sender.
 */
#pragma warning disable CS0067
#pragma warning disable CS0108
#pragma warning disable CS1591
#pragma warning disable CS8632

using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using DradeZa.Drc.DataDirectAcces;

namespace DradeZa.Drc.Data.QuantumAQ
{
#region DradeZa.Drc.Data.QuantumAQ.D2oQuantumAQ_FT_GLOBALS_Records

// DradeZa.Drc.Data.QuantumAQ.D2oQuantumAQ_FT_GLOBALS_Records class
// Container object class

internal partial class D2oQuantumAQ_FT_GLOBALS_Records : DrcIndexsHandle, IDrcObjMap<String,Id2sCstRecordEntry>, IDrcMvvmObsInternUse<MvvmCstRecordEntry>
{
    /// <summary>
    /// Subscriber list behind the ObjectChanged event, changed only by the synchronized accessors
    /// and read once per raise.
    /// </summary>
    private ObjectChangedEventHandler m_ObjectChanged;
    internal DrcObjectHelper m_pObjHelp;
    internal D2fQuantumAQ_FT_GLOBALS m_pFileM;
    /// <summary>
    /// Raw pointer to the record table, stored as given; nothing in this class allocates, pins or
    /// frees the memory behind it, so that memory has to stay valid for as long as this container
    /// is used.
    /// </summary>
    internal unsafe CstQuantumAQFT_GLOBALSRecords *m_pObj;
    /// <summary>
    /// Handle most recently reached by an enumerator of this container: 0 before any enumeration,
    /// and 0 again once a walk runs past its last entry.
    /// </summary>
    internal UInt32 m_hPosIEnum;

    public unsafe D2oQuantumAQ_FT_GLOBALS_Records(CstQuantumAQFT_GLOBALSRecords* pObj,D2fQuantumAQ_FT_GLOBALS pFileM)
    {
        m_pObj = pObj;
        m_pFileM = pFileM;
        m_pObjHelp = new DrcObjectHelper();

        // Three names paired row by row with the three rows of the size table below, each row
        // holding two integers; the helper keeps both arrays as given.
        m_pObjHelp.m_csaNames = new String[] { "Name1","Name2","Name3" };
        m_pObjHelp.m_iaSizes = new int[,] { 
              { 24 , 240 },
              { 12 , 120 },
              { 100 , 1000 }
            };
        m_hPosIEnum = 0;
        // Registers this object's index slots with no parent, putting it at the top of the nesting
        // chain, which GetDeep reports as 0.
        NewIndexs(null,this);
    }

    /// <summary>
    /// Looks up an entry by its string key through the inherited GetItem.
    /// </summary>
    public virtual Id2sCstRecordEntry this[String csKey] // Dico Index 1
    { get { return GetItem(csKey); }
        set
        {}
    }
    /// <summary>
    /// Looks up an entry by handle, the same handle values the enumerator gets from Head and Next.
    /// </summary>
    public virtual Id2sCstRecordEntry this[UInt32 hPosM] // Dico Index 1
    { get { return GetItem(hPosM); }
        set
        {}
    }
    /// <summary>
    /// Builds a new view-model wrapper on each call around the entry whose handle is i1, attached
    /// to parent, so two calls give two distinct wrappers over the same entry.
    /// </summary>
    public virtual MvvmCstRecordEntry GetMvvmInstance(DrcBaseDataWrapper parent,UInt32 i1,UInt32 i2,UInt32 i3,UInt32 i4)
    {
        return new MvvmCstRecordEntry(this[i1],parent);
    }

    // Interface IDrcHandleFixInternUse
    public virtual UInt32 IEnumCurrentPos
    {
        // Reports the handle last written by an enumerator; with two enumerators running at once
        // it shows whichever one moved most recently.
        get { return m_hPosIEnum; }
    }
    public virtual int GetDeep()
    {
        return 0;
    }

    /// <summary>
    /// deep picks an m_Indexs entry and index picks one of its four slots. A null or too short
    /// array, or an index outside 1 to 4, gives 0; for example, deep 0 with index 2 returns
    /// m_Indexs[0].m_iI2.
    /// </summary>
    public virtual UInt32 GetHandleOrIndex(int deep, int index)
    {
        if(m_Indexs != null && m_Indexs.Length > deep)
        {
            if(index == 1)
                return (m_Indexs[deep].m_iI1);
            if(index == 2)
                return (m_Indexs[deep].m_iI2);
            if(index == 3)
                return (m_Indexs[deep].m_iI3);
            if(index == 4)
                return (m_Indexs[deep].m_iI4);
            return (0);
        }
        return (0);

    }
    /// <summary>
    /// Conditional write on one slot, selected as in GetHandleOrIndex: the assignment of newValue
    /// happens only when that slot currently equals oldValue, so a caller holding a stale oldValue
    /// changes nothing. An out-of-range deep or index returns without doing anything.
    /// </summary>
    public virtual void SetHandleOrIndex(int deep, int index, UInt32 oldValue, UInt32 newValue)
    {
        if(m_Indexs != null && m_Indexs.Length > deep)
        {
            if(index == 1)
            {
                var iv0=m_Indexs[deep];
                if(iv0.m_iI1==oldValue)
                    iv0.m_iI1=newValue;
                return;
            }
            if(index == 2)
            {
                var iv0=m_Indexs[deep];
                if(iv0.m_iI2==oldValue)
                    iv0.m_iI2=newValue;
                return;
            }
            if(index == 3)
            {
                var iv0=m_Indexs[deep];
                if(iv0.m_iI3==oldValue)
                    iv0.m_iI3=newValue;
                return;
            }
            if(index == 4)
            {
                var iv0=m_Indexs[deep];
                if(iv0.m_iI4==oldValue)
                    iv0.m_iI4=newValue;
                return;
            }
        }
    }

    // Class iEnum
    public virtual IEnumerator<Id2sCstRecordEntry> GetEnumerator ()
    {
        // Each call starts a fresh enumerator in the not-started state, so repeated or nested
        // foreach loops walk independently apart from the shared m_hPosIEnum.
        return new D2oQuantumAQ_FT_GLOBALS_Records_Enumerator(this);
    }
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator ()
    {
        return new D2oQuantumAQ_FT_GLOBALS_Records_Enumerator(this);
    }

    /// <summary>
    /// Passes the command straight to the inherited UpdateID, handing over the same params array.
    /// </summary>
    public virtual void Update(DrcCmd liFlags, AppUpdateInfo UsrCmd, String csUpdCmdFormat, params Object[] valueParams)
    {
        UpdateID(liFlags, UsrCmd, csUpdCmdFormat, valueParams);
    }
    public virtual event ObjectChangedEventHandler ObjectChanged
    {
        // Synchronized locks on this instance, so concurrent subscribe and unsubscribe calls can't
        // lose each other's changes to the combined delegate.
        [MethodImpl(MethodImplOptions.Synchronized)]
        add { m_ObjectChanged = (ObjectChangedEventHandler)Delegate.Combine(m_ObjectChanged, value); }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove { m_ObjectChanged = (ObjectChangedEventHandler)Delegate.Remove(m_ObjectChanged, value); }
    }
    protected virtual void raise_ObjectChanged(Object sender, DrcObjectChangedEventArgs args)
    {
        // Copying the delegate to a local first means a handler removed on another thread after
        // the null check can't turn the call into a null dereference.
        ObjectChangedEventHandler handler = m_ObjectChanged;
        if(handler != null)
            handler(sender, args);
    }
    public virtual void OnObjectChanged(Object Sender, DrcObjectChangedEventArgs args)
    {
        // Re-raises the event with this container as sender, so subscribers see the container and
        // never the original Sender.
        raise_ObjectChanged(this, args);
    }

    /// <summary>
    /// Enumarator for the container D2oQuantumAQ_FT_GLOBALS_Records
    /// </summary>
    private class D2oQuantumAQ_FT_GLOBALS_Records_Enumerator : IEnumerator<Id2sCstRecordEntry>
    {
        /// <summary>
        /// 0xFFFFFFFF means not started, 0 means finished, and any other value is the handle of the
        /// current entry.
        /// </summary>
        private UInt32 m_hPosM;
        private D2oQuantumAQ_FT_GLOBALS_Records m_Coll;
        public D2oQuantumAQ_FT_GLOBALS_Records_Enumerator(D2oQuantumAQ_FT_GLOBALS_Records Coll)
        {
           m_Coll=Coll;
           Reset();
        }
        // IEnumerator
        public virtual bool MoveNext ()
        {
            // Example with entries at handles 5 then 9: the sentinel leads to Head()=5 (true),
            // then Next(5)=9 (true), then Next(9)=0 (false). Further calls stay at 0 and keep
            // returning false, and an empty container gets 0 from Head and returns false at once.
            UInt32 iv0=m_hPosM;
            if(iv0 == 0xFFFFFFFF)
            {
                m_hPosM = m_Coll.Head();
                m_Coll.m_hPosIEnum = m_hPosM;
            }
            else if(iv0 != 0)
            {
                m_hPosM=m_Coll.Next(iv0);
                m_Coll.m_hPosIEnum = m_hPosM;
            }
            if(m_hPosM != 0)
                return (true);
            return (false);
        }
        public virtual void Reset ()
        {
            // Goes back to the sentinel, so the next MoveNext starts again from Head().
            m_hPosM=0xFFFFFFFF;
        }
        public virtual Id2sCstRecordEntry Current
        {
               // Each read goes through the handle indexer, so reading Current twice does two
               // lookups.
               get { return this.m_Coll[m_hPosM]; }
        }
            
        Object IEnumerator.Current
        {
               get { return this.m_Coll[m_hPosM]; }
        }
        protected virtual void Dispose(bool disposing)
        {
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
#endregion // DradeZa.Drc.Data.QuantumAQ.D2oQuantumAQ_FT_GLOBALS_Records

#region DradeZa.Drc.Data.QuantumAQ.D2mQuantumAQ_FT_GLOBALS_Records

// DradeZa.Drc.Data.QuantumAQ.D2mQuantumAQ_FT_GLOBALS_Records class

internal partial class D2mQuantumAQ_FT_GLOBALS_Records : DrcIndexsList, IDrcHandleFixInternUse, IDrcObjInternal, IEquatable<Id2sCstRecordEntry>, Id2sCstRecordEntry
{
    internal D2oQuantumAQ_FT_GLOBALS_Records m_pObjM;
    internal unsafe CstQuantumAQFT_GLOBALSRecords* m_pObj;

    // Dictionnaire access properties

    public virtual int NbMember
    {
        // Member count kept by the inherited list base.
        get { return m_NbMember; }
    }
    // Interface IDrcHandleFixInternUse

    public virtual UInt32 IEnumCurrentPos
    {
        // Reports slot 1 of depth 0 of this member's own m_Indexs; m_Indexs must hold at least one
        // entry before this is read.
        get { return m_Indexs[0].m_iI1; }
    }
    // IEquatable
    public virtual bool Equals(Id2sCstRecordEntry other)
    {
        // Identity test: true only when other is this object by ==, with no field values compared.
        if(this == other)
            return (true);
        return (false);
    }
    public virtual int GetDeep()
    {
        // Members sit at depth 0 like the map container.
        return 0;
    }

    /// <summary>
    /// Same slot lookup as the container version, over this member's own m_Indexs.
    /// </summary>
    public virtual UInt32 GetHandleOrIndex(int deep, int index)
    {
        if(m_Indexs != null && m_Indexs.Length > deep)
        {
            if(index == 1)
                return (m_Indexs[deep].m_iI1);
            if(index == 2)
                return (m_Indexs[deep].m_iI2);
            if(index == 3)
                return (m_Indexs[deep].m_iI3);
            if(index == 4)
                return (m_Indexs[deep].m_iI4);
            return (0);
        }
        return (0);

    }
    /// <summary>
    /// Same conditional write as the container version: a slot is assigned only while it still
    /// equals oldValue.
    /// </summary>
    public virtual void SetHandleOrIndex(int deep, int index, UInt32 oldValue, UInt32 newValue)
    {
        if(m_Indexs != null && m_Indexs.Length > deep)
        {
            if(index == 1)
            {
                var iv0=m_Indexs[deep];
                if(iv0.m_iI1==oldValue)
                    iv0.m_iI1=newValue;
                return;
            }
            if(index == 2)
            {
                var iv0=m_Indexs[deep];
                if(iv0.m_iI2==oldValue)
                    iv0.m_iI2=newValue;
                return;
            }
            if(index == 3)
            {
                var iv0=m_Indexs[deep];
                if(iv0.m_iI3==oldValue)
                    iv0.m_iI3=newValue;
                return;
            }
            if(index == 4)
            {
                var iv0=m_Indexs[deep];
                if(iv0.m_iI4==oldValue)
                    iv0.m_iI4=newValue;
                return;
            }
        }
}

} // DradeZa.Drc.Data.QuantumAQ.D2mQuantumAQ_FT_GLOBALS_Records
#endregion // DradeZa.Drc.Data.QuantumAQ.D2mQuantumAQ_FT_GLOBALS_Records

#region DradeZa.Drc.Data.QuantumAQ.D2iQuantumAQ_FT_GLOBALS_Records_LapTimes

// DradeZa.Drc.Data.QuantumAQ.D2iQuantumAQ_FT_GLOBALS_Records_LapTimes class
// Sub-Container object class

internal partial class D2iQuantumAQ_FT_GLOBALS_Records_LapTimes : DrcIndexsHandle, IDrcHandleFixInternUse, IDrcArray<Id2sCstRecordLapTime>, IDrcMvvmObsInternUse<MvvmCstRecordLapTime>
{
    internal D2oQuantumAQ_FT_GLOBALS_Records m_pObjM;
    internal unsafe CstQuantumAQFT_GLOBALSRecords* m_pObj;
    /// <summary>
    /// Range set by ForeachRange, where -1 means no range and a full forward walk. Reset may
    /// overwrite m_iForeachEnd with a clamped value.
    /// </summary>
    internal int m_iForeachStart;
    internal int m_iForeachEnd;
    /// <summary>
    /// Integer position last reached by an enumerator, reported through IEnumCurrentPos as a
    /// UInt32.
    /// </summary>
    internal int m_iPosIEnum;

    public unsafe D2iQuantumAQ_FT_GLOBALS_Records_LapTimes(CstQuantumAQFT_GLOBALSRecords* pObj, D2oQuantumAQ_FT_GLOBALS_Records pObjM, DrcIndexsList Parent)
    {
        m_pObj = pObj;
        m_pObjM = pObjM;
        // Links its index slots under Parent, one level below the map, which GetDeep reports as 1.
        NewIndexs(Parent,this);

        m_iPosIEnum = 0;
        m_iForeachStart = -1;
        m_iForeachEnd=-1;
    }
    public virtual Id2sCstRecordLapTime this[UInt32 I1] // Liste Index 1
    { get { return GetItem(I1); }
        set
        {}
    }
    public virtual MvvmCstRecordLapTime GetMvvmInstance(DrcBaseDataWrapper parent,UInt32 I1, UInt32 I2, UInt32 I3,UInt32 I4)
    {
        return new MvvmCstRecordLapTime(this[I1],parent);
    }
    public virtual UInt32 IEnumCurrentPos
    {
        get { return (UInt32)m_iPosIEnum; }
    }
    /// <summary>
    /// Stores a range used by every enumerator created or reset afterwards. It stays in force until
    /// the next call; a negative iStart restores the full forward walk, and a start above the end
    /// asks for a backward walk.
    /// </summary>
    public virtual void ForeachRange(int iStart,int iEnd)
    {
        m_iForeachStart=iStart;
        m_iForeachEnd=iEnd;
    }
    public virtual int GetDeep()
    {
        return 1;
    }

    public virtual UInt32 GetHandleOrIndex(int deep, int index)
    {
        if(m_Indexs != null && m_Indexs.Length > deep)
        {
            if(index == 1)
                return (m_Indexs[deep].m_iI1);
            if(index == 2)
                return (m_Indexs[deep].m_iI2);
            if(index == 3)
                return (m_Indexs[deep].m_iI3);
            if(index == 4)
                return (m_Indexs[deep].m_iI4);
            return (0);
        }
        return (0);
    }
    public virtual void SetHandleOrIndex(int deep, int index, UInt32 oldValue, UInt32 newValue)
    {
        if(m_Indexs != null && m_Indexs.Length > deep)
        {
            if(index == 1)
            {
                var iv0=m_Indexs[deep];
                if(iv0.m_iI1==oldValue)
                    iv0.m_iI1=newValue;
                return;
            }
            if(index == 2)
            {
                var iv0=m_Indexs[deep];
                if(iv0.m_iI2==oldValue)
                    iv0.m_iI2=newValue;
                return;
            }
            if(index == 3)
            {
                var iv0=m_Indexs[deep];
                if(iv0.m_iI3==oldValue)
                    iv0.m_iI3=newValue;
                return;
            }
            if(index == 4)
            {
                var iv0=m_Indexs[deep];
                if(iv0.m_iI4==oldValue)
                    iv0.m_iI4=newValue;
                return;
            }
        }
    }
    // Class iEnum
    public virtual IEnumerator<Id2sCstRecordLapTime> GetEnumerator ()
    {
        // The enumerator reads the current ForeachRange settings at creation, through Reset.
        return new D2iQuantumAQ_FT_GLOBALS_Records_LapTimes_Enumerator(this);
    }
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator ()
    {
        return new D2iQuantumAQ_FT_GLOBALS_Records_LapTimes_Enumerator(this);
    }

    /// <summary>
    /// Enumarator for the container D2iQuantumAQ_FT_GLOBALS_Records_LapTimes
    /// </summary>
    private class D2iQuantumAQ_FT_GLOBALS_Records_LapTimes_Enumerator : IEnumerator<Id2sCstRecordLapTime>
    {
        /// <summary>
        /// Position just before the next item when moving forward, or just after it when moving
        /// backward.
        /// </summary>
        private int m_iPosition;
        /// <summary>
        /// Last position to yield, inclusive.
        /// </summary>
        private int m_iLastPos;
        /// <summary>
        /// True when the range runs from a higher start down to a lower end.
        /// </summary>
        private bool m_bReverse;
        private D2iQuantumAQ_FT_GLOBALS_Records_LapTimes m_Coll;
        public D2iQuantumAQ_FT_GLOBALS_Records_LapTimes_Enumerator(D2iQuantumAQ_FT_GLOBALS_Records_LapTimes Coll)
        {
           m_Coll=Coll;
           Reset();
        }
        // IEnumerator
        public virtual bool MoveNext ()
        {
            // Forward steps up by one while below m_iLastPos and backward steps down while above
            // it, so both yield m_iLastPos as their final item. Each new position is copied to the
            // collection for IEnumCurrentPos.
            int iv0;
            if(!m_bReverse)
            {
                iv0=m_iPosition;
                if(iv0 < m_iLastPos)
                {
                    m_iPosition=iv0+1;
                    m_Coll.m_iPosIEnum=m_iPosition;
                    return (true);
                }
                return (false);
            }
            iv0=m_iPosition;
            if(iv0 > m_iLastPos)
            {
                m_iPosition=iv0-1;
                m_Coll.m_iPosIEnum=m_iPosition;
                return (true);
            }
            return (false);
        }
        public virtual void Reset ()
        {
            // Last valid position taken from the current length; an empty array gives -1, so a
            // full walk yields nothing.
            int iv0=(int)this.m_Coll.GetLength(0)-1;
            m_iLastPos=iv0;

            var iv1=this.m_Coll;
            // No range set: walk forward from -1, so the first MoveNext lands on 0 and the last on
            // length-1.
            if(iv1.m_iForeachStart<0)
            {
                m_bReverse=false;
                m_iPosition=-1;
                return;
            }

            int iv2=iv1.m_iForeachEnd;
            // A negative or too large end is clamped to the last position and written back into
            // the collection, so the clamp persists after this enumerator.
            if(iv2<0 || iv2>iv0)
                iv1.m_iForeachEnd=iv0;

            iv1=this.m_Coll;
            iv0=iv1.m_iForeachStart;
            // Backward only when start is past end and still inside the array. With length 10,
            // ForeachRange(7,2) starts at 8 and yields 7 down to 2, and ForeachRange(3,-1) clamps
            // end to 9 and yields 3 to 9. With length 5, ForeachRange(8,2) fails the bound, goes
            // forward from 7 toward 2 and yields nothing.
            if(iv0>iv1.m_iForeachEnd && iv0<=m_iLastPos)
            {
                m_bReverse=true;
                m_iPosition=iv1.m_iForeachStart+1;
            }
            else{
                m_bReverse=false;
                m_iPosition=iv1.m_iForeachStart-1;
            }
            // The stop point comes from the range end, possibly clamped above.
            m_iLastPos=iv1.m_iForeachEnd;
        }
        public virtual Id2sCstRecordLapTime Current
        {
               // The int position is cast to uint for the list indexer.
               get { return this.m_Coll[(uint)m_iPosition]; }
        }
            
        Object IEnumerator.Current
        {
               get { return this.m_Coll[(uint)m_iPosition]; }
        }
        protected virtual void Dispose(bool disposing)
        {
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
#endregion // DradeZa.Drc.Data.QuantumAQ.D2iQuantumAQ_FT_GLOBALS_Records_LapTimes

#region DradeZa.Drc.Data.QuantumAQ.D2oQuantumAQ_FT_GLOBALS_Parameters

// DradeZa.Drc.Data.QuantumAQ.D2oQuantumAQ_FT_GLOBALS_Parameters class
// Container object class

internal partial class D2oQuantumAQ_FT_GLOBALS_Parameters : DrcIndexsHandle, IDrcObjMap<String,Id2sCstSetupParam>, IDrcMvvmObsInternUse<MvvmCstSetupParam>
{
    /// <summary>
    /// Subscriber list behind ObjectChanged, guarded the same way as in the Records container.
    /// </summary>
    private ObjectChangedEventHandler m_ObjectChanged;
    internal DrcObjectHelper m_pObjHelp;
    internal D2fQuantumAQ_FT_GLOBALS m_pFileM;
    /// <summary>
    /// Raw pointer to the parameter table, stored as given and never freed or pinned by this class.
    /// </summary>
    internal unsafe CstQuantumAQFT_GLOBALSParameters *m_pObj;
    /// <summary>
    /// Handle last reached by an enumerator; 0 before enumeration and after the end.
    /// </summary>
    internal UInt32 m_hPosIEnum;

    public unsafe D2oQuantumAQ_FT_GLOBALS_Parameters(CstQuantumAQFT_GLOBALSParameters* pObj,D2fQuantumAQ_FT_GLOBALS pFileM)
    {
        m_pObj = pObj;
        m_pFileM = pFileM;
        m_pObjHelp = new DrcObjectHelper();

        m_pObjHelp.m_csaNames = new String[] { "Name1","Name2","Name3" };
        m_pObjHelp.m_iaSizes = new int[,] { 
              { 24 , 240 },
              { 12 , 120 },
              { 100 , 1000 }
            };
        m_hPosIEnum = 0;
        // Top of the nesting chain with no parent, matching GetDeep's 0.
        NewIndexs(null,this);
    }

    public virtual Id2sCstSetupParam this[String csKey] // Dico Index 1
    { get { return GetItem(csKey); }
        set
        {}
    }
    public virtual Id2sCstSetupParam this[UInt32 hPosM] // Dico Index 1
    { get { return GetItem(hPosM); }
        set
        {}
    }
    /// <summary>
    /// Wraps the entry at handle i1 in a new view-model object under parent on each call.
    /// </summary>
    public virtual MvvmCstSetupParam GetMvvmInstance(DrcBaseDataWrapper parent,UInt32 i1,UInt32 i2,UInt32 i3,UInt32 i4)
    {
        return new MvvmCstSetupParam(this[i1],parent);
    }

    // Interface IDrcHandleFixInternUse
    public virtual UInt32 IEnumCurrentPos
    {
        get { return m_hPosIEnum; }
    }
    public virtual int GetDeep()
    {
        return 0;
    }

    public virtual UInt32 GetHandleOrIndex(int deep, int index)
    {
        if(m_Indexs != null && m_Indexs.Length > deep)
        {
            if(index == 1)
                return (m_Indexs[deep].m_iI1);
            if(index == 2)
                return (m_Indexs[deep].m_iI2);
            if(index == 3)
                return (m_Indexs[deep].m_iI3);
            if(index == 4)
                return (m_Indexs[deep].m_iI4);
            return (0);
        }
        return (0);

    }
    /// <summary>
    /// Writes a slot only while it still equals oldValue; out-of-range deep or index does nothing.
    /// </summary>
    public virtual void SetHandleOrIndex(int deep, int index, UInt32 oldValue, UInt32 newValue)
    {
        if(m_Indexs != null && m_Indexs.Length > deep)
        {
            if(index == 1)
            {
                var iv0=m_Indexs[deep];
                if(iv0.m_iI1==oldValue)
                    iv0.m_iI1=newValue;
                return;
            }
            if(index == 2)
            {
                var iv0=m_Indexs[deep];
                if(iv0.m_iI2==oldValue)
                    iv0.m_iI2=newValue;
                return;
            }
            if(index == 3)
            {
                var iv0=m_Indexs[deep];
                if(iv0.m_iI3==oldValue)
                    iv0.m_iI3=newValue;
                return;
            }
            if(index == 4)
            {
                var iv0=m_Indexs[deep];
                if(iv0.m_iI4==oldValue)
                    iv0.m_iI4=newValue;
                return;
            }
        }
    }

    // Class iEnum
    public virtual IEnumerator<Id2sCstSetupParam> GetEnumerator ()
    {
        return new D2oQuantumAQ_FT_GLOBALS_Parameters_Enumerator(this);
    }
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator ()
    {
        return new D2oQuantumAQ_FT_GLOBALS_Parameters_Enumerator(this);
    }

    public virtual void Update(DrcCmd liFlags, AppUpdateInfo UsrCmd, String csUpdCmdFormat, params Object[] valueParams)
    {
        UpdateID(liFlags, UsrCmd, csUpdCmdFormat, valueParams);
    }
    public virtual event ObjectChangedEventHandler ObjectChanged
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        add { m_ObjectChanged = (ObjectChangedEventHandler)Delegate.Combine(m_ObjectChanged, value); }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove { m_ObjectChanged = (ObjectChangedEventHandler)Delegate.Remove(m_ObjectChanged, value); }
    }
    protected virtual void raise_ObjectChanged(Object sender, DrcObjectChangedEventArgs args)
    {
        // A local copy keeps a concurrent removal from nulling the delegate between check and
        // call.
        ObjectChangedEventHandler handler = m_ObjectChanged;
        if(handler != null)
            handler(sender, args);
    }
    public virtual void OnObjectChanged(Object Sender, DrcObjectChangedEventArgs args)
    {
        // Subscribers receive this container as sender in place of the original one.
        raise_ObjectChanged(this, args);
    }

    /// <summary>
    /// Enumarator for the container D2oQuantumAQ_FT_GLOBALS_Parameters
    /// </summary>
    private class D2oQuantumAQ_FT_GLOBALS_Parameters_Enumerator : IEnumerator<Id2sCstSetupParam>
    {
        private UInt32 m_hPosM;
        private D2oQuantumAQ_FT_GLOBALS_Parameters m_Coll;
        public D2oQuantumAQ_FT_GLOBALS_Parameters_Enumerator(D2oQuantumAQ_FT_GLOBALS_Parameters Coll)
        {
           m_Coll=Coll;
           Reset();
        }
        // IEnumerator
        public virtual bool MoveNext ()
        {
            // Same handle walk as the Records enumerator: sentinel to Head(), then Next() until 0,
            // after which every call returns false.
            UInt32 iv0=m_hPosM;
            if(iv0 == 0xFFFFFFFF)
            {
                m_hPosM = m_Coll.Head();
                m_Coll.m_hPosIEnum = m_hPosM;
            }
            else if(iv0 != 0)
            {
                m_hPosM=m_Coll.Next(iv0);
                m_Coll.m_hPosIEnum = m_hPosM;
            }
            if(m_hPosM != 0)
                return (true);
            return (false);
        }
        public virtual void Reset ()
        {
            m_hPosM=0xFFFFFFFF;
        }
        public virtual Id2sCstSetupParam Current
        {
               get { return this.m_Coll[m_hPosM]; }
        }
            
        Object IEnumerator.Current
        {
               get { return this.m_Coll[m_hPosM]; }
        }
        protected virtual void Dispose(bool disposing)
        {
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
#endregion // DradeZa.Drc.Data.QuantumAQ.D2oQuantumAQ_FT_GLOBALS_Parameters

#region DradeZa.Drc.Data.QuantumAQ.D2mQuantumAQ_FT_GLOBALS_Parameters

// DradeZa.Drc.Data.QuantumAQ.D2mQuantumAQ_FT_GLOBALS_Parameters class

internal partial class D2mQuantumAQ_FT_GLOBALS_Parameters : DrcIndexsList, IDrcHandleFixInternUse, IDrcObjInternal, IEquatable<Id2sCstSetupParam>, Id2sCstSetupParam
{
    internal D2oQuantumAQ_FT_GLOBALS_Parameters m_pObjM;
    internal unsafe CstQuantumAQFT_GLOBALSParameters* m_pObj;

    // Dictionnaire access properties

    public virtual int NbMember
    {
        get { return m_NbMember; }
    }
    // Interface IDrcHandleFixInternUse

    public virtual UInt32 IEnumCurrentPos
    {
        // Reads slot 1 of depth 0, which requires a non-empty m_Indexs.
        get { return m_Indexs[0].m_iI1; }
    }
    // IEquatable
    public virtual bool Equals(Id2sCstSetupParam other)
    {
        // True only for this same object by ==, with no field comparison.
        if(this == other)
            return (true);
        return (false);
    }
    public virtual int GetDeep()
    {
        return 0;
    }

    public virtual UInt32 GetHandleOrIndex(int deep, int index)
    {
        if(m_Indexs != null && m_Indexs.Length > deep)
        {
            if(index == 1)
                return (m_Indexs[deep].m_iI1);
            if(index == 2)
                return (m_Indexs[deep].m_iI2);
            if(index == 3)
                return (m_Indexs[deep].m_iI3);
            if(index == 4)
                return (m_Indexs[deep].m_iI4);
            return (0);
        }
        return (0);

    }
    /// <summary>
    /// Conditional write matching the other member classes.
    /// </summary>
    public virtual void SetHandleOrIndex(int deep, int index, UInt32 oldValue, UInt32 newValue)
    {
        if(m_Indexs != null && m_Indexs.Length > deep)
        {
            if(index == 1)
            {
                var iv0=m_Indexs[deep];
                if(iv0.m_iI1==oldValue)
                    iv0.m_iI1=newValue;
                return;
            }
            if(index == 2)
            {
                var iv0=m_Indexs[deep];
                if(iv0.m_iI2==oldValue)
                    iv0.m_iI2=newValue;
                return;
            }
            if(index == 3)
            {
                var iv0=m_Indexs[deep];
                if(iv0.m_iI3==oldValue)
                    iv0.m_iI3=newValue;
                return;
            }
            if(index == 4)
            {
                var iv0=m_Indexs[deep];
                if(iv0.m_iI4==oldValue)
                    iv0.m_iI4=newValue;
                return;
            }
        }
}

} // DradeZa.Drc.Data.QuantumAQ.D2mQuantumAQ_FT_GLOBALS_Parameters
#endregion // DradeZa.Drc.Data.QuantumAQ.D2mQuantumAQ_FT_GLOBALS_Parameters

#region DradeZa.Drc.Data.QuantumAQ.D2mQuantumAQ_FT_GLOBALS_StatusDefaults

// DradeZa.Drc.Data.QuantumAQ.D2mQuantumAQ_FT_GLOBALS_StatusDefaults class

internal partial class D2mQuantumAQ_FT_GLOBALS_StatusDefaults : DrcIndexsList, IDrcHandleFixInternUse, IDrcObjInternal, IEquatable<Id2sCstStatus>, Id2sCstStatus
{
    internal D2oQuantumAQ_FT_GLOBALS_StatusDefaults m_pObjM;
    internal unsafe CstQuantumAQFT_GLOBALSStatusDefaults* m_pObj;

    // Dictionnaire access properties

    public virtual int NbMember
    {
        get { return m_NbMember; }
    }
    // Interface IDrcHandleFixInternUse

    public virtual UInt32 IEnumCurrentPos
    {
        // Reads slot 1 of depth 0 and needs at least one m_Indexs entry.
        get { return m_Indexs[0].m_iI1; }
    }
    // IEquatable
    public virtual bool Equals(Id2sCstStatus other)
    {
        // Identity by ==: another wrapper with equal content still compares unequal.
        if(this == other)
            return (true);
        return (false);
    }
    public virtual int GetDeep()
    {
        return 0;
    }

    public virtual UInt32 GetHandleOrIndex(int deep, int index)
    {
        if(m_Indexs != null && m_Indexs.Length > deep)
        {
            if(index == 1)
                return (m_Indexs[deep].m_iI1);
            if(index == 2)
                return (m_Indexs[deep].m_iI2);
            if(index == 3)
                return (m_Indexs[deep].m_iI3);
            if(index == 4)
                return (m_Indexs[deep].m_iI4);
            return (0);
        }
        return (0);

    }
    /// <summary>
    /// Same conditional slot write as the other members: newValue is assigned only when the slot
    /// still holds oldValue.
    /// </summary>
    public virtual void SetHandleOrIndex(int deep, int index, UInt32 oldValue, UInt32 newValue)
    {
        if(m_Indexs != null && m_Indexs.Length > deep)
        {
            if(index == 1)
            {
                var iv0=m_Indexs[deep];
                if(iv0.m_iI1==oldValue)
                    iv0.m_iI1=newValue;
                return;
            }
            if(index == 2)
            {
                var iv0=m_Indexs[deep];
                if(iv0.m_iI2==oldValue)
                    iv0.m_iI2=newValue;
                return;
            }
            if(index == 3)
            {
                var iv0=m_Indexs[deep];
                if(iv0.m_iI3==oldValue)
                    iv0.m_iI3=newValue;
                return;
            }
            if(index == 4)
            {
                var iv0=m_Indexs[deep];
                if(iv0.m_iI4==oldValue)
                    iv0.m_iI4=newValue;
                return;
            }
        }
}

} // DradeZa.Drc.Data.QuantumAQ.D2mQuantumAQ_FT_GLOBALS_StatusDefaults
#endregion // DradeZa.Drc.Data.QuantumAQ.D2mQuantumAQ_FT_GLOBALS_StatusDefaults
}
