using SyreDor.Class;
using SyreDor.Converters;
using SyreDor.Events;
using SyreDor.ExtensionMethod;
using SyreDor.Interfaces;
using SyreDor.IOsParams;
using SyreDor.ViewModels;
using DradeZa.Drc;
using DradeZa.Drc.Data.QuantumAQ;
using DradeZa.Quantum.Core;
using DradeZa.Quantum.Translation;
using DradeZa.Quantum.UILib.BaseView;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using DradeZa.Util3;
using DradeZa.Wpf.Framework.Commanding;
using DradeZa.Wpf.Framework.UI;
using SyreDor.DataAccess;
using System.Runtime.Remoting;
using System.Collections.ObjectModel;
using System.Reflection;
using SyreDor.Views;
using DradeZa.Drc.DataDirectAcces;
using DradeZa.Quantum.UILib.Class;
using System.Runtime;

namespace SyreDor.IOs
{
    /// <summary>
    /// Implements one scoreboard output on the dashboard and acts as its own IOPagingUser, so the
    /// summary pager can call SendPage back and report its progress through the explicit interface
    /// properties at the end of the class.
    /// </summary>
    class IOSCB_Alpha : IO_Base , IODashBoard , IOPagingUser
    {
        /// <summary>
        /// Byte messages waiting to be written through the timer shell's serial port. It is created
        /// on first use by AddMessageToQuantumQueue, and every enqueue and dequeue takes a lock on
        /// the queue itself.
        /// </summary>
        Queue<byte[]> m_QuantumQueue = null ;

        /// <summary>
        /// Worker that runs SendFromQuantumQueue away from the caller's thread; created lazily with
        /// normal thread priority the first time a message is queued.
        /// </summary>
        StTaskManager m_TaskMgr = null;
        /// <summary>
        /// Filled lazily by the RaceContext property from the shared DRCAccessRace instance.
        /// </summary>
        RaceContext m_RaceContext = null;
        /// <summary>
        /// Display width in characters. It is the widest line produced so far: InitSize grows it
        /// from the four masks and SendMessageToSerial grows it from every message sent. Blank rows
        /// and padding use this width.
        /// </summary>
        int m_SizeX = 0;
        /// <summary>
        /// Cached text of each display row, indexed by row number: the title rows come first, then
        /// one row per lane. InitSize rebuilds it with NbOfTitleLines + 12 entries, and row
        /// builders return early while it is empty.
        /// </summary>
        List<string> m_InfoList = new List<string>();
        /// <summary>
        /// Formatter passed to every string.Format call on a mask, so the masks' field specifiers
        /// are interpreted by StringTruncateFormatInfo rather than the default formatter.
        /// </summary>
        private StringTruncateFormatInfo strFormatInfo = new StringTruncateFormatInfo();

        /// <summary>
        /// Id of the next test pattern to draw, cycling through 0 to 4 as returned by
        /// TestPatternSend(int).
        /// </summary>
        int CurrentTestPattern { get; set; }
        public bool TestIsRunning { get; set; }
        /// <summary>
        /// Pause between test patterns in milliseconds; a value of 0 is replaced by 3000 on the
        /// first timer tick.
        /// </summary>
        int LoopStepDuration { get; set; }
        /// <summary>
        /// Set once the first reaction time of a start has scheduled the clearing of reaction
        /// times, so later reaction times do not reschedule it. Each start pulse resets it.
        /// </summary>
        public bool FirstReactionTimeHasBeenProcessed { get; set; }

        /// <summary>
        /// Kept as a single instance so the same delegate can be removed from and re-added to
        /// StTimerShell.NewTimer.OnRollingTimeEndPeriod without stacking duplicate subscriptions.
        /// </summary>
        readonly RollingTimeEndPeriodHandler m_RollingTimeHandler;
        /// <summary>
        /// Format of the running time pushed by the end-period handler. The non-ERTD setup in
        /// InitRollingTimeFrame replaces it with Param.RunningTimeFormat.
        /// </summary>
        string RTFormat = @"mm:ss.d";
        /// <summary>
        /// Pager that holds the summary pages and calls SendPage back through IOPagingUser while
        /// its loop runs.
        /// </summary>
        readonly IOPaging m_IOPaging;
        public StCommand SendCommand { get; set; }
        public StCommand ShortCutsCommand { get; set; }
        /// <summary>
        /// Protocol name compared against "ST_CUSTOM" and "ERTD" to choose framing. Frame selection
        /// and clear commands are sent only for these two values.
        /// </summary>
        public string ProtocolUsed { get; set; }
        /// <summary>
        /// Dedicated serial port, used when Param.ComPortName is set. It is null otherwise, and
        /// CloseSerial sets it back to null.
        /// </summary>
        QSWSerialPort m_Msp = null;
        /// <summary>
        /// Pause per byte used to pace queued messages, computed from the port speed as 1000 /
        /// Speed * 10 milliseconds. At 9600 baud that is about 1.04 ms, so a 48-byte message holds
        /// the worker for about 50 ms.
        /// </summary>
        float m_MilliSecPerChar;

        #region constructor
        /// <summary>
        /// Builds the dashboard wrappers from the parent's stored configuration, links the pager's
        /// progress to the dashboard indicators, and then applies the stored link state through
        /// SetLinkOn.
        /// </summary>
        public IOSCB_Alpha(object parent): base(parent)
        {
            // Bound once here, so every later subscribe and unsubscribe on the timer shell uses
            // the same delegate instance.
            m_RollingTimeHandler = new RollingTimeEndPeriodHandler(StTimerShell_OnRollingTimeEndPeriod);
            SendCommand = new StCommand() { ExecuteDelegate = o => OnSendCommand(o) };
            // The getter rebuilds the menu on each read, so this assignment only makes sure a menu
            // can be produced at construction.
            ContextMenu = CreateContextMenu();
            Progress = new CustomDataWrapper<int>() { Value = 0 };
            // Enabled mirrors the stored link state, which SetLinkOn below turns into a display
            // mode.
            Enabled = new CustomDataWrapper<int>() { Value = Parent.LinkOn.Value };
            Name = new CustomDataWrapper<string>() { Value = Parent.Name.Value };
            // The output counts as active only when the parent's ActivateAtStartup value is 1.
            IsIOActive = new CustomDataWrapper<bool>() { Value = Parent.ActivateAtStartup.Value == 1 };
            Progressing = new CustomDataWrapper<bool>() { Value = false };
            IsConnected = new CustomDataWrapper<int>() { Value = 0 };
            IsBidirectional = new CustomDataWrapper<bool>() { Value = false };
            m_InfoList = new List<string>();

            // The pager's observable properties are explicit IOPagingUser members, so they can
            // only be reached through the interface cast.
            var iopu = this as IOPagingUser;
            m_IOPaging = new IOPaging(iopu);
            // LoopNb starts at 0; the summary builder sets the loop count again before each run.
            m_IOPaging.LoopNb = 0;
            iopu.CurrentPage = new CustomDataWrapper<IOOnePage>();
            iopu.CurrentPageId = new CustomDataWrapper<int>();
            iopu.LoopProgress = new CustomDataWrapper<int>();
            iopu.LoopStatus = new CustomDataWrapper<IOPaging.LoopStatus>();
            // Each progress change copies the value into Progress, and sets Progressing only while
            // the pager's loop status is Running.
            iopu.LoopProgress.PropertyChanged += (s, a) =>
                {
                    Progress.Value = iopu.LoopProgress.Value;
                    if (iopu.LoopStatus.Value == IOPaging.LoopStatus.Running)
                    {
                        Progressing.Value = true;
                    }
                    else
                    {
                        Progressing.Value = false;
                    }
                }; 
            // Idle or Finished clears Progressing even when no further progress change arrives to
            // do it.
            iopu.LoopStatus.PropertyChanged += (s, a) =>
                {
                    if (iopu.LoopStatus.Value == IOPaging.LoopStatus.Idle || iopu.LoopStatus.Value == IOPaging.LoopStatus.Finished)
                    {
                        Progressing.Value = false;
                    }
                };
            // Draws the display for the stored state. At this point m_InfoList is still empty, so
            // the title and lane builders return without drawing until InitSize has run.
            SetLinkOn(Enabled.Value);
            ShortCutsCommand = new StCommand();
            // Keyboard accelerators registered in RegisterMyDrcMessages invoke this command with a
            // key string.
            ShortCutsCommand.ExecuteDelegate = OnShortCutsCommand;
            UpdateInfo();
            var portname = this.Param.ComPortName ; 
            var portparam = this.Param.UseTimerForRT ; 

        }
        #endregion

        /// <summary>
        /// Registers or unregisters the timer and keyboard hooks for this output.
        /// m_MyDrcMessageList serves as the registered flag, so a repeated call in the same
        /// direction returns at once.
        /// </summary>
        public override void RegisterMyDrcMessages(bool fRegister)
        {
            if (fRegister && m_MyDrcMessageList != null)
            {
                return;
            }
            if (!fRegister && m_MyDrcMessageList == null)
            {
                return;
            }
            base.RegisterMyDrcMessages(fRegister);
            // Key shared by AddMyAccellerators and RemoveMyAccellerators, built from the type
            // name, an underscore and the IO position, for example "IOSCB_Alpha_2". Each output
            // instance therefore has its own accelerator set.
            string acceleratorsKey = GetType().Name.ToString() + "_" + DetermineIOPos().ToString();
            if (fRegister)
            {
                // Sizes the row cache first, so the redraws triggered by the later setup steps
                // have rows to write into.
                InitSize();
                RollingTime = null;
                // Prepares the rolling time to wait for an input and count up from 0.00, using the
                // same StTime arguments as the other NewRollingTime calls in this class, with
                // destination 1.
                RollingTime.NewRollingTime(TfRtStartMode.E_RT_START_WAITINPUT,
                                           TfRtCountDirection.E_RT_DIR_UP,
                                           new StTime(2, "0.00"),
                                           true,
                                           new StTime(2, "0.1"),
                                           1);
                // Order matters here. The port must be routed and configured before
                // InitRollingTimeFrame runs, because InitRollingTimeFrame checks whether m_Msp
                // exists to decide who sends the running time.
                InitSerialPortRouting();
                SetSerialPortSettings();
                InitRollingTimeFrame();
                AQKeyboard.AddMyAccellerators(acceleratorsKey, this);
                AQDebugAccess.Instance.DebugMessage(DebugCategory.SCB, "RegisterMessages {0} / {1}", acceleratorsKey, GetType().ToString());
            }
            else
            {
                // Unregistering detaches the end-period handler, so no more running-time or
                // day-time text is pushed to this display.
                StTimerShell.NewTimer.OnRollingTimeEndPeriod -= this.m_RollingTimeHandler;
                AQKeyboard.RemoveMyAccellerators(acceleratorsKey, true);
                AQDebugAccess.Instance.DebugMessage(DebugCategory.SCB, "UnRegisterMessages {0}", GetType().ToString());
            }
            if (!fRegister)
            {
                // Clearing the list re-arms the guard at the top of the method, so a later
                // register call goes through.
                m_MyDrcMessageList = null;
            }
        }

        /// <summary>
        /// Computes the display width by formatting each of the four masks with sample values of
        /// the longest expected length (a 50-character name, 10-character nation, and 26-character
        /// club and handicap fields) and keeping the longest result. It then rebuilds m_InfoList
        /// with NbOfTitleLines + 12 blank rows of that width.
        /// </summary>
        public void InitSize()
        {
            int nbLines = Param.NbOfTitleLines;
            nbLines += 12;
            // Counts how many masks have been formatted, so the logged value tells which mask
            // failed: 0 start, 1 race, 2 result, 3 summary.
            int debug = 0;
            try
            {
                // m_SizeX only grows, because Math.Max keeps any wider value found earlier here or
                // by SendMessageToSerial.
                m_SizeX = Math.Max(m_SizeX, string.Format(strFormatInfo, Param.StartMask, "11", new string('n', 50), new string('n', 10), "12.34", "11", new string('c', 26), new string('h', 26)).Length);
                debug++;
                m_SizeX = Math.Max(m_SizeX, string.Format(strFormatInfo, Param.RaceMask, "11", new string('n', 50), new string('n', 10), "12.34", "11", "  ", "12.34", new string('c', 26), new string('h', 26), "123").Length);
                debug++;
                m_SizeX = Math.Max(m_SizeX, string.Format(strFormatInfo, Param.ResultMask, "11", new string('n', 50), new string('n', 10), "12.34", "11", "WR", "12.34", new string('c', 26), new string('h', 26)).Length);
                debug++;
                m_SizeX = Math.Max(m_SizeX, string.Format(strFormatInfo, Param.SummaryMask, "11", new string('n', 50), new string('n', 10), "12.34", "11", "WR", " ", new string('c', 26), new string('h', 26)).Length);
            }
            catch (Exception ex)
            {
                // A bad mask is logged, and the rows are still rebuilt with the width reached so
                // far.
                Misc.LogException("SCB Alpha Mask Error", MethodBase.GetCurrentMethod().Name, debug, ex.Message.ToString());
            }
            // Example: with 2 title lines the cache has 14 rows, each made of m_SizeX spaces.
            m_InfoList = new List<string>();
            for (int i = 0; i < nbLines; i++)
            {
                m_InfoList.Add(new string(' ', m_SizeX));
            }
        }

        #region Properties
        IOSCB_AlphaParams m_params;
        /// <summary>
        /// Created on first access from the parent's configuration and reused afterwards, so
        /// parameter changes made through it persist on this instance.
        /// </summary>
        IOSCB_AlphaParams Param
        {
            get
            {
                if (m_params == null)
                {
                    m_params = new IOSCB_AlphaParams(Parent);
                }
                return m_params;
            }
        }
        /// <summary>
        /// Exposes the parameters to the base class as an object; assigning to it throws.
        /// </summary>
        public override object MyParamsObject { get { return Param; } set { throw new NotImplementedException(); } }
        public DataAccess.RaceContext RaceContext
        {
            // On the first read with no context set, falls back to the shared race context from
            // DRCAccessRace and caches it.
            get { return m_RaceContext ?? (m_RaceContext = DRCAccessRace.Instance.RaceContext); }
            set { m_RaceContext = value; }
        }
        #endregion

		#region Serial Port routing management.
		/// <summary>
		/// Chooses between two output routes. With an empty ComPortName, output goes through the
		/// base class routing and the timer shell. Otherwise this class opens its own
		/// QSWSerialPort, using the extracted settings but the configured port name.
		/// </summary>
		public override int InitSerialPortRouting()
        {
            DradeZa.Drc.SerialPortParam spp = null;
            if (this.Param.ComPortName == "")
            {
                spp = ExtractSerialPortSettings(true) as DradeZa.Drc.SerialPortParam;
                // Pacing for the queued route: 1000 / Speed * 10 milliseconds per byte, for
                // example 1000 / 19200 * 10 ≈ 0.52 ms.
                m_MilliSecPerChar = 1000f / (float)spp.Speed * 10f;

                return base.InitSerialPortRouting();

            }
            spp = ExtractSerialPortSettings(true) as DradeZa.Drc.SerialPortParam;
            if (spp == null)
            {
                // Without usable settings nothing is opened, and the method reports 0 like every
                // other path.
                return 0;
            }
            m_MilliSecPerChar = 1000f / (float)spp.Speed * 10f;

            // The extracted settings are reused, but pointed at the configured port name and given
            // a readable logical name made of the parent's name and its IO type in parentheses.
            spp.Name = this.Param.ComPortName;
            spp.LogicName = Parent.Name.Value + " (" + Parent.IOType.Value + ")";
            // Inactive outputs, and a state with no current meet, leave the dedicated port closed.
            if (Parent.ActivateAtStartup.Value == 0)
            {

                return 0;

            }
            if (ViewModels.MeetManagerViewModel.m_CurrentMeet == null)
            {
                return 0;
            }
            // Created once per open cycle; CloseSerial disposes the port and sets the field back
            // to null, so the next call here builds a new one.
            if (m_Msp == null)
            {
                CreateSerial();
            }
            // Settings are applied before opening, so the port opens with the configured name and
            // speed.
            m_Msp.SetAllParam(spp);
            m_Msp.Open();

            // Let the system send data to the serial port like a normal serial manager.
            StTimerShell.NewTimer.SetSerialPortRouting(RoutingSerialPortID, TfSerialRoutingMode.E_SERIAL_PORT_ENABLED);
            return 0;

        }

        /// <summary>
        /// Builds a new serial port object on the keyboard command channel, with a name that ends
        /// in this output's IO position to keep instances apart.
        /// </summary>
        private void CreateSerial()
        {
            // Reinit serial manager is required, can not reuse the previous one.
            m_Msp = new QSWSerialPort(DrcCmd.CMD_KBD, "Calypso" + DetermineIOPos());
        }

        /// <summary>
        /// Tears down the dedicated port. It clears the notification name, flushes pending output,
        /// renames the port settings to "Not used", closes and disposes the port, and marks the
        /// output disconnected. Without a dedicated port, the base class closes the routed one
        /// instead.
        /// </summary>
        public override int CloseSerial()
        {
            if (m_Msp != null)
            {
                m_Msp.MyMessageNameForNotification = "";
                m_Msp.Flush();
                SerialPortParam p = new SerialPortParam();
                m_Msp.GetAllParam(p);
                p.Name = "Not used";
                m_Msp.SetAllParam(p);
                m_Msp.Close();
                m_Msp.Dispose();
                m_Msp = null; 
                this.IsConnected.Value = 0;
            }
            else
            {
                base.CloseSerial();
            }
            return 0;
        }
		#endregion

