/*
 * Turns race events and operator commands into record-comparison messages and sends them to a log
 * display and serial ports. When activated, it loads a configuration file in which each line names
 * a trigger and a string of space-separated action codes. Race events, external inputs and menu
 * commands are turned into IO_RecOut objects and passed to OnEvent. OnEvent picks the line
 * matching the configured name and trigger, runs one Action method per code to append messages to
 * MsgList, then schedules SendNext, which drains the queue one message per task. Nothing is
 * produced unless IOState is ON. While a CLEAR trigger runs, m_fClear makes every field action
 * send ClearString instead of data.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;

using SyreDor.Class;
using SyreDor.DataAccess;
using SyreDor.Interfaces;
using SyreDor.IOsParams;
using SyreDor.ExtensionMethod;

using DradeZa.Drc;
using DradeZa.Drc.Data.QuantumAQ;
using DradeZa.Drc.DataDirectAcces;
using DradeZa.Quantum.Core;
using DradeZa.Quantum.Translation;
using DradeZa.Quantum.UILib.BaseView;
using DradeZa.Wpf.Framework.Commanding;
using DradeZa.Wpf.Framework.UI;

namespace SyreDor.IOs
{
    public class IO_RecordOutput : IO_Base, IODashBoard
    {
        /// <summary>
        /// Static, so every instance shares one value; each SetActive(true) overwrites it with the
        /// protocol from its own parameters.
        /// </summary>
        public static string DefaultProtocol = "";
        #region commands
        /// <summary>
        /// OnEvent compares a config line's Trigger text with MyTrig.ToString(), so these names
        /// must match the file text exactly, for example "BEFSTART".
        /// </summary>
        public enum EVENTLIST { INITIALIZE, CLEAR, BEFSTART, AFTSTART, BEFINTER, AFTINTER, BEFFINIS, AFTFINIS, ENDEVENT, MANUAL, LINE1, LINE2, LINE3, PROTOCOL, NAMELEN, HEADER }
        #endregion
        #region IODash

        /// <summary>
        /// OnEvent sets this to true only for a CLEAR trigger and to false for any other matched
        /// trigger. It stays that way until the next matched event, and ActionCL resets it after an
        /// immediate clear.
        /// </summary>
        private bool m_fClear;
        /// <summary>
        /// Holds one entry per non-empty, non-comment line of the configuration file; ReadFile
        /// replaces the whole list.
        /// </summary>
        private List<IO_RecordOuptutElem> Elems { get; set; }
        /// <summary>
        /// First-in, first-out queue: the Action methods append to the end and SendNext sends and
        /// removes the first entry.
        /// </summary>
        private List<IO_RecordOutputMsg> MsgList { get; set; }
        /// <summary>
        /// Sent as a field's text in place of its data whenever a CLEAR trigger is being processed.
        /// </summary>
        private string ClearString = "[ERP]";

        public override object MyParamsObject { get { return Param; } set { } }
        private IO_RecordOutputParams m_params = null;
        /// <summary>
        /// Created from Parent on first access; every later read returns that same parameters
        /// object.
        /// </summary>
        private IO_RecordOutputParams Param { get { if (m_params == null) m_params = new IO_RecordOutputParams(Parent); return m_params; } }
        /// <summary>
        /// OnEvent resets this at the start of each event. ActionNR sets it, so within one event
        /// only the first NR action that finds a beaten record queues a message.
        /// </summary>
        private bool NewRecordSent { get; set; }

        /// <summary>
        /// Exceptions here are logged rather than thrown, so a failure leaves the wrappers set
        /// before it and the rest null.
        /// </summary>
        public IO_RecordOutput(object parent) : base(parent)
        {
            Elems = new List<IO_RecordOuptutElem>();
            MsgList = new List<IO_RecordOutputMsg>();
            try
            {
                SendCommand = new StCommand { ExecuteDelegate = i => OnSendCommand(i) };
                Progress = new CustomDataWrapper<int> { Value = 0 };
                Enabled = new CustomDataWrapper<int> { Value = Parent.LinkOn.Value };
                Name = new CustomDataWrapper<string> { Value = Parent.Name.Value };
                // ActivateAtStartup of 1 makes the output start active and linked on; any other
                // value leaves it idle until SetActive is called.
                IsIOActive = new CustomDataWrapper<bool> { Value = Parent.ActivateAtStartup.Value == 1 };
                Progressing = new CustomDataWrapper<bool> { Value = false };
                IsConnected = new CustomDataWrapper<int> { Value = 0 };
                IsBidirectional = new CustomDataWrapper<bool> { Value = false };
                var prefix = Param.NewRecordPrefix;
                if (IsIOActive.Value)
                {
                    // SetActive runs before SetLinkOn. Its INITIALIZE event therefore produces
                    // output only if IOState was already ON.
                    SetActive(true);
                    SetLinkOn((int)SyreDor.Class.IODSCommand.ON);
                }
            }
            catch (Exception ex) { Misc.LogException(GetType().Name, MethodInfo.GetCurrentMethod().Name, 0, ex.Message, EventLogEntryType.Error); }
        }

        /// <summary>
        /// Turning on loads the configuration file, fires the INITIALIZE trigger and wires or
        /// unwires the external inputs. Turning off only detaches the input handler. An exception
        /// from ReadFile, such as a missing file, is not caught here.
        /// </summary>
        public override void SetActive(bool on)
        {
            IsIOActive.Value = on;
            if (on)
            {
                // The file name from the parameters is resolved against the application's swimming
                // data folder.
                var fname = Path.Combine(App.DRCSwimmingDataFolder, Param.FileName);
                ReadFile(fname);
                DefaultProtocol = Param.DefaultProtocol;
                var r = new IO_RecOut { MyTrig = EVENTLIST.INITIALIZE };
                OnEvent(r);
                if (Param.UseExternalInputs)
                {
                    // 10000 milliseconds gives each of inputs 2 and 3 a ten-second debounce, so
                    // repeated presses within that window are not reported as new pulses.
                    StTimerShell.NewTimer.SetDebouncingTimeOneInput(new StTime(StPrecision.MilliSecond, 10000), TfInputID.INPUT2);
                    StTimerShell.NewTimer.SetDebouncingTimeOneInput(new StTime(StPrecision.MilliSecond, 10000), TfInputID.INPUT3);

                    StTimerShell.NewTimer.OnNotArmedInputUI += NewTimer_OnNotArmedInputUI;
                }
                else
                {
                    // Detaching a handler that was never attached has no effect on a C# event, so
                    // this branch is harmless when inputs were never enabled.
                    StTimerShell.NewTimer.OnNotArmedInputUI -= NewTimer_OnNotArmedInputUI;
                }

            }
            else
            {
                StTimerShell.NewTimer.OnNotArmedInputUI -= NewTimer_OnNotArmedInputUI;
            }
        }

        /// <summary>
        /// Input 2 acts like the Blank menu command, clearing fields while the link is on. Input 3
        /// acts like Refresh and resends the current heat's state. Pulses on other inputs are
        /// ignored.
        /// </summary>
        private void NewTimer_OnNotArmedInputUI(object Sender, TfInputPulseEventArgs PulseInfo)
        {
            if (PulseInfo.InputID == TfInputID.INPUT2)
            {
                OnSendCommand("Blank");
            }
            if (PulseInfo.InputID == TfInputID.INPUT3)
            {
                OnSendCommand("Refresh");
            }
        }

        /// <summary>
        /// Forces Parent.LinkOn to 1 before copying it into Enabled. IsIOActive is reset from the
        /// startup setting, whatever SetActive last set.
        /// </summary>
        public override void UpdateValues()
        {
            // ContextMenu's setter discards the value, and its getter builds a new menu on every
            // read.
            ContextMenu = CreateContextMenu();
            Progress.Value = 0;
            Parent.LinkOn.Value = 1;
            Enabled.Value = Parent.LinkOn.Value;
            Name.Value = Parent.Name.Value;
            IsIOActive.Value = (Parent.ActivateAtStartup.Value == 1);
            Progressing.Value = false;
        }

        /// <summary>
        /// The two early returns turn a repeated register, or an unregister that was already done,
        /// into no action. The check depends on m_MyDrcMessageList being null only while
        /// unregistered.
        /// </summary>
        public override void RegisterMyDrcMessages(bool fRegister)
        {
            try
            {
                if (fRegister && m_MyDrcMessageList != null) return;
                if (!fRegister && m_MyDrcMessageList == null) return;

                base.RegisterMyDrcMessages(fRegister);
                // The accelerator key combines the type name with DetermineIOPos(), so it is the
                // same text for adding and for removing.
                string myname = GetType().Name.ToString() + "_" + DetermineIOPos().ToString();
                if (fRegister)
                {
                    InitSerialPortRouting();
                    SetSerialPortSettings();
                    InitRollingTimeFrame();
                    AQKeyboard.AddMyAccellerators(myname, this);
                    AQDebugAccess.Instance.DebugMessage(DebugCategory.SCB, "RegisterMessages {0} / {1}", myname, GetType().ToString());
                }

                if (!fRegister)
                {
                    m_MyDrcMessageList = null;
                    AQKeyboard.RemoveMyAccellerators(myname, true);
                    AQDebugAccess.Instance.DebugMessage(DebugCategory.SCB, "UnRegisterMessages {0}", GetType().ToString());
                }
            }
            catch (Exception ex) { Misc.LogException(GetType().Name, MethodInfo.GetCurrentMethod().Name, 0, ex.Message, EventLogEntryType.Error); }
        }
        /// <summary>
        /// Data is dropped entirely when AutoSend is off, and objects that are not IOData are
        /// ignored. Commands, race events and running-time updates each go to their own handler.
        /// </summary>
        public override void OnIOData(long cmd, long state, object objIOData, object param2)
        {
            if (!Param.AutoSend) return;

            var iodata = objIOData as IOData;
            if (iodata == null) return;
            switch (iodata.Type)
            {
                case IODType.Command:
                    OnSCBCommand(iodata);
                    return;
                case IODType.RaceEvent:
                    OnRaceEvent(iodata);
                    return;
                case IODType.Undefined:
                case IODType.Misc:
                    return;
                case IODType.RunningTime:
                    OnRTStatus(iodata);
                    return;
                default:
                    return;
            }
        }

        protected void OnRTStatus(IOData iodata)
        {
            try
            {
                var sub = (IODSRunningTime)(iodata.Subtype);
                switch (sub)
                {
                    case IODSRunningTime.EnterRace:
                    case IODSRunningTime.SetReadyForStart:
                        break;
                    case IODSRunningTime.SetOneInputForRTStart: break;
                    case IODSRunningTime.UnsetReadyForStart: break;
                    case IODSRunningTime.SetOneInputForRTStop: break;
                    case IODSRunningTime.PrepareForFinish: break;
                    default: break;
                }
            }
            catch (Exception ex) { Misc.LogException(GetType().Name, MethodInfo.GetCurrentMethod().Name, 0, ex.Message, EventLogEntryType.Error); }
        }

        /// <summary>
        /// Maps race-event subtypes onto trigger names. Split and finish waits carry the next lap
        /// distance in Dist, which ST, DT and DI use to find the record's lap.
        /// </summary>
        protected void OnRaceEvent(IOData iodata)
        {
            var at = 0;
            try
            {
                var sub = (IODSRaceEvent)(iodata.Subtype);
                switch (sub)
                {
                    case IODSRaceEvent.WaitingForStart:
                        // CLEAR runs first so its ClearString messages are queued ahead of the
                        // BEFSTART messages for the new race.
                        OnEvent(new IO_RecOut { MyHeat = iodata.Heat, MyTrig = EVENTLIST.CLEAR });
                        OnEvent(new IO_RecOut { MyHeat = iodata.Heat, MyTrig = EVENTLIST.BEFSTART });
                        break;
                    case IODSRaceEvent.WaitingForSplit:
                        var l1 = new IO_RecOut { MyHeat = iodata.Heat, MyTrig = EVENTLIST.BEFINTER };
                        var inf1 = iodata.Obj as OneLapInfo;
                        if (inf1 != null) { l1.Dist = inf1.Distance.ToString(); }
                        OnEvent(l1);
                        break;
                    case IODSRaceEvent.WaitingForFinish:
                        var l2 = new IO_RecOut { MyHeat = iodata.Heat, MyTrig = EVENTLIST.BEFFINIS };
                        var inf2 = iodata.Obj as OneLapInfo;
                        if (inf2 != null) { l2.Dist = inf2.Distance.ToString(); }
                        OnEvent(l2);
                        break;
                    case IODSRaceEvent.StartPulseReceived:
                        OnEvent(new IO_RecOut { MyHeat = iodata.Heat, MyTrig = EVENTLIST.AFTSTART });
                        break;
                    // Only the rank 1 arrival fires the trigger, so one message set follows each
                    // split or finish, built from the leader's pulse.
                    case IODSRaceEvent.Started:
                        if (iodata.Rank == 1)
                        {
                            OnEvent(new IO_RecOut { MyHeat = iodata.Heat, MyTrig = EVENTLIST.AFTINTER, MyPulse = iodata.Heat.MyTimingEvent.GetPulse(iodata.PulseSeqId) });
                        }
                        break;
                    case IODSRaceEvent.Finished:
                        if (iodata.Rank == 1)
                        {
                            OnEvent(new IO_RecOut { MyHeat = iodata.Heat, MyTrig = EVENTLIST.AFTFINIS, MyPulse = iodata.Heat.MyTimingEvent.GetPulse(iodata.PulseSeqId) });
                        }
                        break;
                    // Serial routing is rebuilt on meet open and on registration; meet close
                    // clears the screen before closing the ports.
                    case IODSRaceEvent.MeetOpened:
                        InitSerialPortRouting();
                        SetSerialPortSettings();
                        break;
                    case IODSRaceEvent.MeetClosed:
                        ClearScreen();
                        CloseSerial();
                        break;
                    default:
                        return;
                }
            }
            catch (Exception ex) { Misc.LogException(GetType().Name, MethodInfo.GetCurrentMethod().Name, at, ex.Message, EventLogEntryType.Error); }
        }
        #endregion
        private void SendResult(IOData iodata)
        {
            var sub = (IODSRaceEvent)(iodata.Subtype);
            var at = 0;
            try
            {
                at = 10;
                if (iodata.Heat == null) return;
            }
            catch (Exception ex) { Misc.LogException(GetType().Name, MethodInfo.GetCurrentMethod().Name, at, ex.Message, EventLogEntryType.Error); }
        }
        #region SCB
        /// <summary>
        /// REFRESH rewrites the caller's IOData with the online heat and the current IOState, then
        /// recurses once. Whatever state the link is in is simply applied again.
        /// </summary>
        protected void OnSCBCommand(IOData iodata)
        {
            var sub = (IODSCommand)iodata.Subtype;
            if (sub == IODSCommand.REFRESH)
            {
                iodata.Heat = GetOnlineHeat();
                iodata.Subtype = IOState;
                OnSCBCommand(iodata);
                return;
            }

            var at = 0;
            try
            {
                switch (sub)
                {
                    case IODSCommand.ON:
                        at = 10;
                        SetLinkOn((int)sub);
                        break;
                    case IODSCommand.OFF:
                        at = 20;
                        SetLinkOn((int)sub);
                        break;
                    case IODSCommand.RESULTS:
                        SetLinkOn((int)sub);
                        break;
                }
            }
            catch (Exception ex) { Misc.LogException(GetType().Name, MethodInfo.GetCurrentMethod().Name, at, ex.Message, EventLogEntryType.Error); }
        }
        #endregion
        #region IODash
        public StCommand SendCommand { get; set; }
        public StCommand ShortCutsCommand { get; set; }
        /// <summary>
        /// A non-string argument makes o1 null. The Length read then throws, and the exception is
        /// caught and logged here. An empty string is ignored.
        /// </summary>
        public void OnShortCutsCommand(object o)
        {
            try
            {
                var o1 = o as string;
                if (o1.Length == 0) return;
                AQDebugAccess.Instance.TimerLogMessage("Cmd VM:{0} M:{1} Prm:{2}", GetType().Name, MethodInfo.GetCurrentMethod().Name, o1);
                OnSendCommand(o1);
            }
            catch (Exception ex) { Misc.LogException(GetType().ToString(), MethodInfo.GetCurrentMethod().Name, 0, ex.Message.ToString(), EventLogEntryType.Error); }
        }
        /// <summary>
        /// Matching is case-sensitive, and a null or unknown string falls to the default and does
        /// nothing. These strings come from the context menu, shortcuts and external inputs.
        /// </summary>
        public void OnSendCommand(object o)
        {
            string r = o as string;
            AQDebugAccess.Instance.TimerLogMessage("Cmd VM:{0} M:{1} Prm:{2}", GetType().Name, MethodInfo.GetCurrentMethod().Name, r);
            switch (r)
            {
                case "On": SetLinkOn((int)SyreDor.Class.IODSCommand.ON); break;
                case "Off": SetLinkOn((int)SyreDor.Class.IODSCommand.OFF); break;
                case "Blank": SetLinkOn((int)SyreDor.Class.IODSCommand.Blank); break;
                case "Refresh": ManualSend(); break;
                default: break;
            }
        }
        /// <summary>
        /// Rebuilt on each read so Blank, Refresh and the tick always reflect the current IOState.
        /// </summary>
        public ObservableCollection<WPFMenuItem> ContextMenu
        {
            get { return CreateContextMenu(); }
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
        /// ON and OFF store the new state and copy its numeric value into Enabled and
        /// Parent.LinkOn. Blank leaves the state unchanged and clears fields only while ON. Other
        /// values change nothing.
        /// </summary>
        public void SetLinkOn(int state)
        {
            var iostate = (IODSCommand)state;
            if (iostate == SyreDor.Class.IODSCommand.ON)
            {
                IOState = SyreDor.Class.IODSCommand.ON;
                Enabled.Value = (int)iostate;
                Parent.LinkOn.Value = Enabled.Value;
            }
            else if (iostate == SyreDor.Class.IODSCommand.OFF)
            {
                IOState = SyreDor.Class.IODSCommand.OFF;
                Enabled.Value = (int)iostate;
                Parent.LinkOn.Value = Enabled.Value;
            }
            else if (iostate == SyreDor.Class.IODSCommand.Blank)
            {
                if (IOState == SyreDor.Class.IODSCommand.ON)
                {
                    OnEvent(new IO_RecOut { MyTrig = EVENTLIST.CLEAR });
                }
            }
        }
        /// <summary>
        /// On and Off are always added first, at indexes 0 and 1, which the tick code below relies
        /// on. Blank and Refresh appear only while the link is ON.
        /// </summary>
        public ObservableCollection<WPFMenuItem> CreateContextMenu()
        {
            var contextMenu = new ObservableCollection<WPFMenuItem>();
            var _on = new WPFMenuItem(TranslateProvider.GetTranslation("RecordOutput_Menu_On", "On"))
            {
                Command = SendCommand, CommandParameter = "On"
            };
            contextMenu.Add(_on);
            var _off = new WPFMenuItem(TranslateProvider.GetTranslation("RecordOutput_Menu_Off", "Off"))
            {
                Command = SendCommand, CommandParameter = "Off"
            };
            contextMenu.Add(_off);

            if (IOState == SyreDor.Class.IODSCommand.ON)
            {
                var _blank = new WPFMenuItem(TranslateProvider.GetTranslation("RecordOutput_Menu_Blank", "Blank"))
                {
                    Command = SendCommand, CommandParameter = "Blank"
                };
                contextMenu.Add(_blank);

                var _refresh = new WPFMenuItem(TranslateProvider.GetTranslation("RecordOutput_Menu_Refresh", "Refresh"))
                {
                    Command = SendCommand, CommandParameter = "Refresh"
                };
                contextMenu.Add(_refresh);
            }

            // All icons are blanked before the selected state's item gets the tick, so at most one
            // item shows it.
            foreach (var item in contextMenu)
            {
                item.IconUrl = "";
            }
            // define image of selected item
            switch (IOState)
            {
                case IODSCommand.ON:
                    contextMenu[0].IconUrl = "/Images/Misc/Tick.png";
                    break;
                case IODSCommand.OFF:
                    contextMenu[1].IconUrl = "/Images/Misc/Tick.png";
                    break;
            }
            return contextMenu;
        }
        /// <summary>
        /// Elems is emptied before reading, so a read that fails part way leaves only the lines
        /// read so far. Lines that are exactly empty or start with // are skipped, but
        /// whitespace-only lines are kept as entries.
        /// </summary>
        public void ReadFile(string filename)
        {
            Elems.Clear();
            var sr = new StreamReader(filename);
            while (!sr.EndOfStream)
            {
                var line = sr.ReadLine();
                if (line == "") continue;
                if (line.StartsWith("//")) continue;
                Elems.Add(new IO_RecordOuptutElem(line));
            }
            sr.Close();
        }

        /// <summary>
        /// Rebuilds the trigger for the current heat from its state. For example, take a leading
        /// lane on lap 3 whose lap 4 info exists on the Right side while RightFirstLaneStatus is
        /// WaitingFinish: that gives BEFFINIS with Dist set to lap 4's distance.
        /// </summary>
        private void ManualSend()
        {
            var current = TimingEventsManager.Instance.CurrentHeat;
            if (current == null) return;
            // A heat that is not flagged current produces nothing.
            if (!current.IsCurrentHeat.Value) return;
            var r = new IO_RecOut { MyHeat = current };
            if (current.ExtHeatStatus.Value == RacesStatus.WaitingForStart)
            {
                r.MyTrig = EVENTLIST.BEFSTART;
                OnEvent(r);
                return;
            }
            // This value is always replaced at the end, because trig starts as CLEAR and is
            // assigned to r.MyTrig unconditionally.
            r.MyTrig = EVENTLIST.BEFINTER;
            // Without a rank 1 lane, the first lane's lap counter decides which lap is inspected.
            var lane = current.LaneResults.FirstOrDefault(h => h.Rank.Value == 1);
            if (lane == null) lane = current.LaneResults.First();
            var side = HASide.Left;
            var trig = EVENTLIST.CLEAR;
            var lapinfo = current.LapsInfo.GetLapInfo(lane.CurrentLap.Value + 1);
            // No next lap means the lane is on its last known lap. Only a finish lap turns the
            // trigger into AFTFINIS; otherwise it stays CLEAR and the fields are blanked.
            if (lapinfo == null)
            {
                lapinfo = current.LapsInfo.GetLapInfo(lane.CurrentLap.Value);
                if (lapinfo == null) return;
                if (lapinfo.IsFinish) trig = EVENTLIST.AFTFINIS;
            }
            else
            {
                // A lap on a side whose first-lane status is neither WaitingSplit nor
                // WaitingFinish keeps CLEAR.
                side = lapinfo.Side;
                if (side == HASide.Left)
                {
                    if (current.LeftFirstLaneStatus.Value == LaneStatus.WaitingSplit)
                        trig = EVENTLIST.BEFINTER;
                    if (current.LeftFirstLaneStatus.Value == LaneStatus.WaitingFinish)
                        trig = EVENTLIST.BEFFINIS;
                }
                else if (side == HASide.Right)
                {
                    if (current.RightFirstLaneStatus.Value == LaneStatus.WaitingSplit)
                        trig = EVENTLIST.BEFINTER;
                    if (current.RightFirstLaneStatus.Value == LaneStatus.WaitingFinish)
                        trig = EVENTLIST.BEFFINIS;
                }
            }
            r.MyTrig = trig;
            if (lapinfo != null)
            {
                r.Dist = lapinfo.Distance.ToString();
            }
            // The event carries no pulse, so DT, LF, NF and NR queue nothing for a manual send.
            OnEvent(r);
        }
        /// <summary>
        /// Id 0 is the heat's first record. An event without a heat, or an id past the end of
        /// Records, yields null; callers stop at -1 before calling.
        /// </summary>
        private MvvmExtCstRecordEntry GetRecord(IO_RecOut r, int id)
        {
            if (r == null) return null;
            if (r.MyHeat == null) return null;
            if (r.MyHeat.Records.Count <= id) return null;
            return r.MyHeat.Records[id];
        }
        public void OnClear()
        {
            var r = new IO_RecOut { MyTrig = EVENTLIST.CLEAR };
            OnEvent(r);
        }
        /// <summary>
        /// Sends one message per call to every destination token, splitting Destinations on single
        /// spaces. For example, "DISPLAY SERIAL1" logs the text and sends it to Port1. SERIAL3 is
        /// routed to Port5. While messages remain, it schedules itself again, so the queue drains
        /// one message per task.
        /// </summary>
        private void SendNext(long p1, long p2, object data, object sender)
        {
            if (MsgList.Count() > 0)
            {
                var fst = MsgList.First();
                foreach (var msg in Param.Destinations.Split(' '))
                {
                    switch (msg.Trim())
                    {
                        case "DISPLAY":
                            DrcApp.Log("RECORDOUTPUT: {0}", fst.Msg);
                            break;
                        case "SERIAL1":
                            StTimerShell.NewTimer.SendMessageToSerialPort(fst.Msg.StringToSerMess(), TfSerialPortID.Port1);
                            break;
                        case "SERIAL2":
                            StTimerShell.NewTimer.SendMessageToSerialPort(fst.Msg.StringToSerMess(), TfSerialPortID.Port2);
                            break;
                        case "SERIAL3":
                            StTimerShell.NewTimer.SendMessageToSerialPort(fst.Msg.StringToSerMess(), TfSerialPortID.Port5);
                            break;
                        default:
                            break;
                    }
                }
                MsgList.RemoveAt(0);
            }
            if (MsgList.Count() > 0)
            {
                DrcApp.Task(new StNetTask(SendNext), 0, 0, null, null, DrcCmd.Back2Context);
            }

        }

        /// <summary>
        /// Returns false when r is null, the link is not ON, no config line matches, or the line
        /// has no actions. Otherwise it returns true after scheduling SendNext. The pending clear
        /// timer is removed before the ON check, so any event cancels a delayed clear.
        /// </summary>
        public bool OnEvent(IO_RecOut r)
        {
            if (r == null) return false;
            NewRecordSent = false;
            DrcApp.Remove(new StNetTask(OnClearTimer));
            if (IOState != SyreDor.Class.IODSCommand.ON) return false;
            try
            {
                // Only the first line whose ConfigName and Trigger both match is used; later
                // duplicates in the file are ignored.
                var elems = Elems.FirstOrDefault(x => x.ConfigName == Param.ConfigName && x.Trigger == r.MyTrig.ToString());
                if (elems == null) return false;
                m_fClear = r.MyTrig == EVENTLIST.CLEAR;
                if (elems.Actions.Count() == 0) return false;
                // The loop header has no increment; the two while loops at the bottom skip the
                // current word and then the spaces after it. For example, "CL0 KI1 TI1" dispatches
                // at offsets 0, 4 and 8.
                for (int i = 0; i < elems.Actions.Count(); )
                {
                    var act = GetAction(elems, i);
                    if (act == "CL") ActionCL(r, elems, i);
                    else if (act == "KI") ActionKI(r, elems, i);
                    else if (act == "TI") ActionTI(r, elems, i);
                    else if (act == "ST") ActionST(r, elems, i);
                    else if (act == "DT") ActionDT(r, elems, i);
                    else if (act == "NF") ActionNF(r, elems, i);
                    else if (act == "LF") ActionLF(r, elems, i);
                    else if (act == "DI") ActionDI(r, elems, i);
                    else if (act == "NR") ActionNR(r, elems, i);
                    else if (Param.Destinations.Contains("DISPLAY"))
                        DrcApp.Log(string.Format("RECORDOUTPUT: Unknow action {0}", act));
                    while (i < elems.Actions.Length && elems.Actions[i] != ' ') i++;
                    while (i < elems.Actions.Length && elems.Actions[i] == ' ') i++;
                }
            }
            catch (Exception ex) { Misc.LogException(GetType().ToString(), MethodInfo.GetCurrentMethod().Name, 0, ex.Message, EventLogEntryType.Error); }

            // This runs even after an exception, so messages queued before the failing action are
            // still sent.
            DrcApp.Task(new StNetTask(SendNext), 0, 0, null, null, DrcCmd.Back2Context);
            return true;
        }
        /// <summary>
        /// Returns the whole word at offset, up to the next space or the end. For "TI12 KI1" at
        /// offset 0, that is "TI12", which tags the message.
        /// </summary>
        private string GetActionAndId(IO_RecordOuptutElem elem, int offset)
        {
            var pos = elem.Actions.Substring(offset).IndexOf(' ');
            if (pos == -1) pos = elem.Actions.Length - offset;
            return elem.Actions.Substring(offset, pos);
        }
        /// <summary>
        /// Returns an empty string when fewer than two characters remain, and OnEvent treats that
        /// as an unknown action.
        /// </summary>
        private string GetAction(IO_RecordOuptutElem elem, int offset)
        {
            if (elem.Actions.Length < offset + 2) return "";
            return elem.Actions.Substring(offset, 2);
        }
        /// <summary>
        /// Takes the first run of digits inside the word at offset. "KI12" gives 12, while a word
        /// shorter than three characters or one without digits gives -1.
        /// </summary>
        private int GetActionId(IO_RecordOuptutElem elem, int offset)
        {
            if (elem.Actions.Length >= offset + 3)
            {
                var pos = elem.Actions.Substring(offset).IndexOf(' ');
                if (pos == -1) pos = elem.Actions.Length - offset;
                var s = System.Text.RegularExpressions.Regex.Match(elem.Actions.Substring(offset, pos), @"\d+").Value;
                if (string.IsNullOrEmpty(s)) return -1;
                int t;
                if (int.TryParse(s, out t)) return t;
            }
            return -1;
        }
        // elem is the current record format to send
        // offset is the position of action starting index in the string that defines the action
        private bool ActionCL(IO_RecOut r, IO_RecordOuptutElem elem, int offset)
        {
            // CLA queues a single message tagged CLA with empty text instead of starting a clear.
            if (elem.Actions.Substring(offset, 3) == "CLA")
            {
                MsgList.Add(new IO_RecordOutputMsg(0, "CLA", ""));
                return true;
            }
            var id = GetActionId(elem, offset);
            // CL with id 0 clears at once, re-entering OnEvent with a CLEAR trigger unless a clear
            // is already running. Any other id, including -1 when there are no digits, schedules a
            // clear after id seconds: CL5 waits 5000 ms.
            if (id == 0)
            {
                // The m_fClear check stops a CL0 inside the CLEAR line from starting another
                // clear.
                if (!m_fClear)
                {
                    OnClear();
                    // The nested OnEvent leaves m_fClear true. Resetting it lets the rest of this
                    // event's actions send real data, and the clear's messages are queued ahead of
                    // them.
                    m_fClear = false;
                }
            }
            else
            {
                // The delay is id times 1000 milliseconds, and the timer fires OnClearTimer back
                // on the application context.
                DrcApp.Timer(new StNetTask(OnClearTimer), 0, 0, null, id * 1000, 0, DrcCmd.Back2Context);
            }
            return true;
        }
        /// <summary>
        /// Runs the delayed clear scheduled by ActionCL. A later OnEvent removes this task before
        /// it fires.
        /// </summary>
        private void OnClearTimer(long p1, long p2, object data, object sender)
        {
            OnClear();
        }
        /// <summary>
        /// Queues the record's Type text, tagged with the action word such as "KI1". Without digits
        /// it sends nothing, even during a clear. During a clear it sends ClearString even if the
        /// record does not exist.
        /// </summary>
        private bool ActionKI(IO_RecOut r, IO_RecordOuptutElem elem, int offset)
        {
            var act = GetAction(elem, offset);
            var id = GetActionId(elem, offset);
            if (id == -1) return false;
            if (m_fClear)
            {
                MsgList.Add(new IO_RecordOutputMsg(0, GetActionAndId(elem, offset), ClearString));
                return true;
            }
            var record = GetRecord(r, id);
            if (record == null) return false;
            act = GetActionAndId(elem, offset);
            MsgList.Add(new IO_RecordOutputMsg(0, act, record.Type));
            return true;
        }
        /// <summary>
        /// Same pattern as ActionKI, but the text is the record's time formatted by AQFormated.
        /// </summary>
        private bool ActionTI(IO_RecOut r, IO_RecordOuptutElem elem, int offset)
        {
            var act = GetAction(elem, offset);
            var id = GetActionId(elem, offset);
            if (id == -1) return false;
            if (m_fClear)
            {
                MsgList.Add(new IO_RecordOutputMsg(0, GetActionAndId(elem, offset), ClearString));
                return true;
            }
            var record = GetRecord(r, id);
            if (record == null) return false;
            act = GetActionAndId(elem, offset);
            MsgList.Add(new IO_RecordOutputMsg(0, act, record.Time.Value.AQFormated()));
            return true;
        }
        /// <summary>
        /// Compares the pulse with the record at the current distance. For example, a net time of
        /// 62.50 s against a record lap of 63.00 s is negative and gets no "+". 63.20 s against
        /// 63.00 s gives "+" before the formatted delta.
        /// </summary>
        private bool ActionDT(IO_RecOut r, IO_RecordOuptutElem elem, int offset)
        {
            var act = GetAction(elem, offset);
            var id = GetActionId(elem, offset);
            if (id == -1) return false;
            if (m_fClear)
            {
                MsgList.Add(new IO_RecordOutputMsg(0, GetActionAndId(elem, offset), ClearString));
                return true;
            }
            var record = GetRecord(r, id);
            if (record == null) return false;
            // The pulse distance overrides Dist and is written back to r, so later actions in the
            // same event see it too.
            if (r.MyPulse != null && !string.IsNullOrEmpty(r.MyPulse.Distance.Value))
            {
                r.Dist = r.MyPulse.Distance.Value;
            }
            int i = 0;
            // A Dist that fails to parse leaves i at 0, so only a lap distance of 0 can match.
            int.TryParse(r.Dist, out i);
            var li = record.LapDistances.FirstOrDefault(x => x.LapDistance.Value == i);
            if (li == null || r.MyPulse == null) return false;
            // The difference is the pulse net time minus the record's lap time at the same
            // distance; a non-negative result gets a leading "+". An event without a pulse sends
            // nothing for this field.
            var runtime = r.MyPulse.NetTime.Value - record.LapTimes[li.ObjectInfo.Index1].LapTime.Value;

            act = GetActionAndId(elem, offset);
            var str = runtime.AQDeltaFormated().Trim();
            if (!runtime.Negative) str = "+" + str;
            MsgList.Add(new IO_RecordOutputMsg(0, act, str));
            return true;
        }
        /// <summary>
        /// The character right after "DI" is appended to the distance as is. For example, "DI0"
        /// with distance 50 sends "500". Unlike the other field actions, it needs no record.
        /// </summary>
        private bool ActionDI(IO_RecOut r, IO_RecordOuptutElem elem, int offset)
        {
            var act = GetAction(elem, offset);
            var decimals = elem.Actions.Substring(offset + 2, 1);
            if (m_fClear)
            {
                MsgList.Add(new IO_RecordOutputMsg(0, GetActionAndId(elem, offset), ClearString));
                return true;
            }
            if (r.MyPulse != null && !string.IsNullOrEmpty(r.MyPulse.Distance.Value))
            {
                r.Dist = r.MyPulse.Distance.Value;
            }
            int i = 0;
            if (int.TryParse(r.Dist, out i))
            {
                act = GetActionAndId(elem, offset);
                MsgList.Add(new IO_RecordOutputMsg(0, act, i.ToString()+decimals));
                return true;
            }
            return false;
        }
        /// <summary>
        /// Sends the pulse's lane number and needs no record; events without a pulse queue nothing.
        /// </summary>
        private bool ActionLF(IO_RecOut r, IO_RecordOuptutElem elem, int offset)
        {
            var act = GetAction(elem, offset);
            if (m_fClear)
            {
                MsgList.Add(new IO_RecordOutputMsg(0, GetActionAndId(elem, offset), ClearString));
                return true;
            }
            if (r.MyPulse != null)
            {
                int lane = r.MyPulse.Lane.Value;
                act = GetActionAndId(elem, offset);
                MsgList.Add(new IO_RecordOutputMsg(0, act, lane.ToString()));
                return true;
            }
            return false;
        }
        /// <summary>
        /// Looks up the lane named in the pulse and sends its first competitor name. An event
        /// without both a pulse and a heat, or a lane that is not found, sends nothing.
        /// </summary>
        private bool ActionNF(IO_RecOut r, IO_RecordOuptutElem elem, int offset)
        {
            var act = GetAction(elem, offset);
            if (m_fClear)
            {
                MsgList.Add(new IO_RecordOutputMsg(0, GetActionAndId(elem, offset), ClearString));
                return true;
            }

            if (r.MyPulse != null && r.MyHeat != null)
            {
                r.MyHeat.MyPoolConfig.GetVisualPositionFromLaneNb(r.MyPulse.Lane.Value);
                int iLane = r.MyPulse.Lane.Value;
                var name = r.MyHeat.GetLane(iLane);
                if (name != null)
                {
                    act = GetActionAndId(elem, offset);
                    MsgList.Add(new IO_RecordOutputMsg(0, act, name.GetCompetitorName(0)));
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Queues the configured prefix plus the record's Type only when the pulse net time is
        /// strictly below the record time. An unbeaten record still returns true. With "NR0 NR1"
        /// and both records beaten, only record 0 is announced.
        /// </summary>
        private bool ActionNR(IO_RecOut r, IO_RecordOuptutElem elem, int offset)
        {
            var act = GetAction(elem, offset);
            var id = GetActionId(elem, offset);
            if (id == -1) return false;
            if (m_fClear)
            {
                MsgList.Add(new IO_RecordOutputMsg(0, GetActionAndId(elem, offset), ClearString));
                return true;
            }
            if (r.MyPulse == null) return false;
            if (NewRecordSent) return false;
            var record = GetRecord(r, id);
            if (record == null) return false;
            if (r.MyPulse.NetTime.Value < record.Time.Value)
            {
                NewRecordSent = true;
                act = GetActionAndId(elem, offset);
                var prefix = Param.NewRecordPrefix;
                MsgList.Add(new IO_RecordOutputMsg(0, act, prefix + record.Type));
            }
            return true;
        }
        /// <summary>
        /// Sends the record's lap time at the distance in Dist. Dist is replaced by the pulse
        /// distance only if DT or DI ran earlier in the same event. A null or non-numeric Dist
        /// parses as 0.
        /// </summary>
        private bool ActionST(IO_RecOut r, IO_RecordOuptutElem elem, int offset)
        {
            var act = GetAction(elem, offset);
            var id = GetActionId(elem, offset);
            if (id == -1) return false;
            if (m_fClear)
            {
                MsgList.Add(new IO_RecordOutputMsg(0, GetActionAndId(elem, offset), ClearString));
                return true;
            }
            var record = GetRecord(r, id);
            if (record == null) return false;
            int i = 0;
            int.TryParse(r.Dist, out i);
            var li = record.LapDistances.FirstOrDefault(x => x.LapDistance.Value == i);
            if (li == null) return false;
            var laptime = record.LapTimes[li.ObjectInfo.Index1].LapTime.Value;
            // When the record has no lap time at that distance, nothing is queued but the action
            // still counts as done.
            if (laptime != null)
            {
                act = GetActionAndId(elem, offset);
                MsgList.Add(new IO_RecordOutputMsg(0, act, laptime.AQFormated()));
            }
            return true;
        }
        #endregion
    }
}
