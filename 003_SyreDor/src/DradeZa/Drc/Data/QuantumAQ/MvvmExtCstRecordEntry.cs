/*
 * Wraps a record entry object held in Data and adds view-model members around it. Wrapped values
 * and the editable-object calls are passed straight to Data. Extra custom data wrappers are kept
 * in a per-instance list and in a static keyed dictionary, and the OnSave, OnCancel and OnClear
 * hooks walk both. String properties translate the stored ids to and from the lookup tables and
 * parameters of the current meet globals context. Lap list extensions are created on first access
 * and cached on the underlying arrays.
 */
using System;
using System.Windows;
using System.Collections.ObjectModel;


using SyreDor;

using DradeZa.Drc;

using SyreDor.ExtensionMethod;
using System.Xml.Serialization;
using DradeZa.Drc.DataDirectAcces;


using System.Windows.Controls;
using System.Collections.Generic;
using SyreDor.DataAccess;
using System.Collections.Concurrent;
using System.Linq;

namespace DradeZa.Drc.Data.QuantumAQ
{
//===============================================================================

	public sealed class MvvmExtCstRecordEntry : IMvvmPartialExtInterface, IDrcEditableObject, System.ComponentModel.INotifyPropertyChanged, IDisposable
	{

		//===============================================================================
		// CUSTOM DATAWRAPPER FUNCTIONALITIES FOR COMINFO 20 DATAWRAPPERS
		private List<DrcBaseDataWrapper> m_CustomsDW = null;

		/// <summary>
		/// Static, so one dictionary serves every instance of this class. It is created on the
		/// first keyed AddCustomDW call. OnSave, OnCancel and OnClear on any instance process all
		/// of its entries, including those registered through other instances.
		/// </summary>
		static ConcurrentDictionary<string, DrcBaseDataWrapper> m_SharedCustomsDW = null;

		/// <summary>
		/// Without staticKey, a new wrapper is appended to this instance's list, and OnCopyTo
		/// relies on that append order. With a key, the wrapper already stored under it is returned
		/// and initialValue and defaultValue are ignored. The cast then throws InvalidCastException
		/// if the key was first registered with a different FieldT.
		/// </summary>
		internal CustomDataWrapper<FieldT> AddCustomDW<FieldT>(FieldT initialValue = default(FieldT), FieldT defaultValue = default(FieldT), string staticKey = null)
		{
			CustomDataWrapper<FieldT> toReturn;
			if (staticKey == null)
			{
				if (m_CustomsDW == null)
				{
					m_CustomsDW = new List<DrcBaseDataWrapper>();
				}

				toReturn = new CustomDataWrapper<FieldT>(initialValue, defaultValue);
				m_CustomsDW.Add(toReturn);
			}
			else
			{
				if (m_SharedCustomsDW == null)
				{
					m_SharedCustomsDW = new ConcurrentDictionary<string, DrcBaseDataWrapper>();
				}

				DrcBaseDataWrapper result;
				if (!m_SharedCustomsDW.TryGetValue(staticKey, out result))
				{
					toReturn = new CustomDataWrapper<FieldT>(initialValue, defaultValue);
					m_SharedCustomsDW.TryAdd(staticKey, toReturn);
				}
				else
				{
					toReturn = (CustomDataWrapper<FieldT>)result;
				}

			}

			return toReturn;
		}


		/// <summary>
		/// Same keyed and unkeyed rules as the overload above, but the wrapper is built from
		/// linkedEnumStorage instead of an initial value.
		/// </summary>
		internal CustomDataWrapper<FieldT> AddCustomDW<FieldT>(
		 DrcBaseDataWrapper linkedEnumStorage,
		  FieldT defaultValue = default(FieldT),
		  string staticKey = null)
		{
			CustomDataWrapper<FieldT> toReturn;
			if (staticKey == null)
			{
				if (m_CustomsDW == null)
				{
					m_CustomsDW = new List<DrcBaseDataWrapper>();
				}

				toReturn = new CustomDataWrapper<FieldT>(linkedEnumStorage, defaultValue);
				m_CustomsDW.Add(toReturn);
			}
			else
			{
				if (m_SharedCustomsDW == null)
				{
					m_SharedCustomsDW = new ConcurrentDictionary<string, DrcBaseDataWrapper>();
				}

				DrcBaseDataWrapper result;
				if (!m_SharedCustomsDW.TryGetValue(staticKey, out result))
				{
					toReturn = new CustomDataWrapper<FieldT>(linkedEnumStorage, defaultValue);
					m_SharedCustomsDW.TryAdd(staticKey, toReturn);
				}
				else
				{
					toReturn = (CustomDataWrapper<FieldT>)result;
				}

			}

			return toReturn;
		}