		#region events routing
		/// <summary>
		/// Pushes rolling-time text from the timer shell to the display. This output's running time
		/// goes to RunningTimePos, and the day time goes to DayTimePos only when day time is on and
		/// the protocol contains ERTD.
		/// </summary>
		void StTimerShell_OnRollingTimeEndPeriod(object sender, TfRollingTimeEndPeriodEventArgs endPeriodInfo)
        {
            Point p = new Point();
            if (endPeriodInfo.RollingTimeId == RollingTimeId)
            {
                // The value is followed by one space and sent with fCompleteToEndOfLine false, so
                // only these characters of the row are overwritten.
                string strValue = endPeriodInfo.RollingTimeValue.ToString(RTFormat) + " ";
                p.X = this.Param.RunningTimePosX;
                p.Y = this.Param.RunningTimePosY;
                this.SendMessageToSerial(strValue, p, false);
            }
            else 
                if (DayTimeEnabled && endPeriodInfo.RollingTimeId == TfRollTimeID.AQ_RT_DAYTIME && this.ProtocolUsed.Contains("ERTD"))
                {
                    // Day time uses a fixed hh:mm:ss layout, independent of RTFormat.
                    string strValue = endPeriodInfo.RollingTimeValue.ToString(@"hh:mm:ss");
                    p.X = this.Param.DayTimePosX;
                    p.Y = this.Param.DayTimePosY;
                    this.SendMessageToSerial(strValue, p, false);
            }
            
        }
		#endregion

