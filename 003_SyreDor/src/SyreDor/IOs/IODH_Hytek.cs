/*
 * Imports meet schedule, competitor and start-list files from a configured folder into the race
 * schedule, and exports lane results for a heat when that heat turns official. OnIOData routes
 * incoming IOData by type. An official race event builds a DHExportOption and calls Export, which
 * has FillListToAdd gather per-lane splits, relay times and button times into the shared
 * m_ListToAdd field and then hands them to a results object that writes to the files path. Every
 * import path resets the first heat offset to 1 and clears ExceptionList before reading.
 * ImportStartListInternal then disconnects the schedule, drops matching idle heats, reloads the
 * start list, refreshes names and reconnects. Dashboard state lives in wrapper values and a
 * context menu whose items send string parameters through SendCommand to OnSendCommand.
 */
using Microsoft.Win32;
using SyreDor.Class;
using SyreDor.DataAccess;
using SyreDor.Interfaces;
using SyreDor.IOsParams;
using SyreDor.ViewModels;
using DradeZa.Drc;
using DradeZa.Drc.Data.QuantumAQ;
using DradeZa.Drc.DataDirectAcces;
using DradeZa.Quantum.Translation;
using BaseView = DradeZa.Quantum.UILib.BaseView;
using DradeZa.Quantum.UILib.BaseView;
using DradeZa.Wpf.Framework.Commanding;
using DradeZa.Wpf.Framework.UI;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
namespace SyreDor.IOs
{
    internal class IODH_Hytek : IO_Base, IDHImport, IDHExport, IODashBoard
	{
		/// <summary>
		/// Collects reader errors and status messages across one import. The import entry points
		/// clear it first, and GetExceptionArray drains it.
		/// </summary>
		public List<Exception> ExceptionList {get;set;}		
        public IODH_Hytek (object parent) : base (parent)
		{
			ExceptionList = new List<Exception> ();
			// The value is discarded; reading it forces the lazily built params object into
			// existence during construction.
			_ = Params.Info;
			Parent.SetParameter ("SerialPortId", "", true); 
			
			//Transmit task sender declaration + command
			SendCommand = new StCommand () { ExecuteDelegate = (o) => { OnSendCommand(o); } };
			
			//Creation of context menu
    		ContextMenu = CreateContextMenu ();
			
			//Initialization of progress bar
			Progress = new CustomDataWrapper<int> () { Value = 0 };
			
			//Initialization of Linked parameters [Link on (1/0), IO Name]
			Parent.LinkOn.Value = 1;
			// LinkOn was forced to 1 just above, so Enabled always starts at 1.
			Enabled = new CustomDataWrapper<int> () { Value = Parent.LinkOn.Value };
    	    Name = new CustomDataWrapper<string> () { Value = Parent.Name.Value };
			// Active only when ActivateAtStartup is exactly 1; any other stored value counts as
			// inactive.
			IsIOActive = new CustomDataWrapper<bool> () { Value = (Parent.ActivateAtStartup.Value == 1) };
  		    Progressing = new CustomDataWrapper<bool> () { Value = false};
			IsConnected = new CustomDataWrapper<int> () { Value = 0 };
    	    IsBidirectional = new CustomDataWrapper<bool> () { Value = false };
		}
		
		
		//RaceContext: used to retrieve meet schedule
		RaceContext m_RaceContext;
		public RaceContext RaceContext{
			// The first read caches the shared race context from DRCAccessRace. Assigning null
			// makes the next read fetch it again.
			get { return m_RaceContext ?? (m_RaceContext = DRCAccessRace.Instance.RaceContext); }
			set { m_RaceContext = value; }
		}
		
		//publication
		public override object MyParamsObject {
			get { return Params; }
			// Parameters can only be read here; they are reached and changed through Params.
			set { throw new NotImplementedException(); }
		}
		IODH_HytekParams m_params;
		public IODH_HytekParams Params {
			get {
				// Built once from the parent on first access and reused by every later read.
				if (m_params == null) {
					m_params = new IODH_HytekParams (Parent);
				}
				return m_params;
			}			
		}		
		/// <summary>
		/// FilesPath is the folder DetermineDHPath returns. Both imports and the result export use
		/// it.
		/// </summary>
		public string Param_FilesPath{
			get { return Params.FilesPath; }
			set { Params.FilesPath = value; }
		}
		
