/*
 * Wraps an Id2sCstRecordEntry data reference in a bindable object with ten member slots, numbered
 * 0 to 9 in m_Fields. Each public property creates its wrapper in its slot on first read. Simple
 * values get a DrcSimpleDataWrapper holding a local copy, and the two lap lists get a
 * DrcMvvmObsArray bound to the underlying collection. Through IADrcMvvmInternUse, GetVal copies a
 * member from m_DrcData into its wrapper or resets it, SetVal writes the local copy back, and
 * GetMembInfo describes the slot. The same index names the same member in all three methods and in
 * the getters, so adding a member needs a matching entry in each.
 */
using DradeZa.Drc.DataDirectAcces;
using System.Runtime.InteropServices;

#pragma warning disable 108


namespace DradeZa.Drc.Data.QuantumAQ
{

	/// <summary>
	/// <para>
	/// Non documented
	/// </para>
	/// </summary>
	public sealed class MvvmCstRecordEntry : ADrcMvvmObject<Id2sCstRecordEntry>, IADrcMvvmInternUse
	{
		/// <summary>
		/// The static constructor runs once, before the first instance or static member of this
		/// type is used, so CstDrcCategTools.Init has already been called when any entry is built.
		/// </summary>
		static MvvmCstRecordEntry()
		{
			CstDrcCategTools.Init();
		}
	
		/// <summary>
		/// <para>
		/// Default Constructor
		/// </para>
		/// </summary>
		public MvvmCstRecordEntry(Id2sCstRecordEntry DataRef, DrcBaseDataWrapper Parent, int propIndex) :
			base(DataRef, 10, Parent, propIndex)
		{
		}
	
		/// <summary>
		/// <para>
		/// Default Constructor
		/// </para>
		/// </summary>
		public MvvmCstRecordEntry(Id2sCstRecordEntry DataRef, DrcBaseDataWrapper Parent) :
			base(DataRef, 10, Parent, -1)
		{
		}
	
		/// <summary>
		/// <para>
		/// Default Constructor
		/// </para>
		/// </summary>
		public MvvmCstRecordEntry() : 
			base(null, 10, null, -1)
		{
		}
	
		/// <summary>
		/// <para>
		/// Non documented
		/// </para>
		/// <para>
		/// Fields Type: DrcSimpleDataWrapper<int^>^ 
		/// </para>
		/// </summary>
		public DrcSimpleDataWrapper<int> idLen {
			// The wrapper is built on first read with this object as owner, slot 0 and a third
			// argument of 0. Later reads return the same instance, because GetVal only updates its
			// m_LocalVal, so anything bound to it keeps seeing refreshed values.
			get {
				if (m_Fields[0] == null)
				{
					m_Fields[0] = new DrcSimpleDataWrapper<int>(this, 0, 0);
				}
				// The cast relies on slot 0 only ever holding a DrcSimpleDataWrapper<int>, which
				// is the only type this class stores there.
				return ((DrcSimpleDataWrapper<int>)(m_Fields[0]));
			}
		}
	
		/// <summary>
		/// <para>
		/// Non documented
		/// </para>
		/// <para>
		/// Fields Type: DrcSimpleDataWrapper<int^>^ 
		/// </para>
		/// </summary>
		public DrcSimpleDataWrapper<int> IdStyle {
			// Same lazy pattern as idLen, for slot 1.
			get {
				if (m_Fields[1] == null)
				{
					m_Fields[1] = new DrcSimpleDataWrapper<int>(this, 1, 0);
				}
				return ((DrcSimpleDataWrapper<int>)(m_Fields[1]));
			}
		}
	
		/// <summary>
		/// <para>
		/// Non documented
		/// </para>
		/// <para>
		/// Fields Type: DrcSimpleDataWrapper<int^>^ 
		/// </para>
		/// </summary>
		public DrcSimpleDataWrapper<int> idRec {
			// Same lazy pattern, for slot 2.
			get {
				if (m_Fields[2] == null)
				{
					m_Fields[2] = new DrcSimpleDataWrapper<int>(this, 2, 0);
				}
				return ((DrcSimpleDataWrapper<int>)(m_Fields[2]));
			}
		}
	
