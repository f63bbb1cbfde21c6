/*
 * Drives a serial-connected finish light that shows per-lane ranks after a race. IOData from
 * OnIOData is routed to three handlers, one each for commands, race events and running-time
 * status. On a finished heat, SendResult builds a 12-lane rank frame and writes it to the serial
 * port. Before the next start the display is blanked, either at once or by a timer-driven
 * brightness fade. LastResultMsg, IsFading and IsCleared carry state between the fade chain and
 * the retried ready-for-start message. Menu and shortcut commands go through OnSendCommand to
 * SetLinkOn, which records IOState and Parent.LinkOn and chooses what the light shows from the
 * current heat status.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Collections.ObjectModel;

using DradeZa.Drc;
using DradeZa.Drc.Data.QuantumAQ;
using DradeZa.Drc.DataDirectAcces;
using DradeZa.Wpf.Framework.UI;
using DradeZa.Wpf.Framework.Commanding;
using DradeZa.Quantum.Core;
using DradeZa.Quantum.UILib;
using DradeZa.Quantum.UILib.BaseView;
using DradeZa.Quantum.Translation;

using SyreDor.Class;
using SyreDor.IOsParams;
using SyreDor.ViewModels;
using SyreDor.Interfaces;
using SyreDor.Events;

namespace SyreDor.IOs
{
    /// <summary>
    /// IO driver for the finish light, exposed to the dashboard through the IODashBoard wrappers
    /// declared near the end of the class.
    /// </summary>
    class IOSCB_FinishLight : IO_Base, IODashBoard
    {
        /// <summary>
        /// Serial port to the light. CreateSerial creates it from InitSerialPortRouting only when
        /// the IO is activated and a meet is open. CloseSerial sets it back to null, and
        /// SendMessageToSerial retries routing while it is null.
        /// </summary>
        public QSWSerialPort m_Msp;

        /// <summary>
        /// Backing field for Param, created on first access.
        /// </summary>
        IOSCB_FinishLightParams m_params;
        /// <summary>
        /// Step of the test cycle to run next. 0 is the setup step, 1 to 37 send single-lane
        /// frames, and after the last frame it wraps back to 0.
        /// </summary>
        private int CurrentTestPattern { get; set; }
        public bool TestIsRunning { get; set; }
        /// <summary>
        /// Last rank frame written to the light. Fade re-sends it at each lower brightness so the
        /// same ranks stay visible while dimming.
        /// </summary>
        private string LastResultMsg { get; set; }
        /// <summary>
        /// True while a Fade timer chain is running, so a repeated SetReadyForStart does not start
        /// a second chain.
        /// </summary>
        private bool IsFading { get; set; }
        /// <summary>
        /// Set once a blank frame has been sent and cleared whenever a result or test frame is
        /// sent. SetReadyForStart keeps rescheduling itself until this is true.
        /// </summary>
        private bool IsCleared { get; set; }

        /// <summary>
        /// The setter discards its value; the getter hands out the lazily created parameter object.
        /// </summary>
        public override object MyParamsObject
        {
            set { }
            get
            {
                return Param;
            }
        }
        IOSCB_FinishLightParams Param
        {
            get
            {
                if (m_params == null)
                {
                    m_params = new IOSCB_FinishLightParams(Parent);
                }
                return m_params;
            }
        }
        public bool IsShowStartActiv
        {
            get { return Param.ShowStart;}
        }
        public bool IsShowFinishActiv
        {
            get { return Param.ShowFinish; }
        }

        /// <summary>
        /// SendCommand is assigned before the context menu is built because each menu item binds to
        /// it. The wrappers copy their start values from Parent.
        /// </summary>
        public IOSCB_FinishLight(Object parent)
            : base(parent)
        {
            try
            {
                SendCommand = new StCommand()
                {
                    ExecuteDelegate = delegate(object o)
                    {
                        OnSendCommand(o);
                    }
                };
                ContextMenu = CreateContextMenu();
                Progress = new CustomDataWrapper<int>() { Value = 0 };
                Enabled = new CustomDataWrapper<int>() { Value = Parent.LinkOn.Value };
                Name = new CustomDataWrapper<string>() { Value = Parent.Name.Value };
                IsIOActive = new CustomDataWrapper<bool>() { Value = (Parent.ActivateAtStartup.Value == 1) ? true : false };
                Progressing = new CustomDataWrapper<bool>() { Value = false };
                IsConnected = new CustomDataWrapper<int>() { Value = 0 };
                IsBidirectional = new CustomDataWrapper<bool>() { Value = false };
            }
            catch (Exception ex)
            {
                Misc.LogException(GetType().Name, MethodBase.GetCurrentMethod().Name, 0, ex.Message, System.Diagnostics.EventLogEntryType.Error);
            }
            ShortCutsCommand = new StCommand();
            ShortCutsCommand.ExecuteDelegate = new Action<object>(OnShortCutsCommand);
            // Reapplies the stored link state to the hardware. This needs Enabled, which the try
            // block above assigns.
            SetLinkOn(Enabled.Value);
            UpdateInfo();
        }

         /// <summary>
         /// Guarded on m_MyDrcMessageList, so registering twice or unregistering twice does
         /// nothing. The same key, built from type name and IO position, is used both to add and to
         /// remove the keyboard accelerators.
         /// </summary>
         public override void RegisterMyDrcMessages(bool fRegister)
        {
            try
            {
                if (fRegister && (m_MyDrcMessageList != null))
                {
                    return;
                }
                if (!fRegister && (m_MyDrcMessageList == null))
                {
                    return;
                }

                base.RegisterMyDrcMessages(fRegister);
                string s = this.GetType().Name.ToString() + "_" + DetermineIOPos();
                if (fRegister)
                {
                    // On registration the port is routed and opened and its settings applied
                    // before the accelerators become active.
                    InitSerialPortRouting();
                    SetSerialPortSettings();
                    InitRollingTimeFrame();
                    AQKeyboard.AddMyAccellerators(s, this);
                    AQDebugAccess.Instance.DebugMessage(DebugCategory.SCB, "RegisterMessages {0} / {1}", s, GetType().ToString());
                }
                if (!fRegister)
                {
                    // Clearing the list lets a later registration pass the guard at the top again.
                    m_MyDrcMessageList = null;
                    AQKeyboard.RemoveMyAccellerators(s, true);
                    AQDebugAccess.Instance.DebugMessage(DebugCategory.SCB, "UnRegisterMessages {0}", GetType().ToString());
                }
            }
            catch (Exception ex)
            {
                Misc.LogException(GetType().Name, MethodBase.GetCurrentMethod().Name, 0, ex.Message, System.Diagnostics.EventLogEntryType.Error);
            }
        }
         /// <summary>
         /// Also used as a timer callback by OnRTStatus, which re-delivers the same IOData to retry
         /// SetReadyForStart. Objects that are not IOData and unknown types are ignored.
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
            }
        }
        protected void OnRTStatus(IOData iodata)
        {
            try
            {
                switch ((IODSRunningTime)iodata.Subtype)
                {
                    case IODSRunningTime.SetReadyForStart:
                        // Ready-for-start only affects the light while it is switched on.
                        if (IOState == IODSCommand.ON)
                        {
                            // With fading enabled, the previous result must be blanked first. The
                            // first call starts the fade, and later calls only wait for it to
                            // finish.
                            if (Param.Fade && !IsCleared)
                            {
                                if (!IsFading)
                                {
                                    ClearScreen(true);
                                }
                                // Retries this same message after roughly the whole fade. Fade
                                // waits FadeDelay ms for each of Luminosity-1 steps. For example,
                                // Luminosity 8 and FadeDelay 50 gives 350 ms of fading, and the
                                // retry fires after 8*50+100 = 500 ms.
                                DrcApp.Timer(this.OnIOData, 0, 0, iodata, (int)(Param.Luminosity * Param.FadeDelay + 100));
                            }
                            else
                            {
                                // Runs once the screen is cleared, or straight away when fading is
                                // off.
                                SetLinkOn(1);
                            }
                        }
                        break;
                    case IODSRunningTime.SetOneInputForRTStart:
                        // The dictionary is used as a set of input ids, so a repeated id is added
                        // only once.
                        if (!m_StartInputDict.ContainsKey(iodata.InputId))
                        {
                            m_StartInputDict.Add(iodata.InputId, iodata.InputId);
                        }
                        break;
                    case IODSRunningTime.UnsetReadyForStart:
                        ArmStart(false);
                        break;
                    case IODSRunningTime.EnterRace:
                        break;
                    case IODSRunningTime.SetOneInputForRTStop:
                        break;
                    case IODSRunningTime.PrepareForFinish:
                        break;
                }
                        }
            catch (Exception ex)
            {
                Misc.LogException(GetType().Name, MethodBase.GetCurrentMethod().Name, 0, ex.Message, System.Diagnostics.EventLogEntryType.Error);
            }
        }
        protected void OnRaceEvent(IOData iodata)
        {
            int ErrorPosition = 0;
            try
            {
                switch ((IODSRaceEvent)iodata.Subtype)
                {
                    // Both events go to SendResult, but it only builds a frame for Finished.
                    case IODSRaceEvent.Started:
                    case IODSRaceEvent.Finished:
                        SendResult(iodata);
                        break;
                    case IODSRaceEvent.LapPlusOne:
                        break;
                    case IODSRaceEvent.MeetOpened:
                        // A new meet re-routes and reopens the serial port, since CloseSerial
                        // released it when the last meet closed.
                        InitSerialPortRouting();
                        SetSerialPortSettings();
                        break;
                    case IODSRaceEvent.MeetClosed:
                        // Blank the light before the port is closed, otherwise the frame could not
                        // be sent.
                        ClearScreen();
                        CloseSerial();
                        break;
                    case IODSRaceEvent.TestPoolArmStart:
                        // Sends brightness, patterns and arm state; the start is armed only when
                        // ShowStart is set.
                        SendDefaultMode();
                        break;
                    case IODSRaceEvent.TestPoolDisarmStart:
                        ArmStart(false);
                        break;
                }
            }
            catch (Exception ex)
            {
                Misc.LogException(GetType().Name, MethodBase.GetCurrentMethod().Name, ErrorPosition, ex.Message, System.Diagnostics.EventLogEntryType.Error);
            }

        }
        /// <summary>
        /// Sends nothing unless ShowFinish is set and the IOData carries a heat.
        /// </summary>
        private void SendResult(IOData iodata)
        {
            if (!IsShowFinishActiv)
            {
                return;
            }
            IODSRaceEvent subtype = (IODSRaceEvent)iodata.Subtype;
            int ErrorPosition = 0;

            try
            {
                ErrorPosition = 10;
                ErrorPosition++;
                if(iodata.Heat ==null)
                {
                    return;
                }
                if (subtype != IODSRaceEvent.Finished)
                {
                    ErrorPosition = 20;
                }
                else
                {
                    OneLapInfo finishLap = iodata.Heat.LapsInfo.GetFinishLapInfo();
                    // The frame has one character per lane 0 to 11. A lane shows its rank 1, 2 or
                    // 3 only when it has a finish lap with an official time pulse; every other
                    // lane shows 0. For example, lane 3 ranked first and lane 5 ranked second give
                    // "[SOH]LR000102000000[EOT]".
                    string msg = "[SOH]LR";
                    for (int i = 0; i < 12; i++)
                    {
                        // Lanes numbered outside 0 to 11 never appear in the frame.
                        MvvmExtCstCompOneLane lane = iodata.Heat.LaneResults.FirstOrDefault(l => l.Lane.Value == i);
                        if (lane != null)
                        {
                            MvvmExtCstCompOneLap lap = lane.Laps.FirstOrDefault(l => l.Lap.Value == finishLap.Lap);
                            if (lap != null && lap.OfficialTimePulse != null)
                            {
                                if (lane.Rank.Value == 1)
                                {
                                    msg += "1";
                                }
                                else if (lane.Rank.Value == 2)
                                {
                                    msg += "2";
                                }
                                else if (lane.Rank.Value == 3)
                                {
                                    msg += "3";
                                }
                                else
                                {
                                    msg += "0";
                                }
                            }
                            else
                            {
                                msg += "0";
                            }
                        }
                        else
                        {
                            msg += "0";
                        }
                    }
                    msg += "[EOT]";
                    // Kept so Fade can re-send it while dimming. IsCleared goes false, so the next
                    // ready-for-start blanks the light first.
                    LastResultMsg = msg;
                    SendMessageToSerial(msg);
                    IsCleared = false;
                }
            }
            catch (Exception ex)
            {
                Misc.LogException(GetType().Name, MethodBase.GetCurrentMethod().Name, ErrorPosition, ex.Message, System.Diagnostics.EventLogEntryType.Error);
            }
            return;
        }
        protected void OnSCBCommand(IOData iodata)
        {
            IODSCommand subtype = (IODSCommand)iodata.Subtype;

            // REFRESH reloads the online heat and replays the current IOState through this method,
            // which re-applies what the light should show.
            if (subtype == IODSCommand.REFRESH)
            {
                iodata.Heat = GetOnlineHeat();
                iodata.Subtype = IOState;
                this.OnSCBCommand(iodata);
                return;
            }
            // Handled before the try, so stopping the test pattern needs no link state change.
            if (subtype == IODSCommand.StopTestPattern)
            {
                TestPatternStop();
                return;
            }
            int ErrorPosition = 0;
            try
            {
                switch (subtype)
                {
                    case IODSCommand.ON:
                        ErrorPosition = 10;
                        // ON and OFF go through SetLinkOn, then stop any running test cycle.
                        SetLinkOn((int)subtype);
                        TestPatternStop();
                        break;
                    case IODSCommand.OFF:
                        ErrorPosition = 20;
                        SetLinkOn((int)subtype);
                        TestPatternStop();
                        break;
                    case IODSCommand.RESULTS:
                        SetLinkOn((int)subtype);
                        break;
                }
            }
            catch (Exception ex)
            {
                Misc.LogException(GetType().Name, MethodBase.GetCurrentMethod().Name, ErrorPosition, ex.Message, System.Diagnostics.EventLogEntryType.Error);
            }
        }

        /// <summary>
        /// Every frame passes through here. It is dropped silently when the timer device is not
        /// alive, the IO is not activated, or no port can be created. Unless always is set, it is
        /// also dropped when Parent.LinkOn is not 1.
        /// </summary>
        private void SendMessageToSerial(string msg, bool always = false)
        {
            if (StTimerShell.NewTimer.IsTimerAlive == false)
                return;

            if (Parent.ActivateAtStartup.Value == 0)
            {
                return;
            }
            if (m_Msp == null)
            {
                InitSerialPortRouting();
            }
            if (m_Msp == null)
            {
                return;
            }
            if (always || Parent.LinkOn.Value == 1)
            {
                // always lets brightness and fade frames through regardless of LinkOn.
                m_Msp.Send(SerialPort.StringToSerMess(msg));
            }
        }
        /// <summary>
        /// Resets the four eight-character patterns that SendDefaultMode and the test setup step
        /// send as LP0 to LP3.
        /// </summary>
        public void RestoreDefaultValues()
        {
            Param.PatternStart = "10010010";
            Param.PatternR1 = "11100000";
            Param.PatternR2 = "11011000";
            Param.PatternR3 = "10010010";
        }
        /// <summary>
        /// AS1 arms the start display and AS0 disarms it.
        /// </summary>
        private void ArmStart(bool fArm)
        {
            if (fArm)
            {
                SendMessageToSerial("[SOH]AS1[EOT]");
            }
            else
            {
                SendMessageToSerial("[SOH]AS0[EOT]");
            }
        }
        /// <summary>
        /// Order sent: brightness, start pattern (LP0), arm state, then the three rank patterns
        /// (LP1 to LP3).
        /// </summary>
        private void SendDefaultMode()
        {
            try
            {
                SendLuminosity(Param.Luminosity);
                SendMessageToSerial("[SOH]LP0" + Param.PatternStart + "[EOT]");
                ArmStart(IsShowStartActiv);
                SendMessageToSerial("[SOH]LP1" + Param.PatternR1 + "[EOT]");
                SendMessageToSerial("[SOH]LP2" + Param.PatternR2 + "[EOT]");
                SendMessageToSerial("[SOH]LP3" + Param.PatternR3 + "[EOT]");
            }
            catch (Exception ex)
            {
                Misc.LogException(GetType().Name, MethodBase.GetCurrentMethod().Name, 0, ex.Message, System.Diagnostics.EventLogEntryType.Error);
            }

        }
        /// <summary>
        /// Sends a request for the given address; any reply is not read by this class.
        /// </summary>
        public void AskDiagnostic(string address)
        {
            SendMessageToSerial("[SOH]RS" + address +"[EOT]");
        }


        /// <summary>
        /// Routing mode Black is used only for ComPort6. When a SerialPortId is configured,
        /// ComPort1, ComPort2 and ComPort5 take the port listed 1, 2 or 3 places after the
        /// communication port. The method returns 0 on every path.
        /// </summary>
        public override int InitSerialPortRouting()
        {
            if (StTimerShell.NewTimer.IsTimerAlive == false)
                return 0;

            TfSerialPortID myId = SerialPortId;
            StTimerShell.NewTimer.SetSerialPortRouting(RoutingSerialPortID, myId == TfSerialPortID.ComPort6 ? TfSerialRoutingMode.Black : TfSerialRoutingMode.None);
            string ComName = Param.ComPortName;

            if (Param.SerialPortId != "")
            {
                SerialPortConfiguration confComPort = StTimerShell.NewTimer.GetCommunicationSerialPort();
                int startPort = 0;
                int offsetPort;
                switch (myId)
                {
                    case TfSerialPortID.ComPort1:
                        offsetPort = 1;
                        break;
                    case TfSerialPortID.ComPort2:
                        offsetPort = 2;
                        break;
                    case TfSerialPortID.ComPort5:
                        offsetPort = 3;
                        break;
                    default:
                        offsetPort = 0;
                        break;
                }
                // For example, AllComPorts ["COM1","COM3","COM4","COM7"] with PortName "COM3" at
                // index 1 and ComPort2 (offset 2) gives index 3, "COM7". That name is saved into
                // Param.ComPortName.
                if (offsetPort > 0)
                {
                    for (int i = 0; i < confComPort.AllComPorts.Count(); i++)
                    {
                        if (confComPort.AllComPorts[i] == confComPort.PortName)
                        {
                            startPort = i + offsetPort;
                            break;
                        }
                    }
                    // If the communication port is not found (startPort stays 0) or the offset
                    // runs past the list, the stored port name is kept.
                    if (startPort > 0 && startPort < confComPort.AllComPorts.Count())
                    {
                        ComName = confComPort.AllComPorts[startPort];
                        Param.ComPortName = ComName;
                    }
                }
            }



            SerialPortParam p = ExtractSerialPortSettings(true) as SerialPortParam;
            if (p == null)
            {
                return 0;
            }
            p.Name = Param.ComPortName;
            p.LogicName = Parent.Name.Value +
                                             " (" + Parent.IOType.Value + ")";
            p.DispSpyWind = Param.ShowSpy;
            // The port is opened only while the IO is activated and a meet is open, so outside a
            // meet nothing is created.
            if ((Parent.ActivateAtStartup.Value != 0) && (MeetManagerViewModel.m_CurrentMeet != null))
            {
                if (m_Msp == null)
                {
                    CreateSerial();
                }
                m_Msp.SetAllParam(p);
                m_Msp.Open();
            }
            return 0;
        }

        private void CreateSerial()
        {
            // The notification name ties port notifications to this IO's position.
            m_Msp = new QSWSerialPort(DrcCmd.MsgBroadcast, "DH");
            m_Msp.MyMessageNameForNotification = "IO" + DetermineIOPos();
        }
        public override int CloseSerial()
        {
            if (m_Msp != null)
            {
                // Clearing the notification name first stops further notifications from this port.
                // Renaming its parameters to "Not used" happens before close.
                m_Msp.MyMessageNameForNotification = "";
                m_Msp.Flush();
                SerialPortParam p = new SerialPortParam();
                m_Msp.GetAllParam(p);
                p.Name = "Not used";
                m_Msp.SetAllParam(p);
                m_Msp.Close();
                m_Msp.Dispose();
                // Nulling the port makes the next send or routing call rebuild it, and IsConnected
                // drops to 0.
                m_Msp = null;
                IsConnected.Value = 0;
            }

            return 0;
        }
        /// <summary>
        /// Without a configured SerialPortId the IO cannot be activated, and ActivateAtStartup is
        /// also reset to 0 in Parent.
        /// </summary>
        public override void SetActive(bool on)
        {
            if (string.IsNullOrEmpty(Param.SerialPortId))
            {
                Parent.ActivateAtStartup.Value = 0;
                on = false;
            }
            IsIOActive.Value = on;
        }


        /// <summary>
        /// Resyncs every dashboard wrapper from Parent, then pushes the link state to the light
        /// again.
        /// </summary>
        public override void UpdateValues()
        {
            if (Parent != null)
            {
                ContextMenu = CreateContextMenu();
                Progress.Value = 0;
                Enabled.Value = Parent.LinkOn.Value;
                Name.Value = Parent.Name.Value;
                IsIOActive.Value = (Parent.ActivateAtStartup.Value == 1) ? true : false;
                Progressing.Value = false;
                SetLinkOn(Enabled.Value);
            }
        }
        /// <summary>
        /// Timer callback that lowers brightness by one per step and re-sends LastResultMsg with
        /// always set. It reschedules itself after FadeDelay with the new value until it is called
        /// with 1. Starting from 4, it sends brightness 3, 2 and 1, then blanks.
        /// </summary>
        private void Fade(long lum, long p2, Object param, Object sender)
        {
            if (lum > 1)
            {
                lum--;
                SendLuminosity((int)lum);
                SendMessageToSerial(LastResultMsg, true);
                IsFading = true;
                DrcApp.Timer(Fade, lum, 0, null, Param.FadeDelay, 0, DrcCmd.MsgBroadcast | DrcCmd.MsgUnique);
            }
            else
            {
                // The final step blanks the lanes and restores the configured brightness, so the
                // next frame shows at full level. It then marks the screen cleared so the pending
                // SetReadyForStart can proceed.
                LastResultMsg = "[SOH]LR000000000000[EOT]";
                SendMessageToSerial(LastResultMsg, true);
                SendLuminosity(Param.Luminosity);
                IsFading = false;
                IsCleared = true;
            }
        }
        /// <summary>
        /// Fades only when the caller allows it, fading is enabled and Luminosity is above 1.
        /// Otherwise it sends an all-zero frame at once, and that frame is subject to the LinkOn
        /// check. It returns 0 on every path.
        /// </summary>
        public int ClearScreen(bool allowFade = false)
        {
            try
            {
                if (allowFade && Param.Fade && Param.Luminosity > 1)
                {
                    Fade(Param.Luminosity, 0, null, null);
                    return 0;
                }
                LastResultMsg = "[SOH]LR000000000000[EOT]";
                SendMessageToSerial(LastResultMsg);
                IsCleared=true;
            }
            catch (Exception ex)
            {
                Misc.LogException(GetType().Name, MethodBase.GetCurrentMethod().Name, 0, ex.Message, System.Diagnostics.EventLogEntryType.Error);
            }
            return 0;
        }

        /// <summary>
        /// Starts the timer cycle from the step currently in CurrentTestPattern and shows progress
        /// on the dashboard.
        /// </summary>
        public void TestPatternStart(int idPattern = 0)
        {
            SetLinkOn(1);
            TestIsRunning = true;
            TestPatternSend(0, 0, null, null);
            Progressing.Value = true;
            Progress.Value = 0;
        }
        public void TestPatternStop()
        {
            if (TestIsRunning)
            {
                Progressing.Value = false;
                TestIsRunning = false;
                // Cancels the pending step timer. TestIsRunning is also false now, so a step
                // already running will not reschedule.
                DrcApp.Remove(TestPatternSend);
                ClearScreen();
            }
        }

        /// <summary>
        /// Runs one step, then advances the counter or wraps it to 0 when the step returns 0. The
        /// next step waits for the returned delay, or 2000 ms after a wrap.
        /// </summary>
        private void TestPatternSend(long cmd, long par, Object data, Object sender)
        {
            int nTempo = TestPatternSend(CurrentTestPattern);
            if (nTempo == 0)
            {
                CurrentTestPattern = 0;
                nTempo = 2000;
            }
            else
            {
                CurrentTestPattern++;
            }

            Progress.Value = CurrentTestPattern;
            if (TestIsRunning == false)
                return;
            int timerDelay = nTempo;
            // Removing before adding keeps exactly one pending step timer.
            DrcApp.Remove(TestPatternSend);
            DrcApp.Timer(TestPatternSend, 0, 0, null, timerDelay);

            AQDebugAccess.Instance.DebugMessage(DebugCategory.TimerAt, "**** TIMERAT : " + ((GetType().ToString() == null) ? "" : GetType().ToString()) + " " + MethodBase.GetCurrentMethod().Name);
        }
        /// <summary>
        /// Maps step 1 to 36 onto lane (step-1)%12 showing rank (step-1)/12+1, with all other lanes
        /// 0. Step 14 gives index 13, so lane 1 shows rank 2. Step 37 gives rank 4, which falls to
        /// the default and yields an all-zero frame. Step 0 and steps above 37 give an empty
        /// string.
        /// </summary>
        private string CreateTestMsg(int idPattern)
        {
            idPattern--;
            if (idPattern < 0)
            {
                return "";
            }
            if (idPattern > 36)
            {
                return "";
            }
            int l = idPattern % 12;
            int c = idPattern / 12 + 1;
            string msg = "[SOH]LR";
            for (int i = 0; i < 12; i++)
            {
                if (i != l)
                {
                    msg += "0";
                }
                else
                {
                    switch (c)
                    {
                        case 1:
                            msg += "1";
                            break;
                        case 2:
                            msg += "2";
                            break;
                        case 3:
                            msg += "3";
                            break;
                        default:
                            msg += "0";
                            break;
                    }
                }
            }
            msg += "[EOT]";
            return msg;
        }
        /// <summary>
        /// Brightness is sent as uppercase hexadecimal, so 10 becomes "[SOH]BRA[EOT]" and 255
        /// becomes "BRFF". It is always sent, whatever the link state.
        /// </summary>
        private void SendLuminosity(int lum)
        {
            string stringLum = System.Convert.ToString(lum, 16).ToUpper();
            SendMessageToSerial("[SOH]BR" + stringLum + "[EOT]", true);;
        }
        /// <summary>
        /// Returns the delay before the next step, where 0 ends the cycle. Step 0 blanks, disarms,
        /// and sends brightness and patterns, then waits 2000 ms. Steps with a frame wait 500 ms.
        /// The first step without a frame arms the start and returns 0; an exception also returns
        /// 0.
        /// </summary>
        private int TestPatternSend(int idPattern)
        {
            try
            {
                Enabled.Value = 1;
                if (idPattern == 0)
                {
                    ClearScreen();
                    ArmStart(false);
                    SendLuminosity(Param.Luminosity);
                    SendMessageToSerial("[SOH]LP0" + Param.PatternStart + "[EOT]");
                    SendMessageToSerial("[SOH]LP1" + Param.PatternR1 + "[EOT]");
                    SendMessageToSerial("[SOH]LP2" + Param.PatternR2 + "[EOT]");
                    SendMessageToSerial("[SOH]LP3" + Param.PatternR3 + "[EOT]");
                    IsCleared = false;
                    return 2000;
                }
                if (string.IsNullOrEmpty(CreateTestMsg(idPattern)))
                {
                    ArmStart(true);
                    IsCleared = false;
                    return 0;
                }
                SendMessageToSerial(CreateTestMsg(idPattern));
                IsCleared = false;
                return 500;
            }
            catch (Exception ex)
            {
                Misc.LogException(GetType().Name, MethodBase.GetCurrentMethod().Name, 0, ex.Message, System.Diagnostics.EventLogEntryType.Error);
            }
            return 0;
        }

        private TimingEvents GetCurrentTimingEvent()
        {
            MvvmExtCstCompOneHeat heat = GetOnlineHeat();
            if (heat != null)
            {
                return heat.MyTimingEvent;
            }
            return null;
        }
        public StCommand SendCommand { get; set; }
        public StCommand ShortCutsCommand { get; set; }
        /// <summary>
        /// Empty strings are ignored; anything else goes through OnSendCommand, the same path as
        /// the context menu.
        /// </summary>
        public void OnShortCutsCommand(object o)
        {
            try
            {
                string s = o as string;
                if ( s.Length == 0 )
                    return;
                AQDebugAccess.Instance.TimerLogMessage("Cmd VM:{0} M:{1} Prm:{2}", GetType().Name, MethodBase.GetCurrentMethod().Name, s);
                OnSendCommand(s);
            }
            catch (Exception ex)
            {
                Misc.LogException(this.GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, ex.Message.ToString(), System.Diagnostics.EventLogEntryType.Error);
            }
        }
        /// <summary>
        /// Maps the menu parameters to link states; unknown strings do nothing. Test first sets the
        /// link off, then TestPatternStart sets it on and starts the cycle.
        /// </summary>
        public void OnSendCommand(object o)
        {
            string s = o as string;
            AQDebugAccess.Instance.TimerLogMessage("Cmd VM:{0} M:{1} Prm:{2}", GetType().Name, MethodBase.GetCurrentMethod().Name, s);
            switch (s)
            {
                case "On":
                    SetLinkOn((int)IODSCommand.ON);
                    break;
                case "Off":
                    SetLinkOn((int)IODSCommand.OFF);
                    break;
                case "Test":
                    SetLinkOn((int)IODSCommand.StartTestPattern);
                    TestPatternStart(1);
                    break;
                case "Blank":
                    SetLinkOn((int)IODSCommand.Blank);
                    break;
            }
        }

        /// <summary>
        /// Rebuilt on every read so the tick follows the current IOState; assignments are
        /// discarded.
        /// </summary>
        public ObservableCollection<WPFMenuItem> ContextMenu
        {
            get
            {
                return CreateContextMenu();
            }
            set { }
        }

        public CustomDataWrapper<int> Enabled { get; set; }

        public CustomDataWrapper<bool> IsIOActive { get; set; }

        public CustomDataWrapper<int> IsConnected { get; set; }

        public CustomDataWrapper<bool> IsBidirectional { get; set; }

        public CustomDataWrapper<bool> Progressing { get; set; }

        public CustomDataWrapper<int> Progress { get; set; }

        public CustomDataWrapper<string> Name { get; set; }

        /// <summary>
        /// ON sets IOState and Parent.LinkOn before blanking, so the blank frame passes the LinkOn
        /// check. It then shows default mode if the heat waits for a start, or the result if the
        /// heat is finished or official.
        /// </summary>
        public void SetLinkOn(int state)
        {
            IODSCommand link = (IODSCommand)state;
            if (link == IODSCommand.ON)
            {
                IOState = IODSCommand.ON;
                Enabled.Value = (int)link;
                Parent.LinkOn.Value = Enabled.Value;
                ClearScreen();
                TimingEvents timingEvents = GetCurrentTimingEvent();
                if (timingEvents != null)
                {
                    if (timingEvents.m_CurrentHeat.ExtHeatStatus.Value == RacesStatus.WaitingForStart)
                    {
                        SendDefaultMode();
                    }
                    else if (timingEvents.m_CurrentHeat.ExtHeatStatus.Value == RacesStatus.Finished || timingEvents.m_CurrentHeat.ExtHeatStatus.Value == RacesStatus.Official)
                    {
                        IOData iodata = new IOData(timingEvents.m_CurrentHeat, IODType.RaceEvent, IODSRaceEvent.Finished);
                        SendResult(iodata);
                    }
                }
            }
            else if (link == IODSCommand.OFF)
            {
                // OFF blanks and stops the test cycle before LinkOn is lowered, so the blank frame
                // still reaches the light.
                ClearScreen();
                TestPatternStop();
                IOState = IODSCommand.OFF;
                Enabled.Value = (int)IODSCommand.OFF;
                Parent.LinkOn.Value = Enabled.Value;
            }
            else if (link == IODSCommand.StartTestPattern)
            {
                // Lowers the link without changing IOState.
                Enabled.Value = (int)IODSCommand.OFF;
                Parent.LinkOn.Value = Enabled.Value;
            }
            else if (link == IODSCommand.Blank)
            {
                // Blank fades the screen out without changing IOState or LinkOn.
                ClearScreen(true);
            }
        }

        /// <summary>
        /// Builds the four items in a fixed order (On, Off, Test, Blank), each with a translated
        /// label and an English fallback. The tick below picks an item by index, so it depends on
        /// this order; RESULTS ticks the Test item.
        /// </summary>
        public ObservableCollection<WPFMenuItem> CreateContextMenu()
        {
            ObservableCollection<WPFMenuItem> list = new ObservableCollection<WPFMenuItem>();

            WPFMenuItem menuItemOn = new WPFMenuItem(TranslateProvider.GetTranslation("FinishLight_Menu_On", "On"))
            {
                Command = SendCommand,
                CommandParameter = "On"
            };
            list.Add(menuItemOn);
            WPFMenuItem menuItemOff = new WPFMenuItem(TranslateProvider.GetTranslation("FinishLight_Menu_Off", "Off"))
            {
                Command = SendCommand,
                CommandParameter = "Off"
            };
            list.Add(menuItemOff);
            WPFMenuItem menuItemTest = new WPFMenuItem(TranslateProvider.GetTranslation("FinishLight_Menu_Test", "Test"))
            {
                Command = SendCommand,
                CommandParameter = "Test"
            };
            list.Add(menuItemTest);
            WPFMenuItem menuItemBlank = new WPFMenuItem(TranslateProvider.GetTranslation("FinishLight_Menu_Blank", "Blank"))
            {
                Command = SendCommand,
                CommandParameter = "Blank"
            };
            list.Add(menuItemBlank);
            foreach (WPFMenuItem item in list)
            {
                item.IconUrl = "";
            }
            switch (IOState)
            {
                case IODSCommand.RESULTS:
                    list[2].IconUrl = "/Images/Misc/Tick.png";
                    break;
                case IODSCommand.ON:
                    list[0].IconUrl = "/Images/Misc/Tick.png";
                    break;
                case IODSCommand.OFF:
                    list[1].IconUrl = "/Images/Misc/Tick.png";
                    break;
            }
            return list;
        }
    }
}