		#region IOBase
//*******************************************************************************
		// * NAME:    OnIOData
		// * PURPOSE: Process received IOData from front end
		// * IN:      long (cmd, unused), long (state, unused), object, object (unused)
		// * OUT:     NONE
		// * FLOW:    OnIOData (called by front end)
		// *          
		// ****************************************************************************
		
		public override void OnIOData (long cmd, long state, object objIOData, object param2)
		{
			// An argument that is not an IOData becomes null and is ignored. Types other than
			// Command and RaceEvent fall through the switch unhandled.
			IOData IOData = objIOData as IOData;

            if (IOData != null)
            {
                switch (IOData.Type)
                {
                    // Dashboard Command
                    case IODType.Command:

                        OnDHCommand(IOData);
                        break;

                    // Live Timing
                    case IODType.RaceEvent:
                        OnRaceEvent(IOData);
                        break;
                }
            }
		}
		
		// NAME:    OnRaceEvent
		// PURPOSE: Process Race event received from IOData 
		// IN:      IOData
		// OUT:     NONE
		// FLOW:    OnIOData
		// *******************************************************************************
		protected void OnRaceEvent (IOData iodata)
		{
            int currentLine = 0;
			try 
			{
			// Only the Official subtype exports. The option carries the parent race's
			// RaceAndRoundID and the heat id as a string, and the null heat makes Export look the
			// heat up again by those ids.
			if ((IODSRaceEvent)iodata.Subtype ==  IODSRaceEvent.Official){
					DHExportOption OP = new DHExportOption ();
					OP.m_RaceAndRoundId = iodata.Heat.GetRaceParent().RaceAndRoundID;
					OP.m_HeatId = iodata.Heat.HeatId.ToString();
					Export(OP, null);
				}			
			}
			catch (Exception ex) {
                // The exception is logged and swallowed, so an export failure does not reach the
                // caller of OnIOData.
                BaseView.Misc.LogException(GetType().Name, MethodInfo.GetCurrentMethod().Name, currentLine, ex.Message, EventLogEntryType.Error);
			}
		}
		
		// NAME:    OnDHCommand
		// PURPOSE: Process Dashboard Command received  from IOData
		// IN:      IOData
		// OUT:     NONE
		// FLOW:    OnIOData
		// *******************************************************************************	
		protected void OnDHCommand (IOData iodata)
		{
		}

        /// <summary>
        /// Sets the activation state of the IO
        /// </summary>
        public override void SetActive(bool on)
        {
            // Changes only the dashboard flag. ActivateAtStartup is untouched, so a later
            // UpdateValues or IsActive still reflects the stored parameter.
            IsIOActive.Value = on;
        }        

        /// <summary>
        /// Updates Dashboard
        /// </summary>
        public override void UpdateValues()
        {
            // Repeats the constructor's initialisation from the parent: LinkOn is forced back to
            // 1, progress is reset to 0 and the running flag is cleared.
            ContextMenu = CreateContextMenu();
			Progress.Value = 0;
			Parent.LinkOn.Value = 1;
			Enabled.Value = Parent.LinkOn.Value;
			Name.Value = Parent.Name.Value;
			IsIOActive.Value = Parent.ActivateAtStartup.Value == 1;
  		    Progressing.Value = false;
        }
		#endregion
		#region Import part

