/*
 * Bridges the timing program and an external system that exchanges text files named splash_*.txt
 * in the folder set by Param.FilesPath. Outgoing requests (heat status, start-list name requests,
 * heat results) are queued as LSTSplashWrite objects and written one at a time by
 * WriteNextSplashWrite. A write that has a waitable element puts the reader into Waiting, and no
 * further file goes out until the reader leaves that state. A FileSystemWatcher reacts to the
 * folder: a changed read file is parsed, and a deleted write file triggers the next queued write.
 * Both reactions are marshalled to the WPF dispatcher, and a mutex guards the queue and the reader
 * state.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using SyreDor.Class;
using SyreDor.DataAccess;
using SyreDor.Interfaces;
using DradeZa.Drc.Data.QuantumAQ;
using BaseView = DradeZa.Quantum.UILib.BaseView;

namespace SyreDor.IOs
{
	internal class IODH_Splash : IO_Base, IDHImport, IDHExport, IODashBoard
	{
		#region NoParamDelegate
		/// <summary>
		/// Parameterless signature used to post ReadSplashFile and WriteNextSplashWrite to the WPF
		/// dispatcher from the watcher's event thread.
		/// </summary>
		public delegate void NoParamDelegate();
		#endregion
		#region Param

		public enum PRM
		{
			FilesPath,
			SessionMask
		}


		#endregion
		#region Static members
		#endregion
		#region Private Members

		/// <summary>
		/// Cached race context; filled lazily by the RaceContext property unless a caller sets it
		/// first.
		/// </summary>
		private RaceContext m_RaceContext;

		/// <summary>
		/// Set by StopImportProcess and checked between heats in ImportCompetitionInternal so that
		/// a meet-wide import can be abandoned part way.
		/// </summary>
		private bool m_StopImportProcessHasBeenSet;

		/// <summary>
		/// Created lazily by GetSplashRead; its State decides whether WriteNextSplashWrite may send
		/// the next file.
		/// </summary>
		private LSTSplashRead m_SplashRead;
		/// <summary>
		/// FIFO queue of pending writes; index 0 is sent next. Reach it through SplashWriteList,
		/// which creates it on first use.
		/// </summary>
		private List<LSTSplashWrite> m_SplashWriteList;

		/// <summary>
		/// The write whose reply is still awaited. RestoreAndResendLast puts it back at the head of
		/// the queue; it is cleared when a non-waitable write goes out.
		/// </summary>
		public LSTSplashWrite m_LastSplashWriteThatHasBeenSent;

		#endregion

		#region Public members

		/// <summary>
		/// Divisor for the percentage in ProgressOneStep; set by ProgressInit.
		/// </summary>
		private int MaxProgressValue { get; set; }

		private SyreDor.IOsParams.IODH_SplashParams m_params;

		/// <summary>
		/// Lazily creating accessor, so callers never see a null queue even before the first write.
		/// </summary>
		private List<LSTSplashWrite> SplashWriteList
		{
			get { return m_SplashWriteList ?? (m_SplashWriteList = new List<LSTSplashWrite>()); }
		}

		/// <summary>
		/// Current step counter; ProgressOneStep increments it or sets it directly.
		/// </summary>
		private int CurrentProgressStep { get; set; }
		/// <summary>
		/// Collects import messages; GetExceptionArray hands them out once and empties the list.
		/// </summary>
		public List<Exception> ExceptionList { get { return m_ExceptionList; } set { m_ExceptionList = value; } }

		#endregion
		#region Private members

		private List<Exception> m_ExceptionList = new List<Exception>();

		/// <summary>
		/// Guards the write queue, the reader state and m_LastSplashWriteThatHasBeenSent.
		/// AddOneSplashWrite holds it while calling WriteNextSplashWrite, which takes it again; a
		/// Mutex is re-entrant for the thread that owns it, so this nested call does not block.
		/// </summary>
		private readonly Mutex m_mutex = new Mutex();

		/// <summary>
		/// Started and stopped by RegisterSplashReadWatcher; it lives as long as this object.
		/// </summary>
		private readonly FileSystemWatcher m_SplashFileWatcher = new FileSystemWatcher();

		#endregion

		#region Constructor/Destructor

		/// <summary>
		/// Forces Parent.LinkOn to 1 and builds the dashboard wrappers from the parent's settings.
		/// SendCommand routes menu clicks to OnSendCommand.
		/// </summary>
		public IODH_Splash(object parent)
			: base(parent)
		{
			SendCommand = new DradeZa.Wpf.Framework.Commanding.StCommand { ExecuteDelegate = o => OnSendCommand(o) };

			Progress = new DradeZa.Drc.DataDirectAcces.CustomDataWrapper<int> { Value = 0 };

			Parent.LinkOn.Value = 1;
			Enabled = new DradeZa.Drc.DataDirectAcces.CustomDataWrapper<int> { Value = Parent.LinkOn.Value };
			Name = new DradeZa.Drc.DataDirectAcces.CustomDataWrapper<string> { Value = Parent.Name.Value };
			IsIOActive = new DradeZa.Drc.DataDirectAcces.CustomDataWrapper<bool> { Value = Parent.ActivateAtStartup.Value == 1 };
			Progressing = new DradeZa.Drc.DataDirectAcces.CustomDataWrapper<bool> { Value = false };
			IsConnected = new DradeZa.Drc.DataDirectAcces.CustomDataWrapper<int> { Value = 0 };
			IsBidirectional = new DradeZa.Drc.DataDirectAcces.CustomDataWrapper<bool> { Value = true };
		}

		/// <summary>
		/// Falls back to the race context of the DRCAccessRace singleton on first read. A value
		/// assigned through the setter replaces it, for example in tests.
		/// </summary>
		public RaceContext RaceContext
		{
			get
			{
				return m_RaceContext ??
					   (m_RaceContext = SyreDor.DataAccess.DRCAccessRace.Instance.RaceContext);
			}
			set { m_RaceContext = value; }
		}


		#endregion

		#region Public Methods

		/// <summary>
		/// Exposes the parameter object to the base class; assignments are ignored, so the
		/// parameters always come from Param.
		/// </summary>
		public override object MyParamsObject
		{
			get { return Param; }
			set { }
		}

		/// <summary>
		/// Built once from Parent on first access; FilesPath supplies the exchange folder.
		/// </summary>
		public SyreDor.IOsParams.IODH_SplashParams Param
		{
			get { return m_params ?? (m_params = new SyreDor.IOsParams.IODH_SplashParams(Parent)); }
		}

		/// <summary>
		/// Routes incoming IO data by type. Payloads that are not IOData, running-time data (whose
		/// handler is empty) and any other types cause no action.
		/// </summary>
		public override void OnIOData(long cmd, long state, object objIOData, object param2)
		{
			var IOData = objIOData as IOData;
			if (IOData == null)
				return;
			switch (IOData.Type)
			{
				case IODType.Command:
					OnDHCommand(IOData);
					break;
				case IODType.RunningTime:
					OnRTStatus(IOData);
					break;
				case IODType.RaceEvent:
					OnRaceEvent(IOData);
					break;
				default:
					break;
			}
		}
		protected void OnRTStatus(IOData iodata)
		{

		}

		/// <summary>
		/// Turns three race events into a one-element status write carrying READY, START or
		/// OFFICIAL for the event's heat. Events without a heat, and all other subtypes, queue
		/// nothing. Errors, including a failed cast, are logged and not rethrown.
		/// </summary>
		protected void OnRaceEvent(IOData iodata)
		{
			try
			{
				switch ((IODSRaceEvent)iodata.Subtype)
				{
					case IODSRaceEvent.WaitingForStart:
						{
							if (iodata.Heat == null)
								break;
							var sw = new LSTSplashWrite();
							var ow = new SplashOneWriteElem(SplashOneWriteElem.ElemType.Status, iodata.Heat, "READY");
							sw.AddOneElem(ow);
							AddOneSplashWrite(sw);
						}
						break;
					case IODSRaceEvent.StartPulseReceived:
						{
							if (iodata.Heat == null)
								break;
							var sw = new LSTSplashWrite();
							var ow = new SplashOneWriteElem(SplashOneWriteElem.ElemType.Status, iodata.Heat, "START");
							sw.AddOneElem(ow);
							AddOneSplashWrite(sw);
						}
						break;
					case IODSRaceEvent.Official:
						{
							if (iodata.Heat == null)
								break;
							var sw = new LSTSplashWrite();
							var ow = new SplashOneWriteElem(SplashOneWriteElem.ElemType.Status, iodata.Heat, "OFFICIAL");
							sw.AddOneElem(ow);
							AddOneSplashWrite(sw);
						}
						break;
				}

			}
			catch (Exception ex)
			{
				BaseView.Misc.LogException(this.GetType().Name, MethodBase.GetCurrentMethod().Name, 0, ex.Message, EventLogEntryType.Error);
			}
		}

		/// <summary>
		/// Copies the command subtype into IOState; a failed cast is logged and IOState keeps its
		/// previous value.
		/// </summary>
		protected void OnDHCommand(IOData iodata)
		{
			try
			{
				IOState = (IODSCommand)iodata.Subtype;
			}
			catch (Exception ex)
			{
				BaseView.Misc.LogException(GetType().Name, MethodBase.GetCurrentMethod().Name, 0, ex.Message, EventLogEntryType.Error);
			}
		}

		/// <summary>
		/// Timer callback: shows the link as disconnected and drops every queued write, while the
		/// write awaiting a reply stays in m_LastSplashWriteThatHasBeenSent.
		/// </summary>
		public void TPCheck(long cmd, long par, object data, object sender)
		{
			IsConnected.Value = 0;
			SplashWriteList.Clear();
			AQDebugAccess.Instance.DebugMessage(DebugCategory.TimerAt, "**** TIMERAT : " + GetType() + " " + MethodBase.GetCurrentMethod().Name);
		}

		#region IO interface

		#region IO_Base implementation

		/// <summary>
		/// The file cleanup runs both on activation and on deactivation, before the debug category
		/// is switched.
		/// </summary>
		public override void SetActive(bool on)
		{
			IsIOActive.Value = on;
			// Delete existing splash read and write files that we have created earlier in this directory
			GetSplashRead().DeleteFile(DetermineDHPath());
			if (on)
			{
				//because we don't use IOState.Initializing in this class
				AQDebugAccess.Instance.EnableCategory(DebugCategory.DH, Param.SpyEnable);
			}
		}


		/// <summary>
		/// Resets the dashboard values to the parent's settings and clears progress; LinkOn is
		/// forced to 1 again, as in the constructor.
		/// </summary>
		public override void UpdateValues()
		{

			ContextMenu = CreateContextMenu();

			Progress.Value = 0;
			Parent.LinkOn.Value = 1;
			Enabled.Value = Parent.LinkOn.Value;
			Name.Value = Parent.Name.Value;
			IsIOActive.Value = Parent.ActivateAtStartup.Value == 1;
			Progressing.Value = false;
		}

		/// <summary>
		/// Made idempotent through m_MyDrcMessageList. A second register, or an unregister while
		/// not registered, returns at once, which also keeps the watcher handlers from being
		/// attached twice.
		/// </summary>
		public override void RegisterMyDrcMessages(bool fRegister)
		{
			if (fRegister && m_MyDrcMessageList != null)
				return;
			if (!fRegister && m_MyDrcMessageList == null)
				return;
			base.RegisterMyDrcMessages(fRegister);
			RegisterSplashReadWatcher(fRegister);
			// Nulling the list after unregistering allows a later register call to pass the first
			// guard again.
			if (!fRegister)
				m_MyDrcMessageList = null;
		}

		/// <summary>
		/// Registering starts the watcher on the exchange folder for splash_*.txt names and write
		/// changes; unregistering detaches the handlers and stops events.
		/// </summary>
		private void RegisterSplashReadWatcher(bool fRegister)
		{
			if (fRegister)
			{
				// Determine where the splash files are and start the watcher in the directory
				string dhpath = DetermineDHPath();
				// With no folder configured the watcher is never started and no file exchange
				// happens.
				if (dhpath == "") return;
				try
				{
					// The Path setter throws ArgumentException for a folder that does not exist;
					// that case is logged and the watcher stays off.
					m_SplashFileWatcher.Path = dhpath;
				}
				catch (ArgumentException ex)
				{
					BaseView.Misc.LogException(GetType().Name, MethodBase.GetCurrentMethod().Name, 0, ex.Message, EventLogEntryType.Error);
					return;
				}
				m_SplashFileWatcher.NotifyFilter = NotifyFilters.FileName | NotifyFilters.LastWrite;
				m_SplashFileWatcher.Filter = "splash_*.txt";
				m_SplashFileWatcher.Changed += OnSplashFileChanged;
				m_SplashFileWatcher.Created += OnSplashFileChanged;
				m_SplashFileWatcher.Deleted += OnSplashFileChanged;
				m_SplashFileWatcher.EnableRaisingEvents = true;
			}
			// Unsubscribe handlers and stop watchers when not fRegister
			else
			{
				m_SplashFileWatcher.Changed -= OnSplashFileChanged;
				m_SplashFileWatcher.Created -= OnSplashFileChanged;
				m_SplashFileWatcher.Deleted -= OnSplashFileChanged;
				m_SplashFileWatcher.EnableRaisingEvents = false;
			}
		}

		/// <summary>
		/// Splash file has changed: read the file and do the job
		/// </summary>
		private void OnSplashFileChanged(object sender, FileSystemEventArgs e)
		{
			// Runs on a watcher thread, so the work is posted to the UI dispatcher at ContextIdle.
			// Only a Changed read file starts a read, and only a Deleted write file starts the
			// next write, taken as a sign that the other side has consumed it.
			if (e.Name == LSTSplashRead.GetFileName(""))
			{
				if (e.ChangeType == WatcherChangeTypes.Changed)
					System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle,
						new NoParamDelegate(ReadSplashFile));
			}
			else if (e.Name == LSTSplashWrite.GetFileName("") && e.ChangeType == WatcherChangeTypes.Deleted)
			{
				System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle,
					new NoParamDelegate(WriteNextSplashWrite));
			}
		}

		/// <summary>
		/// Lazily creates the single reader, passing this instance so the reader can call back into
		/// it.
		/// </summary>
		private LSTSplashRead GetSplashRead()
		{
			return m_SplashRead ?? (m_SplashRead = new LSTSplashRead(this));
		}

		/// <summary>
		/// Re-entry guard for ReadSplashFile. Reads run on the dispatcher thread, where message
		/// pumping during a read could start a nested call.
		/// </summary>
		private bool fCurrentlyReading;

		/// <summary>
		/// A nested call while a read is in progress returns at once instead of reading the same
		/// file twice.
		/// </summary>
		private void ReadSplashFile()
		{
			if (fCurrentlyReading)
				return;
			fCurrentlyReading = true;
			GetSplashRead().ReadFile(DetermineDHPath(), false);
			fCurrentlyReading = false;

		}

		/// <summary>
		/// Pushes the write that was awaiting a reply back to the front of the queue and sets the
		/// reader to Idle, so that the WriteNextSplashWrite call after the lock is allowed to send
		/// it again.
		/// </summary>
		public void RestoreAndResendLast()
		{
			try
			{
				m_mutex.WaitOne(1000);
				if (m_LastSplashWriteThatHasBeenSent != null)
				{
					SplashWriteList.Insert(0, m_LastSplashWriteThatHasBeenSent);
					m_LastSplashWriteThatHasBeenSent = null;
					GetSplashRead().State = LSTSplashRead.StateEnum.Idle;
				}
			}
			finally
			{
				m_mutex.ReleaseMutex();
			}

			// Call Write next splash write
			WriteNextSplashWrite();
		}

		/// <summary>
		/// Sends at most one queued write per call, and nothing while the reader is Waiting. After
		/// a waitable write, the next send happens only after the reader changes state and
		/// something calls this method again, such as a deleted write file, a new queued write or
		/// RestoreAndResendLast.
		/// </summary>
		private void WriteNextSplashWrite()
		{
			try
			{
				m_mutex.WaitOne(1000);
				// Example: with two writes queued and the reader Idle, the first is written; if it
				// is waitable, the reader becomes Waiting and the second stays queued.
				if (SplashWriteList.Any() && GetSplashRead().State != LSTSplashRead.StateEnum.Waiting)
				{
					var lstsw = SplashWriteList.ElementAt(0);
					SplashWriteList.RemoveAt(0);

					lstsw.WriteFile(DetermineDHPath());
					// Only waitable writes are remembered, so RestoreAndResendLast has something
					// to resend only while a reply is awaited.
					if (lstsw.HasWaitableElement)
					{
						GetSplashRead().State = LSTSplashRead.StateEnum.Waiting;
						m_LastSplashWriteThatHasBeenSent = lstsw;
					}
					else
					{
						m_LastSplashWriteThatHasBeenSent = null;
					}
				}
			}
			finally
			{
				m_mutex.ReleaseMutex();
			}
		}

		/// <summary>
		/// The exchange folder is simply the configured FilesPath; an empty value disables the
		/// watcher.
		/// </summary>
		private string DetermineDHPath()
		{
			return Param.FilesPath;
		}

		#endregion

		#region IDHImport implementation

		public bool ImportCompetitionInternal(DHImportOption op, string raceAndRoundId, string heatId)
		{
			// - we compute next start : entries get ativated and come in race context
			// - we need to ensure that WHOLE start list has been taken off by this method: 
			//	(we are in a close loop: cdoe is not dynamic, not open: so all in one shot)
			// - so we must reset m_SplashWriteList

			m_StopImportProcessHasBeenSet = false;
			// Cleared so that only messages from this run are left for GetExceptionArray.
			ExceptionList.Clear();
			if (op == DHImportOption.ImportOneMeetAndStartList)
			{
				// Reads the singleton context directly rather than the overridable RaceContext
				// property.
				var ctx = DataAccess.DRCAccessRace.Instance.RaceContext;
				ExceptionList.Add(new Exception("Importing..."));
				SplashWriteList.Clear();
				foreach (var sch in ctx.ScheduleEntries)
				{
					foreach (var heat in sch.Heats)
					{
						// Checked before each heat, so a stop request leaves the heats already
						// queued but returns false.
						if (m_StopImportProcessHasBeenSet)
							return false;
						ImportStartList(DHImportOption.ImportOneHeat, sch.RaceAndRoundID, heat.HeatId.Value);
					}
				}
			}
			// Each ImportStartList call clears ExceptionList, including the "Importing..." entry,
			// so for a meet import the result is true only when at least one heat was processed.
			// Options other than ImportOneMeetAndStartList do nothing and return true.
			if (!ExceptionList.Any())
				return true;
			return false;
		}

		/// <summary>
		/// Queues one AskNames request for a heat, a race or the whole meet, and starts progress
		/// with 999 steps. It returns true in every case, including an unknown heat, for which
		/// nothing is queued.
		/// </summary>
		private bool ImportStartListInternal(DHImportOption op, string raceAndRoundId, string heatId)
		{
			// fill m_SplashWriteList
			if (op == DHImportOption.ImportOneHeat)
			{
				var heat = RaceContext.GetOneHeat(raceAndRoundId, heatId);
				if (heat != null)
				{
					var lstsw = new LSTSplashWrite();
					var ow = new SplashOneWriteElem(SplashOneWriteElem.ElemType.AskNames, heat);
					lstsw.AddOneElem(ow);
					AddOneSplashWrite(lstsw);
					ProgressInit(999);
				}
			}
			else
				if (op == DHImportOption.ImportOneRace)
				{
					// GetOneRace's result is passed on without a null check, so an empty or
					// unknown race id goes straight into the element.
					var sch = RaceContext.GetOneRace(raceAndRoundId);
					var lstsw = new LSTSplashWrite();
					var ow = new SplashOneWriteElem(SplashOneWriteElem.ElemType.AskNames, sch);
					lstsw.AddOneElem(ow);
					AddOneSplashWrite(lstsw);
					ProgressInit(999);
				}
				else
					if (op == DHImportOption.ImportOneMeetCurrentTimes)
					{
						// A null target asks for the names of the whole meet.
						var lstsw = new LSTSplashWrite();
						var ow = new SplashOneWriteElem(SplashOneWriteElem.ElemType.AskNames, null);
						lstsw.AddOneElem(ow);
						AddOneSplashWrite(lstsw);
						ProgressInit(999);
					}
			return true;
		}

		/// <summary>
		/// With the default -1 the step advances by one; any other value sets it directly. Example:
		/// a maximum of 999 and step 333 give 100*333/999 = 33 percent. Reaching the maximum
		/// exactly ends progress. It does nothing when progress is not active.
		/// </summary>
		public void ProgressOneStep(int newVal = -1)
		{
			if (Progressing.Value)
			{
				if (newVal != -1)
				{
					CurrentProgressStep = newVal;
				}
				else
				{
					CurrentProgressStep++;
				}
				Progress.Value = (100 * CurrentProgressStep) / MaxProgressValue;
				if (CurrentProgressStep == MaxProgressValue)
				{
					Progressing.Value = false;
				}
				// Pumps pending UI messages so the progress value can be redrawn during long work
				// on the dispatcher thread.
				App.DoEvents();
			}
		}

		/// <summary>
		/// Starts a progress run at step zero; a maximum of zero shows 0 percent without dividing.
		/// </summary>
		public void ProgressInit(int MaxValue)
		{
			CurrentProgressStep = 0;
			MaxProgressValue = MaxValue;
			Progressing.Value = true;
			if (MaxValue == 0)
			{
				Progress.Value = 0;
				return;
			}
			Progress.Value = 100 * CurrentProgressStep / MaxProgressValue;
		}

		/// <summary>
		/// Appends to the tail of the queue and tries to send at once; the write goes out only if
		/// the reader is not Waiting.
		/// </summary>
		public void AddOneSplashWrite(LSTSplashWrite sw)
		{
			try
			{
				m_mutex.WaitOne(1000);
				SplashWriteList.Add(sw);
				WriteNextSplashWrite();
			}
			finally
			{
				m_mutex.ReleaseMutex();
			}
		}
		#endregion
		#region IIO implementation

		/// <summary>
		/// Reflects the startup setting only, not the runtime IsIOActive value.
		/// </summary>
		public bool IsActive()
		{
			return Parent.ActivateAtStartup.Value == 1;
		}

		#endregion

		#region IDHImport implementation
		/// <summary>
		/// Whole competitions are not imported through this interface; only start lists are.
		/// </summary>
		public bool CanImportCompetitions()
		{
			return false;
		}

		public bool CanImportStartList()
		{
			return true;
		}

		public bool CanStopImportProcess()
		{
			return true;
		}

		public bool ImportCompetition(DHImportOption op, string raceAndRoundId, string heatId)
		{
			return ImportCompetitionInternal(op, raceAndRoundId, heatId);
		}

		/// <summary>
		/// The overload taking view-model objects is not supported and returns false without
		/// queueing.
		/// </summary>
		public bool ImportStartList(DHImportOption op, MvvmExtCstScheduleOneEntry ev, MvvmExtCstCompOneHeat ht)
		{
			return false;
		}

		/// <summary>
		/// Clears earlier messages before queueing, which is why ImportCompetitionInternal loses
		/// its "Importing..." marker.
		/// </summary>
		public bool ImportStartList(DHImportOption op, string raceAndRoundId, string heatId)
		{
			ExceptionList.Clear();
			return ImportStartListInternal(op, raceAndRoundId, heatId);
		}

		/// <summary>
		/// Returns and empties the list, so each message is reported once.
		/// </summary>
		public Exception[] GetExceptionArray()
		{
			var exceptArray = ExceptionList.ToArray();
			ExceptionList.Clear();
			return exceptArray;
		}
		#endregion

		#region 	IDHExport implementation

		public bool CanExportHeat()
		{
			return true;
		}

		public bool StopExportProcess { get; set; }

		/// <summary>
		/// Drops every queued write and sets the reader to Aborted. Since Aborted is not Waiting,
		/// later writes can be sent again. The return value is always true.
		/// </summary>
		public bool StopImportProcess()
		{
			m_StopImportProcessHasBeenSet = true;
			SplashWriteList.Clear();
			GetSplashRead().State = LSTSplashRead.StateEnum.Aborted;
			Progressing.Value = false;
			return m_StopImportProcessHasBeenSet;
		}

		/// <summary>
		/// Builds one semicolon-separated result line: the header, lap, lane, a quoted contact
		/// code, rank, time and a quoted blank terminator. It returns an empty string for a null
		/// pulse, which callers use to skip that line.
		/// </summary>
		private string ConstructOneLine(MvvmExtCstCompOneHeat heat, string header, int lap, int rank, MvvmExtCstPoolEventsOnePulse pulse)
		{
			if (pulse == null)
				return "";

			pulse.CallUpdateNetTime();
			pulse.UpdatePartialMembers(heat, heat.MyPoolConfig);
			GlobalsContext ctxg = DataAccess.DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx;
			string str = header;
			//Lap
			str += lap.ToString(CultureInfo.InvariantCulture) + ";";
			//Lane
			str += pulse.Lane.Value.ToString(CultureInfo.InvariantCulture) + ";";
			//Timing
			var li = heat.LapsInfo.GetLapInfo(lap);
			// Lap 0 describes the start: Platform or Invalid give R, Start gives S, anything else
			// a quoted blank.
			if (lap == 0)
			{
				if (pulse.ContactType.Value == Contact.Platform || pulse.ContactType.Value == Contact.Invalid)
					str += "\"R\";";  //Running
				else if (pulse.ContactType.Value == Contact.Start)
					str += "\"S\";";  // Start
				else
					str += "\" \";";
			}
			else
			{

				// For later laps, a touch on the finish lap gives A and any other touch gives I;
				// platform, B1, B2 and B3 contacts map to D, B1, B2 and B3.
				switch (pulse.ContactType.Value)
				{
					case Contact.TouchPad:
						if (li.IsFinish)
							str += "\"A\";";	// Arrival
						else
							str += "\"I\";";	//Intermediate
						break;
					case Contact.Platform:
						str += "\"D\";";    // Departure
						break;
					case Contact.B1:
						str += "\"B1\";";
						break;
					case Contact.B2:
						str += "\"B2\";";
						break;
					case Contact.B3:
						str += "\"B3\";";
						break;

					default:
						str += "\" \";";
						break;
				}
			}
			//Rank
			str += rank + ";";
			//TimeInTenthOfSec
			long t = pulse.NetTime.Value.Round(DradeZa.Drc.StRoundMode.ToNearestEvenIfEqual, ctxg.GetRoundPrecisionEnum()).Time;
			// all will be human readable
			switch (pulse.NetTime.Value.Precision)
			{
				// The rounded time is scaled by integer division according to the pulse's own
				// precision; for example, a Hundredth value of 6543 becomes 654. Other precisions
				// are written unchanged.
				case DradeZa.Drc.StPrecision.Hundredth:
					t /= 10;
					break;
				case DradeZa.Drc.StPrecision.Thousandth:
					t /= 1000;
					break;
			}
			str += t.ToString(CultureInfo.InvariantCulture) + ";";
			//EndOfLine
			str += "\" \"";
			return str;
		}

		/// <summary>
		/// Appends result lines for the start pulse and for every lane and lap to the given write.
		/// The return value marks how far it got: 0 only on a successful path is impossible, since
		/// it is 10 once the try block starts and 100 once any lane is visited, including when an
		/// exception is logged partway.
		/// </summary>
		public int FillListToAdd(MvvmExtCstCompOneHeat heat, LSTSplashWrite sw)
		{
			int i = 0;
			// The race id, round id and heat id header is built outside the try block, so a heat
			// without a race parent throws to the caller.
			string str = heat.GetRaceParent().RaceId.Value + ";" + heat.GetRaceParent().RoundId.Value.ToString(CultureInfo.InvariantCulture) + ";" + heat.HeatId.Value + ";";
			try
			{
				i = 10;
				heat.MyTimingEvent.RefreshStartTime();
				MvvmExtCstPoolEventsOnePulse startPulse = heat.MyTimingEvent.GetPulse(heat.MyTimingEvent.StartSeqId);
				// The start pulse must be fetched before the timing event reference is cleared
				// here; the lines after this no longer use it.
				heat.MyTimingEvent = null;	// to save bandwidth
				string strStart;
				if (startPulse != null)
				{
					strStart = ConstructOneLine(heat, str, 0, 0, startPulse);
					if (strStart.Length > 0)
					{
						sw.AddOneElem(new SplashOneWriteElem(SplashOneWriteElem.ElemType.SendResultElem, strStart));
					}
				}
				foreach (var lr in heat.LaneResults)
				{
					i = 100;
					foreach (var lpp in lr.Laps)
					{
						// Relay laps also get a line for the platform takeover pulse. Every line
						// is given rank 0.
						if (heat.LapsInfo.GetLapInfo(lpp.Lap.Value).IsRelay)
						{
							var platformPulse = lpp.PlatformTimePulse;
							strStart = ConstructOneLine(heat, str, lpp.Lap.Value, 0, platformPulse);
							if (strStart.Length > 0)
							{
								sw.AddOneElem(new SplashOneWriteElem(SplashOneWriteElem.ElemType.SendResultElem, strStart));
							}
						}
						// Lap 0 has no touch or split lines; the start line written above covers
						// it.
						if (lpp.Lap.Value > 0)
						{
							strStart = ConstructOneLine(heat, str, lpp.Lap.Value, 0, lpp.OfficialTimePulse);
							if (strStart.Length > 0)
							{
								sw.AddOneElem(new SplashOneWriteElem(SplashOneWriteElem.ElemType.SendResultElem, strStart));
							}
							strStart = ConstructOneLine(heat, str, lpp.Lap.Value, 0, lpp.B1Pulse);
							if (strStart.Length > 0)
							{
								sw.AddOneElem(new SplashOneWriteElem(SplashOneWriteElem.ElemType.SendResultElem, strStart));
							}
							strStart = ConstructOneLine(heat, str, lpp.Lap.Value, 0, lpp.B2Pulse);
							if (strStart.Length > 0)
							{
								sw.AddOneElem(new SplashOneWriteElem(SplashOneWriteElem.ElemType.SendResultElem, strStart));
							}
							strStart = ConstructOneLine(heat, str, lpp.Lap.Value, 0, lpp.B3Pulse);
							if (strStart.Length > 0)
							{
								sw.AddOneElem(new SplashOneWriteElem(SplashOneWriteElem.ElemType.SendResultElem, strStart));
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				BaseView.Misc.LogException(this.GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, ex.Message, EventLogEntryType.Error);
			}
			return i;
		}

		/// <summary>
		/// Accepts an empty or null target, a "*" wildcard or this class's own name. When no heat
		/// object is passed, the heat is looked up from the option's race and heat ids.
		/// </summary>
		public bool Export(SyreDor.ViewModels.DHExportOption op, DradeZa.Drc.Data.QuantumAQ.MvvmExtCstCompOneHeat heat)
		{

			// Accepts an empty or null target, a "*" wildcard, or this class's own name. Any other
			// target returns false without queueing.
			if ((string.IsNullOrEmpty(op.m_TargetType) || op.m_TargetType == "*" || op.m_TargetType == GetType().Name))
			{
				if (heat == null)
				{
					heat = RaceContext.GetOneHeat(op.m_RaceAndRoundId, op.m_HeatId);
				}
				if (heat == null)
					return false;
				try
				{
					LSTSplashWrite sw = new LSTSplashWrite();
					SplashOneWriteElem ow = new SplashOneWriteElem(SplashOneWriteElem.ElemType.SendResultElemXML, heat);
					// A null result from FillInfo means there is nothing to send for this heat,
					// and a not-found marker is queued instead of start, data and end elements.
					var filteredHeat = ow.FillInfo(false);
					if (filteredHeat != null)
					{
						{
							sw.AddOneElem(new SplashOneWriteElem(SplashOneWriteElem.ElemType.SendResultStart, null));
							sw.AddOneElem(ow);
							sw.AddOneElem(new SplashOneWriteElem(SplashOneWriteElem.ElemType.SendResultEnd, null));
						}
					}
					else 
					{ // doesn't exits the result must be emptein the splash 
						sw.AddOneElem(new SplashOneWriteElem(SplashOneWriteElem.ElemType.SendResultNotFound, null));
					}
					// Unlike AddOneSplashWrite, this path appends without taking the mutex first;
					// WriteNextSplashWrite still locks while it sends.
					SplashWriteList.Add(sw);
					WriteNextSplashWrite();
				}
				catch (Exception ex)
				{
					BaseView.Misc.LogException(this.GetType().Name, MethodBase.GetCurrentMethod().Name, 0, ex.Message, EventLogEntryType.Error);
				}
				// True once the target matched and a heat was found, even when an exception was
				// logged while building the write.
				return true;
			}
			return false;
		}

		#endregion


		#endregion

		#endregion

		#region IODashBoard implementation
		/// <summary>
		/// Rebuilt on every read so it follows the current schedule and progress state; assignments
		/// are ignored.
		/// </summary>
		public ObservableCollection<DradeZa.Wpf.Framework.UI.WPFMenuItem> ContextMenu
		{
			get { return CreateContextMenu(); }
			set { }
		}
		
		public DradeZa.Drc.DataDirectAcces.CustomDataWrapper<int> Enabled { get; set; }

		public DradeZa.Drc.DataDirectAcces.CustomDataWrapper<bool> IsIOActive { get; set; }

		public DradeZa.Drc.DataDirectAcces.CustomDataWrapper<int> IsConnected { get; set; }

		public DradeZa.Drc.DataDirectAcces.CustomDataWrapper<bool> IsBidirectional { get; set; }

		public DradeZa.Drc.DataDirectAcces.CustomDataWrapper<int> Progress { get; set; }

		public DradeZa.Drc.DataDirectAcces.CustomDataWrapper<string> Name { get; set; }
		
		public DradeZa.Drc.DataDirectAcces.CustomDataWrapper<bool> Progressing { get; set; }

		/// <summary>
		/// With an empty schedule only the meet import entry is offered. Otherwise it offers
		/// refresh entries for the selected heat, the selected race and the whole meet, plus a stop
		/// entry while progress is active.
		/// </summary>
		public ObservableCollection<DradeZa.Wpf.Framework.UI.WPFMenuItem> CreateContextMenu()
		{
			var itemList = new ObservableCollection<DradeZa.Wpf.Framework.UI.WPFMenuItem>();
			DradeZa.Wpf.Framework.UI.WPFMenuItem wpfi;
			// Both the import entry and the whole-meet refresh send the same
			// "RefreshStartList_Meet" parameter.
			if (DataAccess.DRCAccessRace.Instance.RaceContext.ScheduleEntries.Count == 0)
			{
				wpfi =
					new DradeZa.Wpf.Framework.UI.WPFMenuItem(
						DradeZa.Quantum.Translation.TranslateProvider.GetTranslation("IOSetupDHSplashDashBoard_ImportMeet", "Import Meet Schedule"))
						{
							Command = SendCommand,
							CommandParameter = "RefreshStartList_Meet"
						};
				itemList.Add(wpfi);
			}
			else
			{
				wpfi =
					new DradeZa.Wpf.Framework.UI.WPFMenuItem(
						DradeZa.Quantum.Translation.TranslateProvider.GetTranslation("IOSetupDHSplashDashBoard_RefreshStartList", "Refresh StartList Selected Heat"))
						{
							Command = SendCommand,
							CommandParameter = "RefreshStartList_Heat"
						};
				itemList.Add(wpfi);
				wpfi =
					new DradeZa.Wpf.Framework.UI.WPFMenuItem(
						DradeZa.Quantum.Translation.TranslateProvider.GetTranslation("IOSetupDHSplashDashBoard_RefreshStartListRace", "Refresh StartList Selected Race"))
						{
							Command = SendCommand,
							CommandParameter = "RefreshStartList_Race"
						};
				itemList.Add(wpfi);
				
				wpfi =
					new DradeZa.Wpf.Framework.UI.WPFMenuItem(
						DradeZa.Quantum.Translation.TranslateProvider.GetTranslation("IOSetupDHSplashDashBoard_RefreshStartListMeet", "Refresh StartList Whole Meet"))
					{
						Command = SendCommand,
						CommandParameter = "RefreshStartList_Meet"
					};
				itemList.Add(wpfi);
				if (Progressing.Value)
				{
					wpfi = new DradeZa.Wpf.Framework.UI.WPFMenuItem(DradeZa.Quantum.Translation.TranslateProvider.GetTranslation("IOSetupDHSplashDashBoard_StopImport", "Stop Importing"))
					{
						Command = SendCommand,
						CommandParameter = "Stop_Importing"
					};
					itemList.Add(wpfi);
				}
			}
			return itemList;
		}

		public void SetLinkOn(int state)
		{
		}

		#endregion
		#region WPF Command

		public DradeZa.Wpf.Framework.Commanding.StCommand SendCommand { get; set; }

		/// <summary>
		/// Takes the selected heat and race from the time table view model if it is registered.
		/// Either id stays empty when nothing is selected, so the lookups in
		/// ImportStartListInternal may find nothing.
		/// </summary>
		public void OnSendCommand(object o)
		{
			var TimeTableViewModel = BaseView.Misc.GetFromDictionnary("TimeTableViewModel") as SyreDor.ViewModels.TimeTableViewModel;
			string raceAndRoundId = "";
			string heatId = "";
			if (TimeTableViewModel != null)
			{
				if (TimeTableViewModel.SelectedHeat.Value != null)
					heatId = TimeTableViewModel.SelectedHeat.Value.HeatId.Value;
				if (TimeTableViewModel.SelectedRace.Value != null)
					raceAndRoundId = TimeTableViewModel.SelectedRace.Value.RaceAndRoundID;
			}
			var prm = o as string;
			AQDebugAccess.Instance.TimerLogMessage("Cmd VM:{0} M:{1} Prm:{2}", GetType().Name, MethodBase.GetCurrentMethod().Name, prm);
			switch (prm)
			{
				case "RefreshStartList_Heat":
					ImportStartList(DHImportOption.ImportOneHeat, raceAndRoundId, heatId);
					break;
				case "RefreshStartList_Race":
					ImportStartList(DHImportOption.ImportOneRace, raceAndRoundId, "");
					break;
				// The meet command maps to ImportOneMeetCurrentTimes, a single AskNames request
				// for the whole meet, not the heat-by-heat ImportOneMeetAndStartList path.
				case "RefreshStartList_Meet":
					ImportStartList(DHImportOption.ImportOneMeetCurrentTimes, "", "");
					break;
				case "Stop_Importing":
					StopImportProcess();
					break;
			}
		}
		#endregion
	}
}
