/*
 * Connects the timing application to a Splash meet-management peer over a TCP server socket and a
 * UDP channel, and exposes the link as an import, export and dashboard IO. Outgoing requests and
 * results are XML-serialized objects sent as single-line UTF-8 payloads, and incoming TCP messages
 * are handed to a SplashReadtcp reader. A single keep-alive object holds this node's address,
 * version, role and the current race status; race events update it, and it is returned whenever
 * the peer sends a KEEPALIVE over UDP. SetActive must run before sending, since the TCP and UDP
 * connectors are created lazily there. Start-list imports for a whole meet use a queue that
 * ImportNextStartList drains one race at a time.
 */
using SyreDor.Class;
using SyreDor.Interfaces;
using SyreDor.IOsParams;
using SyreDor.DataAccess;
using DradeZa.Drc;
using DradeZa.Drc.Data.QuantumAQ;
using DradeZa.Drc.DataDirectAcces;
using DradeZa.Quantum.UILib.BaseView;
using DradeZa.Quantum.Translation;
using DradeZa.Wpf.Framework.Commanding;
using DradeZa.Wpf.Framework.UI;
using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using SyreDor.ViewModels;
using System.Windows;

namespace SyreDor.IOs
{
    class IODH_SplashTCP : IO_Base, IDHImport, IDHExport, IODashBoard
    {
        /// <summary>
        /// Collected import errors; cleared at the start of each import, and GetExceptionArray
        /// hands out and empties it.
        /// </summary>
        public List<Exception> ExceptionList { get { return m_ExceptionList; } set { m_ExceptionList = value; } }
        private List<Exception> m_ExceptionList = new List<Exception>();

        /// <summary>
        /// Start and end marker bytes given to both message interpreters in SetActive, so TCP and
        /// UDP traffic use the same framing settings.
        /// </summary>
        const byte STARTBYTE = 0x01;
        const byte ENDBYTE = 0x04;
        /// <summary>
        /// Prepended to incoming UDP keep-alive text before deserialization, because the payload is
        /// parsed as a full XML document.
        /// </summary>
        const string xmlheader = "<?xml version=\"1.0\" encoding=\"utf-8\"?>";
        RaceContext m_RaceContext;
        public RaceContext RaceContext
        {
            // Lazily taken from the shared DRCAccessRace instance on first read unless a context
            // was assigned through the setter.
            get { return m_RaceContext ?? (m_RaceContext = DRCAccessRace.Instance.RaceContext); }
            set { m_RaceContext = value; }
        }
        private bool m_StopImportProcessHasBeenSet = false;
        /// <summary>
        /// One reused instance: the constructor and SetActive fill its address fields, race events
        /// overwrite its RaceStatus, and SendKeepAlive sets its role before each reply.
        /// </summary>
        private SplashXmlKeepAlive m_keepAlive;
        public enum StatusEnum
        {
            READY,
            START,
            OFFICIAL
        }

        public IODH_SplashTCP(object parent) : base(parent)
        {
            // Registers the SerialPortId parameter on the parent with an empty value.
            Parent.SetParameter("SerialPortId", "",true);

            // Dashboard menu items bind to this command; their CommandParameter string selects the
            // action in OnSendCommand.
            SendCommand = new StCommand
            {
                ExecuteDelegate = (o) => { OnSendCommand(o); }
            }; 

            Progress = new CustomDataWrapper<int>() { Value = 0 };
            // The link flag is forced to 1 here and again in UpdateValues; SetLinkOn does nothing
            // for this IO.
            Parent.LinkOn.Value = 1;
            Enabled = new CustomDataWrapper<int>() { Value = Parent.LinkOn.Value };
            Name = new CustomDataWrapper<string>() { Value = Parent.Name.Value };
            // The IO starts in the active state only when the parent's ActivateAtStartup parameter
            // equals 1.
            IsIOActive = new CustomDataWrapper<bool>() { Value = Parent.ActivateAtStartup.Value == 1 };
            Progressing = new CustomDataWrapper<bool>() { Value = false };
            IsConnected = new CustomDataWrapper<int>() { Value = 0 };
            IsBidirectional = new CustomDataWrapper<bool>() { Value = true };
            m_SplashReader = new SplashReadtcp(this);

            ProcessModule procm = Process.GetCurrentProcess().MainModule;
            m_keepAlive = new SplashXmlKeepAlive();
            // With no configured address, the current IPv4 address and subnet mask are detected;
            // with a configured address only IPAddress is set and SubNetMask keeps its default.
            if (string.IsNullOrWhiteSpace(Param.TCPMyIPAddress))
            {
                var ipadd = NetworkUtils.GetCurrentIpV4AndMask();
                m_keepAlive.IPadd.IPAddress = ipadd.ip.ToString();
                m_keepAlive.IPadd.SubNetMask = ipadd.mask.ToString();
            }
            else
                m_keepAlive.IPadd.IPAddress = Param.TCPMyIPAddress;

            m_keepAlive.IPadd.ListeningPort = Param.TCPListenPort;
            // The version reported in keep-alives is the product version of the running process's
            // main module.
            m_keepAlive.Version = procm.FileVersionInfo.ProductVersion;
            m_keepAlive.Name = "Quantum";
            m_keepAlive.RaceStatus.status = "";
            RacesToImportQueue = new Queue<MvvmExtCstScheduleOneEntry>();
        }