		public void ShowImportProgress(int progress)
		{
			// Stores the percentage, then calls App.DoEvents before returning to the import that
			// is still running.
			Progress.Value = progress;
			App.DoEvents();
		}
		private string DetermineDHPath()
		{
			return Param_FilesPath;
		}
		public bool ImportCompetitionInternal(DHImportOption op, string raceAndRoundId, string heatId)
		{
			// The offset is set to 1 and saved before any file is read; ImportStartList does the
			// same, so both import routes leave the same setting.
			DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.TimingParams.FirstHeatOffset = 1;
			DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.Params[TimingParams.TimingParamsEnum.FirstHeatOffset.ToString()].Save();
			var currentDHDir = DetermineDHPath();
			ShowImportProgress(0);
			Progressing.Value = true;
			ExceptionList.Clear();
			// Only ImportOneMeetAndStartList reads anything. Any other option skips all reading
			// and returns true, because the list was just cleared.
			if (op == DHImportOption.ImportOneMeetAndStartList)
			{
				// First pass: the generic reader keeps the file's first line. Its errors are
				// copied into ExceptionList before the record file is read.
				var LST_LSTbeforeExists = new LSTHytekGeneric(this)
                {m_skip1stLine = false};
				LST_LSTbeforeExists.ReadFile(currentDHDir, true);
				foreach (var MyMsg in LST_LSTbeforeExists.Errors)
				{
					ExceptionList.Add(MyMsg);
				} // Error messages
				ShowImportProgress(40);				
				// Any exception from the record reader is swallowed. Its Errors are collected only
				// when ReadFile completes without throwing.
				try
				{
                    var LST_Results = new LSTHytekRecord(this, raceAndRoundId)
                    {m_skip1stLine = true}; // Fills the competitor entries in ListOfOneCompetitor
					LST_Results.ReadFile(currentDHDir, true);
					foreach (var MyMsg in LST_Results.Errors)
						ExceptionList.Add(MyMsg);
				} 
				catch{}
				ShowImportProgress(50);
				// The start-list result is ignored here. Because that step always appends one
				// heat-count entry, two generic-reader errors leave three entries, and the check
				// below then returns false.
				ImportStartListInternal(DHImportOption.ImportOneMeetAndStartList, raceAndRoundId, heatId, currentDHDir);
				Progressing.Value = false;
				// The start list import's heat count message is no error.
				return (ExceptionList.Count() == 1);
			}
			return (ExceptionList.Count() == 0);
		}
		