		/// <summary>
		/// <para>
		/// Non documented
		/// </para>
		/// <para>
		/// Fields Type: DrcSimpleDataWrapper<int^>^ 
		/// </para>
		/// </summary>
		public DrcSimpleDataWrapper<int> idCat {
			// Same lazy pattern, for slot 3.
			get {
				if (m_Fields[3] == null)
				{
					m_Fields[3] = new DrcSimpleDataWrapper<int>(this, 3, 0);
				}
				return ((DrcSimpleDataWrapper<int>)(m_Fields[3]));
			}
		}
	
		/// <summary>
		/// <para>
		/// Non documented
		/// </para>
		/// <para>
		/// Fields Type: DrcSimpleDataWrapper<StTime^>^ 
		/// </para>
		/// </summary>
		public DrcSimpleDataWrapper<StTime> Time {
			// Slot 4 holds an StTime wrapper, whose cleared value in GetVal is a parsed StTime
			// rather than 0.
			get {
				if (m_Fields[4] == null)
				{
					m_Fields[4] = new DrcSimpleDataWrapper<StTime>(this, 4, 0);
				}
				return ((DrcSimpleDataWrapper<StTime>)(m_Fields[4]));
			}
		}
	
		/// <summary>
		/// <para>
		/// Non documented
		/// </para>
		/// <para>
		/// Fields Type: DrcMvvmObsArray<Id2sCstRecordLapTime^, MvvmCstRecordLapTime^>^ 
		/// </para>
		/// </summary>
		public DrcMvvmObsArray<Id2sCstRecordLapTime, MvvmCstRecordLapTime> LapTimes {
			// Unlike the simple wrappers, this one is given the collection from m_DrcData when it
			// is created.
			get {
				if (m_Fields[5] == null)
				{
					var data = m_DrcData;
					if (data != null)
					{
						m_Fields[5] = new DrcMvvmObsArray<Id2sCstRecordLapTime, MvvmCstRecordLapTime>(data.LapTimes, this, 5);
					}
					else
					{
						// An unconnected object still gets a wrapper, with a null collection that
						// GetVal case 5 later rebinds once data is present.
						m_Fields[5] = new DrcMvvmObsArray<Id2sCstRecordLapTime, MvvmCstRecordLapTime>(null, this, 5);
					}
				}
				return ((DrcMvvmObsArray<Id2sCstRecordLapTime, MvvmCstRecordLapTime>)(m_Fields[5]));
			}
		}
	
		/// <summary>
		/// <para>
		/// Non documented
		/// </para>
		/// <para>
		/// Fields Type: DrcMvvmObsArray<Id2sCstRecordLapDistance^, MvvmCstRecordLapDistance^>^ 
		/// </para>
		/// </summary>
		public DrcMvvmObsArray<Id2sCstRecordLapDistance, MvvmCstRecordLapDistance> LapDistances {
			// Same pattern as LapTimes, for slot 6 and the distance list.
			get {
				if (m_Fields[6] == null)
				{
					var data = m_DrcData;
					if (data != null)
					{
						m_Fields[6] = new DrcMvvmObsArray<Id2sCstRecordLapDistance, MvvmCstRecordLapDistance>(data.LapDistances, this, 6);
					}
					else
					{
						m_Fields[6] = new DrcMvvmObsArray<Id2sCstRecordLapDistance, MvvmCstRecordLapDistance>(null, this, 6);
					}
				}
				return ((DrcMvvmObsArray<Id2sCstRecordLapDistance, MvvmCstRecordLapDistance>)(m_Fields[6]));
			}
		}
	
		/// <summary>
		/// <para>
		/// Non documented
		/// </para>
		/// <para>
		/// Fields Type: DrcSimpleDataWrapper<string^>^ 
		/// </para>
		/// </summary>
		public DrcSimpleDataWrapper<string> Name {
			// Slot 7 holds a string wrapper; GetVal clears it to an empty string, not null.
			get {
				if (m_Fields[7] == null)
				{
					m_Fields[7] = new DrcSimpleDataWrapper<string>(this, 7, 0);
				}
				return ((DrcSimpleDataWrapper<string>)(m_Fields[7]));
			}
		}
	