        // Properties
        public override object MyParamsObject
        {
            // Dashboard parameter binding reads the lazily created Param object; assignments are
            // ignored.
            get { return Param; }
            set { }
        }
        public IODH_SplashTCPParams Param
        {
            get
            {
                // Created on first access from the parent, so every read after that returns the
                // same parameter object.
                if (m_params == null)
                    m_params = new IODH_SplashTCPParams(Parent);
                return m_params;
            }
        }
        private IODH_SplashTCPParams m_params;

        // receiving orders from DH-Manager
        public override void OnIOData(long cmd, long state, object objIOData, object param2)
        {
            // check data
            var data = objIOData as IOData;
            // Anything that is not an IOData is ignored, as are IOData types other than Command,
            // RaceEvent and RunningTime.
            if (data == null)
                return;

            // handle command
            switch (data.Type)
            {
                case IODType.Command:
                    OnDHCommand(data);
                    break;
                case IODType.RaceEvent:
                    OnRaceEvent(data);
                    break;
                case IODType.RunningTime:
                    OnRTStatus(data);
                    break;
            }
        }
        protected void OnRTStatus(IOData iodata)
        {
        }
        // Splash Management of race status
        protected void OnRaceEvent(IOData iodata)
        {
            try
            {
                switch ((IODSRaceEvent)(iodata.Subtype))
                {
                    // MeetOpened starts the connectors only when the IO is marked active, so an
                    // inactive IO stays stopped when a meet opens.
                    case IODSRaceEvent.MeetOpened:
                        if (IsIOActive.Value)
                            SetActive(true);
                        break;
                    case IODSRaceEvent.WaitingForStart:
                        {
                            // Events without a heat leave the keep-alive status untouched.
                            if (iodata.Heat == null) return;
                            // Event id comes from the heat's parent race, heat id from the heat; a
                            // missing parameter key throws and is logged by the catch below.
                            this.m_keepAlive.RaceStatus.eventid = iodata.Heat.GetRaceParent().Params[HeatParams.EventId.ToString()].str.Value;
                            this.m_keepAlive.RaceStatus.heatid = iodata.Heat.Params[HeatParams.HeatId.ToString()].str.Value;
                            // Stored status is the enum name (READY, START or OFFICIAL), which the
                            // next keep-alive reply carries to the peer.
                            this.m_keepAlive.RaceStatus.status = StatusEnum.READY.ToString();
                            break;
                        }
                    case IODSRaceEvent.StartPulseReceived:
                        {
                            if (iodata.Heat == null) return;
                            m_keepAlive.RaceStatus.eventid = iodata.Heat.GetRaceParent().Params[HeatParams.EventId.ToString()].str.Value;
                            m_keepAlive.RaceStatus.heatid = iodata.Heat.Params[HeatParams.HeatId.ToString()].str.Value;
                            m_keepAlive.RaceStatus.status = StatusEnum.START.ToString();
                            break;
                        }
                    case IODSRaceEvent.Official:
                        {
                            if (iodata.Heat == null) return;
                            m_keepAlive.RaceStatus.eventid = iodata.Heat.GetRaceParent().Params[HeatParams.EventId.ToString()].str.Value;
                            m_keepAlive.RaceStatus.heatid = iodata.Heat.Params[HeatParams.HeatId.ToString()].str.Value;
                            m_keepAlive.RaceStatus.status = StatusEnum.OFFICIAL.ToString();
                            break;
                        }
                    default:
                        {
                            return;
                        }
                }
            }
            catch (Exception ex)
            {
                Misc.LogException(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, 0, ex.Message, EventLogEntryType.Error);
                return;
            }
        }
        protected void OnDHCommand(IOData iodata)
        {
            try
            {
                // The command subtype is cast to IODSCommand and stored as the IO state.
                IOState = (IODSCommand)(iodata.Subtype);
            }
            catch (Exception ex)
            {
                Misc.LogException(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, 0, ex.Message, EventLogEntryType.Error);
                return;
            }
        }
        // starting/stopping io
        public override void SetActive(bool on)
        {
            IsIOActive.Value = on;

            // The address is re-detected on every start or stop, so a changed network address
            // reaches the keep-alive and the dashboard text.
            if (string.IsNullOrWhiteSpace(Param.TCPMyIPAddress))
            {
                var ipadd = NetworkUtils.GetCurrentIpV4AndMask();
                m_keepAlive.IPadd.IPAddress = ipadd.ip.ToString();
                m_keepAlive.IPadd.SubNetMask = ipadd.mask.ToString();
            }
            else
                m_keepAlive.IPadd.IPAddress = Param.TCPMyIPAddress;

            try
            {
                if (on)
                {
                    // Connectors are created once and reused by later activations.
                    if (m_Socket == null)
                        CreateSocket();
                    if (m_UDP == null)
                        CreateUDP();

                    // The connector is disconnected before its Setup and interpreter are replaced,
                    // so a repeated activation reconnects with the current port settings.
                    m_Socket.Disconnect(true);
                    m_Socket.Setup = Param.TCPListenPort.ToString();
                    // A new interpreter is attached on each activation; the OnMessageReceived
                    // subscription further down therefore has to be made on this new instance.
                    m_Socket.MsgInterpreter = new MainMessageInterpreter() { StartByte = STARTBYTE, EndByte = ENDBYTE };
                    m_Socket.Connect();
                    // Removing each handler before adding it keeps a single subscription when
                    // SetActive(true) runs several times on the same connector.
                    m_Socket.OnStateChanged -= M_Socket_OnStateChanged;
                    m_Socket.OnStateChanged += M_Socket_OnStateChanged;
                    m_Socket.OnClientStateChanged -= M_Socket_OnClientStateChanged;
                    m_Socket.OnClientStateChanged += M_Socket_OnClientStateChanged;
                    m_Socket.MsgInterpreter.OnMessageReceived -= M_Socket_OnReceived;
                    m_Socket.MsgInterpreter.OnMessageReceived += M_Socket_OnReceived;
                    UpdateInfo();

                    
                    m_UDP.Disconnect(true);
                    m_UDP.Setup = Param.UDPListenPort.ToString() + Connector.SetupSeparator + "0.0.0.0" +
                                    Connector.SetupSeparator + Param.UDPSendPort;
                    m_UDP.MsgInterpreter = new MainMessageInterpreter() { StartByte = STARTBYTE, EndByte = ENDBYTE };
                    m_UDP.Connect();
                    m_UDP.MsgInterpreter.OnMessageReceived -= M_UDP_OnReceived;
                    m_UDP.MsgInterpreter.OnMessageReceived += M_UDP_OnReceived;
                    // Turns the DH debug category on or off according to the SpyEnable parameter,
                    // which also gates the TCP payload logging in SendTCP.
                    AQDebugAccess.Instance.EnableCategory(DebugCategory.DH, Param.SpyEnable);
                }
                else
                {
                    // Stopping before any start is allowed; connectors that were never created are
                    // skipped.
                    if(m_Socket != null)
                        m_Socket.Disconnect(true);
                    if(m_UDP !=null)
                        m_UDP.Disconnect(true);
                    UpdateInfo();
                }
            }
            catch (Exception ex)
            { Misc.LogException(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, 0, ex.Message, EventLogEntryType.Error); };
        }
        
