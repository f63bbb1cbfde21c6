/*
 * Drives a serial results-display link called OSM6, turning race, running-time and command
 * notifications into two-frame text messages and writing them to a serial port. OnIOData
 * dispatches each notification to a handler. The handlers fill a shared set of m_ field buffers,
 * and ConstructMessage joins those buffers into one string that SendMessageToSerial writes.
 * InitSerialPortRouting and CloseSerial own the port object, and TPTask keeps a periodic heartbeat
 * going. Incoming port data reaches OnSerialPortMessage through the message name "IO"+position and
 * sets the connection indicator, which TPCheck clears after five seconds of silence.
 */
using SyreDor.DataAccess;
using SyreDor.Events;
using SyreDor.ExtensionMethod;
using SyreDor.Interfaces;
using SyreDor.IOsParams;
using SyreDor.ViewModels;
using DradeZa.Drc;
using DradeZa.Drc.Data.QuantumAQ;
using DradeZa.Drc.DataDirectAcces;
using DradeZa.Quantum.Core;
using DradeZa.Quantum.Translation;
using DradeZa.Quantum.UILib.BaseView;
using DradeZa.Wpf.Framework.Commanding;
using DradeZa.Wpf.Framework.UI;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Timers;

namespace SyreDor.Class
{
    class IODH_OSM6 : IO_Base, IODashBoard
    {
        #region Fields

        /// <summary>
        /// The m_ string fields below are the field buffers that ConstructMessage joins. They are
        /// shared by every send path, so each sender must set every field it relies on before
        /// calling ConstructMessage; any field it leaves alone keeps the value from the previous
        /// message.
        /// </summary>
        private string m_EventNb;
        private string m_HeatNb;
        private string m_Lap;
        private string m_UsedLane;
        private string m_MsgType;
        private string m_KindOfTime;
        private string m_TimeType;
        private string m_Rank;
        private string m_Lane;
        private string m_CurrentLap;
        private string m_Time;
        private string m_TimeModifier;
        /// <summary>
        /// Latched from Params.SendBx at SetReadyForStart and in SendOneResult. OnRaceEvent reads
        /// the latched value, so a settings change only takes effect at the next ready-for-start or
        /// results send.
        /// </summary>
        private bool m_SendBx;
        private RaceContext m_RaceContext;
        /// <summary>
        /// The port object this link owns. It is null while closed: CloseSerial disposes it and
        /// sets it to null, and InitSerialPortRouting or SendMessageToSerial recreate it on demand.
        /// </summary>
        private QSWSerialPort m_Msp;
        /// <summary>
        /// Holds the registration of OnSerialPortMessage under "IO"+position. It is created on
        /// register and set back to null on unregister.
        /// </summary>
        private AQDrcMessageList m_MyLocalDrcMessageList;
        #endregion

        /// <summary>
        /// Seeds each display wrapper from the Parent IO settings, then applies the link state and
        /// the info text. Event and heat numbers start as the placeholders below and are replaced
        /// once AssignEventAndHeatNb finds a heat.
        /// </summary>
        public IODH_OSM6(object parent)
            : base(parent)
        {
            // The placeholders have the fixed widths of the message fields: three characters for
            // the event and two for the heat.
            m_EventNb = "EEE";
            m_HeatNb = "HH";
            // Context-menu items send a string parameter here, and OnSendCommand maps it to an
            // action.
            SendCommand = new StCommand
                {
                    ExecuteDelegate = o =>
                        {
                            OnSendCommand(o);
                        }
                };

            ContextMenu = CreateContextMenu();

            Progress = new CustomDataWrapper<int>() { Value = 0 };
            // Enabled mirrors the stored link state, and SendMessageToSerial only writes to the
            // port when it is 1 or 3.
            Enabled = new CustomDataWrapper<int>() { Value = Parent.LinkOn.Value };
            Name = new CustomDataWrapper<string>() { Value = Parent.Name.Value };
            IsIOActive = new CustomDataWrapper<bool>() { Value = Parent.ActivateAtStartup.Value == 1 };
            Progressing = new CustomDataWrapper<bool>() { Value = false };
            IsConnected = new CustomDataWrapper<int>() { Value = 0 };
            IsBidirectional = new CustomDataWrapper<bool>() { Value = true };


            // SetLinkOn writes Enabled back into Parent.LinkOn and, for ON, pulls the current
            // event and heat numbers from the online heat.
            SetLinkOn(Enabled.Value);
            UpdateInfo();


            ShortCutsCommand = new StCommand();
            ShortCutsCommand.ExecuteDelegate = OnShortCutsCommand;
        }

        /// <summary>
        /// Activation is refused when no serial port id is configured. In that case the start-up
        /// flag is also cleared, so the event handlers, which check ActivateAtStartup, stay silent.
        /// </summary>
        public override void SetActive(bool on)
        {
            if (string.IsNullOrEmpty(Params.SerialPortId))
            {
                Parent.ActivateAtStartup.Value = 0;
                on = false;
            }

            IsIOActive.Value = on;
        }

        /// <summary>
        /// Re-reads every display wrapper from the Parent settings after they have been edited, and
        /// re-applies the link state.
        /// </summary>
        public override void UpdateValues()
        {
            ContextMenu = CreateContextMenu();

            Progress.Value = 0;
			
			Enabled.Value = Parent.LinkOn.Value;
			Name.Value = Parent.Name.Value;
			IsIOActive.Value = Parent.ActivateAtStartup.Value == 1;
			Progressing.Value = false;
			SetLinkOn(Enabled.Value);
        }

        /// <summary>
        /// Shows the connection as "portId(settings)" in the Parent info text.
        /// </summary>
        public override void UpdateInfo()
        {
            var connection = Params.SerialPortId;
            var parameters = Params.SerialPortSettings;
            Parent.Info.Value = connection + "(" + parameters + ")";
        }

        /// <summary>
        /// Registration is idempotent. m_MyDrcMessageList being non-null marks this IO as
        /// registered, so a repeated register or unregister returns before any side effect.
        /// </summary>
        public override void RegisterMyDrcMessages(bool fRegister)
        {
            if (fRegister && m_MyDrcMessageList != null)
                return;
            if (!fRegister && m_MyDrcMessageList == null)
                return;

            base.RegisterMyDrcMessages(fRegister);

            // Type name plus IO position, used as the key for adding and removing keyboard
            // accelerators, so that two IOs of this type keep separate shortcuts.
            string className = GetType().Name + "_" + DetermineIOPos();
            if (fRegister)
            {
                // Opening the port here means results can flow as soon as registration completes.
                InitSerialPortRouting();
                // Set it again ! (sometimes it is NOT! (don't know why !?)
                SetSerialPortSettings();
                AQKeyboard.AddMyAccellerators(className, this);
                AQDebugAccess.Instance.DebugMessage(DebugCategory.SCB,string.Format("RegisterMessages {0} / {1}", className, GetType()));
            }
            else
            {
                CloseSerial();
                AQKeyboard.RemoveMyAccellerators(className);
                AQDebugAccess.Instance.DebugMessage(DebugCategory.SCB, string.Format("UnRegisterMessages {0}", GetType()));
                // Stops the heartbeat timer so that it no longer fires after unregistering.
                DrcApp.Remove(TPTask);
            }

            // This name matches the port's MyMessageNameForNotification, which is what routes the
            // port's receive notifications to OnSerialPortMessage.
            string basename = "IO" + DetermineIOPos();
            if (m_MyLocalDrcMessageList == null)
                m_MyLocalDrcMessageList = new AQDrcMessageList();
            m_MyLocalDrcMessageList.RegUnregOneMess(fRegister, basename, OnSerialPortMessage);

            // Both lists are cleared so that the guard at the top lets the next register call
            // through.
            if (fRegister == false)
            {
                m_MyLocalDrcMessageList = null;
                m_MyDrcMessageList = null;
            }
        }
 