		/// <summary>
		/// Every forwarding member below dereferences Data, so it must be set, which only the
		/// internal constructor does.
		/// </summary>
		public MvvmCstRecordEntry Data { get; private set; }
		public object Parent { get; private set; }

		//===============================================================================

		private void ConstructExt()
		{
			// IsBroken is not added to m_CustomsDW, so the OnSave, OnCancel, OnClear and OnCopyTo
			// loops never touch it.
			IsBroken = new CustomDataWrapper<bool>();
		}


		private MvvmExtCstRecordEntry()
		{

		}

		/// <summary>
		/// Stores data and parent first, then runs ConstructExt so IsBroken exists before any
		/// caller reads it.
		/// </summary>
		internal MvvmExtCstRecordEntry(MvvmCstRecordEntry data, object parent)
		{
			Data = data;
			Parent = parent;
			ConstructExt();
		}



		// Access to the mvvm wrapped properties:
		public DrcSimpleDataWrapper<int> idLen { get { return Data.idLen; } }

		public DrcSimpleDataWrapper<int> IdStyle { get { return Data.IdStyle; } }

		public DrcSimpleDataWrapper<int> idRec { get { return Data.idRec; } }

		public DrcSimpleDataWrapper<int> idCat { get { return Data.idCat; } }

		public DrcSimpleDataWrapper<StTime> Time { get { return Data.Time; } }

		/// <summary>
		/// The extension is stored on the underlying array's m_PartialExt, so every later read
		/// returns the same object instead of a new one. If m_PartialExt already holds another
		/// type, the as cast returns null.
		/// </summary>
		public MvvmExtCstRecordLapTimeObsArray LapTimes
		{
			get
			{
				DrcMvvmObsArray<Id2sCstRecordLapTime, MvvmCstRecordLapTime> member = Data.LapTimes;
				if (member.m_PartialExt == null)
				{
					member.m_PartialExt = new MvvmExtCstRecordLapTimeObsArray(member, this);
				}
				return member.m_PartialExt as MvvmExtCstRecordLapTimeObsArray;
			}
		}

		/// <summary>
		/// Same lazy creation and caching on the array as LapTimes, for the distance list.
		/// </summary>
		public MvvmExtCstRecordLapDistanceObsArray LapDistances
		{
			get
			{
				DrcMvvmObsArray<Id2sCstRecordLapDistance, MvvmCstRecordLapDistance> member = Data.LapDistances;
				if (member.m_PartialExt == null)
				{
					member.m_PartialExt = new MvvmExtCstRecordLapDistanceObsArray(member, this);
				}
				return member.m_PartialExt as MvvmExtCstRecordLapDistanceObsArray;
			}
		}

		public DrcSimpleDataWrapper<string> Name { get { return Data.Name; } }

		public DrcSimpleDataWrapper<string> Place { get { return Data.Place; } }

		public DrcSimpleDataWrapper<DateTime> Date { get { return Data.Date; } }



		//===============================================================================
		//===============================================================================
		//===============================================================================
		#region IMvvmPartialExtInterface implementation
		//===============================================================================

		private void SaveExt()
		{
		}

		private void SavedExt()
		{
		}

		private void CommitExt()
		{
		}

		private void CancelExt()
		{
		}

		private void ClearExt()
		{
		}

		private void CopyToExt(MvvmExtCstRecordEntry destination)
		{
		}
		#endregion
		//===============================================================================
		#region IMvvmPartialExtInterface implementation
		//===============================================================================