        private void CreateUDP()
        {
            m_UDP = new UDPConnector();
        }
        /// <summary>
        /// Serializes any object with XmlSerializer and sends it over UDP, with the same
        /// single-line formatting as SendTCP.
        /// </summary>
        private void SendUDP(object sw)
        {
            var sww = new StringWriter();

            var settings = new XmlWriterSettings();
            XmlSerializerNamespaces ns;
            var xSer = new XmlSerializer(sw.GetType());
            ns = new XmlSerializerNamespaces();
            // Registering an empty prefix for the empty namespace keeps the default xsi and xsd
            // namespace declarations off the root element.
            ns.Add("", "");

            settings.Indent = false;
            // No declaration, indentation or newline characters, so the serialized object is one
            // line of XML.
            settings.OmitXmlDeclaration = true;
            settings.NewLineChars = "";
            settings.NewLineHandling = NewLineHandling.None;
            using (XmlWriter sww2 = XmlWriter.Create(sww, settings))
            {
                try
                {
                    xSer.Serialize(sww2, sw, ns);
                    byte[] msg = Encoding.UTF8.GetBytes(sww.ToString());
                    // Sent with sender id 0 through the UDP interpreter; m_UDP must exist, so this
                    // only works after SetActive(true).
                    m_UDP.MsgInterpreter.SendMessage(0, msg);
                }
                catch (Exception ex)
                { Misc.LogException(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, 0, ex.Message, EventLogEntryType.Error); };
            }
        }
        private void M_UDP_OnReceived(int sender, byte[] message)
        {
            try
            {
                // Decode UTF-8 bytes to a string. 
                var msg = Encoding.UTF8.GetString(message);

                // Any UDP message whose text contains KEEPALIVE is treated as a keep-alive; other
                // messages are dropped.
                if (msg.Contains("KEEPALIVE"))
                {
                    var xSer = new XmlSerializer(typeof(SplashXmlKeepAlive));
                    // The XML header is added before parsing; if deserialization throws, the catch
                    // logs it and no reply is sent.
                    var sww = new StringReader(xmlheader + msg);

                    // Call the Deserialize method and cast to the object type.
                    var keep = (SplashXmlKeepAlive)xSer.Deserialize(sww);
                    // réponse à faire vers le Splash
                    m_UDP.RemoteEP.Port = Param.UDPSendPort;
                    // The reply goes to the configured UDP send port rather than the port the
                    // message came from.
                    SendKeepAlive();
                }

            }
            catch (Exception ex)
            { Misc.LogException(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, 0, ex.Message, EventLogEntryType.Error); };
        }
        private void SendKeepAlive()
        {
            // When the timer is alive, the role is Primary for the main timer and Secondary
            // otherwise, and IsActiv mirrors the main/backup switch position; otherwise both are
            // cleared.
            if (StTimerShell.NewTimer.IsTimerAlive)
            {
                m_keepAlive.Role = StTimerShell.NewTimer.IsMainTimer ? "Primary" : "Secondary";
                m_keepAlive.IsActiv = StTimerShell.NewTimer.MainBackupSwitchPos;

            }
            else
            {
                m_keepAlive.Role = "";
                m_keepAlive.IsActiv = false;
            }
            SendUDP(m_keepAlive);
        }
        private void CreateSocket()
        {
            m_Socket = new TCPServerConnector();            
        }