        #region Properties
        /// <summary>
        /// Fetched lazily from the DRCAccessRace singleton and cached. Assigning null makes the
        /// next read fetch it again.
        /// </summary>
        public RaceContext RaceContext
        {
            get
            {
                return m_RaceContext ?? (m_RaceContext = DRCAccessRace.Instance.RaceContext);
            }
            set
            {
                m_RaceContext = value;
            }
        }

        /// <summary>
        /// Exposes the lazily built parameter object. Replacing it from outside is not supported
        /// and throws.
        /// </summary>
        public override object MyParamsObject
        {
            get
            {
                return Params;
            }
            set
            {
                throw new NotSupportedException();
            }
        }
        /// <summary>
        /// Built on first use from Parent, and then reused for every later read.
        /// </summary>
        IODH_OSM6Params Params
        {
            get
            {
                if (m_params == null)
                    m_params = new IODH_OSM6Params(Parent);
                return m_params;
            }
        }

        IODH_OSM6Params m_params;
        #endregion

        #region IO_Base override functions

        /// <summary>
        /// Any payload that is not an IOData, and any IOData type other than the three handled
        /// below, is ignored.
        /// </summary>
        public override void OnIOData(long cmd, long state, object objIOData, object param2)
        {
            var iodata = objIOData as IOData;
            if (iodata == null)
                return;
            switch (iodata.Type)
            {
                case IODType.RaceEvent:
                    OnRaceEvent(iodata);
                    break;
                case IODType.Command:
                    OnDHCommand(iodata);
                    break;
                case IODType.RunningTime:
                    OnRTStatus(iodata);
                    break;
            }
        }