		/// <summary>
		/// Call the Save() method on each nodes.
		/// </summary>
		public void OnSave()
		{
			// Saves this instance's wrappers, then the shared ones, both with Default flags,
			// before the SaveExt hook runs.
			if (m_CustomsDW != null)
			{
				foreach (DrcBaseDataWrapper valueToSave in m_CustomsDW)
				{
					valueToSave.Save(DrcCommitFlags.Default);
				}
			}

			if (m_SharedCustomsDW != null)
			{
				foreach (DrcBaseDataWrapper valueToSave in m_SharedCustomsDW.Values)
				{
					valueToSave.Save(DrcCommitFlags.Default);
				}
			}

			SaveExt();
		}

		public void OnSaved()
		{
			SavedExt();
		}

		public void OnCommit()
		{
			CommitExt();
		}

		/// <summary>
		/// Call the Cancel() method on each nodes.
		/// </summary>
		public void OnCancel()
		{
			// Cancels the per-instance wrappers, then the shared ones, then runs CancelExt.
			if (m_CustomsDW != null)
			{
				foreach (DrcBaseDataWrapper valueToSave in m_CustomsDW)
				{
					valueToSave.Cancel();
				}
			}

			if (m_SharedCustomsDW != null)
			{
				foreach (DrcBaseDataWrapper valueToSave in m_SharedCustomsDW.Values)
				{
					valueToSave.Cancel();
				}
			}

			CancelExt();
		}

		/// <summary>
		/// Call the Clear() method on each child records.
		/// </summary>
		public void OnClear()
		{
			// Clears the per-instance wrappers, then the shared ones, then runs ClearExt.
			if (m_CustomsDW != null)
			{
				foreach (DrcBaseDataWrapper valueToSave in m_CustomsDW)
				{
					valueToSave.Clear();
				}
			}

			if (m_SharedCustomsDW != null)
			{
				foreach (DrcBaseDataWrapper valueToSave in m_SharedCustomsDW.Values)
				{
					valueToSave.Clear();
				}
			}

			ClearExt();
		}

		/// <summary>
		/// Call the DrcBaseDataWrapper.CopyTo(...) method on each child records.
		/// </summary>
		/// <param name="dest"></param>
		public void OnCopyTo(IMvvmPartialExtInterface dest)
		{
			// Only a destination of this same type is handled; any other destination makes the
			// call do nothing.
			MvvmExtCstRecordEntry castDest = dest as MvvmExtCstRecordEntry;

			if (castDest != null)
			{
				// Wrappers are paired by index, so copying happens only when both lists exist and
				// hold the same count. For example, with 2 wrappers here and 3 in the destination,
				// nothing is copied. Shared wrappers are not copied because both instances already
				// see the same objects.
				if (m_CustomsDW != null && castDest.m_CustomsDW != null && m_CustomsDW.Count == castDest.m_CustomsDW.Count)
				{
					for (int i = 0; i < m_CustomsDW.Count; i++)
					{
						m_CustomsDW[i].CopyTo(castDest.m_CustomsDW[i]);
					}
				}
				CopyToExt((MvvmExtCstRecordEntry)dest);
			}
		}

		/// <summary>
		/// Available only for MVVM Object sub-level records.
		/// </summary>
		public void OnRemove()
		{

		}

		public void OnDispose()
		{
		}