        /// <summary>
        /// Public sender for every TCP request: serializes the object to one line of UTF-8 XML,
        /// sends it with sender id 0, and logs the text when SpyEnable is set; send errors are
        /// logged, not thrown.
        /// </summary>
        public void SendTCP(object sw)
        {
            var sww = new StringWriter();

            var settings = new XmlWriterSettings();
            XmlSerializerNamespaces ns;
            var xSer = new XmlSerializer(sw.GetType());
            ns = new XmlSerializerNamespaces();
            ns.Add("", "");

            settings.Indent = false;
            settings.OmitXmlDeclaration = true;
            settings.NewLineChars = "";
            settings.NewLineHandling = NewLineHandling.None;
            using (XmlWriter sww2 = XmlWriter.Create(sww, settings))
            {
                try
                {
                    xSer.Serialize(sww2, sw, ns);
                    byte[] msg = Encoding.UTF8.GetBytes(sww.ToString());
                    // Requires SetActive(true) to have created m_Socket and attached its
                    // interpreter.
                    m_Socket.MsgInterpreter.SendMessage(0, msg);
                    if (Param.SpyEnable)
                        AQDebugAccess.Instance.DebugMessage(DebugCategory.DH, sww.ToString());
                }
                catch (Exception ex)
                { Misc.LogException(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, 0, ex.Message, EventLogEntryType.Error); }
            }

        }