		private bool ImportStartListInternal(DHImportOption op, string raceAndRoundId, string heatIdStr, string currentDHDir)
		{
			// The start-list reader is scoped to the requested race and heat ids. It gets this
			// object as its dashboard before reading.
			LSTHytekStartList LST_StartList = new LSTHytekStartList(raceAndRoundId, heatIdStr)
                {m_skip1stLine = false}; // Fills the start list in ListOfExtCstStartList
            LST_StartList.IODashBoard = this;
            bool bResult = true;

            ShowImportProgress(50);
			Progressing.Value = true;
			// QUANTUMAQ - MESSAGE: ST_SCHEDULEM_CONNECT_WITH_INVALID_DISPLAY_MODES - Schedule ID is 0 for master.
			// Disconnect 
			MvvmExtCstScheduleOneEntryObsMapString obsMap = DRCAccessRace.Instance.RaceContext.ScheduleEntries;
			// Reports whether the master schedule was disconnected. Only in that case is it
			// reconnected after the reload.
			bool bMasterSchedule = DRCAccessRace.Instance.RaceContext.ScheduleDisconnect ();

			//----------    First job: remove from schedule the non started heat loaded from the external source
			List<MvvmExtCstCompOneHeat> listToRemove = new List<MvvmExtCstCompOneHeat>();
			foreach(var ev in obsMap)
			{
				// An empty raceAndRoundId matches every race. A heat is dropped only if its HeatId
				// equals heatIdStr exactly and it is still Idle, so started or finished heats
				// survive.
				if (string.IsNullOrEmpty(raceAndRoundId) || ev.RaceAndRoundID == raceAndRoundId)
				{
					foreach(var ht in ev.Heats)
					{
						// Take only heat not started and which names are not expected
						if (heatIdStr == ht.HeatId.Value && ht.ExtHeatStatus.Value == RacesStatus.Idle)
							listToRemove.Add(ht);
					}
					// Removal waits until enumeration of ev.Heats has ended, because removing from
					// a collection during its foreach invalidates the enumerator. The list is
					// cleared for each race.
					foreach(var lt in listToRemove)
					{
						ev.Heats.Remove(lt);
					}
					listToRemove.Clear();
				}	
			}
			// The removals are committed before the file is read, so the reader starts from the
			// pruned schedule.
			obsMap.Save(DrcCommitFlags.NetworkAndUndo);
			//-- Reload the start list
			LST_StartList.ReadFile(currentDHDir, true);
			foreach (var MyMsg in LST_StartList.Errors)
            {
				ExceptionList.Add(MyMsg);
                bResult = false;
            }

			// The heat-count message is added with code -1 as a normal entry. It does not set
			// bResult to false, but callers that count entries see it.
			var  firstMsg = new LSTFileError(string.Format (TranslateProvider.GetTranslation("IODH_LstFiles_MSG_NbHeatsTouched", "{0} heats have been loaded"),
				LST_StartList.ListOfHeatsThatHaveBeenTouched.Count()), -1);
			ExceptionList.Add(firstMsg);
			obsMap.Save(DrcCommitFlags.NetworkAndUndo);
			
			var TotHeat = LST_StartList.ListOfHeatsThatHaveBeenTouched.Count;
			var NumHeat = 0;
			// Every heat the reader touched gets its competitor list rebuilt. Lap-level competitor
			// names are refreshed only for heats in WaitingForStart, Started or Finished.
			foreach (MvvmExtCstCompOneHeat MyHeat in LST_StartList.ListOfHeatsThatHaveBeenTouched) //In ImportStartListInternal
			{
				MyHeat.UpdateCompetitorsList();
				if (MyHeat.ExtHeatStatus.Value == RacesStatus.WaitingForStart
					|| MyHeat.ExtHeatStatus.Value == RacesStatus.Started
					|| MyHeat.ExtHeatStatus.Value == RacesStatus.Finished)
				{
					foreach (var MyLane  in MyHeat.LaneResults)
					{
						foreach (var MyLap  in MyLane.Laps)
						{
							MyLap.UpdateCompetitorName();
						}
					}
				}
				// Post-increment reports on every tenth heat. For 25 touched heats, the checks
				// pass at 0, 10 and 20, giving 100*1/25=4, 100*11/25=44 and 100*21/25=84 percent.
				// An empty list never enters the loop, so TotHeat of 0 is never divided by.
				if ((NumHeat++ % 10) == 0)
				{
					var pr = 100 * (NumHeat)/TotHeat;
					ShowImportProgress (pr); 
				}
			}
			// Set directly rather than through ShowImportProgress, so no DoEvents call follows.
			Progress.Value = 99;
			Progressing.Value = true;

			// Reconnects only what ScheduleDisconnect reported as the master schedule.
			if (bMasterSchedule == true)
			{
				// QUANTUMAQ - MESSAGE: ST_SCHEDULEM_CONNECT_WITH_INVALID_DISPLAY_MODES - Schedule ID is 0 for master.
				// Reconnect
				DRCAccessRace.Instance.RaceContext.ScheduleConnect ();
			}
			Progressing.Value = false;
			
			// Posts a timetable command. The selected race's UI is then reset only when both a
			// race and a heat are selected in the timetable view model.
			AQTasksAccess.Instance.AQPostMessage (DRCMsg.TIMETABLE_CMD.ToString(), 0, 0, null, null, DrcCmd.AQ_TIMETABLE, MethodInfo.GetCurrentMethod().Name, this, DebugCategory.None);
			var collec = BaseView.Misc.GetFromDictionnary ("TimeTableViewModel") as TimeTableViewModel;
			if (collec != null) {
				if (collec.SelectedHeat.Value != null && collec.SelectedRace.Value != null) {
					collec.SelectedRace.Value.ResetUI ();
				}
			}
			Progressing.Value = false;
			// False only if the start-list reader reported errors; the heat-count message does not
			// affect it.
			return bResult;
		}
		public bool IsActive ()
		{
			// Reads the stored startup parameter, not IsIOActive, so SetActive does not change
			// this answer.
			return Parent.ActivateAtStartup.Value == 1;
		}
		public bool StopImportProcess ()
		{
			// We stop at the next import...
			return true;
		}
		
		public bool CanImportCompetitions ()
		{
			return true;
		}
		
