/*
 * Runs a timing-link IO that works in one of two modes, SCB or DH. Mode decides which parameter
 * object is used, so it is set first in the constructor. The constructor links progress indicators
 * to the paging loop and fills in a UDP keep-alive message from the parameters and the running
 * executable. RegisterMyDrcMessages(true) starts a rolling time and adds keyboard accelerators.
 * After that, rolling-time end-period events send running-time or keep-alive messages to the
 * socket, and OnIOData sends each incoming IOData to a handler chosen by its type.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using SyreDor.Class;
using SyreDor.Converters;
using SyreDor.Interfaces;
using SyreDor.IOsParams;
using SyreDor.Views;
using DradeZa.Drc;
using DradeZa.Drc.Data.QuantumAQ;
using DradeZa.Drc.DataDirectAcces;
using DradeZa.Quantum.Core;
using DradeZa.Quantum.UILib.BaseView;
using DradeZa.Wpf.Framework.Commanding;
using DradeZa.Wpf.Framework.UI;

namespace SyreDor.IOs
{
    partial class IOSCB_SITB : IO_Base, IODashBoard, IOPagingUser, IDHImport
    {

        #region Members

        /// <summary>
        /// Kept in a field so that unregistering removes this same handler from
        /// StTimerShell.NewTimer.OnRollingTimeEndPeriod.
        /// </summary>
        RollingTimeEndPeriodHandler m_RollingTimeHandler;

        IOPaging m_IOPaging;
        bool m_StopImportProcessHasBeenSet;

        int CurrentProgressStep { get; set; }
        int MaxProgressValue { get; set; }
        int CurrentTestPattern { get; set; }
        public bool TestIsRunning { get; set; }
        int LoopStepDuration { get; set; }

        TCPServerConnector m_Socket;
        UDPConnector m_UDP;
        IOSCB_SITBParams m_scbparams;
        IODH_SwimifyParams m_dhparams;

        SyreDor.Converters.StringTruncateFormatInfo strFormatInfo = new StringTruncateFormatInfo();

        public StCommand SendCommand { get; set; }

        public StCommand ShortCutsCommand { get; set; }

        SITBMsg_KeepAlive m_UDPKeepAlive;
        public SITB_Mode Mode { get; set; }

        /// <summary>
        /// Returns the parameter object that matches the current Mode. The setter throws
        /// NotSupportedException, so callers cannot replace the parameters through this property.
        /// </summary>
        public override object MyParamsObject
        {
            get {
                if(Mode == SITB_Mode.SCB) {
                    return SCBParam;
                } else {
                    return DHParam;
                }
            }
            set {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Created lazily from Parent on first access, and the same instance is returned
        /// afterwards. DHParam below follows the same pattern.
        /// </summary>
        IOSCB_SITBParams SCBParam {
            get {
                if(m_scbparams == null) {
                    m_scbparams = new IOSCB_SITBParams(Parent);
                }
                return m_scbparams;
            }
        }

        IODH_SwimifyParams DHParam {
            get {
                if (m_dhparams == null) {
                    m_dhparams = new IODH_SwimifyParams(Parent);
                }
                return m_dhparams;
            }
        }

        /// <summary>
        /// Typed dynamic so that members such as TCPMyIPAddress, TCPListenPort, EnableRunningTime
        /// and EnableKeepAlive are looked up at runtime on whichever parameter type Mode selects.
        /// If that type lacks a member, the failure happens at runtime, not at compile time.
        /// </summary>
        dynamic Param {
            get {
                if (Mode == SITB_Mode.SCB) {
                    return SCBParam;
                } else {
                    return DHParam;
                }
            }
        }

        bool LastImportAll;

        internal Queue<MvvmExtCstScheduleOneEntry> RacesToImportQueue { get; set; }

        #endregion

        public IOSCB_SITB(object parent, SITB_Mode mode) : base(parent)
        {
            // Must come before any use of Param further down, because Param picks its object from
            // Mode.
            Mode = mode;
            m_RollingTimeHandler = new RollingTimeEndPeriodHandler(StTimerShell_OnRollingTimeEndPeriod);

            SendCommand = new StCommand() { ExecuteDelegate = (o) => { OnSendCommand(o); }, };
            ContextMenu = CreateContextMenu();

            Progress = new CustomDataWrapper<int> { Value = 0 };
            Enabled = new CustomDataWrapper<int> { Value = Parent.LinkOn.Value };
            Name = new CustomDataWrapper<string> { Value = Parent.Name.Value };
            IsIOActive = new CustomDataWrapper<bool> { Value = Parent.ActivateAtStartup.Value == 1 };
            Progressing = new CustomDataWrapper<bool> { Value = false };
            IsConnected = new CustomDataWrapper<int> { Value = 0 };

            IsBidirectional = new CustomDataWrapper<bool>() { Value = true };
            RacesToImportQueue = new Queue<MvvmExtCstScheduleOneEntry>();

            IOPagingUser iopu = this;
            m_IOPaging = new IOPaging(iopu) { LoopNb = 0 };
            iopu.CurrentPage = new CustomDataWrapper<IOOnePage>();
            iopu.CurrentPageId = new CustomDataWrapper<int>();
            iopu.LoopProgress = new CustomDataWrapper<int>();
            iopu.LoopStatus = new CustomDataWrapper<IOPaging.LoopStatus>();

            // Copies the paging loop's progress into the dashboard Progress value. Progressing is
            // set to true only while the loop status is Running.
            iopu.LoopProgress.PropertyChanged += (s, a) => {
                Progress.Value = iopu.LoopProgress.Value;
                if (iopu.LoopStatus.Value == IOPaging.LoopStatus.Running) {
                    Progressing.Value = true;
                } else {
                    Progressing.Value = false;
                }
            };

            // Clears Progressing once the loop becomes Idle or Finished, even if no further
            // progress change arrives.
            iopu.LoopStatus.PropertyChanged += (s, a) => { if (iopu.LoopStatus.Value == IOPaging.LoopStatus.Idle || iopu.LoopStatus.Value == IOPaging.LoopStatus.Finished) { Progressing.Value = false; } };
            SetLinkOn(Enabled.Value);
            ShortCutsCommand = new StCommand(OnShortCutsCommand);
            UpdateInfo();

            m_UDPKeepAlive = new SITBMsg_KeepAlive();
            // If no local address is configured, the keep-alive reports the machine's current IPv4
            // address and its mask. Otherwise it reports the configured address, and TCPMask is
            // left unset.
            if (string.IsNullOrWhiteSpace(Param.TCPMyIPAddress)) {
                var infos = NetworkUtils.GetCurrentIpV4AndMask();
                m_UDPKeepAlive.TCPIPAddress = infos.Item1.ToString();
                m_UDPKeepAlive.TCPMask = infos.Item2.ToString();
            } else {
                m_UDPKeepAlive.TCPIPAddress = Param.TCPMyIPAddress;
            }
            m_UDPKeepAlive.TCPPort = Param.TCPListenPort;

            // The keep-alive version is the product version of the running executable's main
            // module.
            ProcessModule Prm = Process.GetCurrentProcess().MainModule;
            m_UDPKeepAlive.Vers = Prm.FileVersionInfo.ProductVersion;
            m_UDPKeepAlive.Src = "Quantum";
        }

        public override void RegisterMyDrcMessages(bool fRegister)
        {
            // Makes the call idempotent. Registering does nothing while m_MyDrcMessageList already
            // exists, and unregistering does nothing when it is null.
            if (fRegister && m_MyDrcMessageList != null) { return; }
            if (fRegister == false && m_MyDrcMessageList == null) { return; }

            base.RegisterMyDrcMessages(fRegister);
            // Built from the type name and the IO position. The same key is used to add and to
            // remove accelerators, so both must build it the same way.
            string sID = GetType().Name.ToString() + "_" + DetermineIOPos().ToString();
            if (fRegister)
            {
                RollingTime = null;
                RollingTime.NewRollingTime(TfRtStartMode.Time, TfRtCountDirection.Countup, new StTime(2, "0.00"), true, new StTime(2, "0.1"), 1);
                InitSerialPortRouting();
                InitRollingTimeFrame();
                AQKeyboard.AddMyAccellerators(sID, this);
                AQDebugAccess.Instance.DebugMessage(DebugCategory.SCB, "RegisterMessages {0} / {1}", sID, GetType().ToString());
            }
            else
            {
                DradeZa.Quantum.UILib.BaseView.StTimerShell.NewTimer.OnRollingTimeEndPeriod -= m_RollingTimeHandler;

                AQKeyboard.RemoveMyAccellerators(sID, true);
                AQDebugAccess.Instance.DebugMessage(DebugCategory.SCB, "UnRegisterMessages {0}", GetType().ToString());
            }
            // Resetting the list lets a later RegisterMyDrcMessages(true) get past the guard at
            // the top again.
            if (fRegister == false) { m_MyDrcMessageList = null; }
        }

        /// <summary>
        /// This IO has no serial routing, so both serial hooks just report 0.
        /// </summary>
        public override int InitSerialPortRouting()
        {
            return 0;
        }
        public override int SetSerialPortSettings()
        {
            return 0;
        }

        void CreateSocket()
        {
            m_Socket = new TCPServerConnector();
        }
        void CreateUDP()
        {
            m_UDP = new UDPConnector();
        }

        /// <summary>
        /// Only the TCP socket is disconnected here, if one was created. The UDP connector is not
        /// touched.
        /// </summary>
        public override int CloseSerial()
        {
            if (m_Socket != null)
            {
                m_Socket.Disconnect(true);
            }
            return 0;
        }

        void StTimerShell_OnRollingTimeEndPeriod(object sender, TfRollingTimeEndPeriodEventArgs endPeriodInfo)
        {
            // Events from this IO's own rolling time send a running-time message, but only when
            // EnableRunningTime is on and the event has a nonzero PcDestination.
            if (endPeriodInfo.RollingTimeId == this.RollingTimeId)
            {
                if (Param.EnableRunningTime && endPeriodInfo.PcDestination != 0) {
                    SendMessageToSocket(new SITBMsg_RT(endPeriodInfo.RollingTimeValue));
                }
            }
            else if (endPeriodInfo.RollingTimeId == TfRollTimeID.SDMainClock)
            {
                // Main-clock events send a fresh keep-alive when EnableKeepAlive is on.
                if (Param.EnableKeepAlive)
                {
                    var keepAlive = new SITBMsg_KeepAlive();
                    // Src starts with the mode tag and then gets the timer role; the letter case
                    // shows the main/backup switch position. For example, SCB mode on the main
                    // timer with the switch in main position gives "SCB PRY", and DH mode on a
                    // backup timer with the switch not in main position gives "DH sdy".
                    keepAlive.Src = (Mode == SITB_Mode.SCB ? "SCB " : "DH "); 
                    bool mainPos = DradeZa.Quantum.UILib.BaseView.StTimerShell.NewTimer.MainBackupSwitchPos;
                    if (DradeZa.Quantum.UILib.BaseView.StTimerShell.NewTimer.IsMainTimer)
                    {
                        keepAlive.Src += (mainPos ? "PRY" : "pry");
                    }
                    else
                    {
                        keepAlive.Src += (mainPos ? "SDY" : "sdy");
                    }
                    keepAlive.DayTime = endPeriodInfo.RollingTimeValue.ToString("Hh:mm:ss");
                    SendMessageToSocket(keepAlive);
                }
            }
        }

        /// <summary>
        /// Payloads that are not IOData are ignored. Command, RaceEvent and RunningTime data go to
        /// their handlers, and all other types are dropped. cmd, state and param2 are not read
        /// here.
        /// </summary>
        public override void OnIOData(Int64 cmd, Int64 state, object objIOData, object param2)
        {
            var data = objIOData as IOData;
            if (data == null) { return; }

            switch (data.Type)
            {
                case IODType.Command:
                    OnSCBCommand(data);
                    break;
                case IODType.RaceEvent:
                    OnRaceEvent(data);
                    break;
                case IODType.RunningTime:
                    OnRTStatus(data);
                    break;
                default:
                    break;
            }
        }
    }
}