        /// <summary>
        /// Handles a race event. Meet open and close act on the Parent's MyIOSCB port, and Official
        /// sends the DNx and official messages and returns. For every other subtype that has a
        /// heat, the code looks up the pulse, fills the message buffers, adjusts them per subtype
        /// and sends one message.
        /// </summary>
        protected void OnRaceEvent(IOData iodata)
        {
            // Nothing is sent while the IO is not set to activate at start-up.
            if (Parent.ActivateAtStartup.Value == 0)
                return;

            var lErrorPos = 0;
            // The subtype is read twice, here and again below. Meet open and close have no early
            // return, so they also go on to pulse handling when the event carries a heat.
            var eventSubType = (IODSRaceEvent)iodata.Subtype;

            switch (eventSubType)
            {
                case IODSRaceEvent.MeetOpened:
                    Parent.MyIOSCB.InitSerialPortRouting();
                    // Set it again ! (sometimes it is NOT! (don't know why !?)
                    Parent.MyIOSCB.SetSerialPortSettings();
                    break;

                case IODSRaceEvent.MeetClosed:
                    Parent.MyIOSCB.CloseSerial();
                    break;

                // A DNx message is sent first for each lane marked DNF, DNS or DSQ, then one type
                // "1" official message. The return skips all pulse handling, including the
                // MyTimingEvent reset in the finally block.
                case IODSRaceEvent.Official:
                    if (iodata.Heat != null)
                    {
                        // SEND DNx
                        SendDNx(iodata);

                        AssignEventAndHeatNb(iodata.Heat);
                        SendOfficialMessage(iodata.Heat);
                    }
                    return;
            }
			
			// A heat is needed for the pulse lookup. Events without one, such as meet open or
			// close, stop here.
			if (iodata.Heat == null) 
				return;
			
            try
            {
                // Returning on a missing pulse still runs the finally block, which resets the
                // heat's MyTimingEvent.
                var pulse = iodata.Heat.MyTimingEvent.GetPulse(iodata.PulseSeqId);
                if (pulse == null)
                    return;

                AssignEventAndHeatNb(iodata.Heat);
                m_Time = pulse.NetTime.Value.AQFormated();
                m_TimeModifier = " ";
                // The lane field holds one character: the second character of the lane number
                // padded to two. Lane 3 gives " 3" and then "3"; lane 10 gives "10" and then "0",
                // which matches FillUsedLanes treating lanes 0 and 10 alike.
                m_Lane = pulse.Lane.Value.ToString().PadLeft(2).Substring(1, 1);
                m_Rank = iodata.Rank.ToString().PadLeft(2);
                // The lap field is the heat's total number of laps and the current-lap field is
                // the pulse's lap, each right-aligned to two characters (4 becomes " 4").
                m_Lap = iodata.Heat.LapsInfo.GetNbOfLaps(HASide.None).ToString().PadLeft(2);
                m_CurrentLap = pulse.Lap.Value.ToString().PadLeft(2);
                m_MsgType = "2";
                m_TimeType = " ";

                // Default TP pulse not armed
                ulong lSeqId = 0;

                // lSeqId becomes non-zero only when the lane's lap holds a time entry whose Item
                // equals this pulse's SeqID. The EditedTimeChange branches for B1 to B3 use it to
                // decide whether to send a button message.
                var lane = iodata.Heat.GetLane(pulse.Lane.Value);
                if (lane != null)
                {
                    var time = lane.GetLap(pulse.Lap.Value).Time.FirstOrDefault(t => t.Item.Value == pulse.SeqID.Value);
                    if (time != null)
                        lSeqId = time.ObjectInfo.BinKey;
                }

                // M Time
                if (pulse.RealPulse.Value == false && pulse.ContactType.Value != Contact.Backup)
                    m_TimeType = "M";

                // A time-type "M" is set just above for a non-real pulse unless it comes from the
                // Backup contact. The subtype switch below may overwrite it.
                FillUsedLanes(iodata.Heat);
                // Each case sets the kind-of-time letter and may override the time type, time,
                // rank and lap fields. Cases that return send nothing, and cases that change
                // nothing keep the m_KindOfTime left by the previous message.
                var evenType = (IODSRaceEvent)iodata.Subtype;
                switch (evenType)
                {
                    case IODSRaceEvent.Started:
                        m_KindOfTime = "I";
                        break;

                    case IODSRaceEvent.Finished:
                        m_KindOfTime = "A";
                        break;

                    // A start-pulse event only produces a message when the pulse came from the
                    // Start contact.
                    case IODSRaceEvent.StartPulseReceived:
                        if (pulse.ContactType.Value != Contact.Start)
                            return;
                        m_KindOfTime = "S";
                        break;

                    // A lap increase sends no message.
                    case IODSRaceEvent.LapPlusOne:
                        return;

                    case IODSRaceEvent.LapMinusOne:
                        m_KindOfTime = "I";
                        // Configured marker characters are forced to exactly one character: longer
                        // values are cut to their first character and shorter ones are padded with
                        // a space.
                        m_TimeType = Params.CharTPDeleted.PadRight(1).Substring(0, 1);
                        break;
                    // A reaction time is sent as a signed delta. The rank shows "D ", the current
                    // lap is blanked, and the time field is five spaces, the sign, a space and the
                    // unsigned delta.
                    case IODSRaceEvent.ReactionTimeAtStart:
                        m_KindOfTime = "R";
                        m_CurrentLap = "  ";
                        m_Rank = "D ";
                        // The sign comes from Negative, so any '-' produced by the delta formatter
                        // is stripped below to avoid showing it twice.
                        m_TimeType = pulse.NetTime.Value.Negative ? "-" : "+";
                        var sdeltarea = pulse.NetTime.Value.AQDeltaFormated();
                        if (sdeltarea.Contains('-'))
                            sdeltarea = sdeltarea.Substring(1);
                        m_Time = "     " + m_TimeType + " " + sdeltarea;
                        break;
                    case IODSRaceEvent.DeltaRelayTime:
                        m_KindOfTime = "D";
                        m_Rank = "D ";
                        m_TimeType = pulse.NetTime.Value.Negative ? "-" : "+";
                        var sdelta = pulse.NetTime.Value.AQDeltaFormated();
                        if (sdelta.Contains('-'))
                            sdelta = sdelta.Substring(1);
                        m_Time = "     " + m_TimeType + " " + sdelta;
                        break;
                    // Button times are sent as message type "7" only when SendBx was latched at
                    // ready-for-start, with the time type holding the button number 1 to 3.
                    case IODSRaceEvent.ButtonTime:
                        if (m_SendBx == false)
                            return;
                        m_KindOfTime = "B";
                        m_MsgType = "7";
                        // OSM6
                        switch (pulse.ContactType.Value)
                        {
                            case Contact.B1:
                                m_TimeType = "1";
                                break;
                            case Contact.B2:
                                m_TimeType = "2";
                                break;
                            case Contact.B3:
                                m_TimeType = "3";
                                break;
                        }
                        break;

                    // An edited time is "A" on the final lap and "I" otherwise. For example, with
                    // 4 laps, lap 4 gives "A" and lap 2 gives "I". The contact type then refines
                    // the fields.
                    case IODSRaceEvent.EditedTimeChange:
                        // Worked example: GetNbOfLaps returns 4 and pulse.Lap is 4, so the kind is
                        // "A".
                        m_KindOfTime = pulse.Lap.Value == iodata.Heat.LapsInfo.GetNbOfLaps(HASide.None) ? "A" : "I";
                        switch (pulse.ContactType.Value)
                        {
                            // An unofficial B time is dropped when SendBx is off. When it matches
                            // a stored lap time (lSeqId non-zero), it is sent as a type "7" button
                            // message; otherwise it goes out as the plain edited time. B2 and B3
                            // below follow the same rule.
                            case Contact.B1:
                                // Only display B1 Admin B not defined as position 1 B4
                                if ((!pulse.IsOfficialTime.Value && m_SendBx == false) == true)
                                    return;

                                // Display OSM6
                                if (lSeqId != 0)
                                {
                                    m_MsgType = "7";
                                    m_KindOfTime = "B";
                                    m_TimeType = "1";
                                }
                                break;
                            case Contact.B2:
                                // Only display B2 Admin B not defined as position 1 B4
                                if ((!pulse.IsOfficialTime.Value && m_SendBx == false) == true)
                                    return;

                                // Display OSM6
                                if (lSeqId != 0)
                                {
                                    m_MsgType = "7";
                                    m_KindOfTime = "B";
                                    m_TimeType = "2";
                                }
                                break;
                            case Contact.B3:
                                // Only display B3 Admin B not defined as position 1 B4
                                if ((!pulse.IsOfficialTime.Value && m_SendBx == false) == true)
                                    return;

                                // Display OSM6
                                if (lSeqId != 0)
                                {
                                    m_MsgType = "7";
                                    m_KindOfTime = "B";
                                    m_TimeType = "3";
                                }
                                break;
                            // A platform edit at lap 0 is a reaction time ("R", current lap
                            // blanked). At any other lap it is a relay delta ("D"). Both are sent
                            // in the signed-delta time format.
                            case Contact.Platform:
                                if (pulse.Lap.Value == 0)
                                {
                                    m_KindOfTime = "R";
                                    m_CurrentLap = "  ";
                                    m_Rank = "D ";
                                }
                                else
                                {
                                    m_KindOfTime = "D";
                                    m_Rank = "D ";
                                }
                                m_TimeType = pulse.NetTime.Value.Negative ? "-" : "+";
                                var sdeltaEdited = pulse.NetTime.Value.AQDeltaFormated();
                                if (sdeltaEdited.Contains('-'))
                                    sdeltaEdited = sdeltaEdited.Substring(1);
                                m_Time = "     " + m_TimeType + " " + sdeltaEdited;
                                break;
                            // An armed touch-pad pulse keeps the time type set earlier; an unarmed
                            // one is tagged with the configured edited marker.
                            case Contact.TouchPad:
                                if (pulse.Armed.Value == true)
                                    break;
                                m_TimeType = Params.CharTPEdited.PadRight(1).Substring(0, 1);
                                break;
                            // Backup-contact times are tagged with the configured backup marker
                            // character.
                            case Contact.Backup:
                                m_TimeType = Params.CharTPBackup.PadRight(1).Substring(0, 1);
                                break;
                        }
                        break;
                    // These states fall through with the buffers as filled above.
                    case IODSRaceEvent.RaceIdle:
                    case IODSRaceEvent.WaitingForStart:
                    case IODSRaceEvent.WaitingForSplit:
                    case IODSRaceEvent.WaitingForFinish:
                    case IODSRaceEvent.Official:
                    case IODSRaceEvent.Unfinished:
                        break;
                }

                // lErrorPos tags the log entry so that a failure inside ConstructMessage can be
                // told apart from one while filling the fields.
                lErrorPos = 10;
                ConstructMessage();
            }
            catch (Exception ex)
            {
                Misc.LogException(GetType().Name, MethodBase.GetCurrentMethod().Name, lErrorPos, ex.Message);
            }
			finally
			{
				// Runs after every path through the try block, including early returns and
				// exceptions, so the heat's MyTimingEvent is always reset after pulse handling.
				iodata.Heat.MyTimingEvent = null;
			}


        }

        /// <summary>
        /// Sends the configured ParaStartEventMessage with {0} set to the part of RaceAndRoundID
        /// before the first '-' and {1} set to the heat number plus the first-heat offset. For
        /// example, "12-3" with heat "4" and offset 0 gives 12 and 4.
        /// </summary>
        private void SendParaStartEventMessage(IOData iodata)
        {
            var heat = iodata.Heat ?? GetOnlineHeat();
            // The event id is taken untrimmed and unpadded here, unlike AssignEventAndHeatNb,
            // which fixes it to three digits.
            var eventSelect = heat.GetRaceParent().RaceAndRoundID.Split('-');
            var eventNb = "";
            if (eventSelect.Count() > 0)
                eventNb = eventSelect[0];
            int intHeatNb;
            // A heat id that cannot be parsed counts as 0 before the offset is added.
            int.TryParse(heat.HeatId.Value, out intHeatNb);
            // First heat offset
            intHeatNb += DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.TimingParams.FirstHeatOffset;
            var paraMessage = string.Format(Params.ParaStartEventMessage, eventNb, intHeatNb);
            SendMessageToSerial(paraMessage);
        }