		public bool CanImportStartList ()
		{
			return true;
		}
		public bool CanStopImportProcess ()
		{
			return false;
		}
		public bool ImportCompetition (DHImportOption op, string raceAndRoundId, string heatId)
		{
			return ImportCompetitionInternal(op, raceAndRoundId, heatId);
		}
		public bool ImportStartList (DHImportOption op, MvvmExtCstScheduleOneEntry ev, MvvmExtCstCompOneHeat ht)
		{
			// This overload reads nothing and returns false. The context menu uses the overload
			// that takes string ids.
			return false;
		}
		public bool ImportStartList (DHImportOption op, string raceAndRoundId, string heatId)
		{
			// Unlike ImportCompetitionInternal, this route does not reset progress to 0 or read
			// the generic file first. It reads the record file and then the start list.
			var currentDHDir = DetermineDHPath();
			ExceptionList.Clear();
			DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.TimingParams.FirstHeatOffset = 1;
			DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.Params[TimingParams.TimingParamsEnum.FirstHeatOffset.ToString()].Save();
			try
			{
				var LST_Results = new LSTHytekRecord(this, raceAndRoundId)
                {m_skip1stLine = true}; // Fills the competitor entries in ListOfOneCompetitor
				// Exceptions from the record reader are swallowed as in ImportCompetitionInternal.
				// Its errors land in ExceptionList but do not change the returned value.
				LST_Results.ReadFile(currentDHDir, true);
				foreach (var MyMsg in LST_Results.Errors)
					ExceptionList.Add(MyMsg);
			} 
			catch{}
			// The result comes only from the start-list step.
			return ImportStartListInternal(op, raceAndRoundId, heatId, currentDHDir);

		}
		public System.Exception[] GetExceptionArray ()
		{
			// Returns a snapshot and then empties the list, so a second call with no import in
			// between returns an empty array.
			var result = ExceptionList.ToArray();
			ExceptionList.Clear();
			return result;
		}
		#endregion
	