		/// <summary>
		/// <para>
		/// Non documented
		/// </para>
		/// <para>
		/// Fields Type: DrcSimpleDataWrapper<string^>^ 
		/// </para>
		/// </summary>
		public DrcSimpleDataWrapper<string> Place {
			// Slot 8 follows the same pattern as Name.
			get {
				if (m_Fields[8] == null)
				{
					m_Fields[8] = new DrcSimpleDataWrapper<string>(this, 8, 0);
				}
				return ((DrcSimpleDataWrapper<string>)(m_Fields[8]));
			}
		}
	
		/// <summary>
		/// <para>
		/// Non documented
		/// </para>
		/// <para>
		/// Fields Type: DrcSimpleDataWrapper<DateTime^>^ 
		/// </para>
		/// </summary>
		public DrcSimpleDataWrapper<System.DateTime> Date {
			// Slot 9 holds a DateTime wrapper, cleared in GetVal to a parsed fixed date.
			get {
				if (m_Fields[9] == null)
				{
					m_Fields[9] = new DrcSimpleDataWrapper<System.DateTime>(this, 9, 0);
				}
				return ((DrcSimpleDataWrapper<System.DateTime>)(m_Fields[9]));
			}
		}
	
		/// <summary>
		/// <para>
		/// Internal use (Refresh the values of the properties)
		/// </para>
		/// </summary>
		void IADrcMvvmInternUse.GetVal(int iPropIndex, [MarshalAs(UnmanagedType.U1)] bool bClear)
		{
			// iPropIndex selects a member slot. If the slot is still empty, reading the property
			// creates the wrapper and this call copies no value. Otherwise the member is copied
			// from m_DrcData into m_LocalVal, or a type default is stored when there is no data or
			// bClear is true. For example, GetVal(2, true) on a connected entry sets idRec's local
			// value to 0 without reading the data.
			switch (iPropIndex)
			{
				case     0:
						if (m_Fields[0] == null)
						{
							// The discarded local exists only to make the getter run and fill the
							// slot.
							var t = idLen;
						}
						else
						{
							var data = m_DrcData;
							// Clearing takes priority over existing data, so bClear gives the same
							// result as an unconnected object.
							if ((data != null) && (!bClear))
							{
								((DrcSimpleDataWrapper<int>)(m_Fields[0])).m_LocalVal = data.idLen;
							}
							else
							{
								((DrcSimpleDataWrapper<int>)(m_Fields[0])).m_LocalVal = 0;
							}
						}
						break;
				case     1:
						if (m_Fields[1] == null)
						{
							var t = IdStyle;
						}
						else
						{
							var data = m_DrcData;
							if ((data != null) && (!bClear))
							{
								((DrcSimpleDataWrapper<int>)(m_Fields[1])).m_LocalVal = data.IdStyle;
							}
							else
							{
								((DrcSimpleDataWrapper<int>)(m_Fields[1])).m_LocalVal = 0;
							}
						}
						break;
				case     2:
						if (m_Fields[2] == null)
						{
							var t = idRec;
						}
						else
						{
							var data = m_DrcData;
							if ((data != null) && (!bClear))
							{
								((DrcSimpleDataWrapper<int>)(m_Fields[2])).m_LocalVal = data.idRec;
							}
							else
							{
								((DrcSimpleDataWrapper<int>)(m_Fields[2])).m_LocalVal = 0;
							}
						}
						break;
				case     3:
						if (m_Fields[3] == null)
						{
							var t = idCat;
						}
						else
						{
							var data = m_DrcData;
							if ((data != null) && (!bClear))
							{
								((DrcSimpleDataWrapper<int>)(m_Fields[3])).m_LocalVal = data.idCat;
							}
							else
							{
								((DrcSimpleDataWrapper<int>)(m_Fields[3])).m_LocalVal = 0;
							}
						}
						break;
				// For Time, the cleared default is the StTime parsed from a zero string padded
				// with spaces.
				case     4:
						if (m_Fields[4] == null)
						{
							var t = Time;
						}
						else
						{
							var data = m_DrcData;
							if ((data != null) && (!bClear))
							{
								((DrcSimpleDataWrapper<StTime>)(m_Fields[4])).m_LocalVal = data.Time;
							}
							else
							{
								((DrcSimpleDataWrapper<StTime>)(m_Fields[4])).m_LocalVal = StTime.Parse("        0.000m");
							}
						}
						break;
				// The list members ignore bClear. The wrapper's m_DrcCollection is rebound to the
				// current data's list, and an unconnected object throws instead of being reset.
				// Only the first call, which creates the wrapper through the getter, accepts
				// missing data.
				case     5:
						if (m_Fields[5] == null)
						{
							var t = LapTimes;
						}
						else
						{
							var data = m_DrcData;
							if (data != null)
							{
								((DrcMvvmObsArray<Id2sCstRecordLapTime, MvvmCstRecordLapTime>)(m_Fields[5])).m_DrcCollection = data.LapTimes;
							}
							else
							{
								throw new DrcKernelException("DradeZa.Drc.Data.QuantumAQ.MvvmCstRecordEntry<Id2sCstRecordEntry>.GetVal (5):\r\nNot yet connected to a DRC instance, Type: DrcMvvmObsArray<Id2sCstRecordLapTime^, MvvmCstRecordLapTime^>^  Member: LapTimes\r\n");
							}
						}
						break;
				// Same rebinding rule as case 5, for the distance list.
				case     6:
						if (m_Fields[6] == null)
						{
							var t = LapDistances;
						}
						else
						{
							var data = m_DrcData;
							if (data != null)
							{
								((DrcMvvmObsArray<Id2sCstRecordLapDistance, MvvmCstRecordLapDistance>)(m_Fields[6])).m_DrcCollection = data.LapDistances;
							}
							else
							{
								throw new DrcKernelException("DradeZa.Drc.Data.QuantumAQ.MvvmCstRecordEntry<Id2sCstRecordEntry>.GetVal (6):\r\nNot yet connected to a DRC instance, Type: DrcMvvmObsArray<Id2sCstRecordLapDistance^, MvvmCstRecordLapDistance^>^  Member: LapDistances\r\n");
							}
						}
						break;
				// Strings reset to an empty string so bound values never become null through this
				// path.
				case     7:
						if (m_Fields[7] == null)
						{
							var t = Name;
						}
						else
						{
							var data = m_DrcData;
							if ((data != null) && (!bClear))
							{
								((DrcSimpleDataWrapper<string>)(m_Fields[7])).m_LocalVal = data.Name;
							}
							else
							{
								((DrcSimpleDataWrapper<string>)(m_Fields[7])).m_LocalVal = "";
							}
						}
						break;
				case     8:
						if (m_Fields[8] == null)
						{
							var t = Place;
						}
						else
						{
							var data = m_DrcData;
							if ((data != null) && (!bClear))
							{
								((DrcSimpleDataWrapper<string>)(m_Fields[8])).m_LocalVal = data.Place;
							}
							else
							{
								((DrcSimpleDataWrapper<string>)(m_Fields[8])).m_LocalVal = "";
							}
						}
						break;
				case     9:
						if (m_Fields[9] == null)
						{
							var t = Date;
						}
						else
						{
							var data = m_DrcData;
							if ((data != null) && (!bClear))
							{
								var val = data.Date;
								((DrcSimpleDataWrapper<System.DateTime>)(m_Fields[9])).m_LocalVal = val;
							}
							else
							{
								// The literal is in day.month.year order and is parsed with the
								// fr-CH culture so that order is read as intended. This gives 1
								// January of year 1 at midnight.
								var val = System.DateTime.Parse("01.01.0001  00:00:00.000", new System.Globalization.CultureInfo("fr-CH"));
								((DrcSimpleDataWrapper<System.DateTime>)(m_Fields[9])).m_LocalVal = val;
							}
						}
						break;
				default:
					// Any index outside 0 to 9 is rejected, and the index is passed as a format
					// argument for the message.
					var Rtab = new object[] {iPropIndex};
					throw new DrcKernelException("DradeZa.Drc.Data.QuantumAQ.MvvmCstRecordEntry<Id2sCstRecordEntry>.GetVal ({0}):\r\nInvalid property index !!!\r\n", Rtab);
			}
		}
		