		#region IO Commands execution
		/// <summary>
		/// Entry point for IO notifications. Anything that is not IOData is ignored. Command,
		/// RaceEvent and RunningTime types go to their handlers; other types are dropped.
		/// </summary>
		public override void OnIOData(long cmd, long state, object objIOData, object param2)
        {
            IOData iodata = objIOData as IOData;
            if (iodata == null)
            {
                return;
            }

            switch (iodata.Type)
            {

                case IODType.Command:
                    OnSCBCommand(iodata);
                    break;
                case IODType.RaceEvent:
                    OnRaceEvent(iodata);
                    break;
                case IODType.RunningTime:
                    OnRTStatus(iodata);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Re-sends the display for the current mode. It syncs Enabled and the parent's LinkOn with
        /// IOState, refreshes competitor data, sets the running-time destination to 0, and then
        /// clears and redraws the title and lane rows.
        /// </summary>
        public int SendSummary()
        {
            Enabled.Value = (int)IOState;
            Parent.LinkOn.Value = Enabled.Value;

            RefreshCompetitorsNames();
            // Destination 0 is the value this class uses whenever the running time must not be
            // sent to this display.
            RollingTime.NewDestination(0,TfRtWhenNewDest.E_RT_PULSE_RECEIVED,0);

            ClearScreen();
            ConstructAndSendTitleLine(null);
            ConstructAndSendLines();

            return 0;
        }

        /// <summary>
        /// Reacts to running-time status changes. Each case sets debug, so a logged exception shows
        /// which case failed: 10 enter race, 20 ready, 30 start input, 40 unset, 50 stop input, 60
        /// prepare for finish.
        /// </summary>
        protected void OnRTStatus(IOData iodata)
        {
            int debug = 0;
            try
            {
                IODSRunningTime v = (IODSRunningTime)iodata.Subtype;
                AQDebugAccess.Instance.DebugMessage(DebugCategory.SCB, "OnRTStatusChanged:" + v.ToString() + iodata.InputId.ToString());
                switch (v)
                {
                    // Resume rebuilds the routing and the rolling-time frame, then restarts
                    // counting up from the heat's start time, so a display attached mid-race shows
                    // the elapsed time.
                    case IODSRunningTime.Resume:
                        RollingTime = null;
                        this.InitSerialPortRouting();
                        this.SetSerialPortSettings();

                        this.InitRollingTimeFrame();
                        RollingTime = new TfRollingTime(StTimerShell.NewTimer, this.RollingTimeId);
                        // m_ShouldBePCDest records that the running time should be shown;
                        // SetLinkOn reuses it when the display is switched ON later.
                        m_ShouldBePCDest = 1;
                        byte whenNewDest = m_ShouldBePCDest; // PC dest..

                        if (IOState != IODSCommand.ON)  // If we are on Off send Output to 0
                        {
                            whenNewDest = 0;
                        }
                        
                        // Without a heat start time, the rolling time object is created but not
                        // started.
                        if (iodata.Heat != null && iodata.Heat.GetStartTime() != null)
                        {
                            RollingTime.NewRollingTime(TfRtStartMode.E_RT_START_RESUME,
                                                   TfRtCountDirection.E_RT_DIR_UP,
                                                   iodata.Heat.GetStartTime(),
                                                   false,
                                                   new StTime(2, "0.1"),
                                                   whenNewDest);
                        }

						break;
                    // EnterRace performs the same routing and frame setup as Resume, but arms the
                    // rolling time to wait for a start input and count from 0.00.
                    case IODSRunningTime.EnterRace:
						debug = 10 ; 
                        // Init Updating the running time display
                        RollingTime = null;
						InitSerialPortRouting();
						this.SetSerialPortSettings();
						InitRollingTimeFrame();

                        RollingTime = new TfRollingTime(StTimerShell.NewTimer, this.RollingTimeId);
                        m_ShouldBePCDest = 1;
                        whenNewDest = m_ShouldBePCDest; // PC dest..

                        if (IOState != IODSCommand.ON)  // If we are on Off send Output to 0
                        {
                            whenNewDest = 0;
                        }
                        RollingTime.NewRollingTime(TfRtStartMode.E_RT_START_WAITINPUT,
                                                   TfRtCountDirection.E_RT_DIR_UP,
                                                   new StTime(2, "0.00"),
                                                   false,
                                                   new StTime(2, "0.1"),
                                                   whenNewDest);
						break;
                    // Ready for start needs an online heat. It rearms the rolling time, forgets
                    // previously collected start inputs and, in ON mode, redraws everything
                    // through SetLinkOn(1).
                    case IODSRunningTime.SetReadyForStart:
						debug = 20; 
						if (GetOnlineHeat() == null)
                        {
                            return;
                        }
                        m_ShouldBePCDest = 1;
                        whenNewDest = m_ShouldBePCDest; // PC dest..

                        if (IOState != IODSCommand.ON)  // If we are on Off send Output to 0
                        {
                            whenNewDest = 0;
                        }
                        RollingTime.NewRollingTime(TfRtStartMode.E_RT_START_WAITINPUT,
                                                   TfRtCountDirection.E_RT_DIR_UP,
                                                   new StTime(2, "0.00"),
                                                   true,
                                                   new StTime(2, "0.1"),
                                                   whenNewDest);

                        // Start inputs collected by SetOneInputForRTStart belong to the previous
                        // ready state, so they are discarded here.
                        m_StartInputDict.Clear();

                        if (IOState == IODSCommand.ON)
                        {
                            SetLinkOn(1);
                        }

                        
                        break;

                    // Collects start inputs as a set, with the same id as key and value. It then
                    // clears all waits on the timer and re-arms READY for every collected input,
                    // so adding a second input keeps the first one armed. Example: inputs 3 then 5
                    // lead to READY calls for both 3 and 5.
                    case IODSRunningTime.SetOneInputForRTStart:
						debug = 30; 
						if (!m_StartInputDict.ContainsKey(iodata.InputId))
                        {
                            m_StartInputDict.Add(iodata.InputId, iodata.InputId);
                        }
                        StTimerShell.NewTimer.ClearRtWaitInputs(this.RollingTimeId, TfInputID.AQ_INP_NONE, TfRtClearWaitInput.AQ_CLEARALL_INPUTS);
                        foreach (var item in m_StartInputDict)
                        {
                            RollingTime.NewState(TfRtNewState.E_RT_STATE_READY, item.Value);
                        }
                        break;
                    // Clears the waits on the timer and empties the collected set, so the next
                    // ready state starts with no inputs.
                    case IODSRunningTime.UnsetReadyForStart:
						debug = 40; 
						StTimerShell.NewTimer.ClearRtWaitInputs(this.RollingTimeId, iodata.InputId, TfRtClearWaitInput.AQ_CLEARALL_INPUTS);
                        m_StartInputDict.Clear();
                        break;
                    // When a running-time hold is configured, the destination change is entrusted
                    // to the given input through E_RT_ENTRUST_INPUT. With a hold of 0, nothing
                    // changes.
                    case IODSRunningTime.SetOneInputForRTStop:
						debug = 50; 
						if (this.Param.RunningTimeHoldTime > 0)
                        {
                            RollingTime.NewDestination(0,TfRtWhenNewDest.E_RT_ENTRUST_INPUT,iodata.InputId);
                        }
                        break;
                    // Same handling as the stop input: the destination change is entrusted to the
                    // finish input only when a running-time hold is configured.
                    case IODSRunningTime.PrepareForFinish:
						debug = 60; 
						if (Param.RunningTimeHoldTime > 0)
                        {
                            RollingTime.NewDestination(0, TfRtWhenNewDest.E_RT_ENTRUST_INPUT, iodata.InputId);
                        }
                        break;
                    // Restarts only when the heat has a start time. Zero and null fill the
                    // timer-callback arguments that RestartRunningTime does not read.
                    case IODSRunningTime.RestartRunningTime:
                        if (iodata.Heat != null && iodata.Heat.GetStartTime() != null)
                        {
                            this.RestartRunningTime(0, 0, null, null);
                        }
                        break;
                    // Stops the running-time output directly, through the same method that timers
                    // use.
                    case IODSRunningTime.StopRunningTime:
                        this.StopRunningTime(0, 0, null, null);
                        break;
                    
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
				
				// Any failure inside a case is logged with the debug marker and swallowed, so one
				// bad notification does not stop later ones.
				Misc.LogException(GetType().Name, MethodBase.GetCurrentMethod().Name, debug, ex.Message);
            }
        }

        /// <summary>
        /// Handles display commands. REFRESH, StopTestPattern, LanePresentation and Podium are
        /// handled first and do not change IOState. Every other subtype becomes the new IOState,
        /// and the four display modes stop summary paging and redraw through SetLinkOn.
        /// </summary>
        protected void OnSCBCommand(IOData iodata)
        {
            int debug = 0;
            try
            {
                // REFRESH re-dispatches as the current mode, with the results heat in RESULTS mode
                // and the online heat otherwise, so the normal mode handling below performs the
                // redraw.
                if ((IODSCommand)iodata.Subtype == IODSCommand.REFRESH)
                {
                    iodata.Heat = IOState == IODSCommand.RESULTS ? GetResultsHeat() : GetOnlineHeat();
                    iodata.Subtype = IOState;
                    OnSCBCommand(iodata);
                    return ; 
                }
                if ((IODSCommand)iodata.Subtype == IODSCommand.StopTestPattern)
                {
                    this.TestPatternStop();
                    return;
                }
                if ((IODSCommand)iodata.Subtype == IODSCommand.LanePresentation)
                {
                    this.SendLanePresentation(iodata);
                    return;
                }
                if ((IODSCommand)iodata.Subtype == IODSCommand.Podium)
                {
                    this.SendPodium(iodata);
                    return;
                }
                // IOState is updated before the switch, even for subtypes the switch does not
                // handle.
                IODSCommand v = (IODSCommand)iodata.Subtype;
                IOState = v;
                switch (v)
                {
                    case IODSCommand.ON:
						debug = 10; 
						m_IOPaging.Command(IOPaging.LoopCommand.Stop);
                        SetLinkOn((int)IOState);
                        break;
                    case IODSCommand.OFF:
                        m_IOPaging.Command(IOPaging.LoopCommand.Stop);
                        SetLinkOn((int)IOState);
						debug = 20; 
						break;
                    case IODSCommand.RESULTS:
						debug = 30; 
						m_IOPaging.Command(IOPaging.LoopCommand.Stop);
                        SetLinkOn((int)IOState);
                        break;
                    case IODSCommand.SUMMARY:
						debug = 40; 
						m_IOPaging.Command(IOPaging.LoopCommand.Stop);
                        SetLinkOn((int)IOState);
                        break;
                    
                }

            }
            catch (Exception ex)
            {
				
				Misc.LogException(GetType().Name, MethodBase.GetCurrentMethod().Name, debug, ex.Message);
            }

        }

		/// <summary>
		/// Reacts to race events. debug marks how far a case got, for the exception log.
		/// </summary>
		protected void OnRaceEvent(IOData iodata)
		{
			int debug = 0; 
			try
			{

				IODSRaceEvent evt = (IODSRaceEvent) iodata.Subtype  ;
				switch (evt)
				{
					// Start pulse. In RESULTS mode with a positive ResultsHoldTime, the switch
					// back to ON is scheduled; 2.5 seconds becomes 2500 ms. The pending switch is
					// removed first, so only one stays scheduled.
					case IODSRaceEvent.StartPulseReceived:
                        if (IOState == IODSCommand.RESULTS)
                        {
                            double seconds = this.Param.ResultsHoldTime;
                            if (!seconds.Equals(0) && seconds > 0)
                            {
                                DrcApp.Remove(this.SwitchSCBOnAfterStart);
                                DrcApp.Timer(this.SwitchSCBOnAfterStart, 0, 0, null, (long)(seconds * 1000.0));
                            }
                        }
                        else
                        if (IOState == IODSCommand.ON && iodata.Heat.LapsInfo.IsRaceRelay)
                        {
                            // For relays in ON mode, the lanes are redrawn once the split hold
                            // time has passed; 5 seconds becomes 5000 ms.
                            DrcApp.Timer(this.Refresh, 0, 0, null, this.Param.SplitTimeHoldTime * 1000);
                        }
                        // A new start allows the next reaction time to schedule the clearing
                        // again.
                        FirstReactionTimeHasBeenProcessed = false;
						break;
					case IODSRaceEvent.Started:
					case IODSRaceEvent.Finished:
						if (evt == IODSRaceEvent.Finished || evt == IODSRaceEvent.Started)
						{ 
							debug ++ ; 
							// The pulse sequence id selects the pulse in the timing events' pool
							// tree. Without on-race timing events nothing is drawn.
							uint pulseSeqId = iodata.PulseSeqId;

							TimingEvents criteria = TimingEventsManager.Instance.OnRaceTimingEvents;
                            if (criteria == null)
                            {
                                return;
                            }
                            MvvmExtCstPoolEventsOnePulse pulse = criteria.MyPoolEventMvvmTree[pulseSeqId];
							// Redraws only the pulse's lane row and leaves the other rows as they
							// are.
							ConstructAndSendLines(pulse , false);

							// Events other than Finished: the rank-1 pulse controls the
							// running-time field, and every pulse schedules its lane's last lap
							// time and the clearing of its net time.
							if (evt != IODSRaceEvent.Finished)
							{
								debug = 10 ; 
								// For rank 1 the method cancels any pending running-time stop,
								// shows the leader's time in the running-time field when a hold is
								// configured, and schedules the running time to resume after
								// RunningTimeHoldTime seconds. With a hold of 0, the pending
								// restart is only removed.
								if (iodata.Rank == 1)
								{
									CancelRunningTimeStop();
									if (this.Param.RunningTimeHoldTime > 0)
									{
										DisplayRunningTimeStopped(pulse);
									}
                                    if (Param.ShowRecordSplit)
                                    {
                                        RecordDisplayDelta(pulse);
                                    }

									int delayms = this.Param.RunningTimeHoldTime * 1000;
									DrcApp.Remove(this.RestartRunningTime);
									if (delayms > 0)
									{
										DrcApp.Timer(this.RestartRunningTime, 0, 0, null, delayms);
									}

									AQDebugAccess.Instance.DebugMessage(DebugCategory.TimerAt, "**** TIMERAT : " + GetType()?.ToString() + " " + MethodBase.GetCurrentMethod().Name);
								}
								// Example: a SplitTimeHoldTime of 6 shows the last lap time at
								// 3000 ms and clears the row's net time at 6000 ms.
								int delaySplitms = Param.SplitTimeHoldTime * 1000 ;

								if (Param.ShowLastLapTime)
								{
									// The lane number and rank travel as the two long timer
									// arguments and the pulse as the object argument, which
									// SendLastLapTime and ClearNetTime read back.
									DrcApp.Timer(SendLastLapTime, pulse.Lane.Value, iodata.Rank, pulse, delaySplitms/2);
								}
								DrcApp.Timer(ClearNetTime, pulse.Lane.Value, iodata.Rank, pulse, delaySplitms);

								AQDebugAccess.Instance.DebugMessage(DebugCategory.TimerAt, "**** TIMERAT : " + GetType()?.ToString() + " " + MethodBase.GetCurrentMethod().Name);
							}
							else
							{ 
							// When the rank-1 lane finishes, its net time stays in the
							// running-time field. m_ShouldBePCDest is cleared so a later
							// SetLinkOn(ON) does not restore the running time.
							if (iodata.Rank == 1)
								{
									DisplayRunningTimeStopped(pulse);
									m_ShouldBePCDest = 0;
								}
							int delaySplitms = Param.SplitTimeHoldTime * 1000 ;
							if (Param.ShowLastLapTime)
							{
									DrcApp.Timer(SendLastLapTime, pulse.Lane.Value, iodata.Rank, pulse, delaySplitms/2);
							}
								// With no running-time hold, the running time is stopped and
								// blanked once no lane is still racing. A lane counts as still
								// racing when it has not finished on the finish side, its
								// competitor status is OK and it is not on the finish lap; any
								// such lane keeps fStopRT false.
								if (this.Param.RunningTimeHoldTime == 0)
								{
									HASide displaySide = iodata.Heat.LapsInfo.GetFinishLapInfo().Side ; 
									Boolean fStopRT = true; 
									foreach (var laneInfo in iodata.Heat.LaneResults)
									{
										if (laneInfo.GetLaneStatus(displaySide) != LaneStatus.Finished && laneInfo.GetCompetitorStatus() == CompetitorStatus.OK &&
											laneInfo.CurrentLap.Value != iodata.Heat.LapsInfo.GetFinishLapInfo().Lap)
										{
											// This means that some others competitors have not finished yet. 
											// also some of them have not declared themselves already DNF ...
											//
											fStopRT = false; 
										}
									}
									if (fStopRT)
									{ 
										this.StopRunningTime(0, 0, null, null);

								// Eight spaces overwrite the running-time field without touching
								// the rest of the row.
								string value = "        ";
								Point pos = new Point();
								pos.X = this.Param.RunningTimePosX;
								pos.Y = this.Param.RunningTimePosY;


								this.SendMessageToSerial(value, pos, false);
									}
							}

							}
						}
						break;
					// Reaction times reach the display only when ShowReactionTimes is enabled in
					// the parameters.
					case IODSRaceEvent.ReactionTimeAtStart:
						if (Param.ShowReactionTimes)
						{
							SendReactionTime(iodata);
						}						
						break;
					// Waiting for start. ON mode clears the display and redraws the start list
					// with fresh competitor data. RESULTS mode with no results hold switches back
					// to ON after 10 ms, again keeping at most one pending switch.
					case IODSRaceEvent.WaitingForStart:
                        if (IOState == IODSCommand.ON)
                        {
                            ClearScreen();
                            RefreshCompetitorsNames();
                            ConstructAndSendTitleLine(null); 
                            ConstructAndSendLines();
                        }
                        else
                        if (IOState == IODSCommand.RESULTS)
                        {
                            if (Param.ResultsHoldTime.Equals(0))
                            {
                                DrcApp.Remove(this.SwitchSCBOnAfterStart);
                                DrcApp.Timer(this.SwitchSCBOnAfterStart,0,0,null,10);
                            }
                        }
						break;
					// Shows the record split for the next lap of the leader in the second title
					// line. The leader is the lane ranked 1, or the first lane when none is ranked
					// yet.
					case IODSRaceEvent.WaitingForSplit:
					case IODSRaceEvent.WaitingForFinish:
						if (IOState == IODSCommand.ON && Param.ShowRecordSplit)
						{
							// Forall competitors on, get the best rank 
							MvvmExtCstCompOneLane lane = iodata.Heat.LaneResults.FirstOrDefault(h => h.Rank.Value == 1) ; 
							if (lane == null)
							{
								lane = iodata.Heat.LaneResults.First(); 
							}
							//
							// Get oneLapInfo of the next Lap , if we are at target (i.e. lap == finishlap ) 
							// then the following get the Lap Info at the end of the lap ...
							// 
							//
							iodata.Obj = iodata.Heat.LapsInfo.GetLapInfo(lane.CurrentLap.Value + 1);
							RecordDisplaySplit(iodata.Obj as OneLapInfo);
						}
						break;
					// LapPlusOne changes nothing on this display.
					case IODSRaceEvent.LapPlusOne:
						break;
					// Redraws the title and all lanes, passing the lap of the affected pulse, or
					// -1 when the pulse is unknown, which makes the lane builder use the highest
					// current lap.
					case IODSRaceEvent.LapMinusOne:
						{
							ConstructAndSendTitleLine();
							MvvmExtCstPoolEventsOnePulse pulse = GetCurrentTimingEvent().GetPulse(iodata.PulseSeqId); 
							int modifiedLap = -1; 
							if (pulse != null)
							{
								modifiedLap = pulse.Lap.Value; 
							}
							ConstructAndSendLines(null , false, modifiedLap);
						}
						break;
					// An edited time triggers a redraw only when it belongs to the finish lap.
					case IODSRaceEvent.EditedTimeChange:
						{
							var pulse = GetCurrentTimingEvent().GetPulse(iodata.PulseSeqId); 
							if (pulse == null)
							{
								return ; 
							}
							if (iodata.Heat.LapsInfo.GetLapInfo(pulse.Lap.Value).IsFinish)
							{
								ConstructAndSendLines();
							}
						}
						break;
                    // When configured, the official result switches the display to RESULTS;
                    // App.DoEvents lets pending UI work run right away.
                    case IODSRaceEvent.Official:
                        if (Param.SwitchToResultsOnOfficial)
                        {
                            SetLinkOn((int)IODSCommand.RESULTS);
                            App.DoEvents();
                        }
                        break;
					// Closing the meet clears and closes the parent's scoreboard output and turns
					// day time off.
					case IODSRaceEvent.MeetClosed:
						Parent.MyIOSCB.ClearScreen();
						Parent.MyIOSCB.CloseSerial();

                        DayTimeOnScbEnable(false);
                        break;
					// Test event: writes the lane and a contact symbol through FormatTestPool into
					// row 0. A negative lane blanks both fields.
					case IODSRaceEvent.TestPoolEvent:
						string contactSymbol = ""; 
						switch (iodata.Contact)
						{
							case Contact.TouchPad:
								contactSymbol = "TP "; 
								break;
							case Contact.Platform:
								contactSymbol = "PF ";
								break;
							case Contact.B1:
								contactSymbol = "B1";
								break;
							case Contact.B2:
								contactSymbol = "B2";
								break;
							case Contact.B3:
								contactSymbol = "B3";
								break;
							case Contact.Start:
								contactSymbol = "Start";
								break;
							default:
								break;
						}
						string strLane = iodata.Lane.ToString();
						if (iodata.Lane < 0)
						{
							strLane = ""; 
							contactSymbol = "" ; 
						}
						string info = string.Format(strFormatInfo, Param.FormatTestPool, strLane, contactSymbol) ; 
						m_InfoList[0] = info;
						SendMessageToSerial(m_InfoList[0], new Point(0, 0));
						break;
					// A lane status change redraws all lanes for the current mode.
					case IODSRaceEvent.LaneStatusChanged:
							ConstructAndSendLines();
						break;
					default:
						break;
				}
			}
			catch (Exception ex)
			{
				Misc.LogException(GetType().Name, MethodBase.GetCurrentMethod().Name, debug, ex.Message);
			}
		}

        /// <summary>
        /// Writes the record time at the distance of the given lap into the second title line. The
        /// finish lap uses the record's total time; other laps look up the record lap whose
        /// distance matches and take its lap time. Only the first record of the online heat is
        /// used, and nothing is written with fewer than two title lines.
        /// </summary>
        private void RecordDisplaySplit(OneLapInfo oli)
        {
            try
            {
                if (oli == null)
                {
                    return;
                }
                StTime record = null;
                int distance = oli.Distance;
                MvvmExtCstCompOneHeat heat = GetOnlineHeat(); 
                if (heat.Records.Count > 0)
                {
                    MvvmExtCstRecordEntry recEntry = heat.Records[0];
                    if (recEntry != null)
                    {
                        if (oli.IsFinish)
                        {
                            record = recEntry.Time.Value;
                        }
                        else
                        {
                            var ld = recEntry.LapDistances.FirstOrDefault(x => x.LapDistance.Value == distance);
                            if (ld != null)
                            {
                                record = recEntry.LapTimes[ld.ObjectInfo.Index1].LapTime.Value;
                            }
                        }
                    }
                }

                string recordSplitString = "";
                string recordSplitDelta = "";
                string recordSplitDist = "";

                if (record != null)
                {
                    // Example: distance 100 with a record gives "100m " followed by the trimmed
                    // record time; without a matching record only "100m " is shown.
                    recordSplitString = distance + "m " + record.AQFormated().Trim();
                }
                else
                {
                    recordSplitString = distance + "m ";
                }

                if (Param.NbOfTitleLines > 1)
                {
                    MvvmExtCstScheduleOneEntry rp = heat.GetRaceParent();

                    // The split string fills the seventh argument of FormatTitleLine2; the delta
                    // and distance arguments stay empty here.
                    string line = string.Format(this.strFormatInfo, this.Param.FormatTitleLine2, rp.RaceId.Value , rp.OneRoundString.Value, heat.HeatStr, rp.CategoryString.Value, rp.DistanceString.Value, rp.StyleString.Value, recordSplitString, recordSplitDelta, recordSplitDist);
                    this.m_InfoList[1] = line;
                    Point pos = new Point();
                    pos.Y = 1;
                    this.SendMessageToSerial(line, pos);

                }

            }
            catch (Exception ex)
            {
                Misc.LogException(GetType().Name, MethodBase.GetCurrentMethod().Name, 0, ex.Message);
            }
        }
        /// <summary>
        /// Writes the gap between the live split and the first record's split at the same distance
        /// into the second title line, as the record type followed by a signed delta. It returns
        /// early when there is no record or no record lap at that distance.
        /// </summary>
        private void RecordDisplayDelta(MvvmExtCstPoolEventsOnePulse pulse)
        {
            try
            {
                int dist;
                MvvmExtCstCompOneHeat heat = GetOnlineHeat(); 
                if (heat.Records.Count == 0)
                {
                    return;
                }
                MvvmExtCstRecordEntry recordEntry = heat.Records[0];
                if (recordEntry == null)
                {
                    return;
                }
                string strdist = ""; 
                if (pulse != null && !string.IsNullOrEmpty(pulse.Distance.Value))
                {
                    strdist = pulse.Distance.Value; 
                }
                // An empty or non-numeric distance parses as 0, which only matches a record lap
                // with distance 0.
                int.TryParse(strdist, out dist);

                var ld = recordEntry.LapDistances.FirstOrDefault(x => x.LapDistance.Value == dist);
                if (ld == null)
                {
                    return ; 
                }

                StTime recordSplit = recordEntry.LapTimes[ld.ObjectInfo.Index1].LapTime.Value;
                StTime liveSplit = pulse.NetTime.Value;
                StTime delta = liveSplit - recordSplit ; 

                string strDelta = delta.AQDeltaFormated().Trim();
                // A non-negative delta gets a "+" prefix. For example, live 30.50 against record
                // 30.20 gives a delta of 0.30, shown with a leading plus.
                if (!delta.Negative)
                {
                    strDelta = "+" + strDelta;

                }
                // Record split source 
                string liveSplitSourceStr = "";


                string recordSplitString = liveSplitSourceStr;
                string recordSplitDelta = "";
                string recordSplitDist = "";

                // The resulting shape is the record type, a space, then the delta text.
                recordSplitString = heat.Records[0].Type + " " + strDelta;

                if (Param.NbOfTitleLines > 1)
                {
                    MvvmExtCstScheduleOneEntry rp = heat.GetRaceParent();

                    string line = string.Format(this.strFormatInfo, this.Param.FormatTitleLine2, rp.RaceId.Value, rp.OneRoundString.Value, heat.HeatStr, rp.CategoryString.Value, rp.DistanceString.Value, rp.StyleString.Value, recordSplitString, recordSplitDelta, recordSplitDist);
                    this.m_InfoList[1] = line;
                    Point pos = new Point();
                    pos.Y = 1;
                    this.SendMessageToSerial(line, pos);

                }


            }
            catch (Exception ex)
            {
                Misc.LogException(GetType().Name, MethodBase.GetCurrentMethod().Name, 0, ex.Message);
            }
        }
        /// <summary>
        /// Shows the given pulse's net time in the running-time field using
        /// RunningTimeStoppedFormat, written without padding the rest of the row.
        /// </summary>
        private void DisplayRunningTimeStopped(MvvmExtCstPoolEventsOnePulse pulse)
        {
            int debug = 0;

            try
            {
                // Runtimestopped format
                string value = pulse.NetTime.Value.ToString(Param.RunningTimeStoppedFormat);
                debug++;
                Point pos = new Point();
                pos.X = this.Param.RunningTimePosX;
                pos.Y = this.Param.RunningTimePosY;
                

                this.SendMessageToSerial(value, pos, false);
            }
            catch (Exception ex)
            {
                Misc.LogException(GetType().Name, MethodBase.GetCurrentMethod().Name, debug, ex.Message);
            }
        }

        /// <summary>
        /// Timer callback matching DrcApp.Timer's signature. It marks the running time as wanted
        /// again and, only in ON mode, redraws the title when record splits are shown and routes
        /// the running time back to this display.
        /// </summary>
        private void RestartRunningTime(long cmd, long par, object data, object sender)
        {
            m_ShouldBePCDest = 1;
            if (IOState == IODSCommand.ON)
            {
                if (Param.ShowRecordSplit)
                {
                    ConstructAndSendTitleLine(GetOnlineHeat());
                }

                RollingTime.NewDestination((byte)1,TfRtWhenNewDest.E_RT_PULSE_RECEIVED,0);
            }
        }

        /// <summary>
        /// Marks the running time as not wanted and sets its destination to 0; also called directly
        /// with zero and null arguments.
        /// </summary>
        private void StopRunningTime(long cmd, long par, object data, object sender)
        {
            m_ShouldBePCDest = 0;
            RollingTime.NewDestination(0,TfRtWhenNewDest.E_RT_PULSE_RECEIVED,0);
        }
        /// <summary>
        /// This method is used to clear the net time displayed at a particular destination.
        /// Beware that it only clears the net time, not the lane position.
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="par"></param>
        /// <param name="data"></param>
        /// <param name="sender"></param>
        private void ClearNetTime(long cmd, long par, object data, object sender)
        {
            int debug = 0 ;
            try
            {
                // With a pulse, only that lane is redrawn in clear mode. With null data, as from
                // ClearReactionTimes, all lanes are redrawn in clear mode.
                MvvmExtCstPoolEventsOnePulse pulse = data as MvvmExtCstPoolEventsOnePulse;
                debug++ ; 
                ConstructAndSendLines(pulse, true);
            }
            catch (Exception ex)
            {
				Misc.LogException(GetType().Name, MethodBase.GetCurrentMethod().Name, debug, ex.Message);
            }
        }

        /// <summary>
        /// Timer callback that shows a lane's last lap time in its race row. The lane arrives in
        /// the first long argument. The row is the lane's logical pool position plus the title
        /// lines, so position 3 with 2 title lines is row 5. The rank field is cleared and the last
        /// lap time fills both time fields.
        /// </summary>
        private void SendLastLapTime(long lane, long rank, object objpulse, object sender)
        {
            try
            {
                if (IOState != IODSCommand.ON)
                {
                    return;
                }

                MvvmExtCstCompOneHeat heat = GetOnlineHeat();
                if (heat == null)
                {
                    return;
                }

                MvvmExtCstCompOneLane p = heat.LaneResults.FirstOrDefault(x => x.Lane.Value == lane);

                if (p == null)
                {
                    return;
                }
                StTime t = p.GetLastLapTime() ; 
                if (t == null)
                {
                    return; 
                }
                int nbTL = Param.NbOfTitleLines ; 
                int row = heat.MyPoolConfig.GetLogicalPositionFromLaneNb((int)lane) + nbTL;
                int relayIndex = 1; 
                string str = string.Format(strFormatInfo, Param.RaceMask, FormatRank(p, true), FormatName(p, Param.RaceMask, relayIndex), FormatNation(p), FormatTime(p, false, null, t), FormatLane(p), " ", FormatTime(p, false, null, t), FormatClub(p), FormatHandicap(p), FormatLap(p));
                this.m_InfoList[row] = str;
                this.SendMessageToSerial(this.m_InfoList[row], new Point(0, row));
            }
            catch (Exception ex)
            {
                Misc.LogException(GetType().Name, MethodBase.GetCurrentMethod().Name, 0, ex.Message);
            }

        }
        /// <summary>
        /// Shows 0.0 in the running-time field before a start, written without padding so the rest
        /// of the row stays.
        /// </summary>
        private void SetZeroDotZero()
        {
            string s = "    0.0 ";
            this.SendMessageToSerial(s, new Point(this.Param.RunningTimePosX, this.Param.RunningTimePosY), false);
        }
        /// <summary>
        /// Shows a lane's reaction time in its race row while in ON mode; the row is computed as in
        /// SendLastLapTime. The first reaction time of a start schedules one clearing of all rows
        /// after SplitTimeHoldTime seconds.
        /// </summary>
        private void SendReactionTime(IOData iodata)
        {
            if (IOState != IODSCommand.ON)
            {
                return;
            }

            MvvmExtCstPoolEventsOnePulse pulse = GetCurrentTimingEvent().GetPulse(iodata.PulseSeqId);
            if (pulse == null)
            {
                return;
            }

            MvvmExtCstCompOneHeat heat = iodata.Heat;
            if (heat == null)
            {
                return;
            }
            int nbTL = Param.NbOfTitleLines ; 
            int row = heat.MyPoolConfig.GetLogicalPositionFromLaneNb(pulse.Lane.Value) + nbTL;
            MvvmExtCstCompOneLane p = heat.LaneResults.FirstOrDefault(x => x.Lane.Value == pulse.Lane.Value);
            int relayIndex = 1;

            // FormatTime(null, true) yields an empty string, so the second time field stays blank
            // on reaction-time rows.
            string str = string.Format(strFormatInfo, Param.RaceMask, FormatRank(p), FormatName(p, Param.RaceMask, relayIndex), FormatNation(p), FormatTime(p, false, pulse), FormatLane(p), " ", FormatTime(null, true), FormatClub(p), FormatHandicap(p), FormatLap(p));
            this.m_InfoList[row] = str;
            this.SendMessageToSerial(this.m_InfoList[row], new Point(0, row));

            // Later reaction times of the same start reuse the clearing already scheduled by the
            // first one.
            if (!FirstReactionTimeHasBeenProcessed)
            {
                int delayInMillSeconds = Param.SplitTimeHoldTime * 1000; 
                DrcApp.Remove(this.ClearReactionTimes);
                DrcApp.Timer(this.ClearReactionTimes, 0, 0, null, delayInMillSeconds);
                FirstReactionTimeHasBeenProcessed = true ; 
            }

        }

   

        /// <summary>
        /// Timer callback that clears the shown reaction times, but only while the display is still
        /// in ON mode.
        /// </summary>
        private  void ClearReactionTimes(long p1, long p2, object obj, object sender)
        {
            if (IOState != IODSCommand.ON)
            {
                return; 
            }

            this.ClearNetTime(p1, p2, obj, sender);
        }
        /// <summary>
        /// Returns the timing event of the online heat, or null when there is no online heat.
        /// </summary>
        private TimingEvents GetCurrentTimingEvent()
        {
            MvvmExtCstCompOneHeat heat = this.GetOnlineHeat(); 
            if (heat == null)
            {
                return null ; 
            }
            return heat.MyTimingEvent;

        }

        /// <summary>
        /// Turns the day-time display on or off. It always returns 0 and does nothing while the
        /// timer shell is not alive. An inactive output is forced off: its running-time destination
        /// is set to 0, the end-period handler is detached, the timer's day-time destination is
        /// disabled and the field is blanked.
        /// </summary>
        public int DayTimeOnScbEnable(bool fEnable)
        {
            if (!StTimerShell.NewTimer.IsTimerAlive)
            {
                return 0;
            }

            try
            {
                Boolean isUsingERTD = this.ProtocolUsed.Contains("ERTD"); 

                if (this.Parent.ActivateAtStartup.Value == 0)
                {
                    RollingTime.NewDestination(0, TfRtWhenNewDest.E_RT_PULSE_RECEIVED, 0);
                    StTimerShell.NewTimer.OnRollingTimeEndPeriod -= this.m_RollingTimeHandler;
                    StTimerShell.NewTimer.RtNewSerialPortDest(TfRollTimeID.AQ_RT_DAYTIME, this.RollingTimeSerialPortId, false, "[SOH]{s.dc}[EOT]");
                    DayTimeEnabled = false;

                    Point pos = new Point();
                    pos.X = this.Param.DayTimePosX;
                    pos.Y = this.Param.DayTimePosY;
                    SendMessageToSerial("        ", pos);

                    return 0;
                }
                
                // Turning off disables the timer-side day-time destination and blanks the
                // 8-character field at DayTimePos.
                if (!fEnable)
                {
                    DayTimeEnabled = false;
                    StTimerShell.NewTimer.RtNewSerialPortDest(TfRollTimeID.AQ_RT_DAYTIME, this.RollingTimeSerialPortId, false, "[SOH]{s.dc}[EOT]");

                    Point pos = new Point();
                    pos.X = this.Param.DayTimePosX;
                    pos.Y = this.Param.DayTimePosY;
                    SendMessageToSerial("        ", pos);
                    return 0;
                }
               

                // Without ERTD, the timer shell sends the day time itself through
                // PROT_ALPHA_DayTime with two-digit positions. With ERTD, only the flag is set and
                // the end-period handler sends the text.
                if ( !isUsingERTD & fEnable )
                {
                    StTimerShell.NewTimer.OnRollingTimeEndPeriod -= this.m_RollingTimeHandler;
                    StTimerShell.NewTimer.OnRollingTimeEndPeriod += this.m_RollingTimeHandler;

                    // Each position is left-padded to two digits and cut to two characters: 5
                    // becomes "05", and 123 becomes "12".
                    string strProtocol = string.Format(Param.PROT_ALPHA_DayTime, this.Param.DayTimePosX.ToString().PadLeft(2, '0').Substring(0, 2), this.Param.DayTimePosY.ToString().PadLeft(2, '0').Substring(0, 2));
                    StTimerShell.NewTimer.RtNewSerialPortDest(TfRollTimeID.AQ_RT_DAYTIME, this.RollingTimeSerialPortId, true, SerialPort.StringToSerMess(strProtocol));
                }
                if (fEnable)
                {
                    DayTimeEnabled = true;
                }
            }
            catch (Exception ex)
            {
                Misc.LogException(GetType().Name, MethodBase.GetCurrentMethod().Name, 0, ex.Message);
            }


            return 0;
        }

        /// <summary>
        /// Decides who sends the running time. Inactive outputs set its destination to 0 and detach
        /// the handler. With ERTD this class sends the running time from the end-period handler.
        /// Without ERTD the timer shell's serial destination is configured with
        /// PROT_ALPHA_RunningTime, the handler is attached as well, and RTFormat is taken from the
        /// parameters.
        /// </summary>
        public override int InitRollingTimeFrame()
        {
            if (!StTimerShell.NewTimer.IsTimerAlive)
            {
                return 0;
            }

            int debug = 0;
            try
            {
                if (Parent.ActivateAtStartup.Value == 0)
                {
                    RollingTime.NewDestination(0,TfRtWhenNewDest.E_RT_PULSE_RECEIVED,0);
                    StTimerShell.NewTimer.OnRollingTimeEndPeriod -= this.m_RollingTimeHandler;
                    StTimerShell.NewTimer.RtNewSerialPortDest(RollingTimeId, this.RollingTimeSerialPortId, false, "[SOH]{s.dc}[EOT]");
                    
                    return 0 ;
                }
                Boolean isUsingERTD = this.ProtocolUsed.Contains("ERTD");
                // UseTimerForRT is recomputed on every call: it ends up true only without ERTD and
                // without a dedicated port.
                this.Param.UseTimerForRT = !isUsingERTD;
                if (this.Param.UseTimerForRT && m_Msp != null)
                {
                    this.Param.UseTimerForRT = false;
                }
                if (isUsingERTD)
                {

                    debug = 10;
                    if (this.Param.UseTimerForRT)
                    {
                        StTimerShell.NewTimer.OnRollingTimeEndPeriod -= this.m_RollingTimeHandler;
                        string strProtocol = string.Format(Param.PROT_ALPHA_RunningTime, this.Param.RunningTimePosX.ToString().PadLeft(2, '0').Substring(0, 2), this.Param.RunningTimePosY.ToString().PadLeft(2, '0').Substring(0, 2));
                        StTimerShell.NewTimer.RtNewSerialPortDest(RollingTimeId, this.RollingTimeSerialPortId, true, SerialPort.StringToSerMess(strProtocol));
                    }
                    else
                    {
                        // Removing before adding keeps exactly one subscription, however often
                        // this setup runs.
                        StTimerShell.NewTimer.OnRollingTimeEndPeriod -= this.m_RollingTimeHandler;
                        StTimerShell.NewTimer.OnRollingTimeEndPeriod += this.m_RollingTimeHandler;

                    }
                }
                else
                {
                    debug = 20;

                    string strProtocol = string.Format(Param.PROT_ALPHA_RunningTime, this.Param.RunningTimePosX.ToString().PadLeft(2, '0').Substring(0, 2), this.Param.RunningTimePosY.ToString().PadLeft(2, '0').Substring(0, 2));
                    StTimerShell.NewTimer.RtNewSerialPortDest(RollingTimeId, this.RollingTimeSerialPortId, false, strProtocol);

                    StTimerShell.NewTimer.OnRollingTimeEndPeriod -= this.m_RollingTimeHandler;
                    StTimerShell.NewTimer.OnRollingTimeEndPeriod += this.m_RollingTimeHandler;
                    RTFormat = Param.RunningTimeFormat;
                }
                debug++;
                // Any READY state left over from before is cancelled once the frame has been
                // reconfigured.
                RollingTime.NewState(TfRtNewState.E_RT_CTNEW_STATE_CANCELREADY,0);

            }
            catch (Exception ex)
            {
				Misc.LogException(GetType().Name, MethodBase.GetCurrentMethod().Name, debug ,ex.Message);
            }
            return 0;


        }
		#endregion

		#region IODashboard management
		/// <summary>
		/// An output without a SerialPortId cannot run, so it is deactivated and its startup flag
		/// cleared. An active output without ERTD has its UTF mode reset to 0, since only the ERTD
		/// path reads it.
		/// </summary>
		public override void SetActive(bool on)
        {
            if (String.IsNullOrEmpty(this.Param.SerialPortId))
            {
                this.Parent.ActivateAtStartup.Value = 0; 
                on = false; 
            }
            IsIOActive.Value = on;
            if (on && !ProtocolUsed.Contains("ERTD") && this.Param.PROT_ERTD_UTFModeIndex > 0)
            {
                this.Param.PROT_ERTD_UTFModeIndex = 0;
            }
        }

        /// <summary>
        /// Reloads the dashboard values from the parent's configuration and reapplies the stored
        /// link state through SetLinkOn.
        /// </summary>
        public override void UpdateValues()
        {
            ContextMenu = CreateContextMenu();
            Progress.Value = 0;
            Enabled.Value = Parent.LinkOn.Value;
            Name.Value = Parent.Name.Value  ; 
            IsIOActive.Value = Parent.ActivateAtStartup.Value == 1;
            Progressing.Value = false;
            SetLinkOn(Enabled.Value);
            
        }

        /// <summary>
        /// Update info field this happens after configuration changed
        ///  
        /// </summary>
        public override void UpdateInfo()
        {
            // The info text reads as the port id followed by its settings in parentheses.
            string portname = this.Param.SerialPortId ;
            string portparam = this.Param.SerialPortSettings;
            Parent.Info.Value = portname +"(" + portparam + ")";
        }

        #endregion

        #region Serial specifics
        /// <summary>
        /// Sends the frame-selection command for a mode, using IOState when no mode is given. The
        /// frame number comes from the matching parameter, with a relay-specific frame for relay
        /// lane presentations. Only ST_CUSTOM and ERTD send anything.
        /// </summary>
        void SendFrameSelectionCmd(IODSCommand cmd = IODSCommand.Undefined, MvvmExtCstCompOneHeat heat = null)
        {
            if (cmd == IODSCommand.Undefined)
            {
                cmd = IOState;
            }
            // This method is used to indicate the format of the message used. (specific to alpha) 
            int frame = 0 ; 
            switch (cmd)
            {
                case IODSCommand.RESULTS:
                    frame = Param.FrameResult;
                    break;
                case IODSCommand.ON:
                    frame = Param.FrameOn;
                    break;
                case IODSCommand.OFF:
                    frame = Param.FrameOff;
                    break;
                case IODSCommand.SUMMARY:
                    frame = Param.FrameSummary;
                    break;
                case IODSCommand.LanePresentation:
                    if (heat != null && heat.LapsInfo.IsRaceRelay)
                    {
                        frame = Param.FrameLanePresRelay ; 
                    }
                    else
                    {
                        frame = Param.FrameLanePres;
                    }
                    break;
                case IODSCommand.Podium:
                    if (heat != null && heat.LapsInfo.IsRaceRelay)
                    {
                        frame = Param.FramePodium;
                    }
                    else
                    {
                        frame = Param.FramePodium;
                    }
                    break;

                default:
                    break;
            }
            if (this.ProtocolUsed == "ST_CUSTOM")
            {
                // ST_CUSTOM inserts the frame number into PROT_ALPHA_FrameSelect as is.
                string strToSend = string.Format(Param.PROT_ALPHA_FrameSelect , frame ) ; 
                if (this.Param.ComPortName == "")
                {
                    AddMessageToQuantumQueue(SerialPort.StringToSerMess(strToSend));
                }
                else
                {
                    if (m_Msp != null && m_Msp.IsOpen)
                    {
                        m_Msp.Send(SerialPort.StringToSerMess(strToSend));
                    }
                }
                AQDebugAccess.Instance.DebugMessage(DebugCategory.SCB, "ALPHA SEND {0}", strToSend);
            }
            else
            if (this.ProtocolUsed == "ERTD")
            {
                // ERTD pads the frame number to four digits, so 7 becomes "0007".
                string strToSend = string.Format(Param.PROT_ERTD_FrameSelect, frame.ToString().PadLeft(4,'0')); 
                string strWithControlChar = SerialPort.StringToSerMess(strToSend);
                // The checksum is the sum of all characters after the first, taken after control
                // tokens are converted, kept to the low 8 bits and appended as two uppercase hex
                // digits before [ETB]. For example, a sum of 419 gives 419 & 255 = 163, sent as
                // "A3". These are appended to the token text, which is converted again before
                // sending.
                uint calc = 0;
                for (int i = 1; i < strWithControlChar.Length; i++)
                {
                    calc += strWithControlChar.ElementAt(i); 
                }
                calc = calc & (uint)255;
                string strLRC = Convert.ToString(calc, 16).PadLeft(2, '0').ToUpper();
                strToSend += strLRC;
                strToSend += @"[ETB]";

                // An empty ComPortName routes the frame through the pacing queue and the timer
                // shell; otherwise it goes straight to the dedicated port, and is dropped if that
                // port is not open.
                if (this.Param.ComPortName == "")
                {
                    AddMessageToQuantumQueue(SerialPort.StringToSerMess(strToSend));
                }
                else
                {
                    if (m_Msp != null && m_Msp.IsOpen)
                    {
                        m_Msp.Send(SerialPort.StringToSerMess(strToSend));
                    }
                }
                AQDebugAccess.Instance.DebugMessage(DebugCategory.SCB, "ALPHA SEND {0}", strToSend);
            }
        }


        /// <summary>
        /// Queues a string as its UTF-8 bytes.
        /// </summary>
        void AddMessageToQuantumQueue(string v)
        {
            Byte[] array = Encoding.UTF8.GetBytes(v); 
            AddMessageToQuantumQueue(array);
        }
        /// <summary>
        /// Queues bytes for the timer shell's serial port. It creates the queue and the worker on
        /// first use, and starts a drain task only when this enqueue leaves exactly one item in the
        /// queue; otherwise the running drain picks the item up.
        /// </summary>
        void AddMessageToQuantumQueue(byte[] a)
        {
            if (m_QuantumQueue == null)
            {
                m_QuantumQueue = new Queue<byte[]>();
            }
            if (m_TaskMgr == null)
            {
                m_TaskMgr = new StTaskManager(System.Threading.ThreadPriority.Normal);
            }
            lock(m_QuantumQueue)
            {
                m_QuantumQueue.Enqueue(a);
                if (m_QuantumQueue.Count() == 1)
                {
                    m_TaskMgr.Task(SendFromQuantumQueue, 0, 0, null, this);
                }
            }
        }
        /// <summary>
        /// Drains the queue one message at a time. It dequeues under the lock, sends outside it,
        /// then sleeps for the message length times m_MilliSecPerChar so the port is not flooded.
        /// It returns when the queue is empty.
        /// </summary>
        void SendFromQuantumQueue(long cmd, long param, object data, object sender)
        {
            Byte[] strToSend = null;
            while (true)
            {
                lock (m_QuantumQueue)
                {
                    if (m_QuantumQueue.Count() > 0)
                    {
                        strToSend = m_QuantumQueue.Dequeue();
                    }
                    else
                    {
                        return;
                    }
                }
                // SerialPortId selects the timer shell's routed port for this output.
                StTimerShell.NewTimer.SendMessageToSerialPort(strToSend, SerialPortId);
                System.Threading.Thread.Sleep((int)((strToSend.Count()) * this.m_MilliSecPerChar));
            }
        
        }

        #region ERTD protocol ... 

        /// <summary>
        /// Sets the running-time destination to 0, blanks every cached row and, when the output is
        /// active, sends the protocol's clear-all command. It returns 1 only when there is no row
        /// cache; an inactive output has its cache blanked but receives no command.
        /// </summary>
        public override int ClearScreen()
        {
            int debug = 0;
            try
            {
                RollingTime.NewDestination((byte)0 ,TfRtWhenNewDest.E_RT_PULSE_RECEIVED,0);
                if (m_InfoList == null)
                {
                    return 1; 
                }
                for (int i = 0; i < m_InfoList.Count; i++)
                {
                    this.m_InfoList[i] = new string(' ', m_SizeX);
                }
                // Inactive outputs keep the blanked cache but send nothing to the port.
                if (this.Parent.ActivateAtStartup.Value == 0)
                {
                    return 0 ;
                }
                if (this.ProtocolUsed == "ST_CUSTOM")
                {
                    string strToSend = string.Format(Param.PROT_ALPHA_ClearAll);
                    if (this.Param.ComPortName == "")
                    {
                        AddMessageToQuantumQueue(SerialPort.StringToSerMess(strToSend));
                    }
                    else
                    {
                        if (m_Msp != null && m_Msp.IsOpen)
                        {
                            m_Msp.Send(SerialPort.StringToSerMess(strToSend));
                        }
                    }
                    AQDebugAccess.Instance.DebugMessage(DebugCategory.SCB, "ALPHA SEND {0}", strToSend);
                    return 0;
                }
                else
                    if (this.ProtocolUsed == "ERTD")
                    {
                        // ERTD's clear command is filled with 90 '0' characters and gets the same
                        // checksum and [ETB] ending as the other ERTD frames.
                        string strToSend = string.Format(Param.PROT_ERTD_ClearAll, new string('0', 90));
                        string strWithControlChar = SerialPort.StringToSerMess(strToSend);
                        uint calc = 0;
                        for (int i = 1; i < strWithControlChar.Length; i++)
                        {
                            calc += strWithControlChar.ElementAt(i);
                        }
                        calc = calc & (uint)255;
                        string strLRC = Convert.ToString(calc, 16).PadLeft(2, '0').ToUpper();
                        strToSend += strLRC;
                        strToSend += @"[ETB]";

                        if (this.Param.ComPortName == "")
                        {
                            AddMessageToQuantumQueue(SerialPort.StringToSerMess(strToSend));
                        }
                        else
                        {
                            if (m_Msp != null && m_Msp.IsOpen)
                            {
                                m_Msp.Send(SerialPort.StringToSerMess(strToSend));
                            }
                        }
                        AQDebugAccess.Instance.DebugMessage(DebugCategory.SCB, "ALPHA SEND {0}", strToSend);
                        return 0;
                    }
            }
            catch (Exception ex)
            {
                Misc.LogException(GetType().Name, MethodBase.GetCurrentMethod().Name, debug, ex.Message);
            }
            return 0 ; 
        }

        /// <summary>
        /// Writes title row 0, and row 1 when more than one title line is configured. Unless a heat
        /// is passed, the results heat is preferred over the online heat. A non-empty scoreboard
        /// title from the heat replaces FormatTitleLine1.
        /// </summary>
        private void ConstructAndSendTitleLine(MvvmExtCstCompOneHeat heat = null)
        {
            if (m_InfoList == null || m_InfoList.Count == 0)
            {
                return;
            }

            int debug = 0;

            if (heat == null)
            {
                heat = this.GetResultsHeat() ?? this.GetOnlineHeat();
            }
            if (heat == null)
            {
                return; 
            }

            try
            {
                debug++;
                string formattedField = heat.GetTitle(HeatTitle.ScbTitle);
                

                string startTime, recordTime;
                string fourthTime = "" ; 
                // The first three records fill the last three format arguments as "<type> <time>",
                // or a single space when the record is missing.
                startTime = heat.Records.Count > 0 ? heat.Records[0].Type + " " + heat.Records[0].Time.Value.AQFormated().Trim() : " "; 
                recordTime = heat.Records.Count > 1 ? heat.Records[1].Type + " " + heat.Records[1].Time.Value.AQFormated().Trim() : " ";
                fourthTime = heat.Records.Count > 2 ? heat.Records[2].Type + " " + heat.Records[2].Time.Value.AQFormated().Trim() : " "; 
                MvvmExtCstScheduleOneEntry rp = heat.GetRaceParent();

                string strformat = Param.FormatTitleLine1; 
                if (!string.IsNullOrEmpty(formattedField))
                {
                    strformat = formattedField;
                }

                string line = string.Format(this.strFormatInfo, strformat, rp.RaceId.Value, rp.OneRoundString.Value, heat.HeatStr, rp.CategoryString.Value, rp.DistanceString.Value, rp.StyleString.Value, startTime, recordTime, fourthTime);
                // Row 0 is padded to the display width before it is cached, so later overlays find
                // the full width.
                line = line.PadRight(m_SizeX);
                this.m_InfoList[0] = line;
                debug++; 
                Point pos = new Point();
                this.SendMessageToSerial(line, pos);

                if (this.Param.NbOfTitleLines > 1)
                {
                     // The second title row uses FormatTitleLine2 with the same arguments, and
                     // SendMessageToSerial pads it when sending.
                     line = string.Format(this.strFormatInfo, this.Param.FormatTitleLine2, rp.RaceId.Value, rp.OneRoundString.Value, heat.HeatStr, rp.CategoryString.Value, rp.DistanceString.Value, rp.StyleString.Value, startTime, recordTime, fourthTime);
                     this.m_InfoList[1] = line;
                    pos.Y = 1;
                    this.SendMessageToSerial(line, pos);

                }
            }
            catch (Exception ex)
            {
                Misc.LogException(GetType().Name, MethodBase.GetCurrentMethod().Name, debug, ex.Message);
            }

        }

        /// <summary>
        /// Overlays a field onto a cached row. It keeps the characters before ff.m_Pos, writes the
        /// field padded or cut to ff.m_Len, then keeps what followed. Example: on a 30-character
        /// row, position 5, length 7 and "12:34:5" replace characters 5 to 11 only.
        /// </summary>
        private void InsertField(int lineIndex, IOSCB_AlphaFieldSize ff, string field)
        {
            int debug = 0;
            try
            {
                // The row is padded to the display width first, so the position checks below hold
                // even for short rows.
                if (m_InfoList[lineIndex].Length < m_SizeX)
                {
                    m_InfoList[lineIndex] = m_InfoList[lineIndex].PadRight(m_SizeX);
                }
                if (m_InfoList[lineIndex].Length >= ff.m_Len + ff.m_Pos)
                {
                    debug = 10;
                    string str = m_InfoList[lineIndex];
                    if (str.Length >= ff.m_Pos)
                    {
                        m_InfoList[lineIndex] = str.Substring(0, ff.m_Pos);
                        debug = 11;
                        if (field != null)
                        {
                            m_InfoList[lineIndex] += field.PadRight(ff.m_Len).Substring(0, ff.m_Len);
                        }

                        debug = 12;
                        if (m_InfoList[lineIndex].Length >= ff.m_Pos + ff.m_Len)
                        {
                            m_InfoList[lineIndex] += str.Substring(ff.m_Pos + ff.m_Len);
                        }
                    }
                }
                else
                {
                    // This should not occur, there is a limitation in the display's width... so have to truncate.
                    debug = 20;
                    // When the row is narrower than position plus length, the row becomes its
                    // prefix followed by the field, with nothing after it.
                    string str = m_InfoList[lineIndex];
                    if (str.Length >= ff.m_Pos)
                    {
                        m_InfoList[lineIndex] = str.Substring(0, ff.m_Pos) + field.PadRight(ff.m_Len).Substring(0, ff.m_Len);
                    }
                }
            }
            catch (Exception ex)
            {
                Misc.LogException(GetType().Name, MethodBase.GetCurrentMethod().Name, debug, ex.Message);
            }
        }

        /// <summary>
        /// Maps the display mode to a name prefix: RACE_ for ON, RESULT_ for RESULTS, SUM_ for
        /// SUMMARY, and START_ for any other state.
        /// </summary>
        private string GetModeString()
        {
            int debug = 0;
            string mode = "START_";
            try
            {
                switch (IOState)
                {
                    case IODSCommand.ON:
                        mode = "RACE_";
                        break;
                    case IODSCommand.RESULTS:
                        mode = "RESULT_";
                        break;
                    case IODSCommand.SUMMARY:
                        mode = "SUM_";
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                Misc.LogException(GetType().Name, MethodBase.GetCurrentMethod().Name, debug, ex.Message);
            }


            return mode;
        }
        /// <summary>
        /// A lane's details are shown when the lane is on, or marked DNF, DNS or DSQ; other lanes
        /// stay blank.
        /// </summary>
        bool ShouldWeDisplayName(MvvmExtCstCompOneLane mvvmLane)
        {
            return
                mvvmLane.IsLaneON.Value ||
                mvvmLane.IsLaneDNF.Value ||
                mvvmLane.IsLaneDNS.Value ||
                mvvmLane.IsLaneDSQ.Value;
        }
        /// <summary>
        /// Returns the name to show for a lane, fitted to the width of argument paramIndex in the
        /// mask. For relays the competitor is picked in this order: index 0 in RESULTS or SUMMARY;
        /// relayIndex when it is given; 0 before the start; the competitor of the pulse's lap, or
        /// of the next lap when clearing; otherwise the competitor of the current lap. A missing
        /// competitor falls back to index 0, and the scoreboard name is preferred over the full
        /// name.
        /// </summary>
        string FormatName(MvvmExtCstCompOneLane mvvmLane , string format , int paramIndex, bool fClear = false, MvvmExtCstPoolEventsOnePulse pulse = null , int relayIndex = -1 )
        {
            int debug = 0; 
            try
            {
                string name = "";

                if (ShouldWeDisplayName(mvvmLane))
                {
                    try
                    {
                        if (mvvmLane.GetHeatParent().LapsInfo.IsRaceRelay)
                        {
                            int relayCompIndex = 0;

                            if (this.IOState == IODSCommand.RESULTS || this.IOState == IODSCommand.SUMMARY)
                            {
                                relayCompIndex = 0; 
                            }
                            else
                            if (relayIndex != -1)
                            {
                                relayCompIndex = relayIndex;
                            }
                            else
                            if (mvvmLane.GetHeatParent().ExtHeatStatus.Value == RacesStatus.WaitingForStart)
                            {
                                relayCompIndex = 0;
                            }
                            else
                            if (pulse != null)
                            {
                                int lapformat = pulse.Lap.Value;
                                if (fClear)
                                {
                                    lapformat++;
                                }
                                relayCompIndex = mvvmLane.DetermineRelayCompetitorIndex(lapformat);
                            }
                            else
                            {
                                relayCompIndex = mvvmLane.DetermineRelayCompetitorIndex(mvvmLane.CurrentLap.Value);
                            }
                            var comp = mvvmLane.GetCompetitor(relayCompIndex);
                            if (comp == null)
                            {
                                comp = mvvmLane.GetCompetitor(0);
                            }

                            if (comp != null && !String.IsNullOrEmpty(comp.SCBName1.Value))
                            {
                                name = comp.SCBName1.Value;
                            }
                            else
                                if (comp != null)
                                {
                                    name = comp.Name.Value;
                                }
                                else
                                {
                                    name = "";
                                }
                        }
                        else
                        {
                            var comp = mvvmLane.GetCompetitor(0);
                            if (comp != null && !String.IsNullOrEmpty(comp.SCBName1.Value))
                            {
                                name = comp.SCBName1.Value;
                            }
                            else
                                if (comp != null)
                                {
                                    name = comp.Name.Value;
                                }
                                else
                                {
                                    name = "";
                                }

                        }

                        // Formats the mask with each argument replaced by fifty copies of its own
                        // digit, so counting the digit of paramIndex gives that field's rendered
                        // width. For example, a name field that shows 12 characters yields twelve
                        // '1' characters for paramIndex 1.
                        string dummyFormattedString = string.Format(strFormatInfo, format, new string('0', 50), new string('1', 50), new string('2', 50), new string('3', 50), new string('4', 50), new string('5', 50), new string('6', 50), new string('7', 50), new string('8', 50), new string('9', 50));
                        // For all digit in the dummy string representing this field, count how many occurences. 
                        Char index = Convert.ToChar((byte)'0' + paramIndex);
                        int count = dummyFormattedString.Count(p => p == index);
                        string onlyOnelaneCompName = name.Trim();
                        if (onlyOnelaneCompName.Length > count)
                        {
                            // A name that is too long is first cut just after the last space plus
                            // one character, keeping the first letter of the last word: "Alpha
                            // Beta Gamma" at width 12 becomes "Alpha Beta G".
                            int lastSpaceIndex = onlyOnelaneCompName.LastIndexOf(' ');
                            if (lastSpaceIndex > 0)
                            {
                                // add one position to the lastSpaceIndex: we want to keep last space index.
                                onlyOnelaneCompName = onlyOnelaneCompName.Substring(0, lastSpaceIndex + 2); //+2 is fine because the index is an index not a length.
                                                                                                            // We hope the lastspaceindex is small enough and will only take one space 
                            }
                        }

                        // if still too long, just truncate
                        if (onlyOnelaneCompName.Length > count)
                        {
                            // A name with no usable space, or still too long, is cut hard to the
                            // field width.
                            onlyOnelaneCompName = onlyOnelaneCompName.Substring(0, count);
                        }

                        name = onlyOnelaneCompName;



                    }
                    finally
                    {
                        // even if we fail above, try at least 
                        if (string.IsNullOrEmpty(name))
                        {
                            // The finally block runs even when the lookup above throws. An empty
                            // name falls back to the lane's scoreboard name, and a null one
                            // becomes a single space.
                            name = mvvmLane.CompetitorScbName.Value;
                        }
                        if (name == null)
                        {
                            name = " ";
                        }
                        // Names that start with a character accepted by IsRTL are fully reversed
                        // when RTL conversion is allowed.
                        if (Param.AllowRTLConversion && !String.IsNullOrEmpty(name) && IsRTL(name[0]))
                        {
                            name = Reverse(name);
                        }

                    }
                }

                debug++;
                
                
                
                // Lanes that should not be displayed return an empty name.
                return name;
            }
            catch (Exception ex)
            {
				Misc.LogException(GetType().Name,MethodBase.GetCurrentMethod().Name, debug , ex.Message);
                return ""; 
            }
    
        }
    
        /// <summary>
        /// Returns the nation for a displayable lane, taken from the first relay competitor for
        /// relays. It is reversed like names when RTL applies, and empty on failure.
        /// </summary>
        string FormatNation(MvvmExtCstCompOneLane mvvmLane)
        {
            int debug = 0;
            try
            {
                string nation = "";
                if (ShouldWeDisplayName(mvvmLane))
                {
                    if (mvvmLane.GetHeatParent().LapsInfo.IsRaceRelay)
                    {
                        var comp = mvvmLane.GetCompetitor(0);
                        if (comp != null)
                        {
                            nation = comp.Nation.Value;
                        }
                    }
                    else
                    {
                        nation = mvvmLane.CompetitorNation.Value;
                    }
                }
                debug++;

                if (Param.AllowRTLConversion && !String.IsNullOrEmpty(nation) && IsRTL(nation[0]))
                {
                    nation = Reverse(nation);
                }

                return nation;
            }
            catch (Exception ex)
            {
				
				Misc.LogException(GetType().Name, MethodBase.GetCurrentMethod().Name, debug , ex.Message);
            }
            return ""; 
        }
    
        /// <summary>
        /// Returns the club for a displayable lane, taken from the first relay competitor for
        /// relays. It is reversed like names when RTL applies, and empty on failure.
        /// </summary>
        string FormatClub(MvvmExtCstCompOneLane mvvmLane)
        {
            int debug = 0;
            try
            {
                string name = "";
                if (ShouldWeDisplayName(mvvmLane))
                {
                    if (mvvmLane.GetHeatParent().LapsInfo.IsRaceRelay)
                    {
                        var comp = mvvmLane.GetCompetitor(0);
                        if (comp != null)
                        {
                            name = comp.Club.Value;
                        }
                    }
                    else
                    {
                        name = mvvmLane.CompetitorClub.Value;
                    }
                }
                debug++;

                if (Param.AllowRTLConversion && !String.IsNullOrEmpty(name) && IsRTL(name[0]))
                {
                    name = Reverse(name);
                }

                return name;
            }
            catch (Exception ex)
            {
				
				Misc.LogException(GetType().Name, MethodBase.GetCurrentMethod().Name, debug,  ex.Message);
            }
            return ""; 
        }


        /// <summary>
        /// Returns the handicap. For relays it is the first competitor's handicap, falling back to
        /// the lane handicap. For individuals it is the lane handicap, falling back to the first
        /// competitor id's handicap.
        /// </summary>
        string FormatHandicap(MvvmExtCstCompOneLane mvvmLane)
        {
            int debug = 0;
            try
            {
                string hdcp = "";
                if (ShouldWeDisplayName(mvvmLane))
                {
                    if (mvvmLane.GetHeatParent().LapsInfo.IsRaceRelay)
                    {
                        var comp = mvvmLane.GetCompetitor(0);
                        if (comp != null)
                        {
                            hdcp = comp.Handicap.Value;
                            if (string.IsNullOrEmpty(hdcp) && !String.IsNullOrEmpty(mvvmLane.LHandicap.Value))
                            {
                                hdcp = mvvmLane.LHandicap.Value;
                            }
                        }
                    }
                    else
                    {
                        hdcp = mvvmLane.LHandicap.Value;
                        if (string.IsNullOrEmpty(hdcp) && !String.IsNullOrEmpty(mvvmLane.CompetitorId[0].CompetitorHandicap))
                        {
                            hdcp = mvvmLane.CompetitorId[0].CompetitorHandicap;
                        }
                    }
                }
                debug++;

                if (Param.AllowRTLConversion && !String.IsNullOrEmpty(hdcp) && IsRTL(hdcp[0]))
                {
                    hdcp = Reverse(hdcp);
                }

                return hdcp;
            }
            catch (Exception ex)
            {
				
				Misc.LogException(GetType().Name, MethodBase.GetCurrentMethod().Name, debug,  ex.Message);
            }
            return ""; 

        }

        /// <summary>
        /// Returns the rank text only when not clearing, when the current lap lies within the
        /// lane's laps as checked by AQUtils.CheckLimits, when the lane is displayable and when its
        /// rank is positive; otherwise it returns an empty string.
        /// </summary>
        string FormatRank(MvvmExtCstCompOneLane mvvmLane , bool fClear = false)
        {
            int debug = 0;
            try
            {
                string strrank = "";

                int lap = mvvmLane.CurrentLap.Value;
                debug++;
                if (!fClear && AQUtils.CheckLimits(lap, 0, mvvmLane.Laps.Count - 1))
                {
                    debug = 10;

                    if (ShouldWeDisplayName(mvvmLane) && mvvmLane.Rank.Value > 0)
                    {
                        strrank = mvvmLane.Rank.Value.ToString();
                    }
                }
                debug++;
                return strrank;
            }
            catch (Exception ex)
            {
				
				Misc.LogException(GetType().Name, MethodBase.GetCurrentMethod().Name, debug,  ex.Message);
            }
            return ""; 
        }

        /// <summary>
        /// Summary rank: 0 gives a single space, and any other value gives its digits.
        /// </summary>
        string FormatRank(int rank)
        {
            int debug = 0;
            try
            {
                if (rank == 0)
                {
                    return " "; 
                }
                    return rank.ToString();
            }
            catch (Exception ex)
            {
				
				Misc.LogException(GetType().Name, MethodBase.GetCurrentMethod().Name, debug,  ex.Message);
            }
            return ""; 
        }
        /// <summary>
        /// Returns the time text for a lane. A passed timeToShow is shown only for a displayable ON
        /// lane when not clearing. Otherwise, with the current lap in range, the official pulse's
        /// net time is used; when no pulse is passed, this is the current lap's official pulse.
        /// Platform contacts use the delta format.
        /// </summary>
        string FormatTime(MvvmExtCstCompOneLane mvvmLane, bool fClear , MvvmExtCstPoolEventsOnePulse pulse = null, StTime timeToShow = null)
        {
            int debug = 0;
            try
            {
                string strtime = "";
                if (timeToShow != null)
                {
                    if (ShouldWeDisplayName(mvvmLane) && !fClear)
                    {
                        if (mvvmLane.IsLaneON.Value && !fClear)
                        {
                            strtime = timeToShow.AQFormated().Trim();
                        }
                    }
                }
                else
                   if (mvvmLane != null)
                {
                    int lap = mvvmLane.CurrentLap.Value;
                    if (AQUtils.CheckLimits(lap, 0, mvvmLane.Laps.Count - 1))
                    {
                        debug = 10;
                        var lapTime = mvvmLane.GetLap(lap).Time[0].Item.Value;

                        debug++;
                        MvvmExtCstCompOneHeat heat = mvvmLane.GetHeatParent();

                        if (ShouldWeDisplayName(mvvmLane) && !fClear)
                        {
                            if (pulse == null)
                            {
                                // Without a pulse from the caller, the official time pulse of the
                                // lane's current lap is used.
                                pulse = mvvmLane.CurrentMvvmLap.OfficialTimePulse;
                            }

                            if (pulse != null && mvvmLane.IsLaneON.Value && pulse.IsOfficialTime.Value)
                            {
                                pulse.UpdateIsOfficialTime();
                                if (pulse.ContactType.Value == Contact.Platform)
                                {
                                    strtime = pulse.NetTime.Value.AQDeltaFormated().Trim();
                                }
                                else
                                {
                                    strtime = pulse.NetTime.Value.AQFormated().Trim();
                                }
                            }
                            else
                                if (mvvmLane.StatusId.Value != 00 && mvvmLane.StatusId.Value != 04)
                                {
                                    // Lanes with a StatusId other than 0 or 4 show their status
                                    // abbreviation, refreshed first, instead of a time.
                                    mvvmLane.UpdateStatusStrings();
                                    strtime = mvvmLane.StatusDescAbbrev.Value;
                                }
                        }
                        // In clear mode the times disappear but status abbreviations stay on the
                        // row.
                        if (ShouldWeDisplayName(mvvmLane) && fClear)
                                if ( mvvmLane.StatusId.Value != 00 && mvvmLane.StatusId.Value != 04)
                                {
                                    mvvmLane.UpdateStatusStrings();
                                    strtime = mvvmLane.StatusDescAbbrev.Value;
                                }
                        heat.MyTimingEvent = null;
                    }
                }
                debug++;
            	
                return strtime;
            }
            catch (Exception ex)
            {
				
				Misc.LogException(GetType().Name, MethodBase.GetCurrentMethod().Name, debug,  ex.Message);
            }
            return "";
        }

        /// <summary>
        /// Returns the lane's record type only for the official finish time of the rank-1 lane on
        /// the finish lap, and only when not clearing; otherwise empty.
        /// </summary>
        string FormatRecordString(MvvmExtCstCompOneLane mvvmLane, bool fClear)
        {
            int debug = 0;
            string recordType = "";
            try
            {
                if (AQUtils.CheckLimits(mvvmLane.CurrentLap.Value, 0, mvvmLane.Laps.Count - 1))
                {
                    debug = 10;
                    MvvmExtCstCompOneHeat heat = mvvmLane.GetHeatParent();

                    if (ShouldWeDisplayName(mvvmLane) && !fClear)
                    {
                        var pulse = mvvmLane.CurrentMvvmLap.OfficialTimePulse;
                        if(pulse != null && mvvmLane.IsLaneON.Value && pulse.IsOfficialTime.Value 
                            && mvvmLane.Rank.Value == 1 && mvvmLane.GetHeatParent().LapsInfo.GetFinishLapInfo().Lap == mvvmLane.CurrentLap.Value)
                        {
                            return mvvmLane.RecordType.Value;
                        }
                    }
                }
                return recordType;
            }
            catch (Exception ex)
            {
				
				Misc.LogException(GetType().Name, MethodBase.GetCurrentMethod().Name, debug, ex.Message);
                return ""; 
            }
        }

        /// <summary>
        /// Returns the lane number only for displayable lanes.
        /// </summary>
        string FormatLane(MvvmExtCstCompOneLane mvvmLane)
        {
            int debug = 0;
            try
            {
                string strLane = "";

                if (ShouldWeDisplayName(mvvmLane))
                {
                    strLane = mvvmLane.Lane.Value.ToString();
                }


                debug++;
                return strLane;
            }
            catch (Exception ex)
            {
				
				Misc.LogException(GetType().Name, MethodBase.GetCurrentMethod().Name, debug,  ex.Message);
            }
            return ""; 
        }

        /// <summary>
        /// Returns the lane's current lap only for displayable lanes.
        /// </summary>
        string FormatLap(MvvmExtCstCompOneLane mvvmLane)
        {
            int debug = 0;
            try
            {
                string strLap = "";

                if (ShouldWeDisplayName(mvvmLane))
                {
                    strLap = mvvmLane.CurrentLap.Value.ToString();
                }


                debug++;
                return strLap;
            }
            catch (Exception ex)
            {
				
				Misc.LogException(GetType().Name,MethodBase.GetCurrentMethod().Name, debug,  ex.Message);
            }
            return ""; 
        }
        /// <summary>
        /// Timer callback that redraws all lanes for the current mode.
        /// </summary>
        private void Refresh(long p1, long p2, object obj, object sender)
        {
            this.ConstructAndSendLines();
        }
        /// <summary>
        /// Reloads competitor data, passing -1 to UpdateCompetitorData, for every lane of both the
        /// online and the results heat, so the next redraw uses current names and fields.
        /// </summary>
        private void RefreshCompetitorsNames()
        {
            MvvmExtCstCompOneHeat heat = this.GetOnlineHeat();
            if (heat != null)
            {
                foreach (var laneEntry in heat.LaneResults)
                {
                    laneEntry.UpdateCompetitorData(-1);
                }
            }
            heat = this.GetResultsHeat();
            if (heat != null)
            {
                foreach (var laneEntry in heat.LaneResults)
                {
                    laneEntry.UpdateCompetitorData(-1);
                }
            }

        }
        /// <summary>
        /// Cancels any READY state and restarts counting up from the given start time with
        /// destination 1, so a display switched ON mid-race shows the elapsed time.
        /// </summary>
        public void RecoverRunningTime(StTime newStartTime)
        {
            RollingTime.NewState(TfRtNewState.E_RT_CTNEW_STATE_CANCELREADY,0);

            RollingTime.NewRollingTime(TfRtStartMode.E_RT_START_RESUME,
                                       TfRtCountDirection.E_RT_DIR_UP,
                                       newStartTime,
                                       false,
                                       new StTime(2, "0.1"),
                                       1);

        }
        /// <summary>
        /// This method can be used to re-set the whole screen.
        /// pulse != null : refresh line of the lane used in pulse. 
        /// fClear : true -> refresh with dedicates clear status (to remove the net times displayed in the ERTD protocol
        /// </summary>
        private int[] ConstructAndSendLines(MvvmExtCstPoolEventsOnePulse pulse = null, bool fClear = false , int lap = -1)
        {
            // Builds and sends lane rows for the current mode and returns the row numbers sent;
            // only ON and RESULTS add rows, while SUMMARY fills pager pages instead. Returns null
            // when the row cache is empty.
            int debug = 0;
            if (m_InfoList == null || m_InfoList.Count == 0)
            {
                return null; 
            }
            List<int> linesSent = new List<int>();
            try
            {
                switch (IOState)
                {
                    case IODSCommand.ON:
                        //In race, 
                        debug = 100;
                        if (this.GetOnlineHeat() == null)
                        {
                            return linesSent.ToArray(); 
                        }
                        if (m_InfoList != null)
                        {
                            // A full redraw blanks every row first; a single-lane redraw keeps the
                            // other rows.
                            if (pulse == null)
                            {
                                for (int i = 0; i < m_InfoList.Count; i++)
                                {
                                    this.m_InfoList[i] = new string(' ', m_SizeX);
                                }
                            }
                                
                                // Lanes are taken in lane order, so each lane's row is
                                // NbOfTitleLines plus its index in that order.
                                IEnumerable<MvvmExtCstCompOneLane> alllanes = GetOnlineHeat().GetLanesInOrder(LaneSort.ByLane);
                                debug++;
                                int laneNb = -1;
                                if (pulse != null)
                                {
                                    laneNb = pulse.Lane.Value;
                                }

                                int currentLapToDisplay = lap; 

                                // Lap -1 means the highest current lap of all lanes is used; for
                                // example, laps 2, 3 and 3 give 3.
                                if (currentLapToDisplay < 0)
                                {
                                    // Search for the highest lap from all lane 
                                    // This is needed for relay counters ...
                                    //
                                    currentLapToDisplay = alllanes.Max(x => x.CurrentLap.Value) ;
                                }

                                int nbTitleLines = Param.NbOfTitleLines;

                                foreach (MvvmExtCstCompOneLane lane in alllanes)
                                {
                                    debug++;
                                    // Skipped lanes still advance the row counter, so the pulse's
                                    // lane lands on its own row.
                                    if (laneNb != -1 && laneNb != lane.Lane.Value)
                                    {
                                        nbTitleLines++;
                                        continue;
                                    }

                                    string strFormat = ""; 
                                    int relayIndex = 1; 
                                    // The start mask is used before the start and the race mask
                                    // afterwards.
                                    if (GetOnlineHeat().ExtHeatStatus.Value == RacesStatus.WaitingForStart)
                                    {
                                        strFormat = Param.StartMask;
                                    }
                                    else
                                    {
                                        strFormat = Param.RaceMask;
                                    }


                                    string str = "";
                                    if (lane.IsLaneON.Value)
                                    {
                                        // In a full redraw, a lane behind the leading lap shows no
                                        // rank and no last lap time, and its time is formatted in
                                        // clear mode. For example, at lap 3 a lane still on lap 2
                                        // is shown this way.
                                        if (pulse == null && currentLapToDisplay > 0 && lane.CurrentLap.Value < currentLapToDisplay)
                                        {
                                            str = string.Format(strFormatInfo, strFormat, FormatRank(lane, true), FormatName(lane, strFormat, relayIndex, fClear, pulse), FormatNation(lane), FormatTime(lane, true, pulse), FormatLane(lane), " ", " ", FormatClub(lane), FormatHandicap(lane), FormatLap(lane));
                                        }
                                        else
                                        {
                                            StTime t = lane.GetLastLapTime();

                                            str = string.Format(strFormatInfo, strFormat, FormatRank(lane, fClear), FormatName(lane, strFormat, relayIndex, fClear, pulse), FormatNation(lane), FormatTime(lane, fClear, pulse), FormatLane(lane), " ", FormatTime(lane, fClear, null, t), FormatClub(lane), FormatHandicap(lane), FormatLap(lane));
                                        }

                                    }
                                    else
                                        if (ShouldWeDisplayName(lane))
                                        {
                                            str = string.Format(strFormatInfo, strFormat, FormatRank(lane, fClear), FormatName(lane, strFormat, relayIndex, fClear, pulse), FormatNation(lane), FormatTime(lane, fClear, pulse), FormatLane(lane), " ", " ", FormatClub(lane), FormatHandicap(lane), FormatLap(lane));
                                        }

                                    // Lanes that are neither on nor DNF, DNS or DSQ write an empty
                                    // string, which SendMessageToSerial pads to a blank row.
                                    m_InfoList[nbTitleLines] = str;
                                    Point pos = new Point();
                                    pos.Y = nbTitleLines;
                                    pos.X = 0;
                                    SendMessageToSerial(m_InfoList[nbTitleLines], pos);
                                    linesSent.Add(nbTitleLines);
                                    nbTitleLines++;
                                }
                      
                        }
                        break;
                    // RESULTS uses the results heat, falling back to the online heat. Lanes are
                    // ordered by final rank with DSQs and placed on consecutive rows after the
                    // titles; a pulse limits the redraw to its lane.
                    case IODSCommand.RESULTS:
                        //Send results
                        {
                            debug = 200;
                            MvvmExtCstCompOneHeat heat = this.GetResultsHeat()??this.GetOnlineHeat(); 
                        

                            if (heat == null)
                            {
                                return linesSent.ToArray() ;
                            }
                     
                            IEnumerable<MvvmExtCstCompOneLane> lanes = heat.GetLanesInOrder(LaneSort.FinalRankWithDSQs);
                            debug++;
                      
                            int laneNb = -1;
                            if (pulse != null)
                            {
                                laneNb = pulse.Lane.Value;
                            }

                            int nbTitleLines = Param.NbOfTitleLines;

                            // Rows advance only for the lanes that pass this filter.
                            foreach (MvvmExtCstCompOneLane lane in lanes.Where(item => (laneNb == -1 || laneNb == item.Lane.Value)))
                            {

                                StTime t = lane.GetLastLapTime();
                                int relayIndex = 1; 
                                string str = string.Format(strFormatInfo, Param.ResultMask, FormatRank(lane), FormatName(lane, Param.ResultMask, relayIndex), FormatNation(lane)
                                    , FormatTime(lane, fClear), FormatLane(lane), FormatRecordString(lane, fClear), FormatTime(lane, fClear, null, t), FormatClub(lane), FormatHandicap(lane));
                                m_InfoList[nbTitleLines] = str;

                                Point pos = new Point();
                                pos.Y = nbTitleLines;
                                pos.X = 0;
                                this.SendMessageToSerial(m_InfoList[nbTitleLines], pos);
                                linesSent.Add(nbTitleLines);
                                nbTitleLines++;
                            }
                            break;
                        }
                    // SUMMARY builds pager pages from the race's summary list instead of sending
                    // rows directly, then starts the pager, which sends each page through
                    // IOPagingUser.SendPage.
                    case IODSCommand.SUMMARY:
                        //Send summary page
                        {
                            debug = 200;
                            MvvmExtCstCompOneHeat heat = this.GetResultsHeat() ?? this.GetOnlineHeat();

                            if (heat == null)
                            {
                                return linesSent.ToArray();
                            }
                            
                      
                            MvvmExtCstScheduleOneEntry rp = heat.GetRaceParent(); 
                            var alllanes = rp.SummaryList().ToList();

                            int nbLinesPerPage = Param.NbLinesPerPage; 
                            double pageDuration = Param.PageHoldTime;
                            // Pager pages are allocated for the entry count and the lines per
                            // page, and nbPages bounds every page write below.
                            int nbPages = m_IOPaging.CreateRequiredPages(alllanes.Count(), nbLinesPerPage); 
                            m_IOPaging.PageDuration = pageDuration;

                            // Use pageId as idx loop


                            m_IOPaging.LoopNb = 1;

                            // Loop mode 0 sets LoopNb to 0. Modes 1 to 3 keep LoopNb at 1 and
                            // choose how the loop ends: FinishWithFirst, FinishWithLast or
                            // FinishWithClear.
                            int loopMode = Param.SummaryLoopModeIndex; 
                            switch (loopMode)
                            {
                                case (int)0:
                                    m_IOPaging.LoopNb = 0;
                                    break;
                                case (int)1:
                                    m_IOPaging.LoopMode = IOPaging.PagingLoopMode.FinishWithFirst;
                                    break;
                                case (int)2:
                                    m_IOPaging.LoopMode = IOPaging.PagingLoopMode.FinishWithLast;
                                    break;
                                case (int)3:
                                    m_IOPaging.LoopMode = IOPaging.PagingLoopMode.FinishWithClear;
                                    break;
                                default:
                                    break;
                            }

                            string startTime,recordTime,summaryTime ;

                            summaryTime = "" ; 
                            // The summary title takes the first three records in the same "<type>
                            // <time>" form as the race title.
                            startTime = heat.Records.Count > 0 ? heat.Records[0].Type + " " + heat.Records[0].Time.Value.AQFormated().Trim() : " "; 
                            recordTime = heat.Records.Count > 1 ? heat.Records[1].Type + " " + heat.Records[1].Time.Value.AQFormated().Trim() : " "; 
                            summaryTime = heat.Records.Count > 2 ? heat.Records[2].Type + " " + heat.Records[2].Time.Value.AQFormated().Trim() : " "; 
                            string title = string.Format(strFormatInfo, Param.FormatTitleSummary, rp.RaceId.Value, rp.OneRoundString.Value, heat.HeatStr, rp.CategoryString.Value, rp.DistanceString.Value, rp.StyleString.Value, startTime, recordTime, summaryTime);
                            title = title.PadRight(m_SizeX);

                            int nbTitleLines = Param.NbOfTitleLines;
                            int page_title_y = nbTitleLines;
                            int titley = nbTitleLines;


                            int pageId = -1; int posPage  = -1;  
                            foreach (MvvmExtCstCompOneLane lane in alllanes)
                            {
                                pageId ++;
                                int oldPageId = posPage; 
                                // Entry index i goes to page i / nbLinesPerPage, at row i %
                                // nbLinesPerPage + NbOfTitleLines. For example, with 4 lines per
                                // page and 2 title lines, index 5 goes to page 1, row 3.
                                posPage = pageId / nbLinesPerPage;
                                titley = pageId % nbLinesPerPage + nbTitleLines;

                                // The summary title is added once at the start of each page, at
                                // position 0,0.
                                if (oldPageId != posPage)
                                {
                                    IOOnePageMsg mt = new IOOnePageMsg() { Msg = title, Pos = new Point() };

                                    if (posPage < nbPages )
                                    {
                                        m_IOPaging.Pages[posPage].Msgs.Add(mt);
                                    }
                                }
                                // We don't care about lanes in the summary list 

                                int relayIndex = 1; 
                      
                                string str = string.Format(strFormatInfo, Param.SummaryMask, FormatRank(lane.SummaryRank.Value), FormatName(lane, Param.SummaryMask, relayIndex), FormatNation(lane)
                                    , FormatTime(lane, fClear), FormatLane(lane), FormatRecordString(lane, fClear), "", FormatClub(lane), FormatHandicap(lane));
                                m_InfoList[titley] = str;



                                IOOnePageMsg msg = new IOOnePageMsg() { Msg = m_InfoList[titley], Pos = new Point(0, titley) };

                                if (posPage < nbPages)
                                {
                                    m_IOPaging.Pages[posPage].Msgs.Add(msg);
                                }
                                titley++;
                            }

                            // The last page is padded with blank rows up to nbLinesPerPage +
                            // NbOfTitleLines. For example, 10 entries at 4 per page with 2 title
                            // lines leave rows 4 and 5 of the third page blank.
                            for (int i = titley; i < (nbLinesPerPage + nbTitleLines); i++)
                            {
                                IOOnePageMsg empty = new IOOnePageMsg() { Msg = new string(' ', m_SizeX), Pos = new Point(0, i) };

                                if (posPage < nbPages)
                                {
                                    m_IOPaging.Pages[posPage].Msgs.Add(empty);
                                }
                                
                            }

                            // Starting the loop hands the pages to the pager, which drives
                            // Progress and Progressing through the constructor's handlers.
                            m_IOPaging.Command(IOPaging.LoopCommand.Start);
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
				
				Misc.LogException(GetType().Name, MethodBase.GetCurrentMethod().Name, debug , ex.Message);
            }
            return linesSent.ToArray(); 
        }
        /// <summary>
        /// Timer callback that returns the display to ON after a results hold, unless the display
        /// was switched OFF in the meantime.
        /// </summary>
        private void SwitchSCBOnAfterStart(long p1, long p2, object obj, object sender)
        {
            if (IOState != IODSCommand.OFF)
            {
                ClearScreen();
                SetLinkOn(1);
            }
        }
        /// <summary>
        /// Reverses each run of consecutive characters accepted by IsRTL and leaves the other
        /// characters in place. For example, "ab" followed by the run XYZ and then "c" becomes
        /// "ab", ZYX, "c".
        /// </summary>
        private string RearrangeForRTL(String source)
        {
            string stringSequence = string.Empty;
            StringBuilder destinationString = new StringBuilder();

            foreach (var item in source)
            {
                if (IsRTL(item))
                    stringSequence = stringSequence + item;
                else
                {
                    if (stringSequence != string.Empty)
                        destinationString.Append(this.Reverse(stringSequence));
                    destinationString.Append(item);
                    stringSequence = string.Empty;
                }
            }

            if (stringSequence != string.Empty)
                destinationString.Append(Reverse(stringSequence));

            return destinationString.ToString();
        }


        /// <summary>
        /// Returns the characters of the string in reverse order.
        /// </summary>
        string Reverse(string source)
        {
            return (new string(source.ToCharArray().Reverse().ToArray()));
        }
        /// <summary>
        /// Returns true when the character code equals one of the listed values or lies in one of
        /// the listed inclusive ranges. The outer bounds and the split at 2142 only narrow which
        /// list is scanned.
        /// </summary>
        bool IsRTL(char prm)
        {
            int c = prm;
            byte v = 0 ; 

            if ((1470 <= c && c <= 68479))
            {
                if (c <= 2142)
                {
                    if (c == 1470) v = 1;
                    else
                        if (c == 1472) v = 1;
                        else
                            if (c == 1475) v = 1;
                            else
                                if (c == 1478) v = 1;
                                else
                                    if ((1488 <= c && c <= 1514)) v = 1;
                                    else
                                        if ((1520 <= c && c <= 1524)) v = 1;
                                        else
                                            if (c == 1544) v = 1;
                                            else
                                                if (c == 1547) v = 1;
                                                else
                                                    if (c == 1549) v = 1;
                                                    else
                                                        if (c == 1563) v = 1;
                                                        else
                                                            if ((1566 <= c && c <= 1610)) v = 1;
                                                            else
                                                                if ((1645 <= c && c <= 1647)) v = 1;
                                                                else
                                                                    if ((1649 <= c && c <= 1749)) v = 1;
                                                                    else
                                                                        if ((1765 <= c && c <= 1766)) v = 1;
                                                                        else
                                                                            if ((1774 <= c && c <= 1775)) v = 1;
                                                                            else
                                                                                if ((1786 <= c && c <= 1805)) v = 1;
                                                                                else
                                                                                    if (c == 1808) v = 1;
                                                                                    else
                                                                                        if ((1810 <= c && c <= 1839)) v = 1;
                                                                                        else
                                                                                            if ((1869 <= c && c <= 1957)) v = 1;
                                                                                            else
                                                                                                if (c == 1969) v = 1;
                                                                                                else
                                                                                                    if ((1984 <= c && c <= 2026)) v = 1;
                                                                                                    else
                                                                                                        if ((2036 <= c && c <= 2037)) v = 1;
                                                                                                        else
                                                                                                            if (c == 2042) v = 1;
                                                                                                            else
                                                                                                                if ((2048 <= c && c <= 2069)) v = 1;
                                                                                                                else
                                                                                                                    if (c == 2074) v = 1;
                                                                                                                    else
                                                                                                                        if (c == 2084) v = 1;
                                                                                                                        else
                                                                                                                            if (c == 2088) v = 1;
                                                                                                                            else
                                                                                                                                if ((2096 <= c && c <= 2110)) v = 1;
                                                                                                                                else
                                                                                                                                    if ((2112 <= c && c <= 2136)) v = 1;
                                                                                                                                    else
                                                                                                                                        if (c == 2142) v = 1;
                }
                else
                    if (c == 8207) v = 1;
                    else
                        if (c >= 64285)
                        {
                            if (c == 64285) v = 1;
                            else
                                if ((64287 <= c && c <= 64296)) v = 1;
                                else
                                    if ((64298 <= c && c <= 64310)) v = 1;
                                    else
                                        if ((64312 <= c && c <= 64316)) v = 1;
                                        else
                                            if (c == 64318) v = 1;
                                            else
                                                if ((64320 <= c && c <= 64321)) v = 1;
                                                else
                                                    if ((64323 <= c && c <= 64324)) v = 1;
                                                    else
                                                        if ((64326 <= c && c <= 64449)) v = 1;
                                                        else
                                                            if ((64467 <= c && c <= 64829)) v = 1;
                                                            else
                                                                if ((64848 <= c && c <= 64911)) v = 1;
                                                                else
                                                                    if ((64914 <= c && c <= 64967)) v = 1;
                                                                    else
                                                                        if ((65008 <= c && c <= 65020)) v = 1;
                                                                        else
                                                                            if ((65136 <= c && c <= 65140)) v = 1;
                                                                            else
                                                                                if ((65142 <= c && c <= 65276)) v = 1;
                                                                                else
                                                                                    if ((67584 <= c && c <= 67589)) v = 1;
                                                                                    else
                                                                                        if (c == 67592) v = 1;
                                                                                        else
                                                                                            if ((67594 <= c && c <= 67637)) v = 1;
                                                                                            else
                                                                                                if ((67639 <= c && c <= 67640)) v = 1;
                                                                                                else
                                                                                                    if (c == 67644) v = 1;
                                                                                                    else
                                                                                                        if ((67647 <= c && c <= 67669)) v = 1;
                                                                                                        else
                                                                                                            if ((67671 <= c && c <= 67679)) v = 1;
                                                                                                            else
                                                                                                                if ((67840 <= c && c <= 67867)) v = 1;
                                                                                                                else
                                                                                                                    if ((67872 <= c && c <= 67897)) v = 1;
                                                                                                                    else
                                                                                                                        if (c == 67903) v = 1;
                                                                                                                        else
                                                                                                                            if (c == 68096) v = 1;
                                                                                                                            else
                                                                                                                                if ((68112 <= c && c <= 68115)) v = 1;
                                                                                                                                else
                                                                                                                                    if ((68117 <= c && c <= 68119)) v = 1;
                                                                                                                                    else
                                                                                                                                        if ((68121 <= c && c <= 68147)) v = 1;
                                                                                                                                        else
                                                                                                                                            if ((68160 <= c && c <= 68167)) v = 1;
                                                                                                                                            else
                                                                                                                                                if ((68176 <= c && c <= 68184)) v = 1;
                                                                                                                                                else
                                                                                                                                                    if ((68192 <= c && c <= 68223)) v = 1;
                                                                                                                                                    else
                                                                                                                                                        if ((68352 <= c && c <= 68405)) v = 1;
                                                                                                                                                        else
                                                                                                                                                            if ((68416 <= c && c <= 68437)) v = 1;
                                                                                                                                                            else
                                                                                                                                                                if ((68440 <= c && c <= 68466)) v = 1;
                                                                                                                                                                else
                                                                                                                                                                    if ((68472 <= c && c <= 68479)) v = 1;
                        }
            }
            return v > 0;
        }
        /// <summary>
        /// Display in top left corner 
        /// </summary>
        /// <param name="info"></param>
        private void SendMessageToSerial(string info  , Point pos , bool fCompleteToEndOfLine = true )
        {
            // Frames a row or field for the active protocol and sends it at pos. Nothing is sent
            // while the timer shell is not alive or while the output is inactive, although the
            // debug log still records frames of inactive outputs.
            if (!StTimerShell.NewTimer.IsTimerAlive)
            {
                return;
            }

            // Every message can widen the display width that later padding and blank rows use.
            m_SizeX = Math.Max(m_SizeX, info.Length);

            if (fCompleteToEndOfLine)
            {
                info = info.PadRight((int)m_SizeX, ' ');
            }
            string sendme = ""; 
            if (this.ProtocolUsed == "ST_CUSTOM")
            {
                // ST_CUSTOM positions are two-digit strings; row 3, column 0 gives "03" and "00".
                string PosY = string.Format("{0}", pos.Y).PadLeft(2, '0');
                string PosX = string.Format("{0}", pos.X).PadLeft(2, '0');
                // The "{0}" placeholder is kept through the first format and through
                // StringToSerMess, so the row text is inserted only afterwards and is not parsed
                // for control tokens.
                sendme = string.Format(Param.PROT_ALPHA_Line ,PosX, PosY, "{0}"); 

                sendme = SerialPort.StringToSerMess(sendme);
                sendme = string.Format(sendme, info);
            }
            else
                if (this.ProtocolUsed == "ERTD")
                {
                    // ERTD addresses a position as row * 100 + column; row 3, column 12 gives 312.
                    int value = Convert.ToInt32(pos.Y) * 100 + Convert.ToInt32(pos.X);
                    

                 
                    byte[] bytes;

                    // UTF mode 0 sends the frame as UTF-8, with its checksum computed over the
                    // encoded bytes after the first, as two uppercase hex digits followed by
                    // [ETB].
                    if (Param.PROT_ERTD_UTFModeIndex == 0)
                    {
                        sendme = string.Format(Param.PROT_ERTD_Line, value, "{0}");

                        sendme = SerialPort.StringToSerMess(sendme);
                        sendme = string.Format(sendme, info);

                        // Calc LRC 
                        bytes = Encoding.UTF8.GetBytes(sendme);
                        uint calc = 0;
                        for (int i = 1; i < bytes.Length; i++)
                        {
                            calc += bytes.ElementAt(i);
                        }
                        calc = calc & (uint)255;
                        bytes = bytes.Concat(Encoding.ASCII.GetBytes(Convert.ToString(calc, 16).PadLeft(2, '0').ToUpper())).ToArray();
                        bytes = bytes.Concat(Encoding.ASCII.GetBytes(SerialPort.StringToSerMess(@"[ETB]"))).ToArray();

                        AQDebugAccess.Instance.DebugMessage(DebugCategory.SCB, "ALPHA SEND {0}", sendme);
                        if (this.Parent.ActivateAtStartup.Value == 0)
                        {
                            return;
                        }

                        // Routing mirrors the frame commands: an empty ComPortName goes through
                        // the pacing queue, and otherwise the frame goes to the dedicated port
                        // only if it is open.
                        if (this.Param.ComPortName == "")
                        {
                            AddMessageToQuantumQueue(bytes);
                        }
                        else
                        {
                            if (m_Msp != null && m_Msp.IsOpen)
                            {
                                m_Msp.Send(bytes, bytes.Length); 
                            }
                        }
                        return;
                    }
                    else
                    {

                        // Other UTF modes split the template at "{0}" (three characters, hence
                        // index + 3) and encode the text as UTF-16 little-endian bytes between the
                        // ASCII parts. The checksum covers these raw bytes.
                        sendme = string.Format(Param.PROT_ERTD_LineUTF16, value, "{0}");

                        sendme = SerialPort.StringToSerMess(sendme);
                        var descbytes = Encoding.Unicode.GetBytes(info); 
                        int index = sendme.IndexOf("{0}");
                        byte[] override_bytes = null ; 
                        if (index > 0)
                        {
                            override_bytes = Encoding.ASCII.GetBytes(sendme.Substring(0, index));
                            override_bytes = override_bytes.Concat(descbytes).ToArray();
                            byte[] array2 = Encoding.ASCII.GetBytes(sendme.Substring(index + 3));
                            override_bytes = override_bytes.Concat(array2).ToArray();
                        }

                        // Calc LRC 
                        uint calc = 0;
                        for (int i = 1; i < override_bytes.Length; i++)
                        {
                            calc += override_bytes.ElementAt(i);
                        }
                        calc = calc & (uint)255;
                        override_bytes = override_bytes.Concat(Encoding.ASCII.GetBytes(Convert.ToString(calc, 16).PadLeft(2, '0').ToUpper())).ToArray();
                        override_bytes = override_bytes.Concat(Encoding.ASCII.GetBytes(SerialPort.StringToSerMess(@"[ETB]"))).ToArray();

                        AQDebugAccess.Instance.DebugMessage(DebugCategory.SCB, "ALPHA SEND {0}", override_bytes);
                        if (this.Parent.ActivateAtStartup.Value == 0)
                        {
                            return;
                        }

                        if (this.Param.ComPortName == "")
                        {
                            AddMessageToQuantumQueue(override_bytes);
                        }
                        else
                        {
                            if (m_Msp != null && m_Msp.IsOpen)
                            {
                                m_Msp.Send(override_bytes, override_bytes.Length);
                            }
                        }
                        return;

                    }
                }
            // ST_CUSTOM frames reach this point and are sent as UTF-8 through the same routing.
            AQDebugAccess.Instance.DebugMessage(DebugCategory.SCB, "ALPHA SEND {0}" , sendme);
            if (this.Parent.ActivateAtStartup.Value == 0)
            { 
                return ; 
            }
            var bytesUtf8 = Encoding.UTF8.GetBytes(sendme);
            if (this.Param.ComPortName == "")
            { 
                AddMessageToQuantumQueue(bytesUtf8);   
            }
            else
            {
                if (m_Msp != null && m_Msp.IsOpen)
                {
                    m_Msp.Send(bytesUtf8, bytesUtf8.Length);
                }
            }

        }
        #endregion


        #endregion

        #region Test Pattern

        /// <summary>
        /// Switches the display ON, marks the test as running and sends the current pattern at
        /// once; the first pattern, 0, re-sizes and clears the display.
        /// </summary>
        public void TestPatternStart(int idPattern = 0)
        {
            SetLinkOn(1);
            TestIsRunning = true;
            TestPatternSend(0, 0, null, null);
        }

        /// <summary>
        /// The next test pattern call , will clear the display. 
        /// </summary>
        public void TestPatternStop()
        {
            // The display is cleared only when a test was running, but any pending pattern timer
            // is always removed.
            if (TestIsRunning)
            {
                TestIsRunning = false;
                ClearScreen();
            }
            DrcApp.Remove(this.TestPatternSend);
        }

        /// <summary>
        /// Timer callback that sends the current pattern, stores the next id and, while the test
        /// runs, reschedules itself every LoopStepDuration milliseconds, keeping at most one
        /// pending timer.
        /// </summary>
        private void TestPatternSend(long cmd, long par, object data, object sender)
        {
            CurrentTestPattern = TestPatternSend(CurrentTestPattern) ; 
            
            if (!TestIsRunning)
            {
                return; 
            }
            if (LoopStepDuration == 0)
            {
                LoopStepDuration = 3000; 
            }
            DrcApp.Remove(this.TestPatternSend);
            DrcApp.Timer(this.TestPatternSend, 0, 0, null, LoopStepDuration);
            AQDebugAccess.Instance.DebugMessage(DebugCategory.TimerAt, "**** TIMERAT : " + GetType()?.ToString() + " " + MethodBase.GetCurrentMethod().Name);

        }

        /// <summary>
        /// Draws test pattern idPattern and returns the next id. Pattern 0 re-sizes and clears.
        /// Patterns 1 to 4 fill title rows with 'T' and lane rows with the start, race, result or
        /// summary mask filled with numbered sample values. Pattern 4 wraps back to 0.
        /// </summary>
        public int TestPatternSend(int idPattern) // We want to send any test pattern that may happen
        {
            int nbTitleLines = Param.NbOfTitleLines;

            string stat = "" ; 
            string stTitleline = Param.FormatTitleLine1; 
            string stTitleline2 = Param.FormatTitleLine2; 
            switch (idPattern)
            {
                case 1 :
                    stat = Param.StartMask; 
                    break;
                case 2 :
                    stat = Param.RaceMask; 
                    break;
                case 3 :
                    stat = Param.ResultMask; 
                    break;
                case 4 :
                    stat = Param.SummaryMask; 
                    stTitleline = Param.FormatTitleSummary; 
                    break;
            }
            // Send unique pattern on all lines with the rank of the pattern

            if (idPattern == 0)
            {
                InitSize();
                ClearScreen();
            }
            else
            {
                for (int i = 0; i < nbTitleLines; i++)
                {
                    if (i < m_InfoList.Count())
                    {
                        string sss = new string('T', m_InfoList[0].Length);
                        m_InfoList[i] = sss;
                    }
                }
                    for (int i = nbTitleLines; i < m_InfoList.Count(); i++)
                    {
                        // Lane rows are numbered from 1; with 2 title lines, row 2 shows values
                        // starting with "R1", "N1" and "C1".
                        int val = i - nbTitleLines + 1;
                        m_InfoList[i] = string.Format(strFormatInfo, stat, "R" + val.ToString() + new string('R', 10), "N" + val.ToString() + new string('N', 50), "C" + val.ToString() + new string('C', 10)
                            , @"12:34.56", "L" + val.ToString() + new string('L', 10), new string('W', 10) , new string('l', 10) , new string('c', 26) , new string('h', 26) , new string('L', 3));
                }
            }
            // Pattern 2 also overlays a sample running time at the running-time position through
            // InsertField.
            if (idPattern == 2)
            {
                if (m_InfoList.Count() >= this.Param.RunningTimePosY)
                {
                    IOSCB_AlphaFieldSize alt = new IOSCB_AlphaFieldSize(this.Param.RunningTimePosX, @"12:34:5".Length);
                    this.InsertField(this.Param.RunningTimePosY, alt, @"12:34:5");
                }
            }

            int i2 = 0;
            // Every cached row is sent from row 0 downwards, each padded to the display width.
            foreach (string i in m_InfoList)
            {
                Point pos = new Point();
                pos.Y = i2;
                pos.X = 0; 

                this.SendMessageToSerial(i, pos);
                i2++;
            }
            idPattern++;
            if (idPattern > 4)
            {
                return 0;
            }
            return idPattern;
        }

        /// <summary>
        /// Opens the lane presentation popup for the online heat. The popup is owned by the timing
        /// view's window when that view is registered.
        /// </summary>
        private void CallLanePresentation()
        {
            SCBLanePresentationView sv = new SCBLanePresentationView();

            var baseview = Misc.GetFromDictionnary(@"TimingView") as StUserControl;
            if (baseview != null)
            {
                sv.Owner = Window.GetWindow(baseview);
            }
            var svm = sv.DataContext as SCBLanePresentationViewModel;
            svm.MyHeat = GetOnlineHeat();
            AQPopupsAccess.Instance.CreateMyPopup(sv, this, "PopupCommand", true);
        }

        /// <summary>
        /// Shows one lane's presentation below the titles. All cached rows are blanked, the lane
        /// presentation frame is selected and the title rows are sent. Relays get a team line at
        /// the first row and one line per further competitor below it; individuals get a single
        /// line. Rows from NbOfTitleLines to the end are then sent.
        /// </summary>
        private void SendLanePresentation(IOData iodata)
        {
            try
            {
                // Clear all 
                if (iodata == null || iodata.Heat == null)
                {
                    return; 
                }
                for (int i = 0; i < m_InfoList.Count; i++)
                {
                    this.m_InfoList[i] = new string(' ', m_SizeX);
                }


                // Get the 2 lines and write here .. 2 titles
                int nbTL = Param.NbOfTitleLines;
                int row = nbTL;

                // Find the lane info
                var laneinfo = iodata.Heat.LaneResults.FirstOrDefault(l => l.Lane.Value == iodata.Lane);
                if (laneinfo == null)
                {
                    return; 
                }

                this.RefreshCompetitorsNames();
                SendFrameSelectionCmd(IODSCommand.LanePresentation,iodata.Heat);
                ConstructAndSendTitleLine(iodata.Heat);

                if (iodata.Heat.LapsInfo.IsRaceRelay)
                {
                    string strformat = Param.FormatLanePresentationRelayTeam; 
                    // First line: distance + Category + Team : Name + Club + HDCP
                    var comp = laneinfo.GetCompetitor(0);
                    // The team line uses the lane's team name with the first competitor's nation
                    // and club.
                    m_InfoList[row] = string.Format(strFormatInfo, strformat, laneinfo.Lane.Value , laneinfo.TeamName.Value, comp.Nation.Value, comp.Club.Value, FormatHandicap(laneinfo));

                    // Following lines:  Comp 1 Name+club+Hand
                    for (int i = 1 ;  i < laneinfo.CompetitorId.Count; i++)
                        {
                            strformat = Param.FormatLanePresentationRelayComp;

                            int relayIndex = 1 ;
                            comp = laneinfo.GetCompetitor(i);
                            if (comp != null)
                            {
                            // Competitor i is chosen through FormatName's relayIndex and placed at
                            // row + i; with 2 title lines, competitor 2 is on row 4.
                            m_InfoList[row + i] = string.Format(strFormatInfo, strformat, laneinfo.Lane.Value, FormatName(laneinfo, strformat, relayIndex, false, null, i), comp.Nation.Value, comp.Club.Value, FormatHandicap(laneinfo)).PadRight(m_SizeX);
                        }
                            else
                            {
                                m_InfoList[row + i] = string.Format(strFormatInfo, strformat, laneinfo.Lane.Value, "", "", "", "").PadRight(m_SizeX);
                            }
                        }
                    }
                    else
                    {
                    string strformat = Param.FormatLanePresentation;
                    int relayIndex = 1;
                    laneinfo.UpdateCompetitorData(0); // Make sure we read the competitor dat from the ct. just in case the title is only needed (SCBName for Swiming) 
                    m_InfoList[row] = string.Format(strFormatInfo, strformat, laneinfo.Lane.Value, FormatName(laneinfo, strformat, relayIndex) , laneinfo.CompetitorNation.Value, laneinfo.CompetitorName, laneinfo.CompetitorClub.Value, laneinfo.LHandicap.Value).PadRight(m_SizeX);
                    }


                Point pos = new Point();
                    pos.Y = nbTL;
                for (int i = nbTL; i < m_InfoList.Count; i++)
                    {
                        this.SendMessageToSerial(m_InfoList[i] , pos);
                        pos.Y++; 
                    }
            }
            catch (Exception ee)
            {
                Misc.LogException(this.GetType().ToString() , MethodBase.GetCurrentMethod().Name ,  0, ee.Message.ToString());
            }

        }

        /// <summary>
        /// Opens the podium popup for the results heat, with summary and heat titles formatted with
        /// empty record fields. Does nothing without a results heat.
        /// </summary>
        private void CallPodium()
        {
            MvvmExtCstCompOneHeat heat = GetResultsHeat();
            if (heat == null)
            {
                return; 
            }
            SCBPodiumView sv = new SCBPodiumView();

            var baseview = Misc.GetFromDictionnary(@"TimingView") as StUserControl;
            if (baseview != null)
            {
                sv.Owner = Window.GetWindow(baseview);
            }
            SCBPodiumViewModel svm = sv.DataContext as SCBPodiumViewModel;
            svm.MyHeat = heat;
            MvvmExtCstScheduleOneEntry rp = heat.GetRaceParent();
            svm.SummaryTitle = string.Format(strFormatInfo, Param.FormatTitleSummary, rp.RaceId.Value, rp.OneRoundString.Value, heat.HeatStr, rp.CategoryString.Value, rp.DistanceString.Value, rp.StyleString.Value, "", "", "");
            svm.HeatTitle = string.Format(strFormatInfo, Param.FormatTitleLine1, rp.RaceId.Value, rp.OneRoundString.Value, heat.HeatStr, rp.CategoryString.Value, rp.DistanceString.Value, rp.StyleString.Value, "", "", "");
            AQPopupsAccess.Instance.CreateMyPopup(sv, this, "PopupCommand", true);
        }
        /// <summary>
        /// Sends podium rows from the PodiumInfo in iodata.Obj. Each lane's rank, or its summary
        /// rank in UseSummaryRank mode, places it at row + max(rank, next free index), so tied
        /// ranks take the following rows: ranks 1, 1 and 3 land on offsets 1, 2 and 3.
        /// </summary>
        private void SendPodium(IOData iodata)
        {
            try
            {
                // Clear all 
                if (iodata == null || iodata.Heat == null)
                {
                    return;
                }
                for (int i = 0; i < m_InfoList.Count; i++)
                {
                    this.m_InfoList[i] = new string(' ', m_SizeX);
                }


                // Get the 2 lines and write here .. 2 titles
                int nbTL = Param.NbOfTitleLines;
                int row = nbTL;


                this.RefreshCompetitorsNames();
                SendFrameSelectionCmd(IODSCommand.Podium, iodata.Heat);
                ConstructAndSendTitleLine(iodata.Heat);

                // For each rank... ie each lane for which rank is 1...
                var podiumInfo = iodata.Obj as ViewModels.PodiumInfo;
                var laneinfos = podiumInfo.lanes;
                if (laneinfos != null)
                {

                    int idx = 0;
                    int cnt = laneinfos.Count();
                    foreach (MvvmExtCstCompOneLane laneinfo in laneinfos)
                    {
                        int rank = laneinfo.Rank.Value;
                        if (podiumInfo.Mode == ViewModels.PodiumInfo.mode.UseSummaryRank)
                        {
                            rank = laneinfo.SummaryRank.Value;
                        }

                        idx = Math.Max(rank, idx);
                        {
                            string strformat = Param.FormatPodium;
                            int relayIndex = 1 ;
                            laneinfo.UpdateCompetitorData(0); // Make sure we read the competitor dat from the ct. just in case the title is needed (SCBName for Swiming) 
                            m_InfoList[row +idx] = string.Format(strFormatInfo, strformat, rank, FormatName(laneinfo, strformat, relayIndex), FormatNation(laneinfo), laneinfo.FinishTimeStr.Trim(), FormatClub(laneinfo), FormatHandicap(laneinfo)).PadRight(m_SizeX);
                            idx++; 
                        }
                    }
                }

                Point pos = new Point();
                pos.Y = nbTL;
                for (int i = nbTL; i < m_InfoList.Count; i++)
                {
                    this.SendMessageToSerial(m_InfoList[i], pos);
                    pos.Y++;
                }
            }
            catch (Exception ee)
            {
                Misc.LogException(this.GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, ee.Message.ToString());
            }
        }

		#region UI Commands
		/// <summary>
		/// Maps a menu command string to an action. The four display modes go through SetLinkOn,
		/// lane presentation and podium open popups, and DayTime toggles the flag and applies it.
		/// Unknown strings do nothing.
		/// </summary>
		public void OnSendCommand(object o)
        {
            string strparam = o as string;
            AQDebugAccess.Instance.TimerLogMessage("Cmd VM:{0} M:{1} Prm:{2}", GetType().Name, MethodBase.GetCurrentMethod().Name, strparam);

            switch (strparam)
            {
                case "On":
                    SetLinkOn((int)IODSCommand.ON);
                    break;
                case "Off":
                    SetLinkOn((int)IODSCommand.OFF);
                    break;
                case "SendResults":
                    SetLinkOn((int)IODSCommand.RESULTS);
                    break;
                case "Summary":
                    SetLinkOn((int)IODSCommand.SUMMARY);
                    break;
                case "LanePresentation":
                    this.CallLanePresentation();
                    break;
                case "Podium":
                    this.CallPodium();
                    break; 
                case "DayTime":
                    DayTimeEnabled = !DayTimeEnabled;
                    this.DayTimeOnScbEnable(DayTimeEnabled);
                    break; 
                default:
                    break;
            }
        }
        /// <summary>
        /// Shortcut keys forward only On, Off and SendResults to OnSendCommand; an empty string
        /// returns at once.
        /// </summary>
        public void OnShortCutsCommand(object o)
        {
            try
            {
                string str = o as string;
                if(str.Length == 0)
                {
                    return; 
                }
                AQDebugAccess.Instance.TimerLogMessage("Cmd VM:{0} M:{1} Prm:{2}", GetType().Name, MethodBase.GetCurrentMethod().Name, str);
                switch (str)
                {
                    case "On":
                        OnSendCommand(str);
                        break;
                    case "Off":
                        OnSendCommand(str);
                        break;
                    case "SendResults":
                        OnSendCommand(str);
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                Misc.LogException(this.GetType().ToString() , MethodBase.GetCurrentMethod().Name , 0 , ex.Message.ToString());
            }
        }

		#endregion


		/// <summary>
		/// Each read builds a fresh menu, so the ticks follow the current state; assigned values
		/// are discarded.
		/// </summary>
		public ObservableCollection<WPFMenuItem> ContextMenu
		{
			get { return CreateContextMenu(); }
			set {  }
		}

		public CustomDataWrapper<int> Enabled { get; set; }
		public CustomDataWrapper<bool> IsIOActive { get; set; }
		
		public CustomDataWrapper<int> IsConnected { get; set; }
		public CustomDataWrapper<bool> IsBidirectional { get; set; }
        public CustomDataWrapper<bool> Progressing{ get; set; }
        public CustomDataWrapper<int> Progress { get; set; }
		public CustomDataWrapper<string> Name { get; set; }


        /// <summary>
        /// Switches the display mode and redraws, and every mode first stops summary paging. ON
        /// reselects the frame, redraws titles and lanes, routes the running time according to
        /// m_ShouldBePCDest, and then matches the heat state. OFF clears the display and sets
        /// Enabled to 2. RESULTS and SUMMARY clear the display, set the running-time destination to
        /// 0 and redraw their content.
        /// </summary>
        public void SetLinkOn(int state)
		{
			IODSCommand cmd = (IODSCommand)state;
			if (cmd == IODSCommand.ON) // IO ON
			{
                m_IOPaging.Command(IOPaging.LoopCommand.Stop);
                IOState = IODSCommand.ON;
                // The frame is selected after IOState changes, since SendFrameSelectionCmd reads
                // IOState when called without a mode.
                SendFrameSelectionCmd();
                Enabled.Value = 1;
				Parent.LinkOn.Value = Enabled.Value;
				RefreshCompetitorsNames();


				RollingTime.NewDestination(m_ShouldBePCDest,TfRtWhenNewDest.E_RT_PULSE_RECEIVED,0);

				ConstructAndSendTitleLine();
				ConstructAndSendLines();



				MvvmExtCstCompOneHeat heat = GetOnlineHeat();
				if (heat != null)
				{
					RacesStatus e = heat.ExtHeatStatus.Value;

					// Before the start, the running-time field shows 0.0.
					if (e == RacesStatus.WaitingForStart)
					{
						// update dashboard, clear 
						// clear running time. 
						// Or Display set Ready state 
						SetZeroDotZero();
						
					}

					// After the start, the running time resumes from the timing event's start
					// time.
					if (e == RacesStatus.Started)
					{
						// Get outside lane, restart running time but with the starttime... 

						RecoverRunningTime(GetCurrentTimingEvent().StartTime);
					}
					// Once finished or official, the running time is stopped.
					if (e == RacesStatus.Finished || e == RacesStatus.Official)
					{
						// stop running time and set final value.. :(
						StopRunningTime(0, 0, null, null);
					}
				}
			}
			else
			if (cmd == IODSCommand.OFF)
			{
                m_IOPaging.Command(IOPaging.LoopCommand.Stop);
                // Clearing comes before the state change, so the OFF display starts blank.
                ClearScreen();
				IOState = cmd;
                SendFrameSelectionCmd();
                Enabled.Value = 2;
				Parent.LinkOn.Value = Enabled.Value;

			}
			else
			if (cmd == IODSCommand.RESULTS)
			{
                m_IOPaging.Command(IOPaging.LoopCommand.Stop);
                ClearScreen();
                IOState = cmd;
                SendFrameSelectionCmd();
				Enabled.Value = (int)IOState;
				Enabled.Value = (int)IOState;
				Parent.LinkOn.Value = Enabled.Value;
				RefreshCompetitorsNames();
				RollingTime.NewDestination(0,TfRtWhenNewDest.E_RT_PULSE_RECEIVED,0);

				MvvmExtCstCompOneHeat heat = GetResultsHeat();
				if (heat == null)
				{
					heat = GetOnlineHeat();

				}
				
				ConstructAndSendTitleLine();
				ConstructAndSendLines();
			}
			else
			if (cmd == IODSCommand.SUMMARY)
			{
                m_IOPaging.Command(IOPaging.LoopCommand.Stop);
                ClearScreen();
				IOState = cmd;
                SendFrameSelectionCmd();
				Enabled.Value = (int)IOState;
				Enabled.Value = (int)IOState;
				Parent.LinkOn.Value = Enabled.Value;
				RefreshCompetitorsNames();
				RollingTime.NewDestination(0,TfRtWhenNewDest.E_RT_PULSE_RECEIVED,0);
                // SUMMARY only builds and starts the pages; each page carries its own title row.
                ConstructAndSendLines();
			}
		}
        #endregion

		/// <summary>
		/// Builds the context menu. Items 0 to 3 are On, Off, Send Results and Summary, matching
		/// the tick set for IOState. Item 6 is a separator, and the Day Time item is ticked when
		/// day time is on.
		/// </summary>
		public ObservableCollection<WPFMenuItem> CreateContextMenu()
		{
			ObservableCollection<WPFMenuItem> contextMenu = new ObservableCollection<WPFMenuItem>();

			WPFMenuItem tmp;
			tmp = new WPFMenuItem(TranslateProvider.GetTranslation(@"SCBAlpha_Menu_On", @"On"));
			tmp.Command = SendCommand;
			tmp.CommandParameter = @"On";
			contextMenu.Add(tmp);
			tmp = new WPFMenuItem(TranslateProvider.GetTranslation(@"SCBAlpha_Menu_Off", @"Off"));
			tmp.Command = SendCommand;
			tmp.CommandParameter = @"Off";
			contextMenu.Add(tmp);
			tmp = new WPFMenuItem(TranslateProvider.GetTranslation(@"SCBAlpha_Menu_Results", @"Send Results"));
			tmp.Command = SendCommand;
			tmp.CommandParameter = @"SendResults";
			contextMenu.Add(tmp);
			tmp = new WPFMenuItem(TranslateProvider.GetTranslation(@"SCBAlpha_Menu_Summary", @"Summary"));
			tmp.Command = SendCommand;
			tmp.CommandParameter = @"Summary";
			contextMenu.Add(tmp);
			tmp = new WPFMenuItem(TranslateProvider.GetTranslation(@"SCBAlpha_Menu_LanePres", @"Lane Presentation"));
			tmp.Command = SendCommand;
			tmp.CommandParameter = @"LanePresentation";
			contextMenu.Add(tmp);
			tmp = new WPFMenuItem(TranslateProvider.GetTranslation(@"SCBAlpha_Menu_Podium", @"Podium"));
			tmp.Command = SendCommand;
			tmp.CommandParameter = @"Podium";
			contextMenu.Add(tmp);

			contextMenu.Add(new WPFMenuItem(null));
			tmp = new WPFMenuItem(TranslateProvider.GetTranslation(@"Calypso_Menu_DayTime", @"Day Time"));
			tmp.Command = SendCommand;
			tmp.CommandParameter = @"DayTime";

			contextMenu.Add(tmp);
			foreach (WPFMenuItem t in contextMenu)
			{
				t.IconUrl = "";
			}
			switch (IOState)
			{
				case IODSCommand.ON:
					contextMenu[0].IconUrl = @"/Images/Misc/Tick.png";
					break;
				case IODSCommand.OFF:
					contextMenu[1].IconUrl = @"/Images/Misc/Tick.png";
					break;
				case IODSCommand.RESULTS:
					contextMenu[2].IconUrl = @"/Images/Misc/Tick.png";
					break;
				case IODSCommand.SUMMARY:
					contextMenu[3].IconUrl = @"/Images/Misc/Tick.png";
					break;
				
			}

            if (DayTimeEnabled)
            {
                var e = contextMenu.FirstOrDefault(p => p.CommandParameter != null && p.CommandParameter.ToString() == "DayTime");

                e.IconUrl = @"/Images/Misc/Tick.png";
            }

			return contextMenu;
		}
        #region IOPagingUser 
        /// <summary>
        /// Pager callback: a null page clears the display; otherwise each message is sent at its
        /// own position.
        /// </summary>
        void IOPagingUser.SendPage(IOOnePage page)
        {
            if(page == null)
            {
                ClearScreen();
                return; 
            }
            foreach (var item in page.Msgs)
            {
                SendMessageToSerial(item.Msg, item.Pos);
            }
        }
        /// <summary>
        /// Explicit interface state that IOPaging reads and writes and that the constructor
        /// watches.
        /// </summary>
        CustomDataWrapper<int> IOPagingUser.CurrentPageId { get; set; }
        CustomDataWrapper<IOOnePage> IOPagingUser.CurrentPage { get; set; }
        CustomDataWrapper<int> IOPagingUser.LoopProgress { get; set; }
        CustomDataWrapper<IOPaging.LoopStatus> IOPagingUser.LoopStatus { get; set; }
        #endregion
    }
}