		#region Export part
	    public bool CanExportHeat ()
	    {
		    return true;	
	    }
	    public bool StopExportProcess{get;set;}
		public bool Export (DHExportOption op, MvvmExtCstCompOneHeat heat)
		{
			// Exports only when the option targets no specific IO, targets all of them ("*"), or
			// names this class.
			if ( op.m_TargetType.Length == 0
                || op.m_TargetType == "*" || op.m_TargetType == GetType().Name)
			{
				// A missing heat is looked up by race and heat id. If the lookup also fails,
				// Export returns false without logging.
				if (heat == null)
					heat = RaceContext.GetOneHeat (op.m_RaceAndRoundId, op.m_HeatId);
				if (heat == null)
					return false;
	    		int currentLine = 0;
				try
				{
					// A fresh list for each export. FillListToAdd reaches it through the sender
					// argument, because that method is static.
					m_ListToAdd = new List<HytekOneLaneResultElem>();
					DrcApp.CallTh(		new StNetTask(FillListToAdd), 
										0, 
										0,
										heat, 
										this, 
										DrcCmd.AQ_TIMETABLE);
					currentLine = 200;
					var LST_Results = new LSTHytekResults (heat, Params.DataSet);

					// Lane 0 is kept only when FillListToAdd produced an entry for it. Lanes 1 to
					// 12 without data get empty entries, and the map stops at 12 keys. Without
					// lane 0 the keys run 01 to 12. With lane 0 they run 00 to 11, and lane 12 is
					// left out.
					for (int Lane = 0; Lane <= 12; Lane++)
					{
						var MyInfo = m_ListToAdd.FirstOrDefault (p => p.m_Lane == Lane); // Existing info
						if (MyInfo != null || Lane != 0)
						{
							if (MyInfo == null)
								MyInfo = new HytekOneLaneResultElem ();
							LST_Results.m_List.Add (Lane.ToString ("00"), MyInfo);
							if (LST_Results.m_List.Count >= 12)
								break;
						}
					}

					// Errors present before writing are logged and echoed to the option's progress
					// messages. The OK message below requires the error list to be empty after
					// WriteFile.
					foreach (var MyMsg in LST_Results.Errors)
					{
						ExceptionList.Add(MyMsg);
						op.AddProgressMessage(MyMsg.ToString());
					}
					var currentDHDir = DetermineDHPath();
					LST_Results.WriteFile (currentDHDir);

					if (LST_Results.Errors.Count() == 0)
					{
						op.AddProgressMessage("OK:" + heat.GetRaceParent().RaceAndRoundID + " - " + heat.HeatId);
					}
				}
                catch (Exception ex)
                {
                    BaseView.Misc.LogException(GetType().Name, MethodInfo.GetCurrentMethod().Name, currentLine, ex.Message, EventLogEntryType.Error);
                }
				// Returns true once the target matched and the heat was found, even when an
				// exception was logged during filling or writing.
				return true;
			}
			return false;
		}
        /// <summary>
        /// Builds one result element per lane and adds it to the shared list before filling it.
        /// Rank is overwritten on each lap, so the last lap's rank remains. Official times are
        /// rounded down to the meet precision, then divided by 10 for Tenths or by 1000 for
        /// Millisec; other precisions pass unchanged. For example, 6543 at Tenths becomes 654.
        /// </summary>
        private static void FillListToAdd(long cmd, long lparam, object objHeat, object sender)
        {
            int currentLine = 0;
            MvvmExtCstCompOneHeat heat = objHeat as MvvmExtCstCompOneHeat;
            GlobalsContext globals = DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx;
            // Access to IODH_Hytek object
            IODH_Hytek thisObject = sender as IODH_Hytek;
            try
            {
                foreach (var oneLane in heat.LaneResults)
                {
                    var oneResult = new HytekOneLaneResultElem();
                    thisObject.m_ListToAdd.Add(oneResult);
                    oneResult.m_Lane = oneLane.Lane.Value;
                    oneResult.m_Status = (CompetitorStatus)oneLane.StatusId.Value;
                    foreach (var oneLap in oneLane.Laps)
                    {
                        currentLine = 110;
                        oneResult.m_Rank = oneLap.Rank.Value;
                        var Spl = oneLap.OfficialTimePulse;
                        // Without an official pulse, a lap above 0 gets a -1 placeholder. Lap 0
                        // gets -1 only when AddEmptyFieldInResults is set; otherwise it adds no
                        // split.
                        if (Spl != null)
                        {
							Spl.CallUpdateNetTime();
                            long val = Spl.NetTime.Value.Round(StRoundMode.Down, globals.GetRoundPrecisionEnum()).Time;
                            switch (Spl.NetTime.Value.Precision)
                            {
                                case StPrecision.Tenths:
                                    val = val / 10;
                                    break;
                                case StPrecision.Millisec:
                                    val = val / 1000;
                                    break;
                            }
                            oneResult.m_Splits.Add(val);
                        }
                        else if (oneLap.Lap.Value > 0)
                        {
                            oneResult.m_Splits.Add(-1);
                        }
                        else if (oneLap.Lap.Value == 0 && thisObject.Params.AddEmptyFieldInResults)
                        {
                            oneResult.m_Splits.Add(-1);
                        }
                        // Relay platform times keep their sign: a Negative net time flips the
                        // value before scaling. Laps that are relay platforms but have no pulse
                        // get -1.
                        if (heat.LapsInfo.IsRelayPF(oneLap.Lap.Value))
                        {
                            Spl = oneLap.PlatformTimePulse;
                            if (Spl != null)
                            {
								Spl.CallUpdateNetTime();
                                long val = Spl.NetTime.Value.Round(StRoundMode.Down, globals.GetRoundPrecisionEnum()).Time;
                                if (Spl.NetTime.Value.Negative)
                                    val *= -1;
                                switch (Spl.NetTime.Value.Precision)
                                {
                                    case StPrecision.Tenths:
                                        val = val / 10;
                                        break;
                                    case StPrecision.Millisec:
                                        val = val / 1000;
                                        break;
                                }
                                oneResult.m_Relays.Add(val);
                            }
                            else
                            {
                                oneResult.m_Relays.Add(-1);
                            }
                        }
                    }
                    // Backup buttons are taken from the last lap only. A lane with no laps gets -1
                    // for each button.
                    var lastLap = oneLane.Laps.LastOrDefault();
                    // Each lane always gets exactly three button entries, B1 to B3 from the last
                    // lap, with -1 for any that is missing.
                    var spl_net = lastLap?.B1Pulse;
                    if (spl_net != null)
                    {
						spl_net.CallUpdateNetTime();
                        var val = spl_net.NetTime.Value.Round(StRoundMode.Down, globals.GetRoundPrecisionEnum()).Time;
                        switch (spl_net.NetTime.Value.Precision)
                        {
                            case StPrecision.Tenths:
                                val = val / 10;
                                break;
                            case StPrecision.Millisec:
                                val = val / 1000;
                                break;
                        }
                        oneResult.m_Buttons.Add(val);
                    }
                    else
                    {
                        oneResult.m_Buttons.Add(-1);
                    }
                    spl_net = lastLap?.B2Pulse;
                    if (spl_net != null)
                    {
						spl_net.CallUpdateNetTime();
                        var val = spl_net.NetTime.Value.Round(StRoundMode.Down, globals.GetRoundPrecisionEnum()).Time;
                        switch (spl_net.NetTime.Value.Precision)
                        {
                            case StPrecision.Tenths:
                                val = val / 10;
                                break;
                            case StPrecision.Millisec:
                                val = val / 1000;
                                break;
                        }
                        oneResult.m_Buttons.Add(val);
                    }
                    else
                    {
                        oneResult.m_Buttons.Add(-1);
                    }
                    spl_net = lastLap?.B3Pulse;
                    if (spl_net != null)
                    {
						spl_net.CallUpdateNetTime();
						var val = spl_net.NetTime.Value.Round(StRoundMode.Down, globals.GetRoundPrecisionEnum()).Time;
                        switch (spl_net.NetTime.Value.Precision)
                        {
                            case StPrecision.Tenths:
                                val = val / 10;
                                break;
                            case StPrecision.Millisec:
                                val = val / 1000;
                                break;
                        }
                        oneResult.m_Buttons.Add(val);
                    }
                    else
                    {
                        oneResult.m_Buttons.Add(-1);
                    }
                }
                // Free event since List heat is not one
                heat.MyTimingEvent = null;
            }
            catch (Exception ex)
            {
                BaseView.Misc.LogException(thisObject.GetType().Name, MethodInfo.GetCurrentMethod().Name, currentLine, ex.Message, EventLogEntryType.Error);
            }
        }
		#endregion



