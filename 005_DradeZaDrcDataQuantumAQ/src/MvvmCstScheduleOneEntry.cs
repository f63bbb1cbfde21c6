/*
 * Wraps one schedule entry data object for view-model binding, exposing each of its eleven members
 * through a wrapper that is created on first read and stored in the shared m_Fields slot array at
 * a fixed index from 0 to 10. The framework moves data through the three explicit interface
 * methods, all keyed by that same index. GetVal copies a member from the connected data object
 * into its wrapper, or resets it to a default. SetVal writes the wrapper's local value back, and
 * GetMembInfo describes the member. The date, string and integer members carry a local value,
 * while Heats and Params are map wrappers bound to the data object's own collections, so they can
 * be rebound but never written back. The accessors, the switch cases and the slot count passed to
 * the base must all use the same numbering.
 */
using System;

namespace DradeZa.Drc.Data.QuantumAQ
{
    /// <summary>
    /// Manager for Id2sCstScheduleOneEntry
    /// </summary>

    public sealed class MvvmCstScheduleOneEntry :
        DataDirectAcces.ADrcMvvmObject<Id2sCstScheduleOneEntry>,
        DataDirectAcces.IADrcMvvmInternUse
    {
        /// <summary>
        /// Runs once, before the first instance is created or any static member is used, so the
        /// category tools are initialised before any wrapper of this type exists.
        /// </summary>
        static MvvmCstScheduleOneEntry()
        {
            DataDirectAcces.CstDrcCategTools.Init();
        }

        /// <summary>
        /// Binds the wrapper to a data object and records its parent and the property index under
        /// which the parent holds it. The literal 11 equals the number of member indices, 0 to 10,
        /// used by the accessors and switches below.
        /// </summary>
        public MvvmCstScheduleOneEntry(Id2sCstScheduleOneEntry DataRef, DataDirectAcces.DrcBaseDataWrapper Parent, int propIndex) :
            base(DataRef, 11, Parent, propIndex)
        {
        }


        /// <summary>
        /// Same binding for a wrapper that is not held under a parent property index, which is
        /// signalled by passing -1.
        /// </summary>
        public MvvmCstScheduleOneEntry(Id2sCstScheduleOneEntry DataRef, DataDirectAcces.DrcBaseDataWrapper Parent) :
            base(DataRef, 11, Parent, -1)
        {
        }


        /// <summary>
        /// Has no data object and no parent. Until a data object is connected, GetVal resets the
        /// scalar members to their defaults and throws for the two map members.
        /// </summary>
        public MvvmCstScheduleOneEntry() :
            base(null, 11, null, -1)
        {
        }


        /// <value>Manager for Property DateAndTime</value>
        public DataDirectAcces.DrcSimpleDataWrapper<DateTime> DateAndTime {  get
                 { if (m_Fields[0] == null)
                          { m_Fields[0] =
                     new DataDirectAcces.DrcSimpleDataWrapper<DateTime>(this, 0); }
                          // Created on first read and cached in slot 0, so every later read
                          // returns the same wrapper instance. The index given to the wrapper is
                          // the same number that GetVal and SetVal switch on.
                          return (DataDirectAcces.DrcSimpleDataWrapper<DateTime>)m_Fields[0]; }
        }
        /// <value>Manager for Property RaceId</value>
        public DataDirectAcces.DrcSimpleDataWrapper<string> RaceId {  get
                 { if (m_Fields[1] == null)
                          { m_Fields[1] =
                     new DataDirectAcces.DrcSimpleDataWrapper<string>(this, 1); }
                          // Same pattern at slot 1. Each scalar accessor differs only in slot
                          // number and value type, and the slot number must match the case label
                          // below so that the casts there find this wrapper.
                          return (DataDirectAcces.DrcSimpleDataWrapper<string>)m_Fields[1]; }
        }
        /// <value>Manager for Property SortId</value>
        public DataDirectAcces.DrcSimpleDataWrapper<int> SortId {  get
                 { if (m_Fields[2] == null)
                          { m_Fields[2] =
                     new DataDirectAcces.DrcSimpleDataWrapper<int>(this, 2); }
                          return (DataDirectAcces.DrcSimpleDataWrapper<int>)m_Fields[2]; }
        }
        /// <value>Manager for Property StyleId</value>
        public DataDirectAcces.DrcSimpleDataWrapper<int> StyleId {  get
                 { if (m_Fields[3] == null)
                          { m_Fields[3] =
                     new DataDirectAcces.DrcSimpleDataWrapper<int>(this, 3); }
                          return (DataDirectAcces.DrcSimpleDataWrapper<int>)m_Fields[3]; }
        }
        /// <value>Manager for Property CategoryId</value>
        public DataDirectAcces.DrcSimpleDataWrapper<int> CategoryId {  get
                 { if (m_Fields[4] == null)
                          { m_Fields[4] =
                     new DataDirectAcces.DrcSimpleDataWrapper<int>(this, 4); }
                          return (DataDirectAcces.DrcSimpleDataWrapper<int>)m_Fields[4]; }
        }
        /// <value>Manager for Property DistanceId</value>
        public DataDirectAcces.DrcSimpleDataWrapper<int> DistanceId {  get
                 { if (m_Fields[5] == null)
                          { m_Fields[5] =
                     new DataDirectAcces.DrcSimpleDataWrapper<int>(this, 5); }
                          return (DataDirectAcces.DrcSimpleDataWrapper<int>)m_Fields[5]; }
        }
        /// <value>Manager for Property RoundId</value>
        public DataDirectAcces.DrcSimpleDataWrapper<int> RoundId {  get
                 { if (m_Fields[6] == null)
                          { m_Fields[6] =
                     new DataDirectAcces.DrcSimpleDataWrapper<int>(this, 6); }
                          return (DataDirectAcces.DrcSimpleDataWrapper<int>)m_Fields[6]; }
        }
        /// <value>Manager for Property Heats</value>
        public DataDirectAcces.DrcMvvmObsMap<string, Id2sCstCompOneHeat, MvvmCstCompOneHeat> Heats {  get
                 { if (m_Fields[7] == null)
                          { if (m_DrcData != null)
                              { m_Fields[7] =
                     new DataDirectAcces.DrcMvvmObsMap<string, Id2sCstCompOneHeat, MvvmCstCompOneHeat>(
                                 m_DrcData.Heats, this, 7); }
                            else { m_Fields[7] =
                     new DataDirectAcces.DrcMvvmObsMap<string, Id2sCstCompOneHeat, MvvmCstCompOneHeat>(
                                 null, this, 7); } }
                          // The map is built once. If a data object exists at first read, it is
                          // bound to that object's Heats collection; otherwise it is created over
                          // a null collection. GetVal case 7 later rebinds it to the data object's
                          // collection.
                          return (DataDirectAcces.DrcMvvmObsMap<string, Id2sCstCompOneHeat, MvvmCstCompOneHeat>)m_Fields[7]; }
        }
        /// <value>Manager for Property TitleScb</value>
        public DataDirectAcces.DrcSimpleDataWrapper<string> TitleScb {  get
                 { if (m_Fields[8] == null)
                          { m_Fields[8] =
                     new DataDirectAcces.DrcSimpleDataWrapper<string>(this, 8); }
                          return (DataDirectAcces.DrcSimpleDataWrapper<string>)m_Fields[8]; }
        }
        /// <value>Manager for Property TitlePrint</value>
        public DataDirectAcces.DrcSimpleDataWrapper<string> TitlePrint {  get
                 { if (m_Fields[9] == null)
                          { m_Fields[9] =
                     new DataDirectAcces.DrcSimpleDataWrapper<string>(this, 9); }
                          return (DataDirectAcces.DrcSimpleDataWrapper<string>)m_Fields[9]; }
        }
        /// <value>Manager for Property Params</value>
        public DataDirectAcces.DrcMvvmObsMap<string, Id2sCstString, MvvmCstString> Params {  get
                 { if (m_Fields[10] == null)
                          { if (m_DrcData != null)
                              { m_Fields[10] =
                     new DataDirectAcces.DrcMvvmObsMap<string, Id2sCstString, MvvmCstString>(
                                 m_DrcData.Params, this, 10); }
                            else { m_Fields[10] =
                     new DataDirectAcces.DrcMvvmObsMap<string, Id2sCstString, MvvmCstString>(
                                 null, this, 10); } }
                          // Same as Heats, but for Params at slot 10. A map created before
                          // connection keeps its null collection until GetVal(10) runs on a
                          // connected object.
                          return (DataDirectAcces.DrcMvvmObsMap<string, Id2sCstString, MvvmCstString>)m_Fields[10]; }
        }

        /// <summary>
        /// Refreshes the wrapper at the given index from the connected data object, or resets it to
        /// its default when bClear is true; bClear is marshalled as a one-byte value. For a slot
        /// that has not been created yet, it only creates the wrapper through its accessor and
        /// copies nothing in that call.
        /// </summary>
        void DataDirectAcces.IADrcMvvmInternUse.GetVal(int iPropIndex, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bClear)
        {
            switch (iPropIndex)
            {
                // 0: Property DateAndTime(DateTime)
                case 0 :
                    if (m_Fields [0] == null)
                     {  _ = DateAndTime;  }
                     else {
                    // The data reference is read once into a local, so the null test and the copy
                    // use the same reference.
                    Id2sCstScheduleOneEntry origObj = m_DrcData;
                    // The live value is copied only when connected and not clearing. A
                    // disconnected wrapper or a clear request takes the default branch instead of
                    // failing. That default is the text parsed under the fr-CH day.month.year
                    // order, which gives 1 January of year 1 at midnight, the same value as
                    // DateTime.MinValue.
                    if (origObj != null && !bClear)
                    {
                ((DataDirectAcces.DrcSimpleDataWrapper<DateTime>)m_Fields[0]).m_LocalVal = origObj.DateAndTime;
                    }
                    else {
             ((DataDirectAcces.DrcSimpleDataWrapper<DateTime>)m_Fields [0]).m_LocalVal  = DateTime.Parse(
                         "01.01.0001  00:00:00.000"
                         , (System.IFormatProvider)new System.Globalization.CultureInfo("fr-CH"));
                        }
                      }
                    break;
                // 1: Property RaceId(String^)
                case 1 :
                    if (m_Fields [1] == null)
                     {  _ = RaceId;  }
                     else {
                    Id2sCstScheduleOneEntry origObj = m_DrcData;
                    // Strings reset to the empty string, not null, when the wrapper is cleared or
                    // disconnected.
                    if (origObj != null && !bClear)
                    {
                ((DataDirectAcces.DrcSimpleDataWrapper<string>)m_Fields[1]).m_LocalVal = origObj.RaceId;
                    }
                    else {
             ((DataDirectAcces.DrcSimpleDataWrapper<string>)m_Fields [1]).m_LocalVal  = "";
                        }
                      }
                    break;
                // 2: Property SortId(int)
                case 2 :
                    if (m_Fields [2] == null)
                     {  _ = SortId;  }
                     else {
                    Id2sCstScheduleOneEntry origObj = m_DrcData;
                    // int.Parse("0") yields 0, which is the reset value for SortId and for the
                    // other integer members in cases 3 to 6.
                    if (origObj != null && !bClear)
                    {
                ((DataDirectAcces.DrcSimpleDataWrapper<int>)m_Fields[2]).m_LocalVal = origObj.SortId;
                    }
                    else {
             ((DataDirectAcces.DrcSimpleDataWrapper<int>)m_Fields [2]).m_LocalVal  = int.Parse(
                         "0");
                        }
                      }
                    break;
                // 3: Property StyleId(int)
                case 3 :
                    if (m_Fields [3] == null)
                     {  _ = StyleId;  }
                     else {
                    Id2sCstScheduleOneEntry origObj = m_DrcData;
                    if (origObj != null && !bClear)
                    {
                ((DataDirectAcces.DrcSimpleDataWrapper<int>)m_Fields[3]).m_LocalVal = origObj.StyleId;
                    }
                    else {
             ((DataDirectAcces.DrcSimpleDataWrapper<int>)m_Fields [3]).m_LocalVal  = int.Parse(
                         "0");
                        }
                      }
                    break;
                // 4: Property CategoryId(int)
                case 4 :
                    if (m_Fields [4] == null)
                     {  _ = CategoryId;  }
                     else {
                    Id2sCstScheduleOneEntry origObj = m_DrcData;
                    if (origObj != null && !bClear)
                    {
                ((DataDirectAcces.DrcSimpleDataWrapper<int>)m_Fields[4]).m_LocalVal = origObj.CategoryId;
                    }
                    else {
             ((DataDirectAcces.DrcSimpleDataWrapper<int>)m_Fields [4]).m_LocalVal  = int.Parse(
                         "0");
                        }
                      }
                    break;
                // 5: Property DistanceId(int)
                case 5 :
                    if (m_Fields [5] == null)
                     {  _ = DistanceId;  }
                     else {
                    Id2sCstScheduleOneEntry origObj = m_DrcData;
                    if (origObj != null && !bClear)
                    {
                ((DataDirectAcces.DrcSimpleDataWrapper<int>)m_Fields[5]).m_LocalVal = origObj.DistanceId;
                    }
                    else {
             ((DataDirectAcces.DrcSimpleDataWrapper<int>)m_Fields [5]).m_LocalVal  = int.Parse(
                         "0");
                        }
                      }
                    break;
                // 6: Property RoundId(int)
                case 6 :
                    if (m_Fields [6] == null)
                     {  _ = RoundId;  }
                     else {
                    Id2sCstScheduleOneEntry origObj = m_DrcData;
                    if (origObj != null && !bClear)
                    {
                ((DataDirectAcces.DrcSimpleDataWrapper<int>)m_Fields[6]).m_LocalVal = origObj.RoundId;
                    }
                    else {
             ((DataDirectAcces.DrcSimpleDataWrapper<int>)m_Fields [6]).m_LocalVal  = int.Parse(
                         "0");
                        }
                      }
                    break;
                // 7: Property Heats(DrcMvvmObsMap<String^, Id2sCstCompOneHeat^, MvvmCstCompOneHeat^>^ )
                case 7 :
                    if (m_Fields [7] == null)
                     {  _ = Heats;  }
                     else {
                    Id2sCstScheduleOneEntry origObj = m_DrcData;
                    // Maps do not look at bClear. A connected object rebinds the map to its Heats
                    // collection, and a disconnected one throws, since maps have no local value to
                    // fall back on.
                    if (origObj != null)
                    {
                        ((DataDirectAcces.DrcMvvmObsMap<string, Id2sCstCompOneHeat, MvvmCstCompOneHeat>)m_Fields [7]).m_DrcCollection = origObj.Heats;
                    } else { throw new DataDirectAcces.DrcKernelException(
            "DradeZa.Drc.Data.QuantumAQ.MvvmCstScheduleOneEntry<Id2sCstScheduleOneEntry>.GetVal (7):\r\nNot yet connected to a DRC instance, Type: DrcMvvmObsMap<String^, Id2sCstCompOneHeat^, MvvmCstCompOneHeat^>^  Member: Heats\r\n"); }
                      }
                    break;
                // 8: Property TitleScb(String^)
                case 8 :
                    if (m_Fields [8] == null)
                     {  _ = TitleScb;  }
                     else {
                    Id2sCstScheduleOneEntry origObj = m_DrcData;
                    if (origObj != null && !bClear)
                    {
                ((DataDirectAcces.DrcSimpleDataWrapper<string>)m_Fields[8]).m_LocalVal = origObj.TitleScb;
                    }
                    else {
             ((DataDirectAcces.DrcSimpleDataWrapper<string>)m_Fields [8]).m_LocalVal  = "";
                        }
                      }
                    break;
                // 9: Property TitlePrint(String^)
                case 9 :
                    if (m_Fields [9] == null)
                     {  _ = TitlePrint;  }
                     else {
                    Id2sCstScheduleOneEntry origObj = m_DrcData;
                    if (origObj != null && !bClear)
                    {
                ((DataDirectAcces.DrcSimpleDataWrapper<string>)m_Fields[9]).m_LocalVal = origObj.TitlePrint;
                    }
                    else {
             ((DataDirectAcces.DrcSimpleDataWrapper<string>)m_Fields [9]).m_LocalVal  = "";
                        }
                      }
                    break;
                // 10: Property Params(DrcMvvmObsMap<String^, Id2sCstString^, MvvmCstString^>^ )
                case 10 :
                    if (m_Fields [10] == null)
                     {  _ = Params;  }
                     else {
                    Id2sCstScheduleOneEntry origObj = m_DrcData;
                    // Same rule as case 7: Params is rebound when a data object is connected and
                    // throws otherwise, whatever the value of bClear.
                    if (origObj != null)
                    {
                        ((DataDirectAcces.DrcMvvmObsMap<string, Id2sCstString, MvvmCstString>)m_Fields [10]).m_DrcCollection = origObj.Params;
                    } else { throw new DataDirectAcces.DrcKernelException(
            "DradeZa.Drc.Data.QuantumAQ.MvvmCstScheduleOneEntry<Id2sCstScheduleOneEntry>.GetVal (10):\r\nNot yet connected to a DRC instance, Type: DrcMvvmObsMap<String^, Id2sCstString^, MvvmCstString^>^  Member: Params\r\n"); }
                      }
                    break;
                // Any index outside 0 to 10 throws, with the index passed along as the message
                // argument.
                default :  throw new DataDirectAcces.DrcKernelException(
                    "DradeZa.Drc.Data.QuantumAQ.MvvmCstScheduleOneEntry<Id2sCstScheduleOneEntry>.GetVal ({0}):\r\nInvalid property index !!!\r\n",
                    new object[] { iPropIndex });
            }
        }


        /// <summary>
        /// Writes the wrapper's local value at the given index back into the connected data object.
        /// m_DrcData and the wrapper in that slot are dereferenced without a null check, so the
        /// caller must connect a data object and create the slot before calling.
        /// </summary>
        void DataDirectAcces.IADrcMvvmInternUse.SetVal(int iPropIndex)
        {
            switch (iPropIndex)
            {
                // 0: Property  DateAndTime (System::DateTime)
                case 0 :
                // For example, if GetVal(0, false) loaded a date and the view then changed
                // m_LocalVal, this line assigns the edited date to the data object.
                m_DrcData.DateAndTime = ((DataDirectAcces.DrcSimpleDataWrapper<DateTime>)m_Fields[ 0]).m_LocalVal;
                    break;
                // 1: Property  RaceId (String^)
                case 1 :
                m_DrcData.RaceId = ((DataDirectAcces.DrcSimpleDataWrapper<string>)m_Fields[ 1]).m_LocalVal;
                    break;
                // 2: Property  SortId (int)
                case 2 :
                m_DrcData.SortId = ((DataDirectAcces.DrcSimpleDataWrapper<int>)m_Fields[ 2]).m_LocalVal;
                    break;
                // 3: Property  StyleId (int)
                case 3 :
                m_DrcData.StyleId = ((DataDirectAcces.DrcSimpleDataWrapper<int>)m_Fields[ 3]).m_LocalVal;
                    break;
                // 4: Property  CategoryId (int)
                case 4 :
                m_DrcData.CategoryId = ((DataDirectAcces.DrcSimpleDataWrapper<int>)m_Fields[ 4]).m_LocalVal;
                    break;
                // 5: Property  DistanceId (int)
                case 5 :
                m_DrcData.DistanceId = ((DataDirectAcces.DrcSimpleDataWrapper<int>)m_Fields[ 5]).m_LocalVal;
                    break;
                // 6: Property  RoundId (int)
                case 6 :
                m_DrcData.RoundId = ((DataDirectAcces.DrcSimpleDataWrapper<int>)m_Fields[ 6]).m_LocalVal;
                    break;
                // 7: Property  Heats (DrcMvvmObsMap<String^, Id2sCstCompOneHeat^, MvvmCstCompOneHeat^>^ )
                case 7 :
                    // Heats is bound to a collection reference, not held as a local value, so
                    // index 7 always throws here.
                    throw new DataDirectAcces.DrcKernelException(
            "DradeZa.Drc.Data.QuantumAQ.MvvmCstScheduleOneEntry<Id2sCstScheduleOneEntry>.SetVal (7):\r\nInvalid property Type: DrcMvvmObsMap<String^, Id2sCstCompOneHeat^, MvvmCstCompOneHeat^>^  Member: "
                        + "Heats"
                        + "\r\n");
                // 8: Property  TitleScb (String^)
                case 8 :
                m_DrcData.TitleScb = ((DataDirectAcces.DrcSimpleDataWrapper<string>)m_Fields[ 8]).m_LocalVal;
                    break;
                // 9: Property  TitlePrint (String^)
                case 9 :
                m_DrcData.TitlePrint = ((DataDirectAcces.DrcSimpleDataWrapper<string>)m_Fields[ 9]).m_LocalVal;
                    break;
                // 10: Property  Params (DrcMvvmObsMap<String^, Id2sCstString^, MvvmCstString^>^ )
                case 10 :
                    // Params is likewise a bound collection, so index 10 always throws.
                    throw new DataDirectAcces.DrcKernelException(
            "DradeZa.Drc.Data.QuantumAQ.MvvmCstScheduleOneEntry<Id2sCstScheduleOneEntry>.SetVal (10):\r\nInvalid property Type: DrcMvvmObsMap<String^, Id2sCstString^, MvvmCstString^>^  Member: "
                        + "Params"
                        + "\r\n");
                // Any index outside 0 to 10 throws, with the offending index passed as the message
                // argument.
                default :  throw new DataDirectAcces.DrcKernelException(
                    "DradeZa.Drc.Data.QuantumAQ.MvvmCstScheduleOneEntry<Id2sCstScheduleOneEntry>.SetVal ({0}):\r\nInvalid property index !!!\r\n",
                    new object[] { iPropIndex });
            }
        }


        /// <summary>
        /// Returns a new descriptor for the member at the index: its name, two numbers and a flag,
        /// all written literally per member. The flag is true for the string and map members and
        /// false for the date and integer members.
        /// </summary>
        DataDirectAcces.DrcMemberInfo DataDirectAcces.IADrcMvvmInternUse.
                                            GetMembInfo(int iPropIndex)
        {
            switch (iPropIndex)
            {
                // 0: Property  DateAndTime (System::DateTime)
                case 0 :
                    return new DataDirectAcces.DrcMemberInfo("DateAndTime", 8, 8, false);
                // 1: Property  RaceId (String^)
                case 1 :
                    return new DataDirectAcces.DrcMemberInfo("RaceId", 24, 2, true);
                // 2: Property  SortId (int)
                case 2 :
                    return new DataDirectAcces.DrcMemberInfo("SortId", 4, 4, false);
                // 3: Property  StyleId (int)
                case 3 :
                    return new DataDirectAcces.DrcMemberInfo("StyleId", 4, 4, false);
                // 4: Property  CategoryId (int)
                case 4 :
                    return new DataDirectAcces.DrcMemberInfo("CategoryId", 4, 4, false);
                // 5: Property  DistanceId (int)
                case 5 :
                    return new DataDirectAcces.DrcMemberInfo("DistanceId", 4, 4, false);
                // 6: Property  RoundId (int)
                case 6 :
                    return new DataDirectAcces.DrcMemberInfo("RoundId", 4, 4, false);
                // 7: Property  Heats (DrcMvvmObsMap<String^, Id2sCstCompOneHeat^, MvvmCstCompOneHeat^>^ )
                case 7 :
                    return new DataDirectAcces.DrcMemberInfo("Heats", 504, 504, true);
                // 8: Property  TitleScb (String^)
                case 8 :
                    return new DataDirectAcces.DrcMemberInfo("TitleScb", 24, 2, true);
                // 9: Property  TitlePrint (String^)
                case 9 :
                    return new DataDirectAcces.DrcMemberInfo("TitlePrint", 24, 2, true);
                // 10: Property  Params (DrcMvvmObsMap<String^, Id2sCstString^, MvvmCstString^>^ )
                case 10 :
                    return new DataDirectAcces.DrcMemberInfo("Params", 132, 132, true);
                // Any index outside 0 to 10 throws, in the same way as GetVal and SetVal.
                default :  throw new DataDirectAcces.DrcKernelException(
                    "DradeZa.Drc.Data.QuantumAQ.MvvmCstScheduleOneEntry<Id2sCstScheduleOneEntry>.GetMembInfo ({0}):\r\nInvalid property index !!!\r\n",
                    new object[] { iPropIndex });
            }
        }
    }
}