		/// <summary>
		/// <para>
		/// Internal use (Update the values of the properties)
		/// </para>
		/// </summary>
		void IADrcMvvmInternUse.SetVal(int iPropIndex)
		{
			// Reverses GetVal by writing the wrapper's local value into m_DrcData for the selected
			// member. It reads m_DrcData and the slot directly, so both are expected to be set
			// beforehand, as after a GetVal on a connected object.
			switch (iPropIndex)
			{
				case     0:
						m_DrcData.idLen = ((DrcSimpleDataWrapper<int>)(m_Fields[0])).m_LocalVal;
						break;
				case     1:
						m_DrcData.IdStyle = ((DrcSimpleDataWrapper<int>)(m_Fields[1])).m_LocalVal;
						break;
				case     2:
						m_DrcData.idRec = ((DrcSimpleDataWrapper<int>)(m_Fields[2])).m_LocalVal;
						break;
				case     3:
						m_DrcData.idCat = ((DrcSimpleDataWrapper<int>)(m_Fields[3])).m_LocalVal;
						break;
				case     4:
						m_DrcData.Time = ((DrcSimpleDataWrapper<StTime>)(m_Fields[4])).m_LocalVal;
						break;
				// The lap lists cannot be assigned as whole values. Indices 5 and 6 always throw,
				// so list contents are not written back through this method.
				case     5:
						throw new DrcKernelException("DradeZa.Drc.Data.QuantumAQ.MvvmCstRecordEntry<Id2sCstRecordEntry>.SetVal (5):\r\nInvalid property Type: DrcMvvmObsArray<Id2sCstRecordLapTime^, MvvmCstRecordLapTime^>^  Member: LapTimes\r\n");
				case     6:
						throw new DrcKernelException("DradeZa.Drc.Data.QuantumAQ.MvvmCstRecordEntry<Id2sCstRecordEntry>.SetVal (6):\r\nInvalid property Type: DrcMvvmObsArray<Id2sCstRecordLapDistance^, MvvmCstRecordLapDistance^>^  Member: LapDistances\r\n");
				case     7:
						m_DrcData.Name = ((DrcSimpleDataWrapper<string>)(m_Fields[7])).m_LocalVal;
						break;
				case     8:
						m_DrcData.Place = ((DrcSimpleDataWrapper<string>)(m_Fields[8])).m_LocalVal;
						break;
				case     9:
						m_DrcData.Date = ((DrcSimpleDataWrapper<System.DateTime>)(m_Fields[9])).m_LocalVal;
						break;
				default:
					var Rtab = new object[] {iPropIndex};
					throw new DrcKernelException("DradeZa.Drc.Data.QuantumAQ.MvvmCstRecordEntry<Id2sCstRecordEntry>.SetVal ({0}):\r\nInvalid property index !!!\r\n", Rtab);
			}
		}
		
