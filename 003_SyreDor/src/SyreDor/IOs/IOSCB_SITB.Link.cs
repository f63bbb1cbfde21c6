/*
 * Runs the network link of the SITB IO. SetActive opens a TCP listener and a UDP endpoint on the
 * ports in Param and attaches the message handlers, or closes the TCP side when turned off. In
 * DH_Swimify mode, TCP messages are decoded as UTF-8 JSON in a call passed to DrcApp.CallTh, and
 * schedule messages lead to start-list imports. UDP keep-alive messages are answered with a
 * keep-alive whose source tag shows the mode and the timer role. Socket state changes refresh the
 * displayed info on the UI dispatcher, and UpdateValues copies state from Parent before applying
 * the link state.
 */
using SyreDor.Class;
using SyreDor.Interfaces;
using SyreDor.IOsParams;
using DradeZa.Drc;
using DradeZa.Drc.DataDirectAcces;
using DradeZa.Quantum.UILib.BaseView;
using DradeZa.Wpf.Framework.UI;
using System;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace SyreDor.IOs
{
    partial class IOSCB_SITB : IO_Base, IODashBoard, IOPagingUser, IDHImport
    {
        public override void SetActive(bool on)
        {
            // A TCP port of zero forces the IO off and clears startup activation, so the else
            // branch runs instead of opening sockets.
            if (Param.TCPListenPort == 0)
            {
                Parent.ActivateAtStartup.Value = 0;
                on = false;
            }

            IsIOActive.Value = on;
            if (on == true)
            {
                if (m_Socket == null)
                    CreateSocket();

                if (m_UDP == null)
                    CreateUDP();

                // Disconnecting before the new Setup and interpreter are applied closes any
                // earlier session, so repeated SetActive(true) calls can reconfigure the same
                // socket.
                m_Socket.Disconnect(true);
                m_Socket.Setup = Param.TCPListenPort.ToString();
                m_Socket.MsgInterpreter = new MainMessageInterpreter()
                {
                    StartByte = 1,
                    EndByte = 4,
                };

                m_Socket.Connect();
                // Removing each handler before adding it keeps a single subscription when
                // SetActive(true) runs more than once on the same socket.
                m_Socket.OnStateChanged -= M_Socket_OnStateChanged;
                m_Socket.OnStateChanged += M_Socket_OnStateChanged;
                m_Socket.OnClientStateChanged -= M_Socket_OnClientStateChanged;
                m_Socket.OnClientStateChanged += M_Socket_OnClientStateChanged;
                if (Mode == SITB_Mode.DH_Swimify)
                {
                    // The interpreter is created anew on each activation, so the handler is
                    // attached to the fresh one. Outside DH_Swimify, no TCP message handler is
                    // attached.
                    m_Socket.MsgInterpreter.OnMessageReceived -= M_Socket_OnReceived;
                    m_Socket.MsgInterpreter.OnMessageReceived += M_Socket_OnReceived;
                }

                UpdateInfo();

                m_UDP.Disconnect(true);
                m_UDP.Setup = (string)(Param.UDPListenPort.ToString() + Connector.SetupSeparator + "0.0.0.0" + Connector.SetupSeparator + Param.UDPSendPort.ToString());
                m_UDP.MsgInterpreter = new MainMessageInterpreter()
                {
                    StartByte = 1,
                    EndByte = 4,
                };

                m_UDP.Connect();
                m_UDP.MsgInterpreter.OnMessageReceived -= M_UDP_OnReceived;
                m_UDP.MsgInterpreter.OnMessageReceived += M_UDP_OnReceived;
            }
            else
            {
                // Only the TCP socket is disconnected here; the UDP endpoint is left as it is.
                m_Socket?.Disconnect(true);

                UpdateInfo();
            }

            // In DH_Swimify mode, activating also sets IOState to ON and passes its integer value
            // to SetLinkOn.
            if (Mode == SITB_Mode.DH_Swimify && on == true)
            {
                IOState = IODSCommand.ON;
                SetLinkOn((int)IOState);
            }
        }

        private void M_Socket_OnReceived(int sender, byte[] message)
        {
            string json = Encoding.UTF8.GetString(message);

            // Decoding and import are handed to DrcApp.CallTh with NetNewMessage as the command,
            // so the receive callback does not run the import itself.
            DrcApp.CallTh(task: ProcessJson, data: json, sender: this, cmd: SyreDor.Class.Connector.NetNewMessage);
        }

        private void ProcessJson(long cmd, long param, object data, object sender)
        {
            string json = data as string;
            if (AQDebug.ShouldBeVisible(DebugCategory.SCB))
                AQDebugAccess.Instance.DebugMessage(DebugCategory.SCB, "SITB IN: {0}", json);

            var msg = DecodeSITB(json);

            if (msg is SITBMsg_Schedule msgSchedule)
            {
                ImportSchedule(msgSchedule);
                // LastImportAll acts as a one-shot flag. It is cleared before the meet and start
                // list are imported, so the full import runs for one schedule only.
                if (LastImportAll == true)
                {
                    LastImportAll = false;
                    ImportStartList(DHImportOption.ImportOneMeetAndStartList, "", "");
                }

                ImportNextStartList();
            }

            // Enabled is set to 1 after every message, even when decoding returned null or a type
            // other than a schedule.
            Enabled.Value = 1;
        }

        private SITB_MsgBase DecodeSITB(string str)
        {
            // The type code is the two characters right after the seven-character pattern "Msg":".
            // For example, {"Msg":"SC",...} yields "SC" and a SITBMsg_Schedule. A missing pattern
            // or an unknown code returns null.
            var index = str.IndexOf("\"Msg\":\"");
            if (index < 0)
                return null;

            var type = str.Substring(index + 7, 2);
            switch (type)
            {
                case "TP":
                    return SITB_MsgBase.Extract(str, typeof(SITBMsg_KeepAlive));

                case "RT":
                    return SITB_MsgBase.Extract(str, typeof(SITBMsg_RT));

                case "FS":
                    return SITB_MsgBase.Extract(str, typeof(SITBMsg_FrameSelect));

                case "ST":
                    return SITB_MsgBase.Extract(str, typeof(SITBMsg_Start));

                case "TK":
                    return SITB_MsgBase.Extract(str, typeof(SITBMsg_LiveEvent));

                case "SL":
                    return SITB_MsgBase.Extract(str, typeof(SITBMsg_StartList));

                case "RL":
                    return SITB_MsgBase.Extract(str, typeof(SITBMsg_ResultList));

                case "RS":
                    return SITB_MsgBase.Extract(str, typeof(SITBMsg_SummaryList));

                case "MC":
                    return SITB_MsgBase.Extract(str, typeof(SITBMsg_Podium));

                case "LP":
                    return SITB_MsgBase.Extract(str, typeof(SITBMsg_LanePresentation));

                case "HO":
                    return SITB_MsgBase.Extract(str, typeof(SITBMsg_HeatOfficial));

                case "SC":
                    return SITB_MsgBase.Extract(str, typeof(SITBMsg_Schedule));
            }

            return null;
        }

        private void SendUDP(SITB_MsgBase msgBase)
        {
            try
            {
                // Send failures are logged and not rethrown, so the keep-alive path does not stop
                // on a send error.
                m_UDP.Send(0, msgBase.BuildMsg().ToArray());
            }
            catch (Exception ex)
            {
                Misc.LogException(GetType().Name, MethodBase.GetCurrentMethod().Name, 0, ex.Message);
            }
        }

        private void M_UDP_OnReceived(int sender, byte[] message)
        {
            try
            {
                string json = Encoding.UTF8.GetString(message);
                var msg = DecodeSITB(json);

                if (msg is SITBMsg_KeepAlive msgKA)
                {
                    bool backUpPos = StTimerShell.NewTimer.MainBackupSwitchPos;

                    // Src is "SCB " (with a trailing space) or "DH", followed by a three-letter
                    // suffix: "PRY" for the main timer and "SDY" otherwise, upper case when the
                    // backup switch position is true and lower case when it is false. For example,
                    // SCB mode, main timer and switch false give "SCB pry".
                    m_UDPKeepAlive.Src = Mode == SITB_Mode.SCB ? "SCB " : "DH";
                    if (StTimerShell.NewTimer.IsMainTimer == true)
                        m_UDPKeepAlive.Src += backUpPos == true ? "PRY" : "pry";
                    else
                        m_UDPKeepAlive.Src += backUpPos == true ? "SDY" : "sdy";

                    m_UDP.RemoteEP.Port = Mode == SITB_Mode.SCB ? SCBParam.UDPSendPort : DHParam.UDPSendPort; // the server receives on different port !!!

                    SendUDP(m_UDPKeepAlive);
                }
            }
            catch (Exception ex)
            {
                Misc.LogException(GetType().Name, MethodBase.GetCurrentMethod().Name, 0, ex.Message);
            }
        }

        private void M_Socket_OnClientStateChanged(int sender, int subSender, ConnectorState newState)
        {
            // BeginInvoke queues UpdateInfo on the WPF dispatcher without blocking the connector's
            // callback.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                UpdateInfo();
            }));
        }

        private void M_Socket_OnStateChanged(int sender, ConnectorState newState)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                UpdateInfo();
            }));
        }

        public override void UpdateValues()
        {
            // The context menu is rebuilt and progress reset, then LinkOn, Name and startup
            // activation are mirrored from Parent before SetLinkOn applies the copied Enabled
            // value.
            ContextMenu = CreateContextMenu();
            Progress.Value = 0;
            Enabled.Value = Parent.LinkOn.Value;
            Name.Value = Parent.Name.Value;
            IsIOActive.Value = Parent.ActivateAtStartup.Value == 1;

            Progressing.Value = false;

            SetLinkOn(Enabled.Value);
        }
    }
}
