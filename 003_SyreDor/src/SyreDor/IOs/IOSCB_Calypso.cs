/*
 * Drives a serial scoreboard. Race, running-time and command notifications arrive through OnIOData
 * and are turned into bracketed control-code text frames. SendMessageToSerial writes each frame to
 * the class's own QSWSerialPort, or through the timer shell's serial routing when
 * Param.ComPortName is empty. SetLinkOn switches IOState between ON, OFF and RESULTS, clears the
 * board and repaints it from the online or results heat. RESULTS builds pages that IOPaging plays
 * back through SendPage, while title, start-list and result-name text is sequenced by
 * PicoloTextStateMachine through self-rescheduling DrcApp timers. Every message sent through
 * SendMessageToSerial is dropped while IsFrozen is set or Parent.ActivateAtStartup is 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Media;
using Microsoft.Win32.SafeHandles;
using SyreDor.Class;
using SyreDor.Events;
using SyreDor.ExtensionMethod;
using SyreDor.Interfaces;
using SyreDor.IOsParams;
using SyreDor.Views;
using DradeZa.Drc;
using DradeZa.Drc.Data.QuantumAQ;
using DradeZa.Drc.DataDirectAcces;
using DradeZa.Quantum.Core;
using DradeZa.Quantum.Translation;
using DradeZa.Quantum.UILib;
using DradeZa.Quantum.UILib.BaseView;
using DradeZa.Quantum.UILib.Class;
using DradeZa.Wpf.Framework.Commanding;
using DradeZa.Wpf.Framework.UI;
using AQDebugAccess = SyreDor.Class.AQDebugAccess;
using Colors = System.Windows.Media.Colors;
using SerialPort = DradeZa.Drc.SerialPort;
using SerialPortParam = DradeZa.Drc.SerialPortParam;
using StringTruncateFormatInfo = SyreDor.Converters.StringTruncateFormatInfo;
using System.Collections.ObjectModel;
using System.Windows;
using SyreDor.ViewModels;

namespace SyreDor.IOs
{
    /// <summary>
    ///     Calypso
    /// </summary>
    public class IOSCB_Calypso : IO_Base, IODashBoard, IOPagingUser
    {
        #region TextLines

        /// <summary>
        /// Frame for the two free-text rows built in ConstructFreeTextLines. {0} takes the
        /// two-character row selector ("00" or "01") and {1} a text already padded or cut to
        /// exactly 17 characters. The bracketed names are turned into bytes by
        /// SerialPort.StringToSerMess only when SendMessageToSerial runs.
        /// </summary>
        private const string StrTextLine = "[SOH][DC3]aA[STX][DLE]00{0}{1}[EOT]";

        #endregion

        #region Add-on RollingTime

        /// <summary>
        /// Reset to false on every StartPulseReceived. SendReactionTime sets it after the first
        /// reaction time, so the running-time clear and the ClearReactionTimes timer happen once
        /// per start, not once per lane.
        /// </summary>
        public bool FirstReactionTimeHasBeenProcessed { get; set; }

        /// <summary>
        /// Advanced only by MoveNext inside PicoloStateMachineTimer. SetLinkOn and SendPage write
        /// CurrentState directly just before invoking that timer method, so the next MoveNext
        /// continues from a chosen state.
        /// </summary>
        public PicoloTextStateMachine PicoloSM { get; set; }
        /// <summary>
        /// Created lazily by CallAdditionalInformation and reused on later requests. The
        /// WaitingForStart handler reads its view model to re-attach MyParent when auto-send of
        /// event and heat is enabled.
        /// </summary>
        public SCBAdditionalInformationView AdditionalInformationPopup { get; set; }

        /// <summary>
        /// Alternates between 0 and 1 across TestPatternSend ticks. Step 0 clears the screen and
        /// step 1 draws the numbered rows, after which the value wraps back to 0.
        /// </summary>
        private int CurrentTestPattern { get; set; }

        public bool TestIsRunning { get; set; }

        /// <summary>
        /// Delay in milliseconds between test-pattern steps. Nothing in this class assigns it
        /// except the first tick, which turns 0 into 2000, so the pattern advances every two
        /// seconds.
        /// </summary>
        private int LoopStepDuration { get; set; }

        #endregion

        #region Constants and Type definition

        /// <summary>
        /// Chooses what each of the two free-text rows shows in ConstructFreeTextLines. None sends
        /// nothing for the row, while Blank sends 17 spaces so that an earlier text is overwritten.
        /// </summary>
        public enum TextLineMode
        {
            None,
            Title,
            Record,
            FreeText,
            Blank
        }

        #endregion

        #region Private Data ****************************************************

        /// <summary>
        /// Created once in the constructor and used for every add and remove on
        /// StTimerShell.NewTimer.OnRollingTimeEndPeriod. InitRollingTimeFrame always removes before
        /// it adds, so that path leaves at most one subscription from this instance.
        /// </summary>
        private readonly RollingTimeEndPeriodHandler m_RollingTimeHandler;

        // Paging support
        private readonly IOPaging m_IOPaging;

        /// <summary>
        /// Dedicated port, used only when Param.ComPortName is not empty. InitSerialPortRouting
        /// creates it lazily and opens it; CloseSerial disposes it and sets it back to null, after
        /// which a later InitSerialPortRouting builds a new one.
        /// </summary>
        private QSWSerialPort m_Msp;

        /// <summary>
        /// Backing field for Param, created on first read so that Parent is already available.
        /// </summary>
        private IOSCB_CalypsoParams m_params;

        /// <summary>
        /// Format strings copied from Param by SetActive and used by the result-line, clear-line,
        /// event/heat and zero-dot-zero senders. They hold "" until SetActive has run at least
        /// once.
        /// </summary>
        private string StrFormatNetTimePC = "";
        private string StrFormatClearLine = "";
        private string StrFormatEventHeat = "";
        private string StrFormatZeroDotZero = "";
        /// <summary>
        /// Shared format provider passed to string.Format for most display templates.
        /// ConstructResultNameList and ConstructStartList create their own instance instead of this
        /// one.
        /// </summary>
        private StringTruncateFormatInfo strFormatInfo = new StringTruncateFormatInfo();

        /// <summary>
        /// Exposes the lazily built Param object. The setter ignores its value, so parameters
        /// change only through that object's own members.
        /// </summary>
        public override object MyParamsObject
        {
            get { return Param; }
            set { }
        }

        public IOSCB_CalypsoParams Param
        {
            get
            {
                // The first read creates the parameter object from Parent, and every later read
                // returns the same instance.
                if (m_params == null)
                {
                    m_params = new IOSCB_CalypsoParams(Parent);
                }
                return m_params;
            }
        }

        #endregion

        #region constructors

        public IOSCB_Calypso(object parent) : base(parent)
        {
            {
                // The readonly delegate can only be assigned here. It must exist before any
                // InitRollingTimeFrame or DayTimeOnScbEnable call removes or adds it.
                m_RollingTimeHandler = StTimerShell_OnRollingTimeEndPeriod;

                PicoloSM = new PicoloTextStateMachine();

                // The binding wrappers start from the persisted Parent values. Enabled mirrors
                // LinkOn, and IsIOActive is true only when ActivateAtStartup equals 1.
                Progress = new CustomDataWrapper<int> {Value = 0};
                Enabled = new CustomDataWrapper<int> {Value = Parent.LinkOn.Value};
                Name = new CustomDataWrapper<string> {Value = Parent.Name.Value};
                IsIOActive = new CustomDataWrapper<bool> {Value = Parent.ActivateAtStartup.Value == 1};
                Progressing = new CustomDataWrapper<bool> {Value = false};
                IsConnected = new CustomDataWrapper<int> {Value = 0};
                IsBidirectional = new CustomDataWrapper<bool> {Value = false};
                IsFrozen = new CustomDataWrapper<bool>();

                // SendCommand must be created before CreateContextMenu runs, because every menu
                // item binds its Command to this instance.
                SendCommand = new StCommand
                {
                    ExecuteDelegate = o =>
                    {
                        OnSendCommand(o);
                        return;
                    }
                };

                // CreateContextMenu reads IOState, DayTimeEnabled and IsFrozen.Value, so the
                // wrappers above must already exist at this point.
                ContextMenu = CreateContextMenu();

                string commPortId = Param.ComPortName;

                // The paging properties are implemented explicitly at the end of the class, so
                // they are reachable only through an IOPagingUser reference. IOPaging receives
                // that same reference and calls SendPage on it.
                IOPagingUser pu = this;
                m_IOPaging = new IOPaging(pu) {LoopNb = 0};
                pu.CurrentPage = new CustomDataWrapper<IOOnePage>();
                pu.CurrentPageId = new CustomDataWrapper<int>();
                pu.LoopProgress = new CustomDataWrapper<int>();
                pu.LoopStatus = new CustomDataWrapper<IOPaging.LoopStatus>();
                // Mirrors paging progress into Progress. Progressing is true only while the loop
                // status reads Running at the moment progress changes.
                pu.LoopProgress.PropertyChanged += (s, a) =>
                {
                    Progress.Value = pu.LoopProgress.Value;
                    if (pu.LoopStatus.Value == IOPaging.LoopStatus.Running)
                    {
                        Progressing.Value = true;
                    }
                    else
                    {
                        Progressing.Value = false;
                    }
                };
                // A status change to 0 or Finished clears Progressing without waiting for another
                // progress update.
                pu.LoopStatus.PropertyChanged += (s, a) =>
                {
                    if (pu.LoopStatus.Value == 0 ||
                        pu.LoopStatus.Value == IOPaging.LoopStatus.Finished)
                    {
                        Progressing.Value = false;
                    }
                };
            }
            // Keyboard shortcuts go through OnShortCutsCommand, which forwards only "On", "Off"
            // and "SendResults" to OnSendCommand.
            ShortCutsCommand = new StCommand();
            ShortCutsCommand.ExecuteDelegate = (param1) => OnShortCutsCommand(param1);
            // initial value
            SetLinkOn(Enabled.Value);
            // Refreshes Parent.Info from the serial port id and settings held in Param.
            UpdateInfo();

            // Read settings
            string buttonTimeEnabled = Param.ButtonTimeEnable.ToString();
            var initialValue = Param.FormatButtonTime;
            initialValue = Param.FormatAddInfoCounters;
            initialValue = Param.FormatAddInfoRecordEventHeat;
        }

        #endregion

        #region rdm register

        /// <summary>
        /// Idempotent. Registering while m_MyDrcMessageList is non-null, or unregistering while it
        /// is null, returns at once, so repeated calls do not stack accelerators or handlers.
        /// </summary>
        public override void RegisterMyDrcMessages(bool fRegister)
        {
            if (fRegister)
            {
                if (m_MyDrcMessageList != null)
                {
                    return;
                }
            }
            else
            {
                if (m_MyDrcMessageList == null)
                {
                    return;
                }
            }

            base.RegisterMyDrcMessages(fRegister);

            // Key shared by the accelerator add and remove calls. For example, with DetermineIOPos
            // returning 2 it reads "IOSCB_Calypso_2", so each instance of this IO keeps its own
            // shortcut set.
            var paramKeyNamespace = GetType().Name + "_" + DetermineIOPos();
            if (fRegister)
            {
                // Once...
                RollingTime = null;
                // A fresh rolling time counting up from 0.00 with a 0.1 period is built before
                // routing and framing. InitRollingTimeFrame then writes RollingTime.StartTime and
                // sets its state on this object.
                RollingTime.NewRollingTime(
                    TfRtStartMode.TF_RT_START_AT_LAST_STOP,
                    TfRtCountDirection.TF_RT_COUNT_UP,
                    new StTime(2, "0.00"),
                    true,
                    new StTime(2, "0.1"),
                    1);
                // Opens the dedicated port when a COM port name is configured; otherwise the base
                // routing is used.
                InitSerialPortRouting();

                // So that Param.CodePage is updated
                SetSerialPortSettings();
                // Registers the running-time frame with the timer shell now that routing and the
                // code page are set.
                InitRollingTimeFrame();

                // register accelerators
                AQKeyboard.AddMyAccellerators(paramKeyNamespace, this);

                AQDebugAccess.Instance.DebugMessage(DebugCategory.SCB, "RegisterMessages {0} / {1}",
                    new object[] {paramKeyNamespace, GetType().ToString()});
            }
            else
            {
                // Unregistering detaches only the end-period handler and the accelerators; the
                // rolling time itself is left as it is.
                StTimerShell.NewTimer.OnRollingTimeEndPeriod -= m_RollingTimeHandler;
                AQKeyboard.RemoveMyAccellerators(paramKeyNamespace, true);
                AQDebugAccess.Instance.DebugMessage(DebugCategory.SCB, "UnRegisterMessages {0}",
                    new object[] {GetType().ToString()});
            }

            if (fRegister == false)
            {
                // Clearing the marker lets a later RegisterMyDrcMessages(true) pass the guard and
                // register again.
                m_MyDrcMessageList = null;
            }
        }

        #endregion

        #region RollingTime

        private void StTimerShell_OnRollingTimeEndPeriod(object sender, TfRollingTimeEndPeriodEventArgs endPeriodInfo)
        {
            // The timer shell raises this event for every rolling time it runs, so events for
            // other ids are ignored.
            if (endPeriodInfo.RollingTimeId != RollingTimeId)
            {
                return;
            }
            // The value is rendered as minutes, seconds and tenths. For example, 83.4 seconds
            // gives "01:23.4", which is placed in a fixed frame and sent. The handler is
            // subscribed only by the non-timer branch of InitRollingTimeFrame.
            var currentTime = endPeriodInfo.RollingTimeValue.ToString("mm:ss.d", null);
            var message = string.Format(
               "[SOH][DC4]S02[STX][HOME]1 [STX]   {0}  [EOT]", currentTime);

            SendMessageToSerial(message);
        }

        #endregion

        #region Send data over serial port

        /// <summary>
        /// Every display write goes through this method. It drops the message silently when the
        /// timer shell is not alive, the IO was not activated at startup, the display is frozen, or
        /// the dedicated port is missing or closed.
        /// </summary>
        internal void SendMessageToSerial(string msg, bool bufferize = false)
        {
            if (StTimerShell.NewTimer.IsTimerAlive == false)
            {
                return;
            }
            if (Parent.ActivateAtStartup.Value == 0)
            {
                return;
            }
            if (IsFrozen.Value == true)
            {
                return;
            }
            byte[] message;
            // A positive code page selects that encoding, for example 1252 through
            // Encoding.GetEncoding(1252); 0 or a negative value falls back to Encoding.Default.
            // The bracketed control names are converted by StringToSerMess before encoding.
            if (Param.CodePage > 0)
            {
                message = Encoding.GetEncoding(Param.CodePage).GetBytes(SerialPort.StringToSerMess(msg));
            }
            else
            {
                message = Encoding.Default.GetBytes(SerialPort.StringToSerMess(msg));
            }

            // An empty COM port name means the bytes go through the timer shell's port identified
            // by SerialPortId; otherwise they go only to the dedicated port.
            if (Param.ComPortName == "")
            {
                StTimerShell.NewTimer.SendMessageToSerialPort(message, SerialPortId);
            }
            else if (m_Msp != null)
            {
                if (m_Msp.IsOpen)
                {
                    m_Msp.Send(message, message.Count());
                }
            }
        }

        #endregion

        #region Data Input

        public override void OnIOData(long cmd, long state, object objIOData, object param2)
        {
            // Payloads that are not IOData are ignored, as are IOData types other than Command,
            // RaceEvent and RunningTime.
            var ioData = objIOData as IOData;
            if (ioData == null)
            {
                return;
            }

            switch (ioData.Type)
            {
                case IODType.Command:
                    OnSCBCommand(ioData);
                    break;
                case IODType.RaceEvent:
                    OnRaceEvent(ioData);
                    break;
                case IODType.RunningTime:
                    OnRTStatus(ioData);
                    break;
            }
        }

        /// <summary>
        /// Handles running-time notifications. In the three cases that build a new rolling time,
        /// the destination is m_ShouldBePCDest (set to 1) only while IOState is ON and 0 otherwise.
        /// </summary>
        public void OnRTStatus(IOData iodata)
        {
            var subcmd = (IODSRunningTime) iodata.Subtype;
            switch (subcmd)
            {
                // Resume re-applies routing, settings and frame, then restarts counting from the
                // heat's start time so the display continues from the race start. When the heat or
                // its start time is missing, no new rolling time is built.
                case IODSRunningTime.Resume:
                    InitSerialPortRouting();
                    SetSerialPortSettings();
                    InitRollingTimeFrame();
                    m_ShouldBePCDest = 1;

                    var dest = m_ShouldBePCDest;
                    if (IOState != IODSCommand.ON)
                    {
                        dest = 0;
                    }

                    var rt_period = GetRTPeriod();
                    if (iodata.Heat != null && iodata.Heat.GetStartTime() != null)
                    {
                        RollingTime = null;
                        RollingTime.NewRollingTime(
                            TfRtStartMode.TF_RT_START_AT_FIRST_START,
                            TfRtCountDirection.TF_RT_COUNT_UP,
                            iodata.Heat.GetStartTime(),
                            false,
                            rt_period,
                            dest
                        );
                    }
                    break;
                // EnterRace does the same set-up but starts counting from 0.00 at the last stop
                // instead of from the heat start.
                case IODSRunningTime.EnterRace:
                    InitSerialPortRouting();
                    SetSerialPortSettings();
                    InitRollingTimeFrame();
                    m_ShouldBePCDest = 1;

                    dest = m_ShouldBePCDest;
                    if (IOState != IODSCommand.ON)
                    {
                        dest = 0;
                    }

                    var rt_period1 = GetRTPeriod();
                    {
                        RollingTime = null;
                        RollingTime.NewRollingTime(
                            TfRtStartMode.TF_RT_START_AT_LAST_STOP,
                            TfRtCountDirection.TF_RT_COUNT_UP,
                            new StTime(2, "0.00"),
                            false,
                            rt_period1,
                            dest
                        );
                    }
                    break;
                // SetReadyForStart re-arms a count from 0.00 without redoing routing. It forgets
                // the start inputs remembered from earlier starts and re-enters the link state
                // with SetLinkOn(1) while ON.
                case IODSRunningTime.SetReadyForStart:
                    m_ShouldBePCDest = 1;

                    dest = m_ShouldBePCDest;
                    if (IOState != IODSCommand.ON)
                    {
                        dest = 0;
                    }

                    var rtperiod = GetRTPeriod();
                    RollingTime.NewRollingTime(
                        TfRtStartMode.TF_RT_START_AT_LAST_STOP,
                        TfRtCountDirection.TF_RT_COUNT_UP,
                        new StTime(2, "0.00"),
                        true,
                        rtperiod,
                        dest
                    );

                    // to be reset
                    m_StartInputDict.Clear();

                    if (IOState == IODSCommand.ON)
                    {
                        SetLinkOn(1);
                    }
                    break;
                // Start inputs accumulate; ContainsKey keeps duplicates out. All wait inputs are
                // cleared on the timer, then each remembered input is re-armed, so after input A
                // and then input B both A and B are armed again.
                case IODSRunningTime.SetOneInputForRTStart:
                    if (!m_StartInputDict.ContainsKey(iodata.InputId))
                    {
                        m_StartInputDict.Add(iodata.InputId, iodata.InputId);
                    }
                    StTimerShell.NewTimer.ClearRtWaitInputs(RollingTimeId, TfInputID.TF_ALL_INPUTS,
                        TfRtClearWaitInput.TF_CLEAR_ALL_INPUTS);

                    foreach (KeyValuePair<TfInputID, TfInputID> pair in m_StartInputDict)
                    {
                        RollingTime.NewState(TfRtNewState.TF_RT_RUNNING_TIME_STARTED, pair.Value);
                    }
                    break;
                // Clears the wait inputs for this input id and forgets every remembered start
                // input.
                case IODSRunningTime.UnsetReadyForStart:
                    StTimerShell.NewTimer.ClearRtWaitInputs(RollingTimeId, iodata.InputId, TfRtClearWaitInput.TF_CLEAR_ALL_INPUTS);
                    // to be reset
                    m_StartInputDict.Clear();
                    break;
                // SetOneInputForRTStop and PrepareForFinish are handled the same way: destination
                // 0 with the reset-running-time option for the given input.
                case IODSRunningTime.SetOneInputForRTStop:
                    RollingTime.NewDestination(0, TfRtWhenNewDest.TF_RT_WHEN_NEW_DEST_RESET_RUNNING_TIME,
                        iodata.InputId);
                    break;
                case IODSRunningTime.PrepareForFinish:
                    RollingTime.NewDestination(0, TfRtWhenNewDest.TF_RT_WHEN_NEW_DEST_RESET_RUNNING_TIME,
                        iodata.InputId);
                    break;
                case IODSRunningTime.RestartRunningTime:
                    RestartRunningTime();
                    break;
                case IODSRunningTime.StopRunningTime:
                    StopRunningTime();
                    break;
            }
        }

        public void OnRaceEvent(IOData iodata)
        {
            // stepCount records how far processing got for the exception log. Any exception raised
            // below is logged and not rethrown.
            int stepCount = 0;
            try
            {
                var subcmd = (IODSRaceEvent) iodata.Subtype;
                switch (subcmd)
                {
                    // A start pulse while results are shown with a positive hold time schedules
                    // the switch back to ON after that many seconds; for example, 2.5 becomes 2500
                    // ms. The Remove call leaves at most one pending switch.
                    case IODSRaceEvent.StartPulseReceived:
                        {
                            double tempResultHoldTime = Param.ResultsHoldTime;
                            if (IOState == IODSCommand.RESULTS && tempResultHoldTime != 0.0 && tempResultHoldTime > 0.0)
                            {
                                //Si afficheur en r?sultat et pas d?charg?, on repasse sur l'affichage temp et recharge la page apr?s d?lais programm?
                                DrcApp.Remove(SwitchSCBOnAfterStart);
                                DrcApp.Timer(SwitchSCBOnAfterStart, 0, 0, null, (long) (tempResultHoldTime * 1000), 0,
                                    DrcCmd.Normal);
                            }

                            // Pending title or start-list steps are cancelled. Unless the state
                            // machine is already InRace, a start list sent with fBlank true (names
                            // replaced by a space, lane order) is shown.
                            DrcApp.Remove(PicoloStateMachineTimer);
                            if (PicoloSM.CurrentState != PicoloTextState.InRace && Param.PicoloStartListEnable)
                            {
                                //La longueur doit ?tre statique puisque on doit faire cache de ce qui est avant pour faire un beau d?filement
                                var result = ConstructStartList(iodata.Heat, true);
                                foreach (var t in result)
                                {
                                    SendMessageToSerial(t);
                                }
                            }

                            FirstReactionTimeHasBeenProcessed = false;
                        }
                        break;
                    // Started carries a split and Finished a finish. Both redraw only the row of
                    // the pulse's lane in ON mode, and a missing heat ends handling early.
                    case IODSRaceEvent.Started:
                    case IODSRaceEvent.Finished:
                        {
                            stepCount = 10;
                            stepCount++;

                            if (iodata.Heat == null)
                            {
                                return;
                            }

                            var seqId = iodata.PulseSeqId;
                            MvvmExtCstPoolEventsOnePulse pulse = iodata.Heat.MyTimingEvent.GetPulse(seqId);

                            {
                                // Clear running time
                                if (iodata.Rank == 1 && Param.DisplayMode == "LANE")
                                {
                                    // In LANE mode the running time is cleared on rank 1 whenever
                                    // its row setting is between 1 and 10.
                                    if ((Param.RunningTimePosY > 0) && (Param.RunningTimePosY < 11))
                                    {
                                        ClearRunningTime();
                                    }
                                }
                                else if (iodata.Rank == 1 &&
                                         Param.ResultsShiftDown != (Param.RunningTimePosY - 1) &&
                                         Param.RunningTimePosY > 0 && Param.RunningTimePosY < 11)
                                {
                                    ClearRunningTime();
                                }

                                // Only the matching lane's line is sent. The returned array holds
                                // the display rows written, counted without ResultsShiftDown.
                                int[] index = ConstructAndSendLines(pulse.Lane.Value);
                                if (subcmd == IODSRaceEvent.Started)
                                {
                                    stepCount = 20;
                                    if (iodata.Rank == 1)
                                    {
                                        CancelRunningTimeStop();
                                    }
                                    // SplitTimeHoldTime is in seconds. The ClearNetTime timer
                                    // carries the written row as its first argument and the rank
                                    // as its second, and rank 1 also restarts the running time
                                    // after the same delay.
                                    int clearTimeout = Param.SplitTimeHoldTime*1000;
                                    if (index != null && index.Count() > 0)
                                    {
                                        int slowLane = index[0];
                                        DrcApp.Timer(ClearNetTime, slowLane, iodata.Rank, null, clearTimeout, 0,
                                            DrcCmd.Normal);
                                        if (iodata.Rank == 1)
                                            DrcApp.Timer(RestartRT, 0, 0, 0, clearTimeout, 0, DrcCmd.Normal);

                                        AQDebugAccess.Instance.DebugMessage(DebugCategory.TimerAt,
                                            "**** TIMERAT : " + GetType() + " " + MethodBase.GetCurrentMethod().Name);
                                    }
                                }
                                else if (iodata.Rank == 1)
                                {
                                    // After the winner finishes, later destination updates, such
                                    // as the one in SetLinkOn while waiting for start, use 0 until
                                    // something sets the flag to 1 again.
                                    m_ShouldBePCDest = 0;
                                }
                                break;
                            }
                        }
                    // Lap additions produce no display change.
                    case IODSRaceEvent.LapPlusOne:
                        {
                            return;
                        }
                    case IODSRaceEvent.LapMinusOne:
                        {
                            // The pulse is looked up in the online heat's timing event, while the
                            // lap data come from iodata.Heat.
                            MvvmExtCstPoolEventsOnePulse pulse = GetCurrentTimingEvent().GetPulse(iodata.PulseSeqId);
                            if (pulse != null)
                            {
                                int missingLane = pulse.Lane.Value;

                                // determine lap
                                int maxLap = 0;
                                int lane = 0;
                                foreach (
                                    MvvmExtCstCompOneLane oneLane in iodata.Heat.LaneResults)
                                {
                                    if (oneLane.CurrentLap.Value > maxLap)
                                    {
                                        maxLap = oneLane.CurrentLap.Value;
                                    }
                                    if (oneLane.Lane.Value == missingLane)
                                    {
                                        lane = oneLane.CurrentLap.Value;
                                    }
                                }

                                // put back missing lane running time
                                if (iodata.Rank == 1 && maxLap == lane)
                                {
                                    DrcApp.Remove(RestartRT);
                                    RecoverRunningTime(iodata.Heat.GetStartTime());

                                    foreach (
                                        MvvmExtCstCompOneLane oneLane in
                                            iodata.Heat.LaneResults)
                                    {
                                        oneLane.SetUpRTStop(pulse.HaSide.Value);
                                    }
                                }
                                else
                                {
                                    ClearScreen(false);
                                    ConstructAndSendLines(-1, maxLap);
                                }
                            }
                            break;
                        }
                    case IODSRaceEvent.EditedTimeChange:
                        {
                            // A missing pulse ends handling. When the edited pulse's lap is the
                            // finish lap, the finish rows are redrawn, and official, backup or
                            // edited pulses also resend their button-time line.
                            MvvmExtCstPoolEventsOnePulse pulse = GetCurrentTimingEvent().GetPulse(iodata.PulseSeqId);
                            if (pulse == null)
                            {
                                return;
                            }

                            var currentLap = iodata.Heat.LapsInfo.GetLapInfo(pulse.Lap.Value);
                            if (currentLap.IsFinish)
                            {
                                ConstructAndSendLines(-1, currentLap.Lap);
                            }
                            if (pulse.PulseType == P_Type.BACKUP_CALCULATED_OFFICIAL ||
                                pulse.PulseType == P_Type.BACKUP_PULSE_OFFICIAL ||
                                pulse.PulseType == P_Type.OFFICIAL_EDITED)
                            {
                                OnButtonTime(iodata);
                            }
                            break;
                        }
                    case IODSRaceEvent.MeetOpened:
                        // Re-activates only when ActivateAtStartup is already 1, then re-applies
                        // routing and settings through Parent.MyIOSCB.
                        if (Parent.ActivateAtStartup.Value == 1) // Already on
                        {
                            SetActive(true);
                        }
                        Parent.MyIOSCB.InitSerialPortRouting();

                        // So that Param.CodePage is updated
                        Parent.MyIOSCB.SetSerialPortSettings();
                        break;
                    case IODSRaceEvent.MeetClosed:
                        // The board is cleared and the day time turned off before the port is
                        // closed, because SendMessageToSerial writes nothing once the dedicated
                        // port is gone.
                        ClearScreen(true);
                        DayTimeOnScbEnable(false);
                        CloseSerial();
                        break;
                    case IODSRaceEvent.Official:
                        // Switching to RESULTS builds the results pages. App.DoEvents then
                        // processes pending application events before returning.
                        if (Param.SwitchToResultsOnOfficial)
                        {
                            SetLinkOn((int) IODSCommand.RESULTS);
                            App.DoEvents();
                        }
                        break;
                    case IODSRaceEvent.WaitingForStart:

                        // When results are still shown, a zero hold time switches back to ON after
                        // 10 ms. With a non-zero hold time the switch happens here only if result
                        // names are enabled and the display is not frozen; otherwise the
                        // StartPulseReceived timer does it.
                        if (IOState == IODSCommand.RESULTS)
                        {
                            if (Param.ResultsHoldTime == 0.0)
                            {
                                DrcApp.Remove(SwitchSCBOnAfterStart);
                                DrcApp.Timer(SwitchSCBOnAfterStart, 0, 0, null, 10, 0, DrcCmd.Normal);
                            }
                            else
                            {
                                if (Param.PicoloResultsNameEnable && !IsFrozen.Value)
                                {
                                    DrcApp.Remove(SwitchSCBOnAfterStart);
                                    DrcApp.Timer(SwitchSCBOnAfterStart, 0, 0, null, 10, 0, DrcCmd.Normal);
                                }
                            }
                        }

                        //Autosend event & heat bib
                        if (AdditionalInformationPopup != null)
                        {
                            var currentVM = AdditionalInformationPopup.DataContext as SCBAdditionalInformationViewModel;
                            if (currentVM != null && currentVM.AutoSendEventHeat.Value)
                            {
                                currentVM.MyParent = this;
                            }
                        }
                        break;
                    case IODSRaceEvent.ReactionTimeAtStart:
                        if (Param.ShowReactionTimes)
                        {
                            SendReactionTime(iodata);
                        }
                        break;
                    // Shows the tested lane and contact as a two-character lane and a contact
                    // code. For example, lane 4 on the platform yields " 4" and "2 ", giving " 4.2
                    // " inside the frame.
                    case IODSRaceEvent.TestPoolEvent:
                        int ln = iodata.Lane;
                        string strLn = ln.ToString("").PadLeft(2);
                        Contact contact = iodata.Contact;
                        string strContact = "";
                        switch (contact)
                        {
                            case Contact.TouchPad:
                                strContact = "1 ";
                                break;
                            case Contact.Platform:
                                strContact = "2 ";
                                break;
                            case Contact.B1:
                                strContact = "3 ";
                                break;
                            case Contact.B2:
                                strContact = "4 ";
                                break;
                            case Contact.B3:
                                strContact = "5 ";
                                break;
                            // A Start contact resets the rolling time instead of setting a code,
                            // so strContact stays "" for it.
                            case Contact.Start:
                                RollingTime.NewRollingTime(
                                    TfRtStartMode.TF_RT_RUNNING_TIME_RESET,
                                    TfRtCountDirection.TF_RT_COUNT_UP,
                                    new StTime(2, "0.00"),
                                    true,
                                    new StTime(2, "0.1"),
                                    1);
                                break;
                        }

                        // A negative lane blanks both fields and stops the rolling time.
                        if (iodata.Lane < 0)
                        {
                            strContact = "  ";
                            strLn = "  ";
                            RollingTime.NewState(TfRtNewState.TF_RT_RUNNING_TIME_STOPPED, TfInputID.TF_NO_DEST);
                        }
                        var strOut = string.Format(
                            "[SOH][DC4]S02[STX][HOME]  [STX]      {0}.{1} [EOT]", strLn, strContact);
                        SendMessageToSerial(strOut);
                        break;
                    case IODSRaceEvent.ButtonTime:
                        OnButtonTime(iodata);
                        break;
                }
            }
            catch (Exception ex)
            {
                Misc.LogException(GetType().Name, MethodBase.GetCurrentMethod().Name, stepCount,
                    ex.Message);
            }
        }

        /// <summary>
        /// Sends one button-time line when enabled. The marker is "O" for official, backup or
        /// edited pulses and "1" to "3" for contacts B1 to B3, and any other contact sends nothing.
        /// </summary>
        private void OnButtonTime(IOData iodata)
        {
            if (Param.ButtonTimeEnable == false)
            {
                return;
            }

            MvvmExtCstPoolEventsOnePulse pulse = iodata.Heat.MyTimingEvent.GetPulse(iodata.PulseSeqId);
            if (pulse == null)
            {
                return;
            }
            string b = " ";
            if (pulse.PulseType == P_Type.BACKUP_CALCULATED_OFFICIAL ||
                pulse.PulseType == P_Type.BACKUP_PULSE_OFFICIAL ||
                pulse.PulseType == P_Type.OFFICIAL_EDITED)
            {
                b = "O";
            }
            else
            {
                switch (pulse.ContactType.Value)
                {
                    case Contact.B1:
                        b = "1";
                        break;
                    case Contact.B2:
                        b = "2";
                        break;
                    case Contact.B3:
                        b = "3";
                        break;
                    default:
                        return;
                }
            }

            string format = Param.FormatButtonTime;
            // Template arguments are {0} net time, {1} lane, {2} lap and {3} marker. For example,
            // a B2 press on lane 5 in lap 2 passes 5, 2 and "2".
            var outputMessage = string.Format(strFormatInfo, format, pulse.NetTime.Value.AQFormated(), pulse.Lane.Value,
                pulse.Lap.Value,
                b);
            SendMessageToSerial(outputMessage);
        }

        /// <summary>
        /// Stops the current count, then restarts counting up from newStartTime so the display
        /// shows the time elapsed since that start. It uses a fixed 0.1 period and destination 1,
        /// not GetRTPeriod or m_ShouldBePCDest.
        /// </summary>
        public void RecoverRunningTime(StTime newStartTime)
        {
            RollingTime.NewState(TfRtNewState.TF_RT_RUNNING_TIME_STOPPED, TfInputID.TF_NO_DEST);
            RollingTime.NewRollingTime(
                TfRtStartMode.TF_RT_START_AT_FIRST_START,
                TfRtCountDirection.TF_RT_COUNT_UP,
                newStartTime,
                false,
                new StTime(2, "0.1"),
                1);
        }

        public void OnSCBCommand(IOData iodata)
        {
            var subcmd = (IODSCommand) iodata.Subtype;
            // REFRESH replays the current state with the online heat by calling this method again
            // with Subtype set to IOState. This class assigns IOState only ON, OFF or RESULTS, so
            // the second call does not reach this branch again.
            if (subcmd == IODSCommand.REFRESH)
            {
                iodata.Heat = GetOnlineHeat();
                iodata.Subtype = IOState;
                OnSCBCommand(iodata);
                return;
            }
            else if (subcmd == IODSCommand.StopTestPattern)
            {
                // StopTestPattern ends the test loop and returns before the ON, OFF or RESULTS
                // handling below.
                TestPatternStop();
                return;
            }
            int step = 0;
            try
            {
                switch (subcmd)
                {
                    case IODSCommand.ON:
                        step = 10;
                        SetLinkOn((int) subcmd);
                        break;
                    // OFF and RESULTS stop paging. The ON path of SetLinkOn stops paging itself,
                    // so ON needs no separate stop here.
                    case IODSCommand.OFF:
                        step = 20;
                        SetLinkOn((int) subcmd);
                        m_IOPaging.Command(IOPaging.LoopCommand.Stop);
                        break;
                    case IODSCommand.RESULTS:
                        m_IOPaging.Command(IOPaging.LoopCommand.Stop);
                        SetLinkOn((int) subcmd);
                        break;
                }
            }
            catch (Exception ex)
            {
                Misc.LogException(GetType().Name, MethodBase.GetCurrentMethod().Name, step,
                    ex.Message);
            }
        }

        /// <summary>
        /// Sets the destination flag back to 1, but re-routes the rolling time only while the
        /// display is ON.
        /// </summary>
        private void RestartRunningTime()
        {
            m_ShouldBePCDest = 1;

            if (IOState == IODSCommand.ON)
            {
                RollingTime.NewDestination(
                    1, TfRtWhenNewDest.TF_RT_WHEN_NEW_DEST_CONTINUE_RUNNING_TIME,
                    TfInputID.TF_NO_DEST);
            }
        }

        /// <summary>
        /// Timer callback used by the Started handler. It is removed again when a lap is taken
        /// back.
        /// </summary>
        private void RestartRT(long cmd, long param, object data, object sender)
        {
            RestartRunningTime();
        }

        /// <summary>
        /// Clears the destination flag and routes the rolling time to destination 0 while it keeps
        /// counting.
        /// </summary>
        private void StopRunningTime()
        {
            m_ShouldBePCDest = 0;
            RollingTime.NewDestination(
                0, TfRtWhenNewDest.TF_RT_WHEN_NEW_DEST_CONTINUE_RUNNING_TIME,
                TfInputID.TF_NO_DEST);
        }
        private void ClearNetTime(long cmd, long par, object data, object sender)
        {
            try
            {
                // The timer's first argument carries the row. GetLineFeedsAccordingToScbLine adds
                // ResultsShiftDown, so row 2 with a shift of 1 clears the line after 3 line feeds.
                int lane = (int) cmd;
                string strZeroDotZero = GetLineFeedsAccordingToScbLine(lane);

                string s = string.Format(StrFormatClearLine, strZeroDotZero);
                SendMessageToSerial(s);
            }
            catch (Exception ex)
            {
                Misc.LogException(GetType().Name, MethodBase.GetCurrentMethod().Name, 0,
                    ex.Message);
            }
        }

        /// <summary>
        /// Detaches the running time from the display first, then overwrites its row with spaces.
        /// For example, RunningTimePosY 1 gives no line feed and RunningTimePosY 4 gives three.
        /// </summary>
        private void ClearRunningTime()
        {
            DisableRunningTime();
            var rt = GetLineFeedsForRT();

            var s = string.Format(
                "[SOH][DC4]R02[STX][HOME]{0}  [STX]            [EOT]",
                rt);
            SendMessageToSerial(s);
        }

        private void DisableRunningTime()
        {
            RollingTime.NewDestination(
                0,
                TfRtWhenNewDest.TF_RT_WHEN_NEW_DEST_CONTINUE_RUNNING_TIME,
                TfInputID.TF_NO_DEST);
        }

        /// <summary>
        /// Paints results for the current IOState. ON sends the free-text rows and one line per
        /// lane that has an official time; RESULTS fills IOPaging pages and starts the loop. It
        /// returns the rows written, without ResultsShiftDown, and any other state returns an empty
        /// array.
        /// </summary>
        private int[] ConstructAndSendLines(int laneNb = -1, int forLap = -1)
        {
            int step = 0;

            var index = new List<int>();
            try
            {
                switch (IOState)
                {
                    case IODSCommand.ON:
                        step = 100;
                        MvvmExtCstCompOneHeat heatManager = GetOnlineHeat();
                        if (heatManager == null)
                        {
                            // With no online heat nothing is sent and an empty array is returned.
                            return index.ToArray();
                        }
                        foreach (var t in ConstructFreeTextLines(heatManager))
                        {
                            SendMessageToSerial(t);
                        }
                        {
                            // normal case
                            LaneSort sort = LaneSort.ByRank;
                            // Rank order is used unless DisplayMode is exactly "LANE".
                            if (Param.DisplayMode == "LANE")
                            {
                                sort = LaneSort.ByLane;
                            }
                            IEnumerable<MvvmExtCstCompOneLane> sorted = heatManager.GetLanesInOrder(sort);
                            step++;

                            int row = -1;
                            foreach (
                                MvvmExtCstCompOneLane c in sorted)
                            {
                                // Rows are numbered over the lanes that reached forLap, even when
                                // laneNb limits what is sent, so a lane keeps its position. For
                                // example, with forLap 3 and lanes on laps 3, 2 and 3, the first
                                // and third lanes take rows 0 and 1.
                                if ((forLap <= 0) || (c.CurrentMvvmLap != null && c.CurrentMvvmLap.Lap.Value >= forLap))
                                {
                                    row ++;
                                    if ((laneNb == -1) || (laneNb == c.Lane.Value))
                                    {
                                        string rowstr = GetLineFeedsAccordingToScbLine(row);
                                        string laneStr = c.Lane.ToString().PadLeft(2);
                                        string rankStr = c.Rank.ToString().PadRight(2);
                                        // Lane 10 and rank 10 are replaced by
                                        // ReplaceRankOrLane10With, padded to the two-character
                                        // field width.
                                        if (c.Lane.Value == 10)
                                        {
                                            laneStr = Param.ReplaceRankOrLane10With.PadLeft(2);
                                        }
                                        if (c.Rank.Value == 10)
                                        {
                                            rankStr = Param.ReplaceRankOrLane10With.PadRight(2);
                                        }

                                        if (c.CurrentMvvmLap.OfficialTimePulse != null)
                                        {
                                            string netTime = c.CurrentMvvmLap.OfficialTimePulse.NetTime.Value.AQFormated();

                                            netTime = FormatTime(netTime);
                                            // Result template arguments are {0} formatted time,
                                            // {1} rank, {2} line feeds for the row and {3} lane.
                                            var output = string.Format(strFormatInfo, StrFormatNetTimePC, netTime, rankStr,
                                                rowstr,
                                                laneStr);
                                            SendMessageToSerial(output);

                                            {
                                                index.Add(row);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    case IODSCommand.RESULTS:
                    {
                        step = 200;
                        // The results heat is preferred, falling back to the online heat, and
                        // nothing is sent if both are null.
                        MvvmExtCstCompOneHeat heats = GetResultsHeat() ?? GetOnlineHeat();
                        if (heats == null)
                        {
                            return index.ToArray();
                        }

                        // The heat's finish lap is used unless a LapsTimingViewModel is
                        // registered, in which case its selected lap wins.
                        int finishLap = heats.LapsInfo.GetFinishLapInfo().Lap;
                        LapsTimingViewModel lap =
                            Misc.GetFromDictionnary("LapsTimingViewModel") as LapsTimingViewModel;
                        if (lap != null)
                        {
                            finishLap = lap.CurrentSelectedLap;
                        }

                        IEnumerable<MvvmExtCstCompOneLap> sortedlist = heats.GetLapsInOrder(LaneSort.ByRank, finishLap);
                        step++;

                        int nbLinesPerPage = Param.NbLinesPerPage;
                        double pageDuration = Param.PageHoldTime;
                        string[] header = ConstructFreeTextLines(heats);
                        // The free-text header is dropped when counting the ResultsShiftDown rows
                        // gives more than one page while the results alone fit on one.
                        if ((IOPaging.ComputeNumberOfPages(sortedlist.Count() + Param.ResultsShiftDown, nbLinesPerPage) > 1) && 
                          (IOPaging.ComputeNumberOfPages(sortedlist.Count(), nbLinesPerPage) == 1))
                          {
                          header = new string[] {};
                          }
                        // Creates the pages and returns how many there are. Any line whose page
                        // index is not below this count is discarded.
                        int totalLoop = m_IOPaging.CreateRequiredPages(sortedlist.Count() + Param.ResultsShiftDown, nbLinesPerPage);
                        m_IOPaging.PageDuration = pageDuration;
                        m_IOPaging.LoopNb = 0;
                        // Each page begins with the header messages.
                        foreach (IOOnePage p in m_IOPaging.Pages)
                        {
                            foreach (var msg in header)
                            {
                                p.Msgs.Add(new IOOnePageMsg {Msg = msg});
                            }
                        }
                        int row = 0;
                        int page = 0;
                        // Ranking is recomputed for the chosen lap before RankOrder is read.
                        heats.ComputeRanking(finishLap, true);

                          foreach (MvvmExtCstCompOneLap oneLine in sortedlist.OrderBy(oneline => oneline.LaneParent.RankOrder.Value))
                          {
                          // Page and row come from RankOrder-1. For example, RankOrder 10 with 8
                          // lines per page gives page 1 and row 1.
                          row = oneLine.LaneParent.RankOrder.Value - 1;
                          page = row/nbLinesPerPage;
                          row = row%nbLinesPerPage;

                          string rowstr = GetLineFeedsAccordingToScbLine(row);
                          string laneStr = oneLine.LaneParent.Lane.ToString().PadLeft(2);
                          string rankStr = oneLine.Rank.ToString().PadRight(2);
                          if (oneLine.LaneParent.Lane.Value == 10)
                          {
                             laneStr = Param.ReplaceRankOrLane10With.PadLeft(2);
                          }
                          if (oneLine.Rank.Value == 10)
                          {
                             rankStr = Param.ReplaceRankOrLane10With.PadRight(2);
                          }

                          if (oneLine.OfficialTimePulse != null)
                          {
                             string netTime = oneLine.OfficialTimePulse.NetTime.Value.AQFormated();

                             netTime = FormatTime(netTime);
                             var output = string.Format(strFormatInfo, StrFormatNetTimePC, netTime, rankStr, rowstr,
                                laneStr);
                              if (page < totalLoop)
                              {
                                m_IOPaging.Pages[page].Msgs.Add(new IOOnePageMsg { Msg = output });
                            }

                            {
                                index.Add(row);
                            }
                        }
                    }
                        // After the loop, row and page hold the last ranked line's position, and
                        // the remaining rows of that page are filled with clear lines so earlier
                        // content does not stay visible.
                        for (int i = row + 1; i < nbLinesPerPage; i++)
                        {
                            string rowstr = GetLineFeedsAccordingToScbLine(i);
                            var output = string.Format(StrFormatClearLine, rowstr);
                            if (page < totalLoop)
                            {
                             m_IOPaging.Pages[page].Msgs.Add(new IOOnePageMsg {Msg = output});
                            }
                        }

                        // With result names enabled, every page gets a second block appended after
                        // the time block: the header again, one name line per competitor, then
                        // clear lines.
                        if (Param.PicoloResultsNameEnable)
                        {
                            foreach (IOOnePage p in m_IOPaging.Pages)
                            {
                                foreach (var msg in header)
                                {
                                    p.Msgs.Add(new IOOnePageMsg {Msg = msg});
                                }
                            }
                            foreach (MvvmExtCstCompOneLap oneLine in
                                sortedlist.OrderBy(oneline => oneline.LaneParent.RankOrder.Value))
                            {
                                // The name pass splits into pages like the time pass above, and
                                // adds ResultsShiftDown only to the row it writes.
                                row = oneLine.LaneParent.RankOrder.Value - 1;
                                page = row / nbLinesPerPage;
                                row = row % nbLinesPerPage;

                                // Competitor data is refreshed before the name and nation are
                                // read.
                                oneLine.LaneParent.UpdateCompetitorData();

                                string name = FormatName(Param.PicoloFormatResult,
                                                        oneLine.LaneParent.CompetitorScbName.Value);

                                // Name template arguments are {0} shifted row, {1} rank, {2} name
                                // cut by FormatName, {3} nation, {4} empty and {5} lane.
                                var output = string.Format(strFormatInfo, Param.PicoloFormatResult, row + Param.ResultsShiftDown,
                                                        oneLine.LaneParent.Rank.Value,
                                                        name,
                                                        oneLine.LaneParent.CompetitorNation.Value,
                                                        "", oneLine.LaneParent.Lane.Value);
                                if (page < totalLoop)
                                {
                                    m_IOPaging.Pages[page].Msgs.Add(new IOOnePageMsg { Msg = output });
                                }
                            }
                            for (int i = row + 1; i < nbLinesPerPage; i++)
                            {
                                string rowstr = GetLineFeedsAccordingToScbLine(i);
                                var output = string.Format(StrFormatClearLine, rowstr);
                                if (page < totalLoop)
                                {
                                    m_IOPaging.Pages[page].Msgs.Add(new IOOnePageMsg { Msg = output });
                                }
                            }
                        }
                        // Playback starts only after every page is filled; IOPaging then calls
                        // SendPage for each page.
                        m_IOPaging.Command(IOPaging.LoopCommand.Start);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                // On an exception the rows collected so far are still returned.
                Misc.LogException(GetType().Name, MethodBase.GetCurrentMethod().Name, step,
                    ex.Message);
            }

            // Sort & send
            return index.ToArray();
        }

        /// <summary>
        /// Right-aligns a time into a fixed eight-character field holding five characters before
        /// the dot. For example, "1:02.34" becomes " 1:02.34", and "1:02:03.45" loses its hours as
        /// "02:03.45".
        /// </summary>
        private string FormatTime(string timeStr)
        {
            // Brut
            timeStr = timeStr.PadLeft(12);

            // 6 digits : hh:mm.s
            int dot = timeStr.IndexOf('.');
            // No dot, or a string longer than twelve characters with the dot near its start,
            // returns the left-padded text unchanged. A single space comes back as twelve spaces.
            if (dot < 5)
                return timeStr;

            // Trior
            timeStr = timeStr.Substring(dot - 5);

            // extend
            return timeStr.PadRight(8);
        }

        #region Helpers

        public override int InitSerialPortRouting()
        {
            // Without a COM port name the base routing is used and its result returned; the
            // dedicated-port path always returns 0.
            if (Param.ComPortName == "")
            {
                return base.InitSerialPortRouting();
            }
            var settings = ExtractSerialPortSettings(true) as SerialPortParam;
            if (settings == null)
            {
                return (0);
            }

            settings.Name = Param.ComPortName;
            // LogicName is the parent's name followed by its IO type in parentheses.
            settings.LogicName = Parent.Name.Value + " (" + Parent.IOType.Value + ")";
            // The port is created and opened only when the IO is activated and a meet is current;
            // otherwise the settings are not applied.
            if (Parent.ActivateAtStartup.Value != 0 && MeetManagerViewModel.m_CurrentMeet != null)
            {
                if (m_Msp == null)
                {
                    CreateSerial();
                }
                m_Msp.SetAllParam(settings);
                m_Msp.Open();
            }
            return (0);
        }

        private void CreateSerial()
        {
            // The port name appends the IO position, so several instances get distinct names.
            m_Msp = new QSWSerialPort(DrcCmd.Normal, "Calypso" + DetermineIOPos());
        }

        public override int CloseSerial()
        {
            if (m_Msp != null)
            {
                // Notifications are detached and pending data flushed. The port's parameters are
                // then rewritten with the name "Not used" before close and dispose, and
                // IsConnected drops to 0.
                m_Msp.MyMessageNameForNotification = "";
                m_Msp.Flush();

                var param = new SerialPortParam();
                m_Msp.GetAllParam(param);
                param.Name = "Not used";
                m_Msp.SetAllParam(param);
                m_Msp.Close();
                m_Msp.Dispose();
                m_Msp = null;
                IsConnected.Value = 0;
            }
            else
            {
                // Without a dedicated port, the base class closes its own routing instead.
                base.CloseSerial();
            }
            return (0);
        }

        /// <summary>
        /// Turns the day-time display on or off. It is skipped while the timer shell is not alive
        /// and always returns 0.
        /// </summary>
        public int DayTimeOnScbEnable(bool fEnable)
        {
            if (StTimerShell.NewTimer.IsTimerAlive == false)
            {
                return 0;
            }
            try
            {
                // The off path runs when the IO is inactive or fEnable is false. It also detaches
                // the running time and its end-period handler, then repaints through
                // SetLinkOn(IOState).
                if (Parent.ActivateAtStartup.Value == 0 || fEnable == false)
                {
                    // 0.1 add-on
                    RollingTime.NewDestination(
                        0,
                        TfRtWhenNewDest.TF_RT_WHEN_NEW_DEST_CONTINUE_RUNNING_TIME,
                        TfInputID.TF_NO_DEST);
                    StTimerShell.NewTimer.OnRollingTimeEndPeriod -= m_RollingTimeHandler;
                    StTimerShell.NewTimer.RtNewSerialPortDest(
                        TfRollTimeID.TF_DAYTIME_ID, RollingTimeSerialPortId, false,
                        "[SOH]{s.dc}[EOT]");

                    DayTimeEnabled = false;
                    SetLinkOn((int) IOState);
                    return 0;
                }

                // 0.1 add-on
                if (Param.UseTimerForRT & fEnable)
                {
                    StTimerShell.NewTimer.OnRollingTimeEndPeriod -= m_RollingTimeHandler;
                    var dayTimeMask = GetDayTimeMask();
                    var dayTimeLinefeed = GetLineFeedsForDayTime();
                    // FormatDayTime receives {0} the "{hh:mm:ss}" mask and {1} the line feeds; for
                    // example, DayTimePosY 3 gives two.
                    var t = string.Format(Param.FormatDayTime, dayTimeMask, dayTimeLinefeed);
                    StTimerShell.NewTimer.RtNewSerialPortDest(
                        TfRollTimeID.TF_DAYTIME_ID, RollingTimeSerialPortId, true,
                        t);

                    DayTimeEnabled = true;
                }
            }
            catch (Exception ex)
            {
                Misc.LogException(GetType().Name, MethodBase.GetCurrentMethod().Name, 0,
                    ex.Message);
            }
            return (0);
        }

        /// <summary>
        /// Registers how the running time reaches the display, then leaves it stopped. It is
        /// skipped while the timer shell is not alive or the display is frozen.
        /// </summary>
        public override int InitRollingTimeFrame()
        {
            if (StTimerShell.NewTimer.IsTimerAlive == false)
            {
                return 0;
            }
            if (IsFrozen.Value == true)
            {
                return 0;
            }
            try
            {
                // Not active
                if (Parent.ActivateAtStartup.Value == 0)
                {
                    // Kill it & till redefined we use external serial port msgcontentprovider

                    RollingTime.NewDestination(
                        0,
                        TfRtWhenNewDest.TF_RT_WHEN_NEW_DEST_CONTINUE_RUNNING_TIME,
                        TfInputID.TF_NO_DEST);
                    StTimerShell.NewTimer.OnRollingTimeEndPeriod -= m_RollingTimeHandler;
                    StTimerShell.NewTimer.RtNewSerialPortDest(
                        RollingTimeId, RollingTimeSerialPortId, false, "[SOH]{s.dc}[EOT]");
                    return 0;
                }

                bool useTimerForRT = Param.UseTimerForRT;
                string rtMask = GetRTMask();
                string rtLineFeed = GetLineFeedsForRT();

                // 0.1 add-on
                if (useTimerForRT)
                {
                    // Register event
                    StTimerShell.NewTimer.OnRollingTimeEndPeriod -= m_RollingTimeHandler;

                    // Finally hidden by another device LinFeed : because could not be changed after
                    var t = string.Format(strFormatInfo, Param.FormatRunningTime, rtMask, "1", rtLineFeed);


                    StTimerShell.NewTimer.RtNewSerialPortDest(
                        RollingTimeId, RollingTimeSerialPortId, true, t);
                }
                else
                {
                    // In this branch the timer shell does not format the frames itself: StartTime
                    // is zeroed and the end-period handler sends a fixed frame on each period.
                    RollingTime.StartTime.Time = 0;

                    string message = string.Format(
                        strFormatInfo,
                        Param.FormatRunningTime, rtMask, 1, rtLineFeed);
                    StTimerShell.NewTimer.RtNewSerialPortDest(
                        RollingTimeId, RollingTimeSerialPortId, false,
                        message);
                    // Remove before add keeps repeated calls from subscribing the handler twice.
                    StTimerShell.NewTimer.OnRollingTimeEndPeriod -= m_RollingTimeHandler;
                    StTimerShell.NewTimer.OnRollingTimeEndPeriod += m_RollingTimeHandler;
                }

                // Both branches finish with the rolling time stopped; callers start it again
                // through NewRollingTime or RecoverRunningTime.
                RollingTime.NewState(
                    TfRtNewState.TF_RT_RUNNING_TIME_STOPPED, TfInputID.TF_NO_DEST);
            }
            catch (Exception ex)
            {
                Misc.LogException(GetType().Name, MethodBase.GetCurrentMethod().Name, 0,
                    ex.Message);
            }
            return (0);
        }

        private string GetLineFeedsForRT()
        {
            // RunningTimePosY is 1-based, so position 4 gives three line feeds, and 0 or negative
            // values give none.
            var intRtPos = Param.RunningTimePosY;
            intRtPos--;
            if (intRtPos < 0)
            {
                intRtPos = 0;
            }
            return new string('\n', intRtPos);
        }

        private string GetLineFeedsAccordingToScbLine(int scbLine)
        {
            // ResultsShiftDown rows are added on top of the display row, so row 0 with a shift of
            // 2 gives two line feeds. There is no clamp, and a negative sum makes the string
            // constructor throw.
            int shift = Param.ResultsShiftDown;
            return new string('\n', scbLine + shift);
        }

        private string GetLineFeedsForDayTime()
        {
            // DayTimePosY is 1-based, so position 1 gives no line feed and 0 or negative values
            // are clamped to none.
            var intDayTimePos = Param.DayTimePosY;
            intDayTimePos--;
            if (intDayTimePos < 0)
            {
                intDayTimePos = 0;
            }
            return new string('\n', intDayTimePos);
        }

        private string GetLineFeedsForEventHeat(int index)
        {
            // The event/heat line number is 1-based and is clamped the same way.
            index--;
            if (index < 0)
            {
                index = 0;
            }
            return new string('\n', index);
        }

        /// <summary>
        ///     Extract from format skeleton the corresponding DRC mask for RunningTime
        /// </summary>
        /// <returns>DRC mask</returns>
        private string GetRTMask()
        {
            // Tick rate 1 gives whole seconds padded with spaces to the same ten-character width,
            // 100 gives hundredths, and any other value falls back to tenths.
            string maskRT = "{mm:ss.d} ";
            switch (Param.RunningTimeTickPerSec)
            {
                case 1:
                    maskRT = "{mm:ss}   ";
                    break;
                case 100:
                    maskRT = "{mm:ss.dc}";
                    break;
            }

            return maskRT;
        }

        private string GetDayTimeMask()
        {
            // The day time always uses hours, minutes and seconds.
            string maskDT = "{hh:mm:ss}";
            return maskDT;
        }

        /// <summary>
        ///     Extract from format skeleton the corresponding DRC RT Period
        /// </summary>
        /// <returns>DRC RT Period</returns>
        private StTime GetRTPeriod()
        {
            // Chosen with the same switch as GetRTMask, so the update period matches the shown
            // precision: 1.0 s for tick rate 1, 0.01 s for 100, and 0.1 s otherwise.
            StTime rtPeriod = new StTime(2, "0.1");
            switch (Param.RunningTimeTickPerSec)
            {
                case 1:
                    rtPeriod = new StTime(2, "1.0");
                    break;
                case 100:
                    rtPeriod = new StTime(2, "0.01");
                    break;
            }
            return rtPeriod;
        }

        #region Picolo Text Functions

        private string[] ConstructPicoloTitle(MvvmExtCstCompOneHeat heat, int nbLines = -1, bool fBlank = false)
        {
            var lines = new List<string>();

            int step = 0;
            // A negative count means all five title templates, and any count is capped at five, so
            // a ResultsShiftDown of 2 sends only the first two lines.
            if (nbLines < 0)
            {
                nbLines = 5;
            }
            nbLines = Math.Min(nbLines, 5);
            try
            {
                for (int i = 0; i < nbLines; i++)
                {
                    string t = "";
                    switch (i)
                    {
                        case 0:
                            t = Param.PicoloFormatTitle1;
                            break;
                        case 1:
                            t = Param.PicoloFormatTitle2;
                            break;
                        case 2:
                            t = Param.PicoloFormatTitle3;
                            break;
                        case 3:
                            t = Param.PicoloFormatTitle4;
                            break;
                        case 4:
                            t = Param.PicoloFormatTitle5;
                            break;
                    }

                    string recType = "";
                    string recTime = "";
                    // Record type and time come from the first record and stay empty when the heat
                    // has none.
                    if (heat.Records.Count > 0)
                    {
                        recType = heat.Records[0].Type.Trim();
                        recTime = heat.Records[0].RecordTime.Trim();
                    }
                    // Title template arguments are {0} race id, {1} heat, {2} distance, {3}
                    // category, {4} style abbreviation, {5} style, {6} record type and {7} record
                    // time.
                    var output = string.Format(strFormatInfo, t, heat.GetRaceParent().RaceId,
                        heat.HeatStr,
                        heat.GetRaceParent().DistanceInfo.DistanceStr,
                        heat.GetRaceParent().CategoryString,
                        heat.GetRaceParent().StyleAbbrevString,
                        heat.GetRaceParent().StyleString,
                        recType, recTime);

                    lines.Add(output);
                }
            }
            catch (Exception ex)
            {
                Misc.LogException(GetType().ToString(), MethodBase.GetCurrentMethod().Name, step,
                    ex.Message);
            }
            return lines.ToArray();
        }

        private string FormatName(string format, string name)
        {
            // The name field width is measured by formatting the template with fifty 'n'
            // characters in slot {2} and counting every 'n' in the result.
            format = string.Format(strFormatInfo, format, " ", " ", new string('n', 50), " ", "  ", "  ");
            int maxLen = format.Count(p => p == 'n');
            string tsn = name.Trim();
            // A name that is too long is first cut just after the initial of its last word, then
            // hard-cut to the width. For example, "ABCDE FGHIJK" with width 8 becomes "ABCDE F".
            if (tsn.Length > maxLen)
            {
                int lastIdxPoint = tsn.LastIndexOf(' ');
                if (lastIdxPoint > 0)
                {
                    tsn = tsn.Substring(0, lastIdxPoint + 2);
                }
            }
            if (tsn.Length > maxLen)
            {
                tsn = tsn.Substring(0, maxLen);
            }
            name = tsn;
            return name;
        }

        /// <summary>
        /// Builds the result name lines in rank order. Rows start at ResultsShiftDown and rise by
        /// one per lane, and fBlank replaces every name with a space.
        /// </summary>
        private string[] ConstructResultNameList(MvvmExtCstCompOneHeat heat, bool fBlank = false)
        {
            var lines = new List<string>();
            var strFormatTruncate = new StringTruncateFormatInfo();

            int step = 0;
            int offset = Param.ResultsShiftDown;
            try
            {
                LaneSort sort = LaneSort.ByRank;
                IEnumerable<MvvmExtCstCompOneLane> sorted = heat.GetLanesInOrder(sort);
                int row = offset;
                foreach (var oneLane in sorted)
                {
                    // Force update now (???)
                    oneLane.UpdateCompetitorData();

                    string name = FormatName(Param.PicoloFormatResult, oneLane.CompetitorScbName.Value);
                    if (fBlank)
                    {
                        name = " ";
                    }

                    // Uses its own truncating provider with the same argument order as the paged
                    // name pass: row, rank, name, nation, empty, lane.
                    var output = string.Format(strFormatTruncate, Param.PicoloFormatResult, row,
                        oneLane.Rank.Value,
                        name,
                        oneLane.CompetitorNation.Value,
                        "", oneLane.Lane.Value);

                    lines.Add(output);
                    row++;
                }
            }
            catch (Exception ex)
            {
                Misc.LogException(GetType().ToString(), MethodBase.GetCurrentMethod().Name, step,
                    ex.Message);
            }
            return lines.ToArray();
        }

        private string[] ConstructStartList(MvvmExtCstCompOneHeat heat, bool fBlank = false)
        {
            var lines = new List<string>();
            var strFormatTruncate = new StringTruncateFormatInfo();

            int step = 0;
            int offset = Param.ResultsShiftDown;
            try
            {
                LaneSort sort = LaneSort.ByRank;
                // Lane order is used in LANE mode, while the heat is waiting for start, or when
                // blanking; otherwise rank order.
                if ((Param.DisplayMode == "LANE") ||
                    (heat.ExtHeatStatus.Value == RacesStatus.WaitingForStart) ||
                    (fBlank == true))
                {
                    sort = LaneSort.ByLane;
                }
                IEnumerable<MvvmExtCstCompOneLane> sorted = heat.GetLanesInOrder(sort);
                int row = offset;
                foreach (var oneLane in sorted)
                {
                    // Force update now (???)
                    oneLane.UpdateCompetitorData();

                    string name = FormatName(Param.PicoloFormatStart, oneLane.CompetitorScbName.Value);
                    if (fBlank)
                    {
                        name = " ";
                    }

                    // Start lines always pass 0 as the rank argument.
                    var output = string.Format(strFormatTruncate, Param.PicoloFormatStart, row, 0,
                        name,
                        oneLane.CompetitorNation.Value,
                        "", oneLane.Lane.Value);

                    lines.Add(output);
                    row++;
                }
            }
            catch (Exception ex)
            {
                Misc.LogException(GetType().ToString(), MethodBase.GetCurrentMethod().Name, step,
                    ex.Message);
            }
            return lines.ToArray();
        }

        /// <summary>
        /// Builds up to two free-text rows. Row "00" comes from TextLine1Mode and row "01" from
        /// TextLine2Mode.
        /// </summary>
        private string[] ConstructFreeTextLines(MvvmExtCstCompOneHeat heat, bool fBlank = false)
        {
            var lines = new List<string>();

            int step = 0;
            try
            {
                TextLineMode mode = Param.TextLine1Mode;

                // Blanking turns any mode except None into Blank. Blank never reads the heat,
                // which is why ClearScreen can pass a null heat.
                if ((fBlank == true) && (mode != TextLineMode.None))
                {
                    mode = TextLineMode.Blank;
                }
                string line = null;

                switch (mode)
                {
                    case TextLineMode.None:
                        // Nothing
                        step = 1;
                        break;
                    case TextLineMode.Title:
                        step = 2;
                        // Title and free text are padded and cut to exactly 17 characters to match
                        // the frame field.
                        line = string.Format(StrTextLine, "00", heat.GetTitle(HeatTitle.TextLine17Char).PadRight(17).Substring(0, 17));
                        break;
                    case TextLineMode.Record:
                        step = 3;

                        // Only defaut
                        if (heat.Records.Count > 0)
                        {
                            line = string.Format(StrTextLine, "00",
                                heat.Records[0].RecordTimeAndText.PadRight(17).Substring(0, 17));
                        }
                        break;
                    case TextLineMode.FreeText:
                        step = 4;
                        var str = Param.TextLine1FreeTxt;
                        line = string.Format(StrTextLine, "00", str.PadRight(17).Substring(0, 17));
                        break;
                    case TextLineMode.Blank:
                        step = 5;
                        str = "";
                        line = string.Format(StrTextLine, "00", str.PadRight(17).Substring(0, 17));
                        break;
                    default:
                        // An unknown mode throws. Lines are added only at the end, so the logged
                        // exception leaves the returned array empty.
                        throw new ArgumentOutOfRangeException();
                }

                mode = Param.TextLine2Mode;

                if ((fBlank == true) && (mode != TextLineMode.None))
                {
                    mode = TextLineMode.Blank;
                }
                string line2 = null;
                switch (mode)
                {
                    case TextLineMode.None:
                        // Nothing
                        step = 10;
                        break;
                    case TextLineMode.Title:
                        step = 11;
                        line2 = string.Format(StrTextLine, "01", heat.GetTitle(HeatTitle.TextLine17Char).PadRight(17).Substring(0, 17));
                        break;
                    case TextLineMode.Record:
                        step = 12;

                        // Only defaut
                        if (heat.Records.Count > 0)
                        {
                            // Unlike row "00", row "01" trims the record text before padding.
                            line2 = string.Format(StrTextLine, "01",
                                heat.Records[0].RecordTimeAndText.Trim().PadRight(17).Substring(0, 17));
                        }
                        break;
                    case TextLineMode.FreeText:
                        step = 13;
                        var str = Param.TextLine2FreeTxt;
                        line2 = string.Format(StrTextLine, "01", str.PadRight(17).Substring(0, 17));
                        break;
                    case TextLineMode.Blank:
                        step = 5;
                        str = "";
                        line2 = string.Format(StrTextLine, "01", str.PadRight(17).Substring(0, 17));
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }

                step = 20;

                if (!string.IsNullOrEmpty(line))
                {
                    lines.Add(line);
                }
                if (!string.IsNullOrEmpty(line2))
                {
                    lines.Add(line2);
                }
            }
            catch (Exception ex)
            {
                Misc.LogException(GetType().ToString(), MethodBase.GetCurrentMethod().Name, step,
                    ex.Message);
            }
            return lines.ToArray();
        }

        /// <summary>
        /// Shows one reaction time on the row of the pulse's lane, found from the heat's logical
        /// pool position. It works only in ON mode and stops early when the pulse or the heat is
        /// missing.
        /// </summary>
        private void SendReactionTime(IOData iodata)
        {
            if (IOState != IODSCommand.ON)
            {
                return;
            }

            MvvmExtCstPoolEventsOnePulse targetpulse = GetCurrentTimingEvent().GetPulse(iodata.PulseSeqId);
            if (targetpulse == null)
            {
                return;
            }

            MvvmExtCstCompOneHeat heat = iodata.Heat;

            if (heat == null)
            {
                return;
            }

            var row = heat.MyPoolConfig.GetLogicalPositionFromLaneNb(targetpulse.Lane.Value);
            var rowstr = GetLineFeedsAccordingToScbLine(row);
            var lane = targetpulse.Lane.ToString().PadLeft(2);
            // The rank field is blanked because a reaction time has no rank.
            var rank = "  ";
            string netTime = targetpulse.NetTime.Value.AQFormated();

            netTime = FormatTime(netTime);

            // On the first reaction time after a start, the running time is cleared and stopped.
            // ClearReactionTimes is scheduled after SplitTimeHoldTime seconds, replacing any
            // pending one.
            if (!FirstReactionTimeHasBeenProcessed)
            {
                // stop running time (clear)
                ClearRunningTime();
                int clearTimeout = Param.SplitTimeHoldTime*1000;
                DrcApp.Remove(ClearReactionTimes);
                DrcApp.Timer(ClearReactionTimes, 0, 0, null, clearTimeout, 0,
                    DrcCmd.Normal);
                FirstReactionTimeHasBeenProcessed = true;

                // restart after display
                RollingTime.NewState(TfRtNewState.TF_RT_RUNNING_TIME_STOPPED, TfInputID.TF_NO_DEST);
            }

            var output = string.Format(strFormatInfo, StrFormatNetTimePC, netTime, rank, rowstr, lane);
            SendMessageToSerial(output);
        }

        private void ClearReactionTimes(long p1, long p2, object obj, object sender)
        {
            if (IOState == IODSCommand.ON)
            {
                // Repaints the ON display through SetLinkOn, which overwrites the reaction times.
                SetLinkOn((int) IOState);
            }
        }


        #endregion

        #region get the properties of the business obj

        /// <summary>
        /// An empty SerialPortId forces the IO off and also persists ActivateAtStartup as 0.
        /// </summary>
        public override void SetActive(bool on)
        {
            if (string.IsNullOrEmpty(Param.SerialPortId))
            {
                Parent.ActivateAtStartup.Value = 0;
                on = false;
            }
            IsIOActive.Value = on;
            // Caches the display format strings used by later sends; until this runs they stay
            // empty.
            StrFormatNetTimePC = Param.FormatResultLine;
            StrFormatClearLine = Param.FormatClearLine;
            StrFormatEventHeat = Param.FormatEventHeat;
            StrFormatZeroDotZero = Param.FormatZeroDotZero;

            if (!on)
                {
                // Turning off stops the running time and redoes the frame, which takes its
                // inactive branch only when ActivateAtStartup is 0.
                StopRunningTime();
                InitRollingTimeFrame();
               }
        }

        #endregion

        #region update interface with business obj data

        public override void UpdateValues()
        {
            ContextMenu = CreateContextMenu();
            Progress.Value = 0;
            // While frozen, Enabled is 0 regardless of LinkOn, and SetLinkOn below re-applies
            // whichever value results.
            Enabled.Value = IsFrozen.Value ? 0 : Parent.LinkOn.Value;
            Name.Value = Parent.Name.Value;
            // SetActive is called in the UpdateSettings transaction > Parent is not updated
            // Do the same as SetActive
            IsIOActive.Value = Parent.ActivateAtStartup.Value == 1;
            Progressing.Value = false;

            SetLinkOn(Enabled.Value);
        }

        public override void UpdateInfo()
        {
            var info1 = Param.SerialPortId;
            var info2 = Param.SerialPortSettings;
            // Info shows the serial port id followed by its settings in parentheses.
            Parent.Info.Value = info1 + "(" + info2 + ")";
        }

        #endregion

        #region general

        public override int ClearScreen()
        {
            return ClearScreen(true);
        }

        /// <summary>
        /// Blanks the board: optionally the running time first, then both free-text rows, then rows
        /// 0 to 9.
        /// </summary>
        public int ClearScreen(bool fClearRT = true)
        {
            try
            {
                // Higher priority
                if (fClearRT)
                {
                    ClearRunningTime();
                }

                string[] msgs = ConstructFreeTextLines(null, true);
                foreach (string msg in msgs)
                {
                    SendMessageToSerial(msg);
                }

                // Clears a fixed ten rows with 0 to 9 line feeds, without adding ResultsShiftDown
                // and regardless of NbLinesPerPage.
                for (int i = 0; i < 10; i++)
                {
                    string row = new string('\n', i);
                    var output = string.Format(StrFormatClearLine, row);
                    SendMessageToSerial(output);
                }
            }
            catch (Exception ex)
            {
                Misc.LogException(GetType().Name, MethodBase.GetCurrentMethod().Name, 0, ex.Message);
            }
            return 0;
        }

        private void SetZeroDotZero()
        {
            try
            {
                MvvmExtCstCompOneHeat heat = GetOnlineHeat();

                if (heat == null)
                {
                    return;
                }

                var listOfLanes = heat.GetLanesInOrder(LaneSort.ByLane).ToList();

                // With lane numbers enabled, each lane in lane order gets a blank time line
                // showing its number; otherwise the board is cleared and, when there is a shift,
                // title lines are sent into the rows above.
                if (Param.ShowLaneNbOnZeroDotZero)
                {
                    // clear
                    int row = -1;
                    foreach (
                        MvvmExtCstCompOneLane lane in listOfLanes)
                    {
                        row ++;
                        string rowstr = GetLineFeedsAccordingToScbLine(row);
                        string rankStr = "  ";
                        var laneStr = lane.Lane.ToString();
                        string netTime = " ";

                        // FormatTime turns a single space into twelve spaces, blanking the time
                        // field.
                        netTime = FormatTime(netTime);
                        var output = string.Format(strFormatInfo, StrFormatNetTimePC, netTime, rankStr, rowstr, laneStr);
                        SendMessageToSerial(output);
                    }
                }
                else
                {
                    ClearScreen(false);
                    if (Param.PicoloTextTitleEnable && (Param.ResultsShiftDown > 0))
                    {
                        var result = ConstructPicoloTitle(heat, Param.ResultsShiftDown);
                        foreach (var t in result)
                        {
                            SendMessageToSerial(t);
                        }
                    }
                }
                string rtLineFeed = GetLineFeedsForRT();
                // The zero frame shows the first lane number, or "1" without lanes. Its arguments
                // are {0} "0.0", {1} lane, {2} running-time line feeds and {3} two spaces.
                var laneNb = "1";
                if (listOfLanes.Count() > 0)
                {
                    laneNb = listOfLanes[0].Lane.ToString();
                }
                var message = string.Format(strFormatInfo, StrFormatZeroDotZero, "0.0", laneNb, rtLineFeed,
                    "  ");
                SendMessageToSerial(message);
            }
            catch (Exception ex)
            {
                Misc.LogException(GetType().Name, MethodBase.GetCurrentMethod().Name, 0, ex.Message);
            }
        }

        private void SetEventHeatLine(MvvmExtCstCompOneHeat heat)
              {
            try {
                // EventHeatOnLineNo 0 disables the event/heat line.
                var index = Param.EventHeatOnLineNo;
                if (index == 0) {
                    return;
                }
                string linefeed = GetLineFeedsForEventHeat(index);
                if (heat == null)
                {
                    heat = GetOnlineHeat();
                }

                string message;
                if (heat == null) {
                    // Without any heat the five character slots are filled with spaces.
                    message = string.Format(StrFormatEventHeat, linefeed, ' ', ' ', ' ', ' ', ' ');
                }
                else {
                    // The race id is right-aligned into three characters and the heat into two,
                    // and each character is passed separately. For example, id "7" and heat "12"
                    // give ' ', ' ', '7', '1', '2', and id "1234" is cut to "123".
                    string eventNumber = heat.GetRaceParent().RaceId.Value.Trim().PadLeft(3).Substring(0, 3);
                    string heatNumber = heat.HeatStr.Trim().PadLeft(2).Substring(0, 2);

                    message = string.Format(StrFormatEventHeat, linefeed, eventNumber[0], eventNumber[1], eventNumber[2], heatNumber[0], heatNumber[1]);

                }

                SendMessageToSerial(message);
            }
            catch (Exception ex)
            {
                Misc.LogException(GetType().Name, MethodBase.GetCurrentMethod().Name, 0, ex.Message);
            }
              }

        public void SendLuminosity()
        {
            // Luminosity is formatted into its template and sent; SetLinkOn sends it on every
            // switch to ON.
            var message = string.Format(strFormatInfo, Param.PicoloFormatLuminosity, Param.Luminosity);
            SendMessageToSerial(message);
        }

        public override int SendResults()
        {
            try
            {
                // Sending results is a switch to RESULTS, which builds and starts the result
                // pages.
                SetLinkOn((int) IODSCommand.RESULTS);
            }
            catch (Exception ex)
            {
                Misc.LogException(GetType().Name, MethodBase.GetCurrentMethod().Name, 0, ex.Message);
            }

            return 0;
        }

        private void SwitchSCBOnAfterStart(long p1, long p2, object obj, object sender)
        {
            // The display returns to ON only if it has not been turned off or frozen since the
            // timer was set.
            if (IOState != IODSCommand.OFF && !IsFrozen.Value)
            {
                SetLinkOn((int) IODSCommand.ON);
            }
        }

        // Non static
        private void PicoloStateMachineTimer(long paramCmd, long p2, object oPage, object sender)
        {
            // Removing itself first keeps at most one pending step. oPage is an IOOnePage when
            // called from paging; other payloads give null, and the content is then built from the
            // heat.
            DrcApp.Remove(PicoloStateMachineTimer);
            var currentPage = oPage as IOOnePage;
            var cmd = (PicoloTextCommand) paramCmd;
            var sm = PicoloSM;
            var nextState = sm.MoveNext(cmd);
            switch (nextState)
            {
                case PicoloTextState.ResultNum:
                    if (IOState == IODSCommand.RESULTS)
                    {
                        if (currentPage != null)
                        {
                            // ResultNum sends the first half of the page's messages. The time pass
                            // is stored before the name pass, so that half starts with the header
                            // and time lines.
                            for (int i = 0; i < (currentPage.Msgs.Count/2); i++)
                            {
                                string t = currentPage.Msgs.ElementAt(i).Msg;
                                SendMessageToSerial(t);
                            }
                        }
                        else
                        {
                            ConstructAndSendLines();
                        }

                        //Display resultNum start
                        if (Param.PicoloResultsNameEnable)
                        {
                            // The alternate duration is in seconds; 0 or less ends the cycle after
                            // this step.
                            int delayMS = Param.PicoloResultsAlternateDuration * 1000;
                            if (delayMS > 0)
                            {
                                DrcApp.Timer(PicoloStateMachineTimer, (long) PicoloTextCommand.After6Sec, 0, currentPage,
                                    delayMS, 0, DrcCmd.Normal);
                            }
                        }
                    }
                    break;
                case PicoloTextState.ResultText:
                    if (IOState == IODSCommand.RESULTS)
                    {
                        if (!Param.PicoloResultsNameEnable)
                        {
                            return;
                        }
                        if (currentPage != null)
                        {
                            // ResultText sends the second half of the page, or builds the name
                            // list from the results heat when there is no page.
                            for (int i = (currentPage.Msgs.Count/2); i < currentPage.Msgs.Count; i++)
                            {
                                string t = currentPage.Msgs.ElementAt(i).Msg;
                                SendMessageToSerial(t);
                            }
                        }
                        else
                        {
                            MvvmExtCstCompOneHeat heat = GetResultsHeat();
                            if (heat == null)
                            {
                                return;
                            }
                            foreach (var t in ConstructResultNameList(heat))
                            {
                                SendMessageToSerial(t);
                            }
                        }

                        int delayMS = Param.PicoloResultsAlternateDuration * 1000;
                        if (delayMS > 0)
                        {
                            DrcApp.Timer(PicoloStateMachineTimer, (long) PicoloTextCommand.After5Sec, 0, currentPage,
                                delayMS, 0, DrcCmd.Normal);
                        }
                    }
                    break;
                case PicoloTextState.Title:
                    // Title is shown only in ON mode with titles enabled. The next step is
                    // scheduled only when a start list follows and its duration is positive.
                    if ((IOState == IODSCommand.ON) && (Param.PicoloTextTitleEnable))
                    {
                        MvvmExtCstCompOneHeat heat = GetOnlineHeat();
                        if (heat != null)
                        {
                            var result = ConstructPicoloTitle(heat);
                            foreach (var t in result)
                            {
                                SendMessageToSerial(t);
                            }

                            if (Param.PicoloStartListEnable)
                            {
                                int delayMS = Param.PicoloTextTitleDuration*1000;
                                if (delayMS > 0)
                                {
                                    DrcApp.Timer(PicoloStateMachineTimer, (long) PicoloTextCommand.After2Sec, 0, sm,
                                        delayMS,
                                        0, DrcCmd.Normal);
                                }
                            }
                        }
                    }
                    break;
                case PicoloTextState.StartList:
                    if ((IOState == IODSCommand.ON) && (Param.PicoloStartListEnable))
                    {
                        MvvmExtCstCompOneHeat heat = GetOnlineHeat();
                        if (heat != null)
                        {
                            var result = ConstructStartList(heat);
                            foreach (var t in result)
                            {
                                SendMessageToSerial(t);
                            }
                            {
                                // The next step after the start list is scheduled after
                                // PicoloStartListDuration seconds, if positive.
                                int delayMS = Param.PicoloStartListDuration*1000;
                                if (delayMS > 0)
                                {
                                    DrcApp.Timer(PicoloStateMachineTimer, (long) PicoloTextCommand.After3Sec, 0, sm,
                                        delayMS,
                                        0, DrcCmd.Normal);
                                }
                            }
                        }
                    }
                    break;
                case PicoloTextState.InRace:
                    if (IOState == IODSCommand.ON)
                    {
                        MvvmExtCstCompOneHeat heat = GetOnlineHeat();
                        if (heat != null)
                        {
                            // InRace blanks the names from the start list, then shows the zero
                            // time and lane numbers.
                            foreach (var t in ConstructStartList(heat, true))
                            {
                                SendMessageToSerial(t);
                            }
                            SetZeroDotZero();
                        }
                    }
                    break;
            }
        }

        #endregion

        #region TestPattern Routines

        public void TestPatternStart(int idPattern = 0)
        {
            // Forces the link state before the loop starts and runs the first step immediately.
            SetLinkOn(1);
            TestIsRunning = true;
            TestPatternSend(0, 0, null, null);
        }

        public void TestPatternStop()
        {
            // The screen is cleared only if a test was running, and any pending step is removed
            // either way.
            if (TestIsRunning)
            {
                TestIsRunning = false;
                // Remove test pattern after stop
                ClearScreen();
            }
            DrcApp.Remove(TestPatternSend);
        }

        private void TestPatternSend(long cmd, long par, object data, object sender)
        {
            // The pattern index advances before the running check; rescheduling removes the
            // pending step first so only one remains.
            CurrentTestPattern = TestPatternSend(CurrentTestPattern);
            if (TestIsRunning == false)
            {
                return;
            }
            if (LoopStepDuration == 0)
            {
                LoopStepDuration = 2000;
            }
            DrcApp.Remove(TestPatternSend);
            DrcApp.Timer(TestPatternSend, 0, 0, null, LoopStepDuration, 0, DrcCmd.Normal);

            AQDebugAccess.Instance.DebugMessage(DebugCategory.TimerAt,
                "**** TIMERAT : " + GetType() + " " + MethodBase.GetCurrentMethod().Name);
        }

        private int TestPatternSend(int idPattern)
        {
            // Enabled is forced to 1 on every step.
            Enabled.Value = 1;
            if (idPattern == 0)
            {
                ClearScreen();
            }
            else
            {
                //Construction des lignes avec pattern
                for (int i = 0; i < Param.NbLinesPerPage; i++)
                {
                    // Each row i shows i in every field. For example, row 3 gives time "03:03.03",
                    // lane "3 ", rank " 3" and three line feeds, passed as {0} time, {1} lane, {2}
                    // line feeds and {3} rank.
                    var strNumLignes = i.ToString().PadLeft(2, '0');
                    var strRank = i.ToString().PadLeft(2);
                    var strLane = i.ToString().PadRight(2);
                    var strTime = strNumLignes + ":" + strNumLignes + "." + strNumLignes;
                    var strLineFeed = new string('\n', i);
                    var s = string.Format(Param.TestPattern, strTime, strLane, strLineFeed, strRank);
                    SendMessageToSerial(s);
                }
            }
            // Returns the next index: 0 leads to 1, and 1 wraps back to 0.
            idPattern++;
            if (idPattern > 1)
            {
                //case de fin (revenir ? zero)
                return 0;
            }
            return idPattern;
        }

        #endregion

        private TimingEvents GetCurrentTimingEvent()
        {
            // Returns null when there is no online heat.
            MvvmExtCstCompOneHeat heat = GetOnlineHeat();
            if (heat != null)
            {
                return heat.MyTimingEvent;
            }
            return null;
        }

        #endregion

        #endregion

        #region Context Command

        public StCommand SendCommand { get; set; }
        public StCommand ShortCutsCommand { get; set; }


        private void OnShortCutsCommand(object o)
        {
            try
            {
                // Only "On", "Off" and "SendResults" are forwarded. Other strings are ignored, and
                // exceptions are logged.
                var param1 = o as string;
                if (param1.Length == 0)
                {
                    return;
                }
                AQDebugAccess.Instance.TimerLogMessage(
                    "Cmd VM:{0} M:{1} Prm:{2}",
                    GetType().Name,
                    MethodBase.GetCurrentMethod().Name, param1);


                switch (param1)
                {
                    case "On":
                        OnSendCommand(param1);
                        break;
                    case "Off":
                        OnSendCommand(param1);
                        break;
                    case "SendResults":
                        OnSendCommand(param1);
                        break;
                }
            }
            catch (Exception ex)
            {
                Misc.LogException(GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0,
                    ex.Message.ToString());
            }
        }

        public void OnSendCommand(object o)
        {
            var param1 = o as string;
            AQDebugAccess.Instance.TimerLogMessage(
                "Cmd VM:{0} M:{1} Prm:{2}",
                GetType().Name,
                MethodBase.GetCurrentMethod().Name, param1);

            // On, Off and SendResults unfreeze the display before switching state.
            switch (param1)
            {
                case "On":
                    {
                        IsFrozen.Value = false;
                        SetLinkOn((int) IODSCommand.ON);
                    }	
                    break;
                case "Off":
                    {
                        IsFrozen.Value = false;
                        SetLinkOn((int) IODSCommand.OFF);
                    }
                    break;
                case "Freeze":
                    // Freeze detaches the running time when ON, then UpdateValues sets Enabled to
                    // 0. From then on SendMessageToSerial drops every message until a command
                    // unfreezes the display.
                    if (IOState == IODSCommand.ON)
                    {
                        DisableRunningTime();
                    }
                    IsFrozen.Value = true;
                    UpdateValues();
                    break;
                case "SendResults":
                    IsFrozen.Value = false;
                    SetLinkOn((int) IODSCommand.RESULTS);
                    break;
                case "EditAdditionalInformations":
                    {
                        CallAdditionalInformation();
                    }
                    break;
                case "DayTime":
                    {
                        // The flag is flipped before DayTimeOnScbEnable runs, which may reset it
                        // to false.
                        DayTimeEnabled = !DayTimeEnabled;
                        DayTimeOnScbEnable(DayTimeEnabled);
                    }
                    break;
                case "PicoloTitle":
                    IsFrozen.Value = false;

                    // These one-off sends cancel any pending state-machine step so it cannot
                    // overwrite them.
                    DrcApp.Remove(PicoloStateMachineTimer);
                    {
                        MvvmExtCstCompOneHeat heat = GetOnlineHeat();
                        if (heat != null)
                        {
                            var result = ConstructPicoloTitle(heat);
                            foreach (var t in result)
                            {
                                SendMessageToSerial(t);
                            }
                        }
                    }
                    break;
                case "PicoloStartlist":
                    IsFrozen.Value = false;

                    DrcApp.Remove(PicoloStateMachineTimer);
                    {
                        MvvmExtCstCompOneHeat heat = GetOnlineHeat();
                        if (heat != null)
                        {
                            var result = ConstructStartList(heat);
                            foreach (var t in result)
                            {
                                SendMessageToSerial(t);
                            }
                        }
                    }
                    break;
            }
        }

        private void CallAdditionalInformation()
        {
            // The popup is created once and reused. Its owner is the window of the registered
            // TimingView when that exists, and later requests just activate and focus it.
            if (AdditionalInformationPopup == null)
            {
                AdditionalInformationPopup = new SCBAdditionalInformationView();
                var parent = Misc.GetFromDictionnary("TimingView") as StUserControl;
                if (parent != null)
                {
                    AdditionalInformationPopup.Owner = Window.GetWindow(parent);
                }
                (AdditionalInformationPopup.DataContext as SCBAdditionalInformationViewModel).MyParent = this;
                AQPopupsAccess.Instance.CreateMyPopup(AdditionalInformationPopup, this, "PopupCommand");
            }
            else
            {
                AdditionalInformationPopup.Activate();
                AdditionalInformationPopup.Focus();
            }
        }

        public ObservableCollection<WPFMenuItem> ContextMenu
        {
            // Rebuilt on every read so the tick icons reflect the current state; the setter
            // ignores its value.
            get { return CreateContextMenu(); }
            set { }
        }

        #endregion

        #region Binding access to core interface

        public CustomDataWrapper<int> Enabled { get; set; }
        public CustomDataWrapper<bool> IsIOActive { get; set; }
        public CustomDataWrapper<int> IsConnected { get; set; }
        public CustomDataWrapper<bool> IsBidirectional { get; set; }
        public CustomDataWrapper<bool> IsFrozen { get; set; }

        public CustomDataWrapper<bool> Progressing { get; set; }
        public CustomDataWrapper<int> Progress { get; set; }

        public CustomDataWrapper<string> Name { get; set; }

        #endregion

        #region Context menu creation

        public ObservableCollection<WPFMenuItem> CreateContextMenu()
        {
            var collection = new ObservableCollection<WPFMenuItem>();
            // The first five items are always On, Off, Send Results, Freeze and Day Time in that
            // order. The icon code below indexes them as 0 to 4, and optional items are appended
            // after them.
            var item1 = new WPFMenuItem(TranslateProvider.GetTranslation("Calypso_Menu_On", "On"))
            {
                Command = SendCommand,
                CommandParameter = "On"
            };
            collection.Add(item1);
            item1 = new WPFMenuItem(TranslateProvider.GetTranslation("Calypso_Menu_Off", "Off"))
            {
                Command = SendCommand,
                CommandParameter = "Off"
            };
            collection.Add(item1);
            TranslateProvider.GetTranslation("Calypso_Menu_Off", "Off");
            item1 = new WPFMenuItem(TranslateProvider.GetTranslation("Calypso_Menu_Results", "Send Results"))
            {
                Command = SendCommand,
                CommandParameter = "SendResults"
            };
            collection.Add(item1);
            item1 = new WPFMenuItem(TranslateProvider.GetTranslation("Calypso_Menu_Freeze", "Freeze"))
            {
                Command = SendCommand,
                CommandParameter = "Freeze"
            };
            collection.Add(item1);
            item1 = new WPFMenuItem(TranslateProvider.GetTranslation("Calypso_Menu_DayTime", "Day Time"))
            {
                Command = SendCommand,
                CommandParameter = "DayTime"
            };
            collection.Add(item1);
            if (Param.PicoloTextTitleEnable || Param.PicoloStartListEnable || Param.PicoloResultsNameEnable)
            {
                WPFMenuItem Separator = new WPFMenuItem(null);
                collection.Add(Separator);

                if (Param.PicoloTextTitleEnable)
                {
                    item1 = new WPFMenuItem(TranslateProvider.GetTranslation("Picolo_Menu_Title", "Title"))
                    {
                        Command = SendCommand,
                        CommandParameter = "PicoloTitle"
                    };
                    collection.Add(item1);
                }

                if (Param.PicoloStartListEnable)
                {
                    item1 = new WPFMenuItem(TranslateProvider.GetTranslation("Picolo_Menu_StartList", "Startlist"))
                    {
                        Command = SendCommand,
                        CommandParameter = "PicoloStartlist"
                    };
                    collection.Add(item1);
                }
            }

            if (Param.EnableTeamGuestCounter)
            {
                WPFMenuItem Separator1 = new WPFMenuItem(null);
                collection.Add(Separator1);

                item1 = new WPFMenuItem(
                    TranslateProvider.GetTranslation("Calypso_Menu_AdditionalInfo", "Additional Informations"))
                {
                    Command = SendCommand,
                    CommandParameter = "EditAdditionalInformations"
                };
                collection.Add(item1);
            }
            // The tick marks the current link state, and a frozen display moves it to Freeze.
            switch (IOState)
            {
                case IODSCommand.RESULTS:
                    collection[0].IconUrl = "";
                    collection[1].IconUrl = "";
                    collection[2].IconUrl = "/Images/Misc/Tick.png";
                    break;
                case IODSCommand.ON:
                    collection[0].IconUrl = "/Images/Misc/Tick.png";
                    collection[1].IconUrl = "";
                    collection[2].IconUrl = "";
                    break;
                case IODSCommand.OFF:
                    collection[1].IconUrl = "/Images/Misc/Tick.png";
                    collection[0].IconUrl = "";
                    collection[2].IconUrl = "";
                    break;
            }
            if (DayTimeEnabled)
            {
                collection[4].IconUrl = "/Images/Misc/Tick.png";
            }
            else
            {
                collection[4].IconUrl = "";
            }

            if (IsFrozen.Value == true)
            {
                collection[0].IconUrl = "";
                collection[1].IconUrl = "";
                collection[2].IconUrl = "";
                collection[3].IconUrl = "/Images/Misc/Tick.png";
            }
            else
            {
                collection[3].IconUrl = "";
            }

            return collection;
        }

        #endregion

        #region action link

        /// <summary>
        /// Switches the display state. An unknown value changes nothing.
        /// </summary>
        public void SetLinkOn(int state)
        {
            var param1 = (IODSCommand) state;
            if (param1 == IODSCommand.ON)
            {
                // ON stops paging, clears the board, sends luminosity and resets the running-time
                // frame, then repaints according to the online heat's status.
                m_IOPaging.Command(IOPaging.LoopCommand.Stop);
                IOState = IODSCommand.ON;
                Enabled.Value = (int) param1;
                Parent.LinkOn.Value = Enabled.Value;
                ClearScreen();
                SendLuminosity();
                InitRollingTimeFrame();

                // A non-null timing event comes from a non-null online heat, so h is set here.
                if (GetCurrentTimingEvent() != null)
                {
                    MvvmExtCstCompOneHeat h = GetOnlineHeat();
                    RacesStatus status = h.ExtHeatStatus.Value;

                    if (status == RacesStatus.Started)
                    {
                        // A started race recovers the running time from the timing event's start,
                        // then sends the event/heat line, the lane lines and, with a shift, the
                        // title lines above them.
                        RecoverRunningTime(GetCurrentTimingEvent().StartTime);
                        SetEventHeatLine(h);

                        ConstructAndSendLines();
                        if (Param.PicoloTextTitleEnable && (Param.ResultsShiftDown > 0))
                        {
                            var result = ConstructPicoloTitle(h, Param.ResultsShiftDown);
                            foreach (var t in result)
                            {
                                SendMessageToSerial(t);
                            }
                        }
                    }
                    else if ((status == RacesStatus.Finished) ||
                             (status == RacesStatus.Official))
                    {
                        // Finished or official races stop the running time and show the final
                        // lines.
                        StopRunningTime();
                        SetEventHeatLine(h);

                        ConstructAndSendLines();
                    }
                    else if (status == RacesStatus.WaitingForStart)
                    {
                        if (Param.PicoloTextTitleEnable)
                        {
                            // While waiting for start, the title sequence starts from Inactive
                            // with Timeout; without titles, the start list starts from Title with
                            // After2Sec; without either, the zero time and texts are shown
                            // directly.
                            PicoloSM.CurrentState = PicoloTextState.Inactive;
                            PicoloStateMachineTimer((long) PicoloTextCommand.Timeout, 0, PicoloSM, this);
                        }
                            
                        else if (Param.PicoloStartListEnable)
                        {
                            PicoloSM.CurrentState = PicoloTextState.Title;
                            PicoloStateMachineTimer((long) PicoloTextCommand.After2Sec, 0, PicoloSM, this);
                        }

                        else
                        {
                            SetZeroDotZero();
                            SetEventHeatLine(h);
                            string[] msgs = ConstructFreeTextLines(h);
                            foreach (string msg in msgs)
                            {
                                SendMessageToSerial(msg);
                            }
                        }
                        // The destination uses m_ShouldBePCDest, which is 0 after a finish until
                        // RestartRunningTime or a running-time notification sets it again.
                        RollingTime.NewDestination(m_ShouldBePCDest, TfRtWhenNewDest.TF_RT_WHEN_NEW_DEST_CONTINUE_RUNNING_TIME,
                            TfInputID.TF_NO_DEST);
                    }
                }
            }

            else if (param1 == IODSCommand.OFF)
            {
                // OFF clears the running time and the board, stops paging, and persists the state
                // through Parent.LinkOn.
                ClearRunningTime();
                // Abort current paging
                m_IOPaging.Command(IOPaging.LoopCommand.Stop);
                ClearScreen();
                IOState = IODSCommand.OFF;
                Enabled.Value = (int) IODSCommand.OFF;
                Parent.LinkOn.Value = Enabled.Value;
            }
            else if (param1 == IODSCommand.RESULTS)
            {
                // RESULTS clears the board, sends the event/heat line and, with a shift, title
                // lines above the results, then builds and starts the paged results.
                m_IOPaging.Command(IOPaging.LoopCommand.Stop);
                ClearRunningTime();
                ClearScreen();
                IOState = IODSCommand.RESULTS;
                Enabled.Value = (int) IODSCommand.RESULTS;
                MvvmExtCstCompOneHeat heat = GetResultsHeat() ?? GetOnlineHeat();
                SetEventHeatLine(heat);
                if (Param.PicoloTextTitleEnable && (Param.ResultsShiftDown > 0))
                {
                    var result = ConstructPicoloTitle(heat, Param.ResultsShiftDown);
                    foreach (var t in result)
                    {
                        SendMessageToSerial(t);
                    }
                }
                Parent.LinkOn.Value = Enabled.Value;

                ConstructAndSendLines();
            }
        }

        #endregion

        #region IOPagingUser

        void IOPagingUser.SendPage(IOOnePage page)
        {
            // A null page clears the board.
            if (page == null)
            {
                ClearScreen();
            }
            else
            {
                // Force state machine processing
                if (Param.PicoloResultsNameEnable)
                {
                    // With result names enabled, the state is set to ResultText and the page is
                    // handed to PicoloStateMachineTimer 10 ms later. That method sends one half of
                    // the page depending on the state MoveNext returns.
                    PicoloSM.CurrentState = PicoloTextState.ResultText;
                    DrcApp.Remove(PicoloStateMachineTimer);
                    DrcApp.Timer(PicoloStateMachineTimer, (long) PicoloTextCommand.After5Sec, 0, page, 10,
                        0,
                        DrcCmd.Normal);
                }
                 else
                   {
                    // Otherwise every message of the page is sent in stored order.
                    foreach (IOOnePageMsg msg in page.Msgs)
                    {
                        SendMessageToSerial(msg.Msg);
                    }
                }
            }
        }

        /// <summary>
        /// Explicit IOPagingUser members, set in the constructor and read by IOPaging.
        /// </summary>
        CustomDataWrapper<int> IOPagingUser.CurrentPageId { get; set; }

        CustomDataWrapper<IOOnePage> IOPagingUser.CurrentPage { get; set; }

        CustomDataWrapper<int> IOPagingUser.LoopProgress { get; set; }

        CustomDataWrapper<IOPaging.LoopStatus> IOPagingUser.LoopStatus { get; set; }

        #endregion
    }
}