        /// <summary>
        /// Only ON and OFF change anything: both go through SetLinkOn, so the menu tick, Enabled
        /// and Parent.LinkOn stay in step.
        /// </summary>
        protected void OnDHCommand(IOData iodata)
        {
            var cmd = (IODSCommand)iodata.Subtype;

            if (Parent.ActivateAtStartup.Value == 0)
                return;

            var lErrorPos = 0;
            try
            {
                switch (cmd)
                {
                    case IODSCommand.ON:
                        lErrorPos = 10;
                        SetLinkOn((int)cmd);
                        break;
                    case IODSCommand.OFF:
                        SetLinkOn((int)cmd);
                        break;
                }
            }
            catch (Exception ex)
            {
                Misc.LogException(GetType().Name, MethodBase.GetCurrentMethod().Name, lErrorPos, ex.Message);
            }
        }

        /// <summary>
        /// Running-time notifications. Entering or resuming a race refreshes the event, heat and
        /// lap fields and reopens the port. Ready-for-start sends a type "0" message with blank
        /// fields.
        /// </summary>
        protected void OnRTStatus(IOData iodata)
        {
            if (Parent.ActivateAtStartup.Value == 0)
                return;

            var rtSubtype = (IODSRunningTime)iodata.Subtype;

            switch (rtSubtype)
            {
                // Only the number fields are refreshed here; nothing is sent.
                case IODSRunningTime.EnterRace:
                case IODSRunningTime.Resume:
                    AssignEventAndHeatNb(iodata.Heat);
                    m_Lap = iodata.Heat.LapsInfo.GetNbOfLaps(HASide.None).ToString().PadLeft(2);
                    InitSerialPortRouting();
                    SetSerialPortSettings();
                    return;
                case IODSRunningTime.SetReadyForStart:
                    // This is where SendBx is latched for the rest of the race's live events.
                    m_SendBx = Params.SendBx;
                    m_MsgType = "0";
                    m_KindOfTime = " ";
                    m_TimeType = " ";

                    FillUsedLanes(iodata.Heat);

                    m_Rank = "  ";
                    m_Lane = " ";
                    m_CurrentLap = "  ";
                    // Eleven spaces keep the time field at its full width when no time is shown.
                    m_Time = new string(' ', 11);
                    m_TimeModifier = " ";
                    ConstructMessage();

                    // The optional start-event message goes out after the blank message, so it
                    // always follows it on the line.
                    if (Params.ParaStartEventMessageEnable)
                        SendParaStartEventMessage(iodata);
                    break;
            }
        }

        /// <summary>
        /// Points the timer's routing at TCP/IP or RS-232 and then opens the port. A port name
        /// containing "?" is configured through a dialog and kept open. Any other name may be
        /// remapped for COM1 to COM3 and is reopened with freshly read settings, but only while a
        /// meet is open. The shown code returns 0 on every path.
        /// </summary>
        public override int InitSerialPortRouting()
        {
            // Without a live timer nothing is routed or opened.
            if (!StTimerShell.NewTimer.IsTimerAlive)
                return 0;
            var ioSerialPortId = SerialPortId;

            // Only the HttpTcpip port id selects TCP/IP routing; every other id selects RS-232.
            StTimerShell.NewTimer.SetSerialPortRouting(RoutingSerialPortID, ioSerialPortId == TfSerialPortID.HttpTcpip ? TfSerialRoutingMode.Tcpip : TfSerialRoutingMode.Rs232);

            // Check if it's a real serial port
            var selectedPort = Params.ComPortName;
            if (!selectedPort.Contains("?"))
            {
                if (Params.SerialPortId != "")
				{
					var CommSerialPort = StTimerShell.NewTimer.GetCommunicationSerialPort();
					var selectedIndex = 0;
					// COM1 to COM3 select the port that lies 1, 2 or 3 positions after the
					// communication port's current name in AllComPorts. Any other id gives offset
					// 0 and skips remapping.
					var portIndexOffset = ioSerialPortId == TfSerialPortID.Com1 ? 1 : ioSerialPortId == TfSerialPortID.Com2 ? 2 : ioSerialPortId == TfSerialPortID.Com3 ? 3 : 0;

					if (portIndexOffset > 0)
					{
						for (var index = 0; index < CommSerialPort.AllComPorts.Count(); index++)
						{
							if (CommSerialPort.AllComPorts[index] != CommSerialPort.PortName)
								continue;
							// Example: AllComPorts is [A,B,C,D,E] and PortName is B at index 1.
							// With Com2 the offset is 2, so index 3 picks D. The bounds check
							// below rejects indexes at or beyond the list's end.
							selectedIndex = index + portIndexOffset;
							break;
						}
                        
						// Only if data is valid, if we use the same serial port for the clock then the port selected is not used in the IOs and is the serial port selected in the preferences window
						if (selectedIndex > 0 && selectedIndex < CommSerialPort.AllComPorts.Count())
						{
							selectedPort = CommSerialPort.AllComPorts[selectedIndex];
							Params.ComPortName = selectedPort;
						}
					}
				}
				
                // Settings that cannot be read as a SerialPortParam abort the whole routing,
                // including the heartbeat start at the end.
                var param = ExtractSerialPortSettings(true) as SerialPortParam;

                if (param == null)
                    return 0;
                param.Name = selectedPort;
                param.LogicName = Parent.Name.Value + " (" + Parent.IOType.Value + ")";
                param.DispSpyWind = Params.ShowSpy;

                // An existing port is closed and disposed first so that it is rebuilt with the new
                // settings. If no port existed, a new one is created here but only opened in the
                // block below.
                if (m_Msp == null)
                    CreateSerial();
                else
                    CloseSerial();

                //Open only if opened Meet
                if (Parent.ActivateAtStartup.Value != 0 && MeetManagerViewModel.m_CurrentMeet != null)
                {
					// CloseSerial just set m_Msp to null, so the port is recreated before the
					// parameters are applied.
					if (m_Msp == null)
                    	CreateSerial();
							
					m_Msp.SetAllParam(param);
                    // Use Message Name to notify poll-complete
					m_Msp.MyMessageNameForNotification = "IO" + DetermineIOPos();
                    m_Msp.Open();
				}
            }
            else
            {
                // DH is attached on one of rs232
                if (m_Msp == null)
                {
                    // A dialog-configured port is created once and then reused. It is only
                    // reopened when it is not already open.
                    CreateSerial();
					if (selectedPort.Contains("?"))
                    {
                        m_Msp.ConfigureByDlg();
                        // Use Message Name to notify poll-complete
                        m_Msp.MyMessageNameForNotification = "IO" + DetermineIOPos();
                    }
                }

                if (!m_Msp.IsOpen)

                    m_Msp.Open();

            }
            // Begin TouchPad or Heart Beat
            if (Params.TPPeriod > 0)
            {
                // With a positive period, one heartbeat is sent at once and the repeating timer is
                // armed.
                TPTask(1, 0, null, null);
            }
            return 0;
        }