        private void M_Socket_OnClientStateChanged(int sender, int subSender, ConnectorState newState)
        {
            // The dashboard refresh is queued on the WPF application dispatcher instead of running
            // on the thread that raised the connector event.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                UpdateInfo();
            }));
        }

        private void M_Socket_OnStateChanged(int sender, ConnectorState newState)
        {
            // Maps connector state to the Enabled indicator: 2 when connected, 1 while listening
            // or connecting, 0 when not connected, unconfigured or in error; other states leave it
            // unchanged.
            switch (newState)
            {
                case ConnectorState.Connected:
                {
                        Enabled.Value = 2;
                        break;
                    }
                case ConnectorState.NotConnected:
                case ConnectorState.NoConfiguration:
                case ConnectorState.Error:
                { 
                        Enabled.Value = 0;
                        break;
                    }
                case ConnectorState.Listening:
                case ConnectorState.Connecting:
                {
                       Enabled.Value = 1;
                       break;
                   }
            }
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                UpdateInfo();
            }));
        }

        /// <summary>
        /// Raw TCP message bytes arrive here from the interpreter; they are decoded as UTF-8 and
        /// passed through DrcApp.CallTh to ProcessXml.
        /// </summary>
        private void M_Socket_OnReceived(int sender, byte[] message)
        {
            // Decode UTF-8 bytes to a string. 
            var msg = Encoding.UTF8.GetString(message);

            DrcApp.CallTh(ProcessXml, 0, 0, msg, this, DrcCmd.Proc);
        }
        void ProcessXml(long cmd, long param, object data, object sender)
        {
            // The SplashReadtcp reader interprets the XML text; a non-string payload reaches it as
            // null.
            m_SplashReader.ProcessXml(data as string);
        }

        // refreshing
        public override void UpdateInfo()
        {
            if (m_Socket == null)
            {
                Parent.Info.Value = $"{m_keepAlive.IPadd.IPAddress.ToString()}:{Param.TCPListenPort} Not started";
                IsConnected.Value = 0;
                return;
            }

            if (m_Socket.State != ConnectorState.Connected)
            {
                Parent.Info.Value = $"{m_keepAlive.IPadd.IPAddress.ToString()}:{Param.TCPListenPort} Not connected";
                IsConnected.Value = 2;
                return;
            }

            Parent.Info.Value = $"{m_keepAlive.IPadd.IPAddress.ToString()}:{Param.TCPListenPort} Nb clients: {m_Socket.NbClientsConnected}";
            IsConnected.Value = 1;
        }
        public override void UpdateValues()
        {
            // Resets the dashboard fields from the parent's parameters: progress to zero, the name
            // and the startup activation flag.
            ContextMenu = CreateContextMenu();
            Progress.Value = 0;
            Parent.LinkOn.Value = 1;
            Name.Value = Parent.Name.Value;
            IsIOActive.Value = Parent.ActivateAtStartup.Value == 1;
            Progressing.Value = false;
        }

        /// <summary>
        /// Registration is made idempotent through m_MyDrcMessageList: a second register while
        /// registered and an unregister while not registered both return early.
        /// </summary>
        public override void RegisterMyDrcMessages(bool fRegister)
        {
            if (fRegister && m_MyDrcMessageList != null)
                return;
            if (!fRegister && m_MyDrcMessageList == null)
                return;

            base.RegisterMyDrcMessages(fRegister);

            // Clearing the list after unregistering lets a later register pass the guard above.
            if (!fRegister)
                m_MyDrcMessageList = null;
        }

        #region Import Methods
        /// <summary>
        /// Only ImportOneMeet sends anything: a schedule request followed by a records request. The
        /// result is false only if ExceptionList has entries after the sends.
        /// </summary>
        public bool ImportCompetitionInternal(DHImportOption op, string raceAndRoundId, string heatId)
        {
            m_StopImportProcessHasBeenSet = false;
            ExceptionList.Clear();

            if (op == DHImportOption.ImportOneMeet)
            {
                SplashXmlAskSchedule gs = new SplashXmlAskSchedule();
                SendTCP(gs);
                SplashXmlAskRecords gr = new SplashXmlAskRecords();
                SendTCP(gr);
            }

            if (ExceptionList.Any())
                return false;

            return true;
        }

        /// <summary>
        /// Requests start-list names for one heat, one race or the whole meet, starts the progress
        /// bar and, for a whole meet, schedules a delayed records request.
        /// </summary>
        private bool ImportStartListInternal(DHImportOption op, MvvmExtCstScheduleOneEntry ev, MvvmExtCstCompOneHeat ht)
        {
            SplashXmlAskNames gn = new SplashXmlAskNames();
            // Heat import needs a heat and race import needs a schedule entry; a missing one
            // returns false before anything is sent.
            if (op == DHImportOption.ImportOneHeat && ht == null) return false;
            if (op == DHImportOption.ImportOneRace && ev == null) return false;

            switch (op)
            {
                case DHImportOption.ImportOneRace:
                    // Race import sets only eventid; heat import sets eventid from the schedule
                    // entry and heatid from the heat; meet import sends the request with neither
                    // id set.
                    gn.eventid = ev.Params[HeatParams.EventId.ToString()].str.ToString();
                    break;
                case DHImportOption.ImportOneHeat:
                    gn.eventid = ev.Params[HeatParams.EventId.ToString()].str.ToString();
                    gn.heatid = ht.Params[HeatParams.HeatId.ToString()].str.ToString();
                    break;
                case DHImportOption.ImportOneMeet:
                    break;
            }
            SendTCP(gn);
            // Progress runs against a fixed maximum of 999 steps.
            ProgressInit(999);
            if (op == DHImportOption.ImportOneMeet)
                DrcApp.Timer(AskForRecordTask, 0, 0, null, 1000, 0, DrcCmd.Proc); //postpone the import

            return true;
        }

        void AskForRecordTask(long cmd, long param, object data, object sender)
        {
            SplashXmlAskRecords gr = new SplashXmlAskRecords();
            SendTCP(gr);
        }

        #endregion
        #region common import interface stuff
        /// <summary>
        /// Upper and current step count for the dashboard percentage; set by ProgressInit and
        /// advanced by ProgressOneStep.
        /// </summary>
        private int MaxProgressValue { get; set; }
        private int CurrentProgressStep { get; set; }

        /// <summary>
        /// Passing -1 (the default) advances one step; any other value jumps to that step. Nothing
        /// happens unless progress is running.
        /// </summary>
        public void ProgressOneStep(int newVal = -1)
        {
            if (Progressing.Value)
            {
                if (newVal != -1)
                    CurrentProgressStep = newVal;
                else
                    ++CurrentProgressStep;

                // Integer percentage: with a maximum of 999, step 500 gives 50000 / 999 = 50.
                Progress.Value = (100 * CurrentProgressStep) / MaxProgressValue;

                // Progress stops only when the step exactly equals the maximum; a jump past it
                // keeps Progressing true.
                if (CurrentProgressStep == MaxProgressValue)
                    Progressing.Value = false;

                // UI events are pumped whenever the percentage is a multiple of 5, e.g. step 50 of
                // 999 gives 5.
                if (Progress.Value % 5 == 0)
                    App.DoEvents();
            }
        }
        public void ProgressInit(int MaxValue)
        {
            CurrentProgressStep = 0;
            MaxProgressValue = MaxValue;
            Progressing.Value = true;
            // A zero maximum sets the percentage to 0 and skips the division.
            if (MaxValue == 0)
            {
                Progress.Value = 0;
                return;
            }
            Progress.Value = (100 * CurrentProgressStep) / MaxProgressValue;
        }

        public bool IsActive()
        {
            // Activity here follows the parent's ActivateAtStartup parameter, not the current
            // IsIOActive value.
            return (Parent.ActivateAtStartup.Value == 1);
        }

        public bool CanImportCompetitions()
        {
            // Competitions are reported as not importable, although ImportCompetition is still
            // reachable through the menu's RefreshSchedule action.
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
        /// The string-id overload always returns false; start lists are imported only through the
        /// overload taking schedule and heat objects.
        /// </summary>
        public bool ImportStartList(DHImportOption op, string ev, string ht)
        {
            return false;
        }

        public bool ImportStartList(DHImportOption op, MvvmExtCstScheduleOneEntry ev, MvvmExtCstCompOneHeat ht)
        {
            ExceptionList.Clear();
            return ImportStartListInternal(op, ev, ht);
        }
        public Exception[] GetExceptionArray()
        {
            // The exceptions are copied to an array before the list is cleared, so the caller gets
            // each error once.
            var arr = ExceptionList.ToArray();
            ExceptionList.Clear(); // effectively removing all exceptions
            return arr;
        }

        #endregion
        #region Export Results Management
        public bool CanExportHeat()
        {
            return true;
        }
        public bool StopExportProcess { get; set; }

        /// <summary>
        /// Turns off the progress display and returns true.
        /// </summary>
        public bool StopImportProcess()
        {
            m_StopImportProcessHasBeenSet = true;
            Progressing.Value = false;
            return m_StopImportProcessHasBeenSet;
        }
        /// <summary>
        /// Builds one semicolon-separated result line for a pulse: header, lap, lane, quoted status
        /// code, rank, time, then a quoted blank field. A null pulse gives an empty string, which
        /// callers skip.
        /// </summary>
        private string ConstructOneLine(MvvmExtCstCompOneHeat heat, string header, int lap, int rank, MvvmExtCstPoolEventsOnePulse pulse)
        {
            string rankingStatus = "";
            
            if (pulse == null)
                return "";

            // The pulse's net time and partial members are refreshed against the heat's pool
            // configuration before any value is read.
            pulse.CallUpdateNetTime();
            pulse.UpdatePartialMembers(heat, heat.MyPoolConfig);

            var ctx = DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx;

            var l = header;
            l += lap.ToString(CultureInfo.InvariantCulture) + ";";
            l += pulse.Lane.Value.ToString(CultureInfo.InvariantCulture) + ";";
            var lapInfo = heat.LapsInfo.GetLapInfo(lap);
            // Lap 0 is the start line: platform or invalid contacts give R, a start contact gives
            // S, anything else a single space.
            if (lap == 0)
            {
                if (pulse.ContactType.Value == Contact.Platform || pulse.ContactType.Value == Contact.Invalid)
                    rankingStatus = "R";
                else if (pulse.ContactType.Value == Contact.Start)
                    rankingStatus = "S";
                else
                    rankingStatus = " ";
            }
            else
            {
                switch (pulse.ContactType.Value)
                {
                    case Contact.TouchPad:
                        if (lapInfo.IsFinish)
                            rankingStatus = "A";
                        else
                            rankingStatus = "I";
                        break;
                    case Contact.Platform:
                        rankingStatus = "D";
                        break;
                    case Contact.B1:
                        rankingStatus = "B1";
                        break;
                    case Contact.B2:
                        rankingStatus = "B2";
                        break;
                    case Contact.B3:
                        rankingStatus = "B3";
                        break;
                    default:
                        rankingStatus = " ";
                        break;
                }
            }

            l += "\"" + rankingStatus + "\";";
            l += rank.ToString() +";";

            // The time is rounded to the meet's precision, then scaled by precision with integer
            // division: Hundredth divides by 10, e.g. 12345 becomes 1234, and Thousandth divides
            // by 1000; any other precision is written unscaled.
            var rTime = pulse.NetTime.Value.Round(default(StRoundMode), ctx.GetRoundPrecisionEnum());
            var iTime = rTime.Time;
            switch (pulse.NetTime.Value.Precision)
            {
                case StPrecision.Hundredth:
                    iTime = iTime / 10;
                    break;
                case StPrecision.Thousandth:
                    iTime = iTime / 1000;
                    break;
            }

            l += iTime.ToString(CultureInfo.InvariantCulture) + ";";
            // Example line for header "R1;2;H3;", lap 1, lane 4 and an intermediate touch:
            // R1;2;H3;1;4;"I";0;<time>;" ".
            l+= "\" \"";
            return l;
        }

        /// <summary>
        /// Adds result lines for a heat to the writer: the start pulse first, then each lane's
        /// laps. Returns 10 when it stopped before any lane and 100 once a lane was reached, also
        /// after a logged exception.
        /// </summary>
        public int FillListToAdd(MvvmExtCstCompOneHeat heat, LSTSplashWrite sw)
        {
            int step = 0;
            // The header is built outside the try, so a failure here is thrown to the caller
            // rather than logged.
            string raceHeader = heat.GetRaceParent().RaceId.Value + ";" + heat.GetRaceParent().RoundId.Value.ToString(CultureInfo.InvariantCulture) + ";" + heat.HeatId.Value + ";";
            // extract startpulse
            try
            {
                step = 10;
                heat.MyTimingEvent.RefreshStartTime();
                // The start pulse is read by the timing event's start sequence id after refreshing
                // the start time; the heat's timing event reference is then set to null.
                var pulse = heat.MyTimingEvent.GetPulse(heat.MyTimingEvent.StartSeqId);
                heat.MyTimingEvent = null;

                if (pulse != null)
                {
                    var l = ConstructOneLine(heat, raceHeader, 0, 0, pulse);
                    if (l.Length > 0)
                        sw.AddOneElem(new SplashOneWriteElem(SplashOneWriteElem.ElemType.SendResultElem, l));
                }

                // walk through lane
                foreach (var lane in heat.LaneResults)
                {
                    step = 100;
                    foreach (var lap in lane.Laps)
                    {
                        // Rank is always written as 0 in these lines.
                        var rank = 0;
                        // Relay laps first add a line for the platform (takeover) pulse.
                        if (heat.LapsInfo.GetLapInfo(lap.Lap.Value).IsRelay)
                        {
                            var platformPulse = lap.PlatformTimePulse;
                            var l = ConstructOneLine(heat, raceHeader, lap.Lap.Value, 0, platformPulse);
                            if (l.Length > 0)
                                sw.AddOneElem(new SplashOneWriteElem(SplashOneWriteElem.ElemType.SendResultElem,
                                    l));
                        }
                        // For laps above 0, official, B1, B2 and B3 pulses each add a line when
                        // present; null pulses yield empty lines that are skipped.
                        if (lap.Lap.Value > 0)
                        {
                            var l = ConstructOneLine(heat, raceHeader, lap.Lap.Value, rank, lap.OfficialTimePulse);

                            if (l.Length > 0)
                                sw.AddOneElem(new SplashOneWriteElem(SplashOneWriteElem.ElemType.SendResultElem, l));

                            l = ConstructOneLine(heat, raceHeader, lap.Lap.Value, rank, lap.B1Pulse);
                            if (l.Length > 0)
                                sw.AddOneElem(new SplashOneWriteElem(SplashOneWriteElem.ElemType.SendResultElem, l));

                            l = ConstructOneLine(heat, raceHeader, lap.Lap.Value, rank, lap.B2Pulse);
                            if (l.Length > 0)
                                sw.AddOneElem(new SplashOneWriteElem(SplashOneWriteElem.ElemType.SendResultElem, l));

                            l = ConstructOneLine(heat, raceHeader, lap.Lap.Value, rank, lap.B3Pulse);
                            if (l.Length > 0)
                                sw.AddOneElem(new SplashOneWriteElem(SplashOneWriteElem.ElemType.SendResultElem, l));


                        }


                    }
                }
            }
            catch (Exception ex)
            {
                Misc.LogException(GetType().ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name, 0, ex.Message, EventLogEntryType.Error);
            }
            return step;
        }

        /// <summary>
        /// Handles the export only if the target type is empty, "*" or this class's name; otherwise
        /// returns false so another IO can take it.
        /// </summary>
        public bool Export(DHExportOption op, MvvmExtCstCompOneHeat heat)
        {
            if (string.IsNullOrEmpty(op.m_TargetType) ||
                    op.m_TargetType == "*" ||
                    op.m_TargetType == GetType().Name)
            {
                // Without a heat argument, the heat is looked up by race-and-round id and heat id
                // from the export option.
                if (heat == null)
                    heat = RaceContext.GetOneHeat(op.m_RaceAndRoundId, op.m_HeatId);

                if (heat == null)
                    return false;

                try
                {
                    var sww = new LSTSplashWrite();
                    var xel = new SplashOneWriteElem(SplashOneWriteElem.ElemType.SendResultElemXML, heat);
                    // The element builds the serializable result object for the heat; a null
                    // result sends nothing, yet the method still returns true.
                    var sw = xel.FillInfo(true);
                    if(sw != null)
                        SendTCP(sw);
                }
                catch (Exception ex)
                {
                    Misc.LogException(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, 0, ex.Message, EventLogEntryType.Error);
                }
                return true;
            }
            return false;

        }
        #endregion

        #region DashBoard Interface
        public ObservableCollection<WPFMenuItem> ContextMenu
        {
	        // A new menu collection is built on every read; assignments are ignored.
	        get { return CreateContextMenu(); }
            set {}
        }

        private SplashReadtcp m_SplashReader;

        public CustomDataWrapper<int> Enabled { get; set; }
        public CustomDataWrapper<bool> IsIOActive { get; set; }
        public CustomDataWrapper<int> IsConnected { get; set; }
        public CustomDataWrapper<bool> IsBidirectional { get; set; }
        public CustomDataWrapper<int> Progress { get; set; }
        public CustomDataWrapper<string> Name { get; set; }
        public CustomDataWrapper<bool> Progressing { get; set; }

        /// <summary>
        /// Created lazily in SetActive and kept for the lifetime of this IO.
        /// </summary>
        SyreDor.Class.TCPServerConnector m_Socket;
        SyreDor.Class.UDPConnector m_UDP;
        /// <summary>
        /// This function creates the menu which is displayed in the dash board
        /// </summary>
        /// <returns>The CtxMenu for context Menu</returns>
        public ObservableCollection<WPFMenuItem> CreateContextMenu()
        {
            var menu = new ObservableCollection<WPFMenuItem>();

            WPFMenuItem temp;

            var context = DRCAccessRace.Instance.RaceContext;
            // With an empty schedule only the schedule import is offered; once entries exist, the
            // three start-list refresh items are added, plus Stop Importing while progress is
            // running.
            if (context.ScheduleEntries.Count == 0)
            {
                temp = new WPFMenuItem(TranslateProvider.GetTranslation("IOSetupDHSplashDashBoard_ImportMeet", "Import Meet Schedule")) { Command = SendCommand, CommandParameter = "RefreshSchedule" };
                menu.Add(temp);
            }
            else
            {

                temp = new WPFMenuItem(TranslateProvider.GetTranslation("IOSetupDHSplashDashBoard_ImportMeet", "Import Meet Schedule")) { Command = SendCommand, CommandParameter = "RefreshSchedule" };
                menu.Add(temp);

                temp = new WPFMenuItem(TranslateProvider.GetTranslation("IOSetupDHSplashDashBoard_RefreshStartList", "Refresh StartList Selected Heat")) { Command = SendCommand, CommandParameter = "RefreshStartList_Heat" };
                menu.Add(temp);

                temp = new WPFMenuItem(TranslateProvider.GetTranslation("IOSetupDHSplashDashBoard_RefreshStartListRace", "Refresh StartList Selected Race")) { Command = SendCommand, CommandParameter = "RefreshStartList_Race" };
                menu.Add(temp);

                temp = new WPFMenuItem(TranslateProvider.GetTranslation("IOSetupDHSplashDashBoard_RefreshStartListMeet", "Refresh StartList Whole Meet")) { Command = SendCommand, CommandParameter = "RefreshStartList_Meet" };
                menu.Add(temp);

                if (Progressing.Value)
                {
                    temp = new WPFMenuItem(TranslateProvider.GetTranslation("IOSetupDHSplashDashBoard_StopImport", "Stop Importing")) { Command = SendCommand, CommandParameter = "Stop_Importing" };
                    menu.Add(temp);
                }
            }
            return menu;
        }
        public void SetLinkOn(int state)
        {
            // no link functionality for splash
        }

        public StCommand SendCommand { get; set; }
        public void OnSendCommand(object o)
        {
            TimeTableViewModel vm;
            // The time-table view model is looked up by name; heat and race refresh need it and do
            // nothing without it.
            vm = Misc.GetFromDictionnary("TimeTableViewModel") as TimeTableViewModel;
            if (vm != null)
            {
                if (vm.SelectedHeat.Value != null)
                    _ = vm.SelectedHeat.Value.HeatId.Value;
                if (vm.SelectedRace.Value != null)
                    _ = vm.SelectedRace.Value.RaceAndRoundID;
            }
            var curCmd = o as string;

          

            AQDebugAccess.Instance.TimerLogMessage("Cmd VM:{0} M:{1} Prm:{2}", GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, curCmd);
            // Every command, including Stop_Importing, first empties the queue of races still
            // waiting for a meet-wide start-list import.
            RacesToImportQueue.Clear();
            switch (curCmd)
            {
                case "RefreshStartList_Heat":
                {
                    if (vm == null)
                        break;
                    // Heat refresh passes the selected race and heat; ImportStartListInternal
                    // returns false if the heat is null.
                    ImportStartList(DHImportOption.ImportOneHeat, vm.SelectedRace.Value, vm.SelectedHeat.Value);
                    break;
                }
                case "RefreshStartList_Race":
                {
                    if (vm == null)
                        break;
                    ImportStartList(DHImportOption.ImportOneRace, vm.SelectedRace.Value, null);
                    break;
                }
                case "RefreshStartList_Meet":
                {
                    // Meet refresh queues every schedule entry and sends a records request; the
                    // queued races are then imported one at a time through ImportNextStartList.
                    foreach (var c in DRCAccessRace.Instance.RaceContext.ScheduleEntries)
                        RacesToImportQueue.Enqueue(c);
                    SplashXmlAskRecords gr = new SplashXmlAskRecords();
                    SendTCP(gr);
                    break;
                }
                case "RefreshSchedule":
                {
                    ImportCompetition(DHImportOption.ImportOneMeet, "", "");
                    break;
                }
                case "Stop_Importing":
                {
                    StopImportProcess();
                    break;
                }
            }
        }
        /// <summary>
        /// Takes the next queued race and requests its start list; an empty queue ends the progress
        /// display.
        /// </summary>
        internal void ImportNextStartList()
        {
            if (RacesToImportQueue.Count > 0)
                ImportStartList(DHImportOption.ImportOneRace, RacesToImportQueue.Dequeue(), null);
            else
                Progressing.Value = false;
        }
        #endregion
        /// <summary>
        /// FIFO of races awaiting start-list import, filled by the meet refresh command and cleared
        /// at the start of each menu command.
        /// </summary>
        internal Queue<MvvmExtCstScheduleOneEntry> RacesToImportQueue { get; set; }
        
    }
}