		#region ContextMenu
		public ObservableCollection<WPFMenuItem> ContextMenu
		{
			// Each read builds a new collection, and the setter ignores its value. The assignments
			// in the constructor and UpdateValues therefore change nothing.
			get { return CreateContextMenu(); }
			set { }
		}
		
		/// <summary>
		/// Enabled state of the Dashboard
		/// </summary>
		public CustomDataWrapper<int> Enabled{ get; set; }
		/// <summary>
		/// State of the IO (activated or not)
		/// </summary>
		public CustomDataWrapper<bool> IsIOActive{ get; set; }
		/// <summary>
		/// Connexion state. -1 : not treated (mainly), 0 : disconnected, 1 : connected. Could be greater for some IO (Errors, loading, ...)
		/// </summary>
		public CustomDataWrapper<int> IsConnected{ get; set; }
		/// <summary>
		/// Helper to know if the IO has feedback
		/// </summary>
		public CustomDataWrapper<bool> IsBidirectional{ get; set; }
		
		/// <summary>
		/// Progress percentage of the IO process, less or equal to '100'
		/// </summary>
		public CustomDataWrapper<int> Progress { get; set; }
		
		/// <summary>
		/// The displayed name of the IO
		/// </summary>
		public CustomDataWrapper<string> Name { get; set; }
		
		/// <summary>
		/// Whether the IO process is running
		/// </summary>
		public CustomDataWrapper<bool> Progressing { get; set; }
        