        /// <summary>
        /// The port is created with the "IO"+position notification name already set, so receive
        /// events reach OnSerialPortMessage as soon as it opens.
        /// </summary>
        private void CreateSerial()
        {
            m_Msp = new QSWSerialPort(DrcCmd.CST_DH_API_ALL | DrcCmd.CST_MOD_UNFILTERED, "DH") { MyMessageNameForNotification = "IO" + DetermineIOPos() };
        }

        /// <summary>
        /// Tears down the owned port: it stops notifications, flushes pending data, renames the
        /// port to "Not used", then closes and disposes it. IsConnected is reset to 0. A
        /// dialog-configured port ("?" in the name) is left open.
        /// </summary>
        public override int CloseSerial()
        {
            // OH, NO. CloseSerial is called for a /dev/quantumscb always at the end
            if (Params.ComPortName.Contains("?"))
                return 0;

            // After this block m_Msp is null, which is what InitSerialPortRouting and
            // SendMessageToSerial check to recreate the port.
            if (m_Msp != null)
            {
                // Not signal the notification
                m_Msp.MyMessageNameForNotification = "";


                // Clear the serial port
                m_Msp.Flush();
                // Make sure we don't use m_Msp anymore
                var param = new SerialPortParam();
                // Reading the current settings back before renaming keeps every other parameter
                // unchanged in the final SetAllParam.
                m_Msp.GetAllParam(param);
                param.Name = "Not used";
                m_Msp.SetAllParam(param);
                m_Msp.Close();
                m_Msp.Dispose();
                m_Msp = null;
				IsConnected.Value = 0;
            }
            return 0;
        }

        /// <summary>
        /// Resends the results of the results heat, or of the online heat if there is none. It
        /// sends the start time, then every lap's times lap by lap and lane by lane, and then the
        /// DNx lines. Progress is reported to the dashboard as it goes.
        /// </summary>
        public override int SendResults()
        {

            // If neither heat exists, nothing is sent and the finally block is never reached.
            var heat = GetResultsHeat() ?? GetOnlineHeat();

            if (heat == null)
                return 0;

            try
            {
                // A heat without lane results sends nothing.
                if (heat.LaneResults.FirstOrDefault() == null)
                    return 0;
                AssignEventAndHeatNb(heat);
                var nbLaps = heat.LapsInfo.GetNbOfLaps(HASide.None);

                // Send START TIME, its seqID is '0'
                var pulses = heat.MyTimingEvent;
                // Time index -1 marks the start pulse, so SendOneResult keeps its "S" kind instead
                // of forcing "A" or "I".
                if (pulses != null)
                    SendOneResult(pulses.StartSeqId, 0, heat, -1);

                Progressing.Value = true;
                // Laps run from 0 through nbLaps inclusive, so lap 0 (reaction or start data) is
                // sent too. Lanes with fewer recorded laps are skipped for that lap.
                for (var lap = 0; lap <= nbLaps; lap++)
                {
                    foreach (var lane in heat.LaneResults)
                    {
                        var lapResult = lane.GetLap(lap);
                        if (lane.Laps.Count < lap + 1)
                            continue;

                        // Only Send official time
                        var seqid = lapResult.Time[0].Item.Value;
                        // Slot 0 is the official time and is the only one sent with the lap rank;
                        // a seq id of 0 means the slot is empty. Each lap's Time list must hold at
                        // least two entries, and five when SendBx is on.
                        if (seqid > 0)
                            SendOneResult(seqid, lapResult.Rank.Value, heat, 0);

                        // Slot 1 is sent with time index 1, which lets a B-contact pulse be sent
                        // as a button message.
                        seqid = lapResult.Time[1].Item.Value;
                        if (seqid > 0)
                            SendOneResult(seqid, 0, heat, 1);
                        // Slots 2 to 4 are sent only when button times are enabled.
                        if (Params.SendBx)
                        {
                            seqid = lapResult.Time[2].Item.Value;
                            if (seqid > 0)
                                SendOneResult(seqid, 0, heat, 2);
                            seqid = lapResult.Time[3].Item.Value;
                            if (seqid > 0)
                                SendOneResult(seqid, 0, heat, 3);
                            seqid = lapResult.Time[4].Item.Value;
                            if (seqid > 0)
                                SendOneResult(seqid, 0, heat, 4);
                        }
                    }

                    // send info in progress-bar (100 max)
                    DrcApp.CallTh(UpdateProgress, nbLaps, lap, null, null, DrcCmd.CST_DH_API_ALL | DrcCmd.CST_MOD_UNFILTERED);
                }

                // Send a LaneStatusChanged event for Cross-Eye (synchronization issue: DNx is no more sent/display before last result on CrossEye)
                IOData iodata = new IOData(heat, IODType.RaceEvent, IODSRaceEvent.LaneStatusChanged);
                // The DNx lines are sent after all results, using a synthetic LaneStatusChanged
                // event for the same heat.
                SendDNx(iodata);
                Progressing.Value = false;
            }
            catch (Exception ex)
            {
                Misc.LogException(GetType().Name, MethodBase.GetCurrentMethod().Name, 0, ex.Message);
            }
			finally
			{
				// The heat's timing event is reset here as well, after all the per-result resets
				// done in SendOneResult.
				heat.MyTimingEvent = null;
			}
		    return 0;
        }

        /// <summary>
        /// Progress is the integer percentage lap times (100 / nbLaps). With 4 laps, lap 2 gives
        /// 25*2 = 50.
        /// </summary>
        void UpdateProgress(long l1, long l2, object o1, object o2)
        {
            Progress.Value = 100 / (int)l1 * (int)l2;
        }

        /// <summary>
        /// Sets the three-character event field and the two-character heat field from the given
        /// heat, falling back to the online heat. With no heat the previous values stay.
        /// </summary>
        private void AssignEventAndHeatNb(MvvmExtCstCompOneHeat heat)
        {
            if (heat == null)
            {
                heat = GetOnlineHeat();
                if (heat == null)
                    return;
            }
            // Example: RaceAndRoundID "12-3" gives "12", then "012". An id of "1234" is cut to
            // "123".
            var eventSelect = heat.GetRaceParent().RaceAndRoundID.Split('-');
            if (eventSelect.Count() > 0)
                m_EventNb = eventSelect[0].PadLeft(3, '0').Substring(0, 3);
            int iHeatOSM100;
            // An unparseable heat id counts as 0, so with no offset the field becomes "00".
            int.TryParse(heat.HeatId.Value, out iHeatOSM100);
            //HeatNB += First heat offset
            iHeatOSM100 += DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.TimingParams.FirstHeatOffset;
            // Example: heat 4 with offset 0 gives "04". A three-digit result such as 123 keeps
            // only its first two digits, "12".
            m_HeatNb = iHeatOSM100.ToString().PadLeft(2, '0').Substring(0, 2);
        }