		#endregion
		//===============================================================================
		#region INotifyPropertyChanged Members

		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// The event is raised only when it has subscribers. NeedsNotifyPropertyChange exposes the
		/// same check so callers can avoid building the args.
		/// </summary>
		public void OnNotifyPropertyChange(System.ComponentModel.PropertyChangedEventArgs args)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, args);
			}
		}

		public bool NeedsNotifyPropertyChange { get { return PropertyChanged != null; } }

		#endregion
		//===============================================================================
		#region INotifyCollectionChanged Members

		public void OnNotifyCollectionChange(System.Collections.Specialized.NotifyCollectionChangedEventArgs args)
		{
		}

		public void OnCollectionChange()
		{
		}

		#endregion
		//===============================================================================
		#region IMvvmPartialExtInterface implementation
		//===============================================================================

		/// <summary>
		/// Access to the DrcObjectInfo structure.
		/// </summary>
		public IMvvmObjectInfo ObjectInfo { get { return Data.ObjectInfo; } }

		/// <summary>
		/// Invoked by the ObservableCollection when a member object is created.
		/// </summary>
		/// <param name="objectInfo"></param>
		public void OnCreateItem(IMvvmObjectInfo objectInfo)
		{
		}

		/// <summary>
		/// Access to the current version of the implementation of the IMvvmPartialInterface.
		/// </summary>
		public int ExtVersion { get { return 5; } }

		#endregion
		//===============================================================================
		#region IDrcEditableObject Members

		/// <param name="useLocalValue">If true, the committed value is overwritten by the local value. If false, the local value is overwritten with the committed value. </param>
		public void Cancel(bool useLocalValue = true)
		{
			// Like the other members of this region, passes straight to Data. The custom wrappers
			// held here are handled only through the On methods above.
			Data.Cancel(useLocalValue);
		}

		public bool IsDirty
		{
			get
			{
				return Data.IsDirty;
			}
			set
			{
				Data.IsDirty = value;
			}
		}

		public bool IsDrcNotificationActive
		{
			get
			{
				return Data.IsDrcNotificationActive;
			}
			set
			{
				Data.IsDrcNotificationActive = value;
			}
		}

		public string MemberName
		{
			get { return Data.MemberName; }
		}

		/// <summary>
		/// Makes the member data local only
		/// </summary>
		public bool IsLocal
		{
			get { return Data.IsLocal; }
		}

		public bool IsMvvmNotificationActive
		{
			get
			{
				return Data.IsMvvmNotificationActive;
			}
			set
			{
				Data.IsMvvmNotificationActive = value;
			}
		}

		public bool IsNotValidIfMaxVal
		{
			get
			{
				return Data.IsNotValidIfMaxVal;
			}
			set
			{
				Data.IsNotValidIfMaxVal = value;
			}
		}

		public bool IsNotValidIfMinVal
		{
			get
			{
				return Data.IsNotValidIfMinVal;
			}
			set
			{
				Data.IsNotValidIfMinVal = value;
			}
		}

		public bool IsReadOnly
		{
			get
			{
				return Data.IsReadOnly;
			}
			set
			{
				Data.IsReadOnly = value;
			}
		}


		public void Parse(string s, StPrecision stTimePrecision = StPrecision.AutomaticPrecision)
		{
			Data.Parse(s, stTimePrecision);
		}

		/// <param name="autoCommit">Default DrcCommitFlags.Checked</param>
		public void Save(DrcCommitFlags autoCommit = DrcCommitFlags.Checked)
		{
			Data.Save(autoCommit);
		}

		public void SaveAsXml(string csFullPath)
		{
			Data.SaveAsXml(csFullPath);
		}

		public void Commit(DrcCommitFlags flags = DrcCommitFlags.Mvvm)
		{
			Data.Commit(flags);
		}

		public void SetDrcDataMode(DrcDataMode? dataMode, bool? enableMvvmNotification = null, bool? enableDrcNotification = null, bool? enableAutomaticCommit = null)
		{
			Data.SetDrcDataMode(dataMode, enableMvvmNotification, enableDrcNotification, enableAutomaticCommit);
		}

		public string ToString(string format, IFormatProvider formatProvider)
		{
			return Data.ToString(format, formatProvider);
		}

		public bool TryParse(string s, StPrecision stTimePrecision = StPrecision.AutomaticPrecision)
		{
			return Data.TryParse(s, stTimePrecision);
		}

		public void CopyTo(MvvmExtCstRecordEntry destination)
		{
			// Copies only Data into destination.Data, and destination must not be null.
			Data.CopyTo(destination.Data);
		}

		public void Clear()
		{
			Data.Clear();
		}

		public void ResetData()
		{
			Data.ResetData();
		}

		public void ResetUI()
		{
			Data.ResetUI();
		}

		public ADrcContext DataContext
		{
			get
			{
				return Data.DataContext;
			}
			set
			{
				Data.DataContext = value;
			}
		}

		public void Dispose()
		{
			Data.Dispose();
		}
		#endregion


		//=================================================================================

		public enum RecordsParams
		{
			/// <summary>
			/// Each name is turned into a string with ToString() and used as a parameter key, so
			/// renaming a member changes which stored parameter is read.
			/// </summary>
			REC_Rec1Text,
			REC_Rec2Text,
			REC_Rec3Text,
			REC_AutomaticallyUpdateRecords,
		}

		public static string Rec1Text
		{
			// Returns "R1" when the parameter is absent. The setter stores the value and then
			// saves that one parameter immediately.
			get { return DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.GetParameter(RecordsParams.REC_Rec1Text.ToString(), "R1"); }
			set
			{
				DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.SetParameter(RecordsParams.REC_Rec1Text.ToString(), value);
				DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.Params[RecordsParams.REC_Rec1Text.ToString()].Save();
			}
		}

		public static string Rec2Text
		{
			// Same pattern as Rec1Text, with "R2" as the fallback.
			get { return DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.GetParameter(RecordsParams.REC_Rec2Text.ToString(), "R2"); }
			set
			{
				DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.SetParameter(RecordsParams.REC_Rec2Text.ToString(), value);
				DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.Params[RecordsParams.REC_Rec2Text.ToString()].Save();
			}
		}

		public static string Rec3Text
		{
			// Same pattern as Rec1Text, with "R3" as the fallback.
			get { return DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.GetParameter(RecordsParams.REC_Rec3Text.ToString(), "R3"); }
			set
			{
				DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.SetParameter(RecordsParams.REC_Rec3Text.ToString(), value);
				DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.Params[RecordsParams.REC_Rec3Text.ToString()].Save();
			}
		}

		public static bool AutomaticallyUpdateRecords
		{
			get { return DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.GetParameter(RecordsParams.REC_AutomaticallyUpdateRecords.ToString(), false); }
			// Stores the bool as its string form and, unlike the three text setters, does not call
			// Save on the parameter. The getter returns false when the parameter is absent.
			set { DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.SetParameter(RecordsParams.REC_AutomaticallyUpdateRecords.ToString(), value.ToString()); }  // for serialization reasons
		}

		public CustomDataWrapper<bool> IsBroken { get; set; }


		public string RecordTimeAndText
		{
			get
			{
				// Produces the label from Type, a space and the trimmed formatted time, so idRec 1
				// with default labels gives "R2 " followed by the time. The setter feeds the whole
				// string to FormatMyTimeString on the current Time value and never parses the
				// label back.
				return String.Format("{0} {1}", Type, Time.Value.AQFormated().Trim());
			}
			set
			{
				Time.Value = Time.Value.FormatMyTimeString(value);
			}
		}

		public string RecordTime//F0 Zeit
		{
			get
			{
				return Time.Value.AQFormated();
			}
			set
			{
				// Same time parsing as RecordTimeAndText; the getter returns the formatted time
				// without trimming.
				Time.Value = Time.Value.FormatMyTimeString(value);
			}
		}

		public string Distance //F3
		{
			get
			{
				// idLen is cast to ulong and looked up as a key; when it is missing the getter
				// returns "unknown" instead of throwing.
				if (DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.Distances.ContainsKey((ulong)idLen.Value))
				{
					return DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.Distances[(ulong)idLen.Value].DistanceStr.Value;
				}
				return "unknown";
			}
			set
			{
				// Takes the first entry whose DistanceStr equals value and stores its BinKey cast
				// to int. When nothing matches, FirstOrDefault yields the element type's default
				// before BinKey is read.
				ulong key = DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.Distances.FirstOrDefault(p => p.DistanceStr.Value == value).ObjectInfo.BinKey;
				idLen.Value = (int)key;
			}
		}

		public string Style //F1
		{
			get
			{
				if (DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.Styles.ContainsKey((ulong)IdStyle.Value))
				{
					// Same lookup pattern as Distance, using IdStyle and the Styles table.
					return DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.Styles[(ulong)IdStyle.Value].Style.Value;
				}
				return "unknown";
			}
			set
			{
				ulong key = DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.Styles.FirstOrDefault(p => p.Style.Value == value).ObjectInfo.BinKey;
				IdStyle.Value = (int)key;
			}
		}

		public string Category  // F2
		{
			get
			{
				if (DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.Categories.ContainsKey((ulong)idCat.Value))
				{
					// Same lookup pattern as Distance, using idCat and the Categories table.
					return DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.Categories[(ulong)idCat.Value].Category.Value;
				}
				return "unknown";
			}
			set
			{
				ulong key = DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.Categories.FirstOrDefault(p => p.Category.Value == value).ObjectInfo.BinKey;
				idCat.Value = (int)key;
			}
		}

        public string Type //F9
        {
            get
            {
                // Maps idRec 0, 1 and 2 to the three configurable labels; any other value gives
                // "??".
                if (idRec.Value == 0)
                {
                    return Rec1Text;
                }
                if (idRec.Value == 1)
                {
                    return Rec2Text;
                }
                if (idRec.Value == 2)
                {
                    return Rec3Text;
                }
                return "??";
            }

            set
            {
                // Compares value with the current labels in order, so if two labels are equal the
                // first one wins. For example, with labels R1, R2 and R3, setting "R3" stores 2,
                // and any unmatched text such as "X" falls through to 0.
                if (value == Rec1Text)
                {
                    idRec.Value = 0;
                    return;
                }
                if (value == Rec2Text)
                {
                    idRec.Value = 1;
                    return;
                }
                if (value == Rec3Text)
                {
                    idRec.Value = 2;
                    return;
                }
                idRec.Value = 0;
            }
        }




        public string SplitAsString //F8
        {
            get
            {
                // Pairs LapDistances[i] with LapTimes[i] for as many entries as there are
                // distances, writing "<distance> <time>; " for each and leaving the trailing
                // separator in place. LapTimes must be at least as long as LapDistances.
                string result = "";
                for (int i = 0; i < LapDistances.Count; i++)
                {
                    MvvmExtCstRecordLapDistance dist = LapDistances[i];
                    MvvmExtCstRecordLapTime time = LapTimes[i];
                    result += dist.LapDistance.Value.ToString() + " " + time.LapTime.Value.AQFormated();
                    result += "; ";
                }
                return result;
            }

            set
            {
                try
                {
                    // Both notification kinds are switched off while the lists are rebuilt one
                    // element at a time. If parsing throws, the catch switches them back on before
                    // rethrowing.
                    IsDrcNotificationActive = false;
                    // Both lists are emptied before parsing, so a setter that throws midway leaves
                    // only the laps added so far.
                    IsMvvmNotificationActive = false;
                    LapDistances.Clear();
                    LapTimes.Clear();

                    // Spaces and semicolons both separate tokens, and empty tokens are dropped.
                    // For example, "50 31.2; 100 1:05.4; " becomes [50, 31.2, 100, 1:05.4]. A time
                    // string must therefore contain no spaces.
                    var splitted = value.Split(new char[] { ' ', ';' }, StringSplitOptions.RemoveEmptyEntries)
						.ToList();

					// Tokens are consumed two at a time, so an odd final token is ignored.
					while (splitted.Count>1)
					{
						string strDist = splitted.ElementAt(0);
						string strTime = splitted.ElementAt(1);

						splitted.RemoveRange(0, 2);

						var dist = 0;
						// A distance that does not parse leaves dist at 0, and the lap is still
						// added.
						Int32.TryParse(strDist, out dist);

						// Each time starts from Hundredth precision before the token is parsed
						// into it.
						var time = new StTime(StPrecision.Hundredth);
						time = time.FormatMyTimeString(strTime);

						// Add() appends an empty element, which is then filled through the last
						// index of each list.
						LapDistances.Add();
						LapDistances[LapDistances.Count - 1].LapDistance.Value = dist;
						LapTimes.Add();
						LapTimes[LapTimes.Count-1].LapTime.Value = time;

					}

					IsDrcNotificationActive = true;
					IsMvvmNotificationActive = true;

					// ResetUI runs only after notifications are back on, so the rebuilt lists
					// reach the UI at once.
					ResetUI();
				}
				catch (Exception)
				{
					IsDrcNotificationActive = true;
					IsMvvmNotificationActive = true;
					throw;
				}
			}
		}

		/// <summary>
		/// Returns null for a null race. Otherwise it joins distance, style, record id and category
		/// with dashes, so ids 3, 1, 0 and 7 give "3-1-0-7".
		/// </summary>
		public static string KeyFromRace(MvvmExtCstScheduleOneEntry race, int recId)
		{
			return race == null
				? null
				: race.DistanceId + "-" + race.StyleId + "-" + recId + "-" + race.CategoryId;
		}
	}
}