		/// <summary>
		/// Create the Context Menu of the dashboard
		/// </summary>
		public ObservableCollection<WPFMenuItem> CreateContextMenu()
		{
			var oCollection = new ObservableCollection<WPFMenuItem>();
			WPFMenuItem oMenuItem;
			
			// An empty schedule offers a single import item. Otherwise three refresh items appear.
			// The import item and the whole-meet refresh both send RefreshStartList_Meet.
			if ( DRCAccessRace.Instance.RaceContext.ScheduleEntries.Count == 0)
			{
				//Import schedule
				oMenuItem = new WPFMenuItem (TranslateProvider.GetTranslation ("IOSetupDHHytekDashBoard_ImportMeet", "Import Meet Schedule"))
				{
					Command = this.SendCommand,
					CommandParameter = "RefreshStartList_Meet"
				};
				oCollection.Add (oMenuItem);
				return oCollection;
			}
			else{
				//Current heat
				oMenuItem = new WPFMenuItem (TranslateProvider.GetTranslation("IOSetupDHHytekDashBoard_RefreshStartList", "Refresh StartList Selected Heat"))
				                            { Command = this.SendCommand,
				                            CommandParameter = "RefreshStartList_Heat"};
				oCollection.Add (oMenuItem);
	
				//Current race
			    oMenuItem = new WPFMenuItem (TranslateProvider.GetTranslation("IOSetupDHHytekDashBoard_RefreshStartListRace", "Refresh StartList Selected Race"))
			                                { Command = this.SendCommand,
			                                CommandParameter = "RefreshStartList_Race"}; 
			    oCollection.Add (oMenuItem);
			
			    //All heat
			    oMenuItem = new WPFMenuItem (TranslateProvider.GetTranslation("IOSetupDHHytekDashBoard_RefreshStartListMeet", "Refresh StartList Whole Meet"))
			                                { Command = this.SendCommand,
			                                CommandParameter = "RefreshStartList_Meet"}; 
			    oCollection.Add (oMenuItem);
			}

	        return oCollection;
		}
		#endregion ContextMenu
		
		#region LinkState
		/// <summary>
		/// Set the link state of the IO
		/// </summary>
		public void SetLinkOn(int state)
		{
		}
		#endregion LinkState

		/// <summary>
		/// WPF context menu send command
		/// </summary>
		public StCommand SendCommand { get; set; }
		
		/// <summary>
		/// Shared between Export, which creates and reads it, and FillListToAdd, which fills it
		/// through the sender cast.
		/// </summary>
		private List<HytekOneLaneResultElem> m_ListToAdd;

		#region PCTransmission		
		public void OnSendCommand (object o)
		{
			// A non-string parameter becomes null and falls to the default branch, which does
			// nothing.
			var listParam = o as string;
			AQDebugAccess.Instance.TimerLogMessage ("Cmd VM:{0} M:{1} Prm:{2}", GetType ().Name, MethodInfo.GetCurrentMethod().Name, listParam);
			var collec = BaseView.Misc.GetFromDictionnary ("TimeTableViewModel") as TimeTableViewModel;
			var raceAndRoundID = "";
			var heatID = "";
			// With no selection the ids stay empty. An empty race id makes the removal step in
			// ImportStartListInternal consider every race.
			if (collec != null) {
				if (collec.SelectedHeat.Value != null) {
					heatID = collec.SelectedHeat.Value.HeatId.Value;
				}
				if (collec.SelectedRace.Value != null) {
					raceAndRoundID = collec.SelectedRace.Value.RaceAndRoundID;
				}
			}

			switch (listParam) {
			//Refresh start list, current heat
			case "RefreshStartList_Heat":
				ImportStartList (
					DHImportOption.ImportOneHeat,
					raceAndRoundID,
					heatID);
				break;
            
			//Refresh start list, current race
			case "RefreshStartList_Race":
				// The race refresh passes an empty heat id, so only heats whose HeatId equals the
				// empty string are removed before the reload.
				ImportStartList (
					DHImportOption.ImportOneRace,
					raceAndRoundID,
					"");
				break;

			//Refresh start list, the whole meet
			case "RefreshStartList_Meet":
					// The meet refresh goes through ImportCompetition, which is also what the
					// empty schedule menu item runs; it imports only for ImportOneMeetAndStartList.
					ImportCompetition (DHImportOption.ImportOneMeetAndStartList, "", "");
					break;
			default:
				break;
			}
		}
		#endregion PCTransmission
		
	}
	
}