		/// <summary>
		/// <para>
		/// Internal use (Get information of the property)
		/// </para>
		/// </summary>
		DrcMemberInfo IADrcMvvmInternUse.GetMembInfo(int iPropIndex)
	{
		// Returns a fixed descriptor for each index: the member name, two integers and a flag. The
		// flag is true for both lists and both strings, and false for the ints, Time and Date.
		// Entries here must stay in the same index order as GetVal and SetVal.
		switch (iPropIndex)
		{
			case 0:
				return new DrcMemberInfo(@"idLen", 4, 4, false);				
			case 1:
				return new DrcMemberInfo(@"IdStyle", 4, 4, false);				
			case 2:
				return new DrcMemberInfo(@"idRec", 4, 4, false);				
			case 3:
				return new DrcMemberInfo(@"idCat", 4, 4, false);				
			case 4:
				return new DrcMemberInfo(@"Time", 8, 8, false);				
			case 5:
				return new DrcMemberInfo(@"LapTimes", 8, 8, true);				
			case 6:
				return new DrcMemberInfo(@"LapDistances", 4, 4, true);				
			case 7:
				return new DrcMemberInfo(@"Name", 24, 2, true);				
			case 8:
				return new DrcMemberInfo(@"Place", 24, 2, true);				
			case 9:
				return new DrcMemberInfo(@"Date", 8, 8, false);				
		// An unknown index throws in the same way as in GetVal and SetVal, so the three methods
		// reject the same set of indices.
		default:
			var tab = new object[] {iPropIndex};
			throw new DrcKernelException("DradeZa.Drc.Data.QuantumAQ.MvvmCstRecordEntry<Id2sCstRecordEntry>.GetMembInfo ({0}):\r\nInvalid property index !!!\r\n", tab);
		}
	}
}
}
