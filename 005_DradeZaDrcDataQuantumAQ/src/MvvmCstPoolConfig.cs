/*
 * Exposes an Id2sCstPoolConfig record to a view-model layer as sixteen properties addressed by
 * index 0 to 15: five Int32 values, eight Boolean values and three keyed maps whose items are
 * wrapped in turn. Each property getter lazily builds its wrapper in the m_Fields slot of the same
 * index and returns that instance on every later call. Through the IADrcMvvmInternUse interface,
 * GetVal pulls a value from the wrapped record (m_DrcData) into a wrapper's m_LocalVal or resets
 * it to a fixed default, SetVal pushes m_LocalVal back into the record, and GetMembInfo describes
 * a member by index. The getters and all three switches must agree on one index per member, so
 * adding or moving a member means changing every one of them together.
 */
namespace DradeZa.Drc.Data.QuantumAQ
{
using System;
using System.Runtime.InteropServices;
using DradeZa.Drc.DataDirectAcces;

/// <summary>
/// Being sealed, no subclass can extend the index layout, so indices 0 to 15 are the whole set that
/// the interface methods below dispatch on.
/// </summary>
public sealed class MvvmCstPoolConfig : ADrcMvvmObject<Id2sCstPoolConfig> , IADrcMvvmInternUse
{
/// <summary>
/// Runs CstDrcCategTools.Init once, before the first instance is built or any static member is
/// used, as the runtime does for every static constructor.
/// </summary>
static MvvmCstPoolConfig() { CstDrcCategTools.Init(); }
/// <summary>
/// Binds to a record under a parent wrapper at a caller-given property index; the 16 passed to the
/// base matches the sixteen indices 0 to 15 handled below.
/// </summary>
public MvvmCstPoolConfig(Id2sCstPoolConfig  DataRef,
  DrcBaseDataWrapper Parent, int propIndex) :
base( DataRef, 16, Parent, propIndex) 
{}
/// <summary>
/// Same as the constructor above but passes -1 as the property index instead of a caller-supplied
/// one.
/// </summary>
public MvvmCstPoolConfig(Id2sCstPoolConfig DataRef, DrcBaseDataWrapper Parent) :
base(  DataRef, 16, Parent, -1) 
{}
/// <summary>
/// Builds a wrapper with no record and no parent; until m_DrcData is set, GetVal falls back to
/// defaults for simple members and throws for the three maps.
/// </summary>
public MvvmCstPoolConfig() :
base(  null, 16, null, -1) 
{}
/*Properties*/

public DrcSimpleDataWrapper<Int32 > NbLanes
{
// Created on first read and cached in m_Fields[0], so every later read returns the same instance;
// the wrapper receives only this owner and index 0, the same index GetVal and SetVal use for
// NbLanes.
get
{
 if (m_Fields[0] == null)
     m_Fields[0] = new DrcSimpleDataWrapper<Int32 >( this, 0);
return (DrcSimpleDataWrapper<Int32 >) m_Fields[0];
}
}
/// <summary>
/// Same lazy pattern as NbLanes, at index 1; when cleared or unconnected, GetVal sets its local
/// value to 50.
/// </summary>
public DrcSimpleDataWrapper<Int32 > PoolLength
{
get
{
 if (m_Fields[1] == null)
     m_Fields[1] = new DrcSimpleDataWrapper<Int32 >( this, 1);
return (DrcSimpleDataWrapper<Int32 >) m_Fields[1];
}
}
/// <summary>
/// Unlike the simple members, a map wrapper is handed the record's Lanes collection at creation, or
/// null when no record is connected yet; GetVal can later attach the collection through
/// m_DrcCollection.
/// </summary>
public DrcMvvmObsMap<UInt64, Id2sCstPoolConfigOneLane, MvvmCstPoolConfigOneLane>  Lanes
{
get
{
 if (m_Fields[2] == null) 
   {
    // m_DrcData is read once into a local so the null test and the member access use the same
    // reference.
    Id2sCstPoolConfig DataRef = m_DrcData; 
     if (DataRef != null)
       m_Fields[2] = new DrcMvvmObsMap<UInt64 , Id2sCstPoolConfigOneLane , MvvmCstPoolConfigOneLane>(DataRef.Lanes, this, 2);
     else
       m_Fields[2] = new DrcMvvmObsMap<UInt64 , Id2sCstPoolConfigOneLane , MvvmCstPoolConfigOneLane>(null, this, 2);
   }
return (DrcMvvmObsMap<UInt64 , Id2sCstPoolConfigOneLane , MvvmCstPoolConfigOneLane>) m_Fields[2];
}
}
/// <summary>
/// Built like Lanes, at index 3, over the record's LeftContacts collection.
/// </summary>
public DrcMvvmObsMap<UInt64, Id2sCstOneContact, MvvmCstOneContact>  LeftContacts
{
get
{
 if (m_Fields[3] == null) 
   {
    Id2sCstPoolConfig DataRef = m_DrcData; 
     if (DataRef != null)
       m_Fields[3] = new DrcMvvmObsMap<UInt64 , Id2sCstOneContact , MvvmCstOneContact>(DataRef.LeftContacts, this, 3);
     else
       m_Fields[3] = new DrcMvvmObsMap<UInt64 , Id2sCstOneContact , MvvmCstOneContact>(null, this, 3);
   }
return (DrcMvvmObsMap<UInt64 , Id2sCstOneContact , MvvmCstOneContact>) m_Fields[3];
}
}
/// <summary>
/// Built like Lanes, at index 4, over the record's RightContacts collection.
/// </summary>
public DrcMvvmObsMap<UInt64, Id2sCstOneContact, MvvmCstOneContact>  RightContacts
{
get
{
 if (m_Fields[4] == null) 
   {
    Id2sCstPoolConfig DataRef = m_DrcData; 
     if (DataRef != null)
       m_Fields[4] = new DrcMvvmObsMap<UInt64 , Id2sCstOneContact , MvvmCstOneContact>(DataRef.RightContacts, this, 4);
     else
       m_Fields[4] = new DrcMvvmObsMap<UInt64 , Id2sCstOneContact , MvvmCstOneContact>(null, this, 4);
   }
return (DrcMvvmObsMap<UInt64 , Id2sCstOneContact , MvvmCstOneContact>) m_Fields[4];
}
}
/// <summary>
/// The eight Boolean members at indices 5 to 12 follow the simple lazy pattern; their clear
/// defaults in GetVal differ: true for Ha1Left, Ha2Right, St1Left and St2Right, false for the other
/// four.
/// </summary>
public DrcSimpleDataWrapper<Boolean > Ha1Left
{
get
{
 if (m_Fields[5] == null)
     m_Fields[5] = new DrcSimpleDataWrapper<Boolean >( this, 5);
return (DrcSimpleDataWrapper<Boolean >) m_Fields[5];
}
}
public DrcSimpleDataWrapper<Boolean > Ha2Left
{
get
{
 if (m_Fields[6] == null)
     m_Fields[6] = new DrcSimpleDataWrapper<Boolean >( this, 6);
return (DrcSimpleDataWrapper<Boolean >) m_Fields[6];
}
}
public DrcSimpleDataWrapper<Boolean > Ha1Right
{
get
{
 if (m_Fields[7] == null)
     m_Fields[7] = new DrcSimpleDataWrapper<Boolean >( this, 7);
return (DrcSimpleDataWrapper<Boolean >) m_Fields[7];
}
}
public DrcSimpleDataWrapper<Boolean > Ha2Right
{
get
{
 if (m_Fields[8] == null)
     m_Fields[8] = new DrcSimpleDataWrapper<Boolean >( this, 8);
return (DrcSimpleDataWrapper<Boolean >) m_Fields[8];
}
}
public DrcSimpleDataWrapper<Boolean > St1Left
{
get
{
 if (m_Fields[9] == null)
     m_Fields[9] = new DrcSimpleDataWrapper<Boolean >( this, 9);
return (DrcSimpleDataWrapper<Boolean >) m_Fields[9];
}
}
public DrcSimpleDataWrapper<Boolean > St2Left
{
get
{
 if (m_Fields[10] == null)
     m_Fields[10] = new DrcSimpleDataWrapper<Boolean >( this, 10);
return (DrcSimpleDataWrapper<Boolean >) m_Fields[10];
}
}
public DrcSimpleDataWrapper<Boolean > St1Right
{
get
{
 if (m_Fields[11] == null)
     m_Fields[11] = new DrcSimpleDataWrapper<Boolean >( this, 11);
return (DrcSimpleDataWrapper<Boolean >) m_Fields[11];
}
}
public DrcSimpleDataWrapper<Boolean > St2Right
{
get
{
 if (m_Fields[12] == null)
     m_Fields[12] = new DrcSimpleDataWrapper<Boolean >( this, 12);
return (DrcSimpleDataWrapper<Boolean >) m_Fields[12];
}
}
/// <summary>
/// Indices 13 to 15 are Int32 members again; their clear defaults in GetVal are 2, 0 and 0.
/// </summary>
public DrcSimpleDataWrapper<Int32 > StartContactCfg
{
get
{
 if (m_Fields[13] == null)
     m_Fields[13] = new DrcSimpleDataWrapper<Int32 >( this, 13);
return (DrcSimpleDataWrapper<Int32 >) m_Fields[13];
}
}
public DrcSimpleDataWrapper<Int32 > StartFinishPlace
{
get
{
 if (m_Fields[14] == null)
     m_Fields[14] = new DrcSimpleDataWrapper<Int32 >( this, 14);
return (DrcSimpleDataWrapper<Int32 >) m_Fields[14];
}
}
/// <summary>
/// Last index in the layout; any index from 16 up is rejected by every switch below.
/// </summary>
public DrcSimpleDataWrapper<Int32 > SamplingRate
{
get
{
 if (m_Fields[15] == null)
     m_Fields[15] = new DrcSimpleDataWrapper<Int32 >( this, 15);
return (DrcSimpleDataWrapper<Int32 >) m_Fields[15];
}
}
/*IADrcMvvmInternUse Interface Virtual Methods*/

void IADrcMvvmInternUse.GetVal(Int32 iPropIndex, Boolean bClear)
{
// Refreshes one member's local value. If the wrapper does not exist yet, this only reads the
// getter so it gets created, and this method copies nothing. Otherwise a simple member takes the
// record's value when a record is connected and bClear is false, and its fixed default in every
// other case; for example index 1 yields the record's PoolLength, or 50 when cleared or
// unconnected.
switch(iPropIndex)
  {
   // NbLanes resets to 10 when cleared or when no record is connected.
   case 0: 
     if (m_Fields[0] == null) 
       _ = NbLanes;
     else
       {
       Id2sCstPoolConfig DataRef = m_DrcData;
       // bClear wins over a connected record, so a clear always restores the default rather than
       // the stored value.
       if ((DataRef != null) && ! bClear)
         ((DrcSimpleDataWrapper<Int32 >) m_Fields[0]).m_LocalVal = DataRef.NbLanes;
       else
         ((DrcSimpleDataWrapper<Int32 >) m_Fields[0]).m_LocalVal =   Int32.Parse("10")  ;
       }
     break;
   case 1: 
     if (m_Fields[1] == null) 
       _ = PoolLength;
     else
       {
       Id2sCstPoolConfig DataRef = m_DrcData;
       if ((DataRef != null) && ! bClear)
         ((DrcSimpleDataWrapper<Int32 >) m_Fields[1]).m_LocalVal = DataRef.PoolLength;
       else
         ((DrcSimpleDataWrapper<Int32 >) m_Fields[1]).m_LocalVal =   Int32.Parse("50")  ;
       }
     break;
   // Maps ignore bClear: a connected record re-points the wrapper at the record's Lanes
   // collection, and with no record the call throws rather than leaving the map without a source.
   case 2: 
     if (m_Fields[2] == null) 
       _ = Lanes;
     else
       {
       Id2sCstPoolConfig DataRef = m_DrcData;
       if (DataRef != null)
         ((DrcMvvmObsMap<UInt64 , Id2sCstPoolConfigOneLane , MvvmCstPoolConfigOneLane>) m_Fields[2]).m_DrcCollection = DataRef.Lanes;
       else
           throw new DrcKernelException("DradeZa.Drc.Data.QuantumAQ.MvvmCstPoolConfig<Id2sCstPoolConfig>.GetVal (2):\r\nNot yet connected to a DRC instance, Type: DrcMvvmObsMap<UInt64, Id2sCstPoolConfigOneLane^, MvvmCstPoolConfigOneLane^>^  Member: Lanes\r\n"); 
       }
     break;
   // Same rule as Lanes, for the LeftContacts collection.
   case 3: 
     if (m_Fields[3] == null) 
       _ = LeftContacts;
     else
       {
       Id2sCstPoolConfig DataRef = m_DrcData;
       if (DataRef != null)
         ((DrcMvvmObsMap<UInt64 , Id2sCstOneContact , MvvmCstOneContact>) m_Fields[3]).m_DrcCollection = DataRef.LeftContacts;
       else
           throw new DrcKernelException("DradeZa.Drc.Data.QuantumAQ.MvvmCstPoolConfig<Id2sCstPoolConfig>.GetVal (3):\r\nNot yet connected to a DRC instance, Type: DrcMvvmObsMap<UInt64, Id2sCstOneContact^, MvvmCstOneContact^>^  Member: LeftContacts\r\n"); 
       }
     break;
   // Same rule as Lanes, for the RightContacts collection.
   case 4: 
     if (m_Fields[4] == null) 
       _ = RightContacts;
     else
       {
       Id2sCstPoolConfig DataRef = m_DrcData;
       if (DataRef != null)
         ((DrcMvvmObsMap<UInt64 , Id2sCstOneContact , MvvmCstOneContact>) m_Fields[4]).m_DrcCollection = DataRef.RightContacts;
       else
           throw new DrcKernelException("DradeZa.Drc.Data.QuantumAQ.MvvmCstPoolConfig<Id2sCstPoolConfig>.GetVal (4):\r\nNot yet connected to a DRC instance, Type: DrcMvvmObsMap<UInt64, Id2sCstOneContact^, MvvmCstOneContact^>^  Member: RightContacts\r\n"); 
       }
     break;
   case 5: 
     if (m_Fields[5] == null) 
       _ = Ha1Left;
     else
       {
       Id2sCstPoolConfig DataRef = m_DrcData;
       if ((DataRef != null) && ! bClear)
         ((DrcSimpleDataWrapper<Boolean >) m_Fields[5]).m_LocalVal = DataRef.Ha1Left;
       else
         ((DrcSimpleDataWrapper<Boolean >) m_Fields[5]).m_LocalVal =   Boolean.Parse("true")  ;
       }
     break;
   case 6: 
     if (m_Fields[6] == null) 
       _ = Ha2Left;
     else
       {
       Id2sCstPoolConfig DataRef = m_DrcData;
       if ((DataRef != null) && ! bClear)
         ((DrcSimpleDataWrapper<Boolean >) m_Fields[6]).m_LocalVal = DataRef.Ha2Left;
       else
         ((DrcSimpleDataWrapper<Boolean >) m_Fields[6]).m_LocalVal =   Boolean.Parse("false")  ;
       }
     break;
   case 7: 
     if (m_Fields[7] == null) 
       _ = Ha1Right;
     else
       {
       Id2sCstPoolConfig DataRef = m_DrcData;
       if ((DataRef != null) && ! bClear)
         ((DrcSimpleDataWrapper<Boolean >) m_Fields[7]).m_LocalVal = DataRef.Ha1Right;
       else
         ((DrcSimpleDataWrapper<Boolean >) m_Fields[7]).m_LocalVal =   Boolean.Parse("false")  ;
       }
     break;
   case 8: 
     if (m_Fields[8] == null) 
       _ = Ha2Right;
     else
       {
       Id2sCstPoolConfig DataRef = m_DrcData;
       if ((DataRef != null) && ! bClear)
         ((DrcSimpleDataWrapper<Boolean >) m_Fields[8]).m_LocalVal = DataRef.Ha2Right;
       else
         ((DrcSimpleDataWrapper<Boolean >) m_Fields[8]).m_LocalVal =   Boolean.Parse("true")  ;
       }
     break;
   case 9: 
     if (m_Fields[9] == null) 
       _ = St1Left;
     else
       {
       Id2sCstPoolConfig DataRef = m_DrcData;
       if ((DataRef != null) && ! bClear)
         ((DrcSimpleDataWrapper<Boolean >) m_Fields[9]).m_LocalVal = DataRef.St1Left;
       else
         ((DrcSimpleDataWrapper<Boolean >) m_Fields[9]).m_LocalVal =   Boolean.Parse("true")  ;
       }
     break;
   case 10: 
     if (m_Fields[10] == null) 
       _ = St2Left;
     else
       {
       Id2sCstPoolConfig DataRef = m_DrcData;
       if ((DataRef != null) && ! bClear)
         ((DrcSimpleDataWrapper<Boolean >) m_Fields[10]).m_LocalVal = DataRef.St2Left;
       else
         ((DrcSimpleDataWrapper<Boolean >) m_Fields[10]).m_LocalVal =   Boolean.Parse("false")  ;
       }
     break;
   case 11: 
     if (m_Fields[11] == null) 
       _ = St1Right;
     else
       {
       Id2sCstPoolConfig DataRef = m_DrcData;
       if ((DataRef != null) && ! bClear)
         ((DrcSimpleDataWrapper<Boolean >) m_Fields[11]).m_LocalVal = DataRef.St1Right;
       else
         ((DrcSimpleDataWrapper<Boolean >) m_Fields[11]).m_LocalVal =   Boolean.Parse("false")  ;
       }
     break;
   case 12: 
     if (m_Fields[12] == null) 
       _ = St2Right;
     else
       {
       Id2sCstPoolConfig DataRef = m_DrcData;
       if ((DataRef != null) && ! bClear)
         ((DrcSimpleDataWrapper<Boolean >) m_Fields[12]).m_LocalVal = DataRef.St2Right;
       else
         ((DrcSimpleDataWrapper<Boolean >) m_Fields[12]).m_LocalVal =   Boolean.Parse("true")  ;
       }
     break;
   // Int32.Parse on these constant strings gives 2 here and 0 for the next two indices.
   case 13: 
     if (m_Fields[13] == null) 
       _ = StartContactCfg;
     else
       {
       Id2sCstPoolConfig DataRef = m_DrcData;
       if ((DataRef != null) && ! bClear)
         ((DrcSimpleDataWrapper<Int32 >) m_Fields[13]).m_LocalVal = DataRef.StartContactCfg;
       else
         ((DrcSimpleDataWrapper<Int32 >) m_Fields[13]).m_LocalVal =   Int32.Parse("2")  ;
       }
     break;
   case 14: 
     if (m_Fields[14] == null) 
       _ = StartFinishPlace;
     else
       {
       Id2sCstPoolConfig DataRef = m_DrcData;
       if ((DataRef != null) && ! bClear)
         ((DrcSimpleDataWrapper<Int32 >) m_Fields[14]).m_LocalVal = DataRef.StartFinishPlace;
       else
         ((DrcSimpleDataWrapper<Int32 >) m_Fields[14]).m_LocalVal =   Int32.Parse("0")  ;
       }
     break;
   case 15: 
     if (m_Fields[15] == null) 
       _ = SamplingRate;
     else
       {
       Id2sCstPoolConfig DataRef = m_DrcData;
       if ((DataRef != null) && ! bClear)
         ((DrcSimpleDataWrapper<Int32 >) m_Fields[15]).m_LocalVal = DataRef.SamplingRate;
       else
         ((DrcSimpleDataWrapper<Int32 >) m_Fields[15]).m_LocalVal =   Int32.Parse("0")  ;
       }
     break;
   // Any index outside 0 to 15 throws, with the index formatted into the message.
   default:
     throw new DrcKernelException("DradeZa.Drc.Data.QuantumAQ.MvvmCstPoolConfig<Id2sCstPoolConfig>.GetVal ({0}):\r\nInvalid property index !!!\r\n", iPropIndex);
  }
}
void IADrcMvvmInternUse.SetVal(Int32 iPropIndex)
{
// Copies a wrapper's m_LocalVal into the matching record member, the reverse of GetVal. It casts
// m_Fields at the index without a null test and writes through m_DrcData, so it expects the
// wrapper to exist and a record to be connected.
switch(iPropIndex)
  {
   case 0: 
     m_DrcData.NbLanes = ((DrcSimpleDataWrapper<Int32 >) m_Fields[0]).m_LocalVal;
     break;
   case 1: 
     m_DrcData.PoolLength = ((DrcSimpleDataWrapper<Int32 >) m_Fields[1]).m_LocalVal;
     break;
   // Writing any of the three maps as a single value is refused with an exception; these cases
   // need no break because each one throws.
   case 2: 
         throw new DrcKernelException("DradeZa.Drc.Data.QuantumAQ.MvvmCstPoolConfig<Id2sCstPoolConfig>.SetVal (2):\r\nInvalid property Type: DrcMvvmObsMap<UInt64, Id2sCstPoolConfigOneLane^, MvvmCstPoolConfigOneLane^>^  Member: Lanes\r\n"); 
   case 3: 
         throw new DrcKernelException("DradeZa.Drc.Data.QuantumAQ.MvvmCstPoolConfig<Id2sCstPoolConfig>.SetVal (3):\r\nInvalid property Type: DrcMvvmObsMap<UInt64, Id2sCstOneContact^, MvvmCstOneContact^>^  Member: LeftContacts\r\n"); 
   case 4: 
         throw new DrcKernelException("DradeZa.Drc.Data.QuantumAQ.MvvmCstPoolConfig<Id2sCstPoolConfig>.SetVal (4):\r\nInvalid property Type: DrcMvvmObsMap<UInt64, Id2sCstOneContact^, MvvmCstOneContact^>^  Member: RightContacts\r\n"); 
   case 5: 
     m_DrcData.Ha1Left = ((DrcSimpleDataWrapper<Boolean >) m_Fields[5]).m_LocalVal;
     break;
   case 6: 
     m_DrcData.Ha2Left = ((DrcSimpleDataWrapper<Boolean >) m_Fields[6]).m_LocalVal;
     break;
   case 7: 
     m_DrcData.Ha1Right = ((DrcSimpleDataWrapper<Boolean >) m_Fields[7]).m_LocalVal;
     break;
   case 8: 
     m_DrcData.Ha2Right = ((DrcSimpleDataWrapper<Boolean >) m_Fields[8]).m_LocalVal;
     break;
   case 9: 
     m_DrcData.St1Left = ((DrcSimpleDataWrapper<Boolean >) m_Fields[9]).m_LocalVal;
     break;
   case 10: 
     m_DrcData.St2Left = ((DrcSimpleDataWrapper<Boolean >) m_Fields[10]).m_LocalVal;
     break;
   case 11: 
     m_DrcData.St1Right = ((DrcSimpleDataWrapper<Boolean >) m_Fields[11]).m_LocalVal;
     break;
   case 12: 
     m_DrcData.St2Right = ((DrcSimpleDataWrapper<Boolean >) m_Fields[12]).m_LocalVal;
     break;
   case 13: 
     m_DrcData.StartContactCfg = ((DrcSimpleDataWrapper<Int32 >) m_Fields[13]).m_LocalVal;
     break;
   case 14: 
     m_DrcData.StartFinishPlace = ((DrcSimpleDataWrapper<Int32 >) m_Fields[14]).m_LocalVal;
     break;
   case 15: 
     m_DrcData.SamplingRate = ((DrcSimpleDataWrapper<Int32 >) m_Fields[15]).m_LocalVal;
     break;
   // Indices outside 0 to 15 throw here too, matching GetVal.
   default:
     throw new DrcKernelException("DradeZa.Drc.Data.QuantumAQ.MvvmCstPoolConfig<Id2sCstPoolConfig>.SetVal ({0}):\r\nInvalid property index !!!\r\n", iPropIndex);
  }
}
DrcMemberInfo IADrcMvvmInternUse.GetMembInfo(Int32 iPropIndex)
{
DrcMemberInfo oResult;
// Describes a member by index with its name, two integers and a flag. The integers are 4 and 4 for
// every Int32 member, 1 and 1 for every Boolean member and both contact maps, and 12 and 12 for
// Lanes; the flag is true only for the three maps.
switch(iPropIndex)
  {
   case 0: 
    oResult = new DrcMemberInfo(@"NbLanes", 4, 4, false);
     break;
   case 1: 
    oResult = new DrcMemberInfo(@"PoolLength", 4, 4, false);
     break;
   case 2: 
    oResult = new DrcMemberInfo(@"Lanes", 12, 12, true);
     break;
   case 3: 
    oResult = new DrcMemberInfo(@"LeftContacts", 1, 1, true);
     break;
   case 4: 
    oResult = new DrcMemberInfo(@"RightContacts", 1, 1, true);
     break;
   case 5: 
    oResult = new DrcMemberInfo(@"Ha1Left", 1, 1, false);
     break;
   case 6: 
    oResult = new DrcMemberInfo(@"Ha2Left", 1, 1, false);
     break;
   case 7: 
    oResult = new DrcMemberInfo(@"Ha1Right", 1, 1, false);
     break;
   case 8: 
    oResult = new DrcMemberInfo(@"Ha2Right", 1, 1, false);
     break;
   case 9: 
    oResult = new DrcMemberInfo(@"St1Left", 1, 1, false);
     break;
   case 10: 
    oResult = new DrcMemberInfo(@"St2Left", 1, 1, false);
     break;
   case 11: 
    oResult = new DrcMemberInfo(@"St1Right", 1, 1, false);
     break;
   case 12: 
    oResult = new DrcMemberInfo(@"St2Right", 1, 1, false);
     break;
   case 13: 
    oResult = new DrcMemberInfo(@"StartContactCfg", 4, 4, false);
     break;
   case 14: 
    oResult = new DrcMemberInfo(@"StartFinishPlace", 4, 4, false);
     break;
   case 15: 
    oResult = new DrcMemberInfo(@"SamplingRate", 4, 4, false);
     break;
   // Same out-of-range rule as GetVal and SetVal.
   default:
     throw new DrcKernelException("DradeZa.Drc.Data.QuantumAQ.MvvmCstPoolConfig<Id2sCstPoolConfig>.GetMembInfo ({0}):\r\nInvalid property index !!!\r\n", iPropIndex);
  }
// oResult is assigned in every case that reaches here, because the default case throws.
return oResult;
}
}

}