        /// <summary>
        /// Builds the two-character used-lanes field from the lanes that are switched on. The first
        /// character holds lanes 1 to 5 and the second holds lanes 6 to 9 and 0/10, one bit per
        /// lane on top of a base of 32.
        /// </summary>
        private void FillUsedLanes(MvvmExtCstCompOneHeat heat)
        {
            if (heat == null)
            {
                heat = GetOnlineHeat();
                if (heat == null)
                    return;
            }

            // Example: lanes 1, 2 and 6 on give 32|16|8 = 56 for the first character and 32|16 =
            // 48 for the second. With no lanes on, both stay 32, a space.
            int usedlane1 = 32;
            int usedlane2 = 32;

            foreach (var lane in heat.LaneResults)
            {
                if (lane.IsLaneON.Value)
                {
                    // Lane numbers outside 0 to 10 set no bit.
                    switch (lane.Lane.Value)
                    {
                        case 1:
                            usedlane1 = usedlane1 | 16;
                            break;
                        case 2:
                            usedlane1 = usedlane1 | 8;
                            break;
                        case 3:
                            usedlane1 = usedlane1 | 4;
                            break;
                        case 4:
                            usedlane1 = usedlane1 | 2;
                            break;
                        case 5:
                            usedlane1 = usedlane1 | 1;
                            break;
                        case 6:
                            usedlane2 = usedlane2 | 16;
                            break;
                        case 7:
                            usedlane2 = usedlane2 | 8;
                            break;
                        case 8:
                            usedlane2 = usedlane2 | 4;
                            break;
                        case 9:
                            usedlane2 = usedlane2 | 2;
                            break;
                        // Lanes 0 and 10 share the same bit.
                        case 0:
                        case 10:
                            usedlane2 = usedlane2 | 1;
                            break;
                    }
                }
                // The field is rebuilt after each lane, so its final value reflects every lane. A
                // heat with no lanes leaves the previous value.
                m_UsedLane = "";
                m_UsedLane += ((char)usedlane1).ToString();
                m_UsedLane += ((char)usedlane2).ToString();
            }
        }

        /// <summary>
        /// Joins the buffers into two frames and sends them as one string. Frame one holds message
        /// type, kind, time type, used lanes, lap count, event, heat, two spaces and rank. Frame
        /// two holds lane, current lap, time and modifier.
        /// </summary>
        private void ConstructMessage()
        {
            var firstMessage = "[SOH][STX][HOME]" + m_MsgType + m_KindOfTime + m_TimeType + m_UsedLane + m_Lap + m_EventNb + m_HeatNb + "  " + m_Rank + "[EOT]";
            // PadLeft(1) keeps at least one character in the modifier position.
            var secondMessage = "[SOH][STX][HOME][LF]" + m_Lane + m_CurrentLap + "[STX]" + m_Time + m_TimeModifier.PadLeft(1) + "[EOT]";
            // The bracketed tokens are passed unchanged to SendMessageToSerial, which converts the
            // string with SerialPort.StringToSerMess before writing it.
            SendMessageToSerial(firstMessage + secondMessage);
            AQDebugAccess.Instance.DebugMessage(DebugCategory.DH, string.Format("OSM6 SEND {0}", firstMessage + secondMessage));
        }

        /// <summary>
        /// Heartbeat timer callback. A command of 1 sends the touch-pad string; any command then
        /// re-arms the timer for TPPeriod seconds, and the timer fires again with command 1.
        /// Because every serial send calls this with 0, the heartbeat only goes out after a full
        /// period with no other traffic.
        /// </summary>
        void TPTask(long cmd, long par, object data, object sender)
        {
            // ReMake the Task !
            var tpPeriod = Params.TPPeriod;
            // A period of 0 stops the heartbeat: the timer is not re-armed.
            if (tpPeriod == 0)
                return;
            if (cmd == 1)
                // Send TouchPed Status
                SendTP();
            // Removing the pending timer first keeps at most one heartbeat timer scheduled.
            DrcApp.Remove(TPTask);

            // Example: TPPeriod 5 schedules the next heartbeat after 5000 ms.
            DrcApp.Timer(TPTask, 1, 0, null, tpPeriod*1000, 0, DrcCmd.CST_DH_API_ALL | DrcCmd.CST_MOD_UNFILTERED);

            AQDebugAccess.Instance.DebugMessage(DebugCategory.TimerAt, "**** TIMERAT : " + GetType() + " " + MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Watchdog callback. It only fires when no port message has arrived for 5000 ms, and it
        /// marks the link as disconnected.
        /// </summary>
        void TPCheck(long cmd, long par, object data, object sender)
        {

            IsConnected.Value = 0;
            AQDebugAccess.Instance.DebugMessage(DebugCategory.TimerAt, "**** TIMERAT : " + GetType() + " " + MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// When enabled in the settings, sends one message per lane marked DNF, DNS or DSQ, with
        /// the competitor status text in the time field.
        /// </summary>
        private void SendDNx(IOData iodata)
        {
            if (Params.SendDNx == false)
                return;
            var heat = iodata.Heat;
            if (heat == null)
                return;
            try
            {
                // The list is taken before the shared fields are filled, and the used-lanes, event
                // and heat fields are set once for all lanes.
                var dnxLanes = heat.LaneResults.Where(l => l.IsLaneDNF.Value || l.IsLaneDNS.Value || l.IsLaneDSQ.Value).ToList();
                FillUsedLanes(heat);
                AssignEventAndHeatNb(heat);
                foreach (var lane in dnxLanes)
                {
                    // The status text is right-aligned to the eleven-character time width.
                    m_Time = lane.GetCompetitorStatus().ToString().PadLeft(11);
                    m_TimeType = " ";
                    m_TimeModifier = " ";
                    m_Lane = lane.Lane.Value.ToString().PadLeft(2).Substring(1, 1);
                    m_Rank = "  ";
                    m_Lap = "  ";
                    m_CurrentLap = "  ";
                    // Type "3" is used for the current heat and "5" for any other heat, the same
                    // split as in SendOneResult.
                    m_MsgType = heat.IsCurrentHeat.Value ? "3" : "5"; // DNx
                    m_KindOfTime = " ";
                    ConstructMessage();
                }
            }
            catch (Exception ex)
            {
                Misc.LogException(GetType().Name, MethodBase.GetCurrentMethod().Name, 0, ex.Message);
            }
        }

        /// <summary>
        /// Sends one stored time, found by its seq id, as a result line. timeIndex is the lap's
        /// time slot (0 is the official time), or -1 for the start time; it decides how B-contact
        /// pulses and the kind letter are sent.
        /// </summary>
        private void SendOneResult(uint seqId, int rank, MvvmExtCstCompOneHeat heat, int timeIndex)
        {
            if (Parent.ActivateAtStartup.Value == 0)
                return;

            if (heat == null)
                heat = GetOnlineHeat();
            if (heat == null)
                return;

            // Re-reads SendBx on every call, unlike the live path, which uses the value latched at
            // ready-for-start.
            m_SendBx = Params.SendBx;
            var lErrorPos = 0;
            try
            {
                var pulses = heat.MyTimingEvent;
                var nbLaps = heat.LapsInfo.GetNbOfLaps(HASide.None);

                // The heat must carry a timing event; a missing pulse sends nothing but still
                // resets MyTimingEvent in the finally block.
                var pulse = pulses.GetPulse(seqId);

                if (pulse == null)
                    return;

                m_Time = pulse.NetTime.Value.AQFormated();
                m_TimeType = " ";
                m_TimeModifier = " ";
                m_Lane = pulse.Lane.Value.ToString().PadLeft(2).Substring(1, 1);
                m_Rank = rank.ToString().PadLeft(2);
                m_Lap = nbLaps.ToString().PadLeft(2);
                m_CurrentLap = pulse.Lap.Value.ToString().PadLeft(2);
                // Results for the current heat use type "3" and those for another heat use "5";
                // button lines below use "7" and "8" the same way.
                m_MsgType = heat.IsCurrentHeat.Value ? "3" : "5";

                switch (pulse.ContactType.Value)
                {
                    // Touch-pad and backup times are "A" on the final lap and "I" otherwise. A
                    // touch-pad time at lap 0 is a reaction time, "R", with a sign.
                    case Contact.TouchPad:
                    case Contact.Backup:
                        m_KindOfTime = pulse.Lap.Value == nbLaps ? "A" : "I";
                        if (pulse.ContactType.Value == Contact.TouchPad && pulse.Lap.Value == 0)
                        {
                            m_KindOfTime = "R";
                            m_TimeType = "+";
                            if (pulse.NetTime.Value.Negative)
                                m_TimeType = "-";
                        }
                        break;
                    // Platform times are reaction ("R", lap 0) or relay ("D", other laps) deltas.
                    // They are formatted with the "s.dc" pattern, and any '-' is stripped because
                    // the sign has its own position.
                    case Contact.Platform:
                        if (pulse.Lap.Value == 0)
                        {
                            m_KindOfTime = "R";
                            m_TimeType = "+";
                            if (pulse.NetTime.Value.Negative)
                                m_TimeType = "-";
                        }
                        else
                        {
                            m_KindOfTime = "D";
                            m_TimeType = "+";
                            if (pulse.NetTime.Value.Negative)
                                m_TimeType = "-";
                        }
                        // The time field is five spaces, the sign, a space and the unsigned delta,
                        // the same layout as the live path.
                        var sdelta = pulse.NetTime.Value.ToString("s.dc", null);
                        if (sdelta.Contains('-'))
                            sdelta = sdelta.Substring(1);
                        m_Time = "     " + m_TimeType + " " + sdelta;
                        break;
                    // A backup pulse marked official counts as a normal split or final time. Other
                    // B1 pulses are skipped when SendBx is off, and outside the official slot they
                    // become a type "7"/"8" button line with button number 1. B2 and B3 follow
                    // with 2 and 3.
                    case Contact.B1:
                        if (pulse.PulseType == P_Type.BACKUP_PULSE_OFFICIAL)
                            m_KindOfTime = pulse.Lap.Value == nbLaps ? "A" : "I";
                        else
                        {
                            if (m_SendBx == false)
                                return;
                            if (timeIndex != 0)
                            {
                                m_MsgType = heat.IsCurrentHeat.Value ? "7" : "8";
                                m_KindOfTime = "B";
                                m_TimeType = "1";
                            }
                        }
                        break;
                    case Contact.B2:
                        if (pulse.PulseType == P_Type.BACKUP_PULSE_OFFICIAL)
                            m_KindOfTime = pulse.Lap.Value == nbLaps ? "A" : "I";
                        else
                        {
                            if (m_SendBx == false)
                                return;
                            if (timeIndex != 0)
                            {
                                m_MsgType = heat.IsCurrentHeat.Value ? "7" : "8";
                                m_KindOfTime = "B";
                                m_TimeType = "2";
                            }
                        }
                        break;

                    case Contact.B3:
                        if (pulse.PulseType == P_Type.BACKUP_PULSE_OFFICIAL)
                            m_KindOfTime = pulse.Lap.Value == nbLaps ? "A" : "I";
                        else
                        {
                            if (m_SendBx == false)
                                return;
                            if (timeIndex != 0)
                            {
                                m_MsgType = heat.IsCurrentHeat.Value ? "7" : "8";
                                m_KindOfTime = "B";
                                m_TimeType = "3";
                            }
                        }
                        break;

                    // The start time keeps "S" because SendResults sends it with index -1, which
                    // the slot-0 override below does not touch.
                    case Contact.Start:
                        m_KindOfTime = "S";
                        break;

                    // Invalid and unknown contacts send nothing.
                    case Contact.Invalid:
                    default:
                        return;
                }

                // Only May DisplayEdited Time for First
                if (timeIndex == 0)
                {
                    // The official slot is always shown as a plain split or final time: the kind
                    // letter and time type set above are overridden, while the time field keeps
                    // whatever the contact case wrote.
                    m_KindOfTime = pulse.Lap.Value == nbLaps ? "A" : "I";
                    m_TimeType = " ";
                }

                // The used-lanes field is recomputed for every result line.
                FillUsedLanes(heat);

                lErrorPos = 10;
                ConstructMessage();
            }
            catch (Exception ex)
            {
                Misc.LogException(GetType().Name, MethodBase.GetCurrentMethod().Name, lErrorPos, ex.Message);
            }
			finally
			{
				// Resets the heat's MyTimingEvent after each result, including early returns.
				heat.MyTimingEvent = null;
			}
        }

        /// <summary>
        /// Sends a type "1" message carrying only the lap count and used lanes; the timing fields
        /// are blank at their full widths.
        /// </summary>
        private void SendOfficialMessage(MvvmExtCstCompOneHeat heat)
        {

            try
            {
                m_Time = new string(' ', 11);
                m_TimeModifier = " ";
                m_Lane = " ";
                m_Rank = "  ";
                m_Lap = heat.LapsInfo.GetNbOfLaps(HASide.None).ToString().PadLeft(2);
                m_CurrentLap = "  ";
                // Type "1" is sent after the DNx lines when a heat becomes official.
                m_MsgType = "1";
                m_TimeType = " ";

                FillUsedLanes(heat);
                m_KindOfTime = " ";
                ConstructMessage();
            }
            catch (Exception ex)
            {
                Misc.LogException(GetType().Name, MethodBase.GetCurrentMethod().Name, 0, ex.Message);
            }
        }

        /// <summary>
        /// Central writer. It needs a live timer and the start-up flag, creates the port on demand,
        /// writes only when Enabled is 1 or 3, and always restarts the heartbeat delay.
        /// </summary>
        private void SendMessageToSerial(string msg)
        {
            // Every message is dropped silently while the timer is not alive.
            if (!StTimerShell.NewTimer.IsTimerAlive)
                return;

            if (Parent.ActivateAtStartup.Value == 0)
                return;
            // Keep trace of serial port object: might close it (by splitter setting for example)
            if (m_Msp == null)
                InitSerialPortRouting();
            // A port that routing could not create drops the message.
            if (m_Msp == null)
                return;
            //Sending data only if is configured as OUTPUT or BIDIRECTIONAL
            if (Enabled.Value == 1 || Enabled.Value == 3)
                m_Msp.Send(SerialPort.StringToSerMess(msg));
            // The heartbeat delay restarts even when Enabled blocked the write.
            TPTask(0, 0, null, null);
        }

        /// <summary>
        /// Sends the configured touch-pad string wrapped in a frame with code "9". It goes through
        /// SendMessageToSerial, so the same guards and heartbeat restart apply.
        /// </summary>
        private void SendTP()
        {
            var tp = Params.TPString;
            var tpMessage = string.Format("[SOH][DC2]9[DC4]{0}[EOT]", tp);
            SendMessageToSerial(tpMessage);
            AQDebugAccess.Instance.DebugMessage(DebugCategory.DH, string.Format("OSM6 SEND {0}", tpMessage));
        }


        /// <summary>
        /// Adapter that lets DrcApp.Task run SendResults as a scheduled task instead of inside the
        /// menu command.
        /// </summary>
        private void TaskSendResult(long dummy1, long dummy2, object o1, object o2)
        {
            SendResults();
        }
        #endregion

        #region SerialPort Receiving

        /// <summary>
        /// Receive handler for the port. Every message re-arms the five-second TPCheck watchdog,
        /// and the text decides the connection state: "TP 1" gives 1, "TP 0" gives 2, and anything
        /// else gives 3.
        /// </summary>
        private void OnSerialPortMessage(long cmd, long par, object data, object sender)
        {
            AQDebugAccess.Instance.DebugMessage(DebugCategory.OnMessage,
                                                   string.Format("On Message{0} {1}", GetType(),
                                                                    MethodBase.GetCurrentMethod().Name));

            var messageString = SerialPort.SerMessToString(data as string);
            // Removing the pending check first means only the latest message's five-second window
            // counts.
            DrcApp.Remove(TPCheck);
            DrcApp.Timer(TPCheck, 1, 0, null, 5000, 0, DrcCmd.CST_DH_API_ALL | DrcCmd.CST_MOD_UNFILTERED);
            // The "TP 1" check comes first, so a message containing both markers counts as 1.
            if (messageString.Contains("TP 1"))
            {
                // Using TouchPad seam to be PlugON
                IsConnected.Value = 1;
            }
            else if (messageString.Contains("TP 0"))
            {
                IsConnected.Value = 2;
            }
            else
            {
                IsConnected.Value = 3;
            }

            AQDebugAccess.Instance.DebugMessage(DebugCategory.DH, string.Format("OSM6 Received Message: {0}", messageString));
        }
        #endregion

        #region COMMAND INTERFACE
        /// <summary>
        /// Each read builds a new menu, so the ticks always reflect the current IOState; assigned
        /// values are discarded.
        /// </summary>
        public ObservableCollection<WPFMenuItem> ContextMenu
        {
            get
            {
                return CreateContextMenu();
            }
            set
            {
            }
        }

        public CustomDataWrapper<int> Enabled { get; set; }

        public CustomDataWrapper<bool> IsIOActive { get; set; }

        /// <summary>
        /// 0 means no data within five seconds or the port is closed; 1, 2 and 3 are set by
        /// OnSerialPortMessage.
        /// </summary>
        public CustomDataWrapper<int> IsConnected { get; set; }

        public CustomDataWrapper<bool> IsBidirectional { get; set; }

        public CustomDataWrapper<int> Progress { get; set; }

        public CustomDataWrapper<string> Name { get; set; }

        public CustomDataWrapper<bool> Progressing { get; set; }

        /// <summary>
        /// Builds the three items in a fixed order (On, Off, Send Results) because the tick logic
        /// below addresses them by index 0, 1 and 2.
        /// </summary>
        public ObservableCollection<WPFMenuItem> CreateContextMenu()
        {
            var contextMenu = new ObservableCollection<WPFMenuItem>();

            WPFMenuItem item;

            item = new WPFMenuItem(TranslateProvider.GetTranslation("OSM6_Menu_On", "On")) { Command = SendCommand, CommandParameter = "On" };
            contextMenu.Add(item);

            item = new WPFMenuItem(TranslateProvider.GetTranslation("OSM6_Menu_Off", "Off")) { Command = SendCommand, CommandParameter = "Off" };
            contextMenu.Add(item);

            item = new WPFMenuItem(TranslateProvider.GetTranslation("OSM6_Menu_Results", "Send Results")) { Command = SendCommand, CommandParameter = "SendResults" };
            contextMenu.Add(item);

            // A tick marks the active state. ON and OFF leave the Send Results icon unset.
            switch (IOState)
            {
                case IODSCommand.RESULTS:
                    contextMenu[0].IconUrl = "";
                    contextMenu[1].IconUrl = "";
                    contextMenu[2].IconUrl = "/Images/Misc/Tick.png";
                    break;
                case IODSCommand.ON:
                    contextMenu[0].IconUrl = "/Images/Misc/Tick.png";
                    contextMenu[1].IconUrl = "";
                    break;
                case IODSCommand.OFF:
                    contextMenu[1].IconUrl = "/Images/Misc/Tick.png";
                    contextMenu[0].IconUrl = "";
                    break;
            }
            return contextMenu;
        }

        /// <summary>
        /// Any state other than ON sets IOState to OFF, while Enabled and Parent.LinkOn store the
        /// raw number, which SendMessageToSerial later tests against 1 and 3.
        /// </summary>
        public void SetLinkOn(int state)
        {
            var linkCmd = (IODSCommand)state;
            // Switching on refreshes the event and heat numbers from the online heat before any
            // message goes out.
            if (linkCmd == IODSCommand.ON)
            {
                AssignEventAndHeatNb(GetOnlineHeat());
                IOState = IODSCommand.ON;
                Enabled.Value = (int)linkCmd;
                Parent.LinkOn.Value = Enabled.Value;
            }
            else
            {
                IOState = IODSCommand.OFF;
                Enabled.Value = (int)linkCmd;
                Parent.LinkOn.Value = Enabled.Value;
            }
        }

        public StCommand SendCommand { get; set; }

        /// <summary>
        /// Menu commands arrive as strings; anything that is not a string or not one of the three
        /// names is ignored.
        /// </summary>
        public void OnSendCommand(object o)
        {
            var command = o as string;
            AQDebugAccess.Instance.TimerLogMessage("Cmd VM:{0} M:{1} Prm:{2}", GetType().Name, MethodBase.GetCurrentMethod().Name, command);
            switch (command)
            {
                case "On":
                    SetLinkOn((int)IODSCommand.ON);
                    break;
                case "Off":
                    SetLinkOn((int)IODSCommand.OFF);
                    break;
                case "SendResults":
                    // Results are queued as a task through TaskSendResult rather than sent inside
                    // the command call.
                    DrcApp.Task(TaskSendResult);
                    break;
                default:
                    return;
            }
        }

        public StCommand ShortCutsCommand { get; set; }

        /// <summary>
        /// Keyboard shortcuts forward only the three known command names to the menu handler; any
        /// other parameter is ignored.
        /// </summary>
        public void OnShortCutsCommand(object o)
        {
            var command = o as string;
            switch (command)
            {
                case "On":
                    OnSendCommand("On");
                    break;
                case "Off":
                    OnSendCommand("Off");
                    break;
                case "SendResults":
                    OnSendCommand("SendResults");
                    break;
            }
        }
        #endregion
    }
}
