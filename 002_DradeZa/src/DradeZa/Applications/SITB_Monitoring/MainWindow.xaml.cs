namespace DradeZa.Applications.SITB_Monitoring
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Text;
    using System.Windows;
    using SyreDor.IOs;

    /// <summary>
    /// Listens with a UDPStream and lists each received SITB frame, decoded by SyreDor's message classes.
    /// </summary>
    public partial class MainWindow : Window
    {
        private readonly UDPStream m_Stream = new UDPStream();
        private readonly ObservableCollection<ReceivedFrame> m_Frames = new ObservableCollection<ReceivedFrame>();

        public MainWindow()
        {
            InitializeComponent();
            ReceivedList.ItemsSource = m_Frames;
            BroadcastAddress.Text = m_Stream.BroadcastIP;
            BroadcastPort.Text = m_Stream.PortNbKeypad.ToString();
            m_Stream.MessageReceived += (sender, body) =>
                Dispatcher.BeginInvoke(new Action(() => m_Frames.Add(ReceivedFrame.Decode(body))));
            m_Stream.UDPListener(m_Stream.PortNbMaster);
            Closed += (sender, e) => m_Stream.Disconnect();
        }

        private void SendKeepAlive_Click(object sender, RoutedEventArgs e)
        {
            m_Stream.BroadcastIP = BroadcastAddress.Text;
            int port;
            if (m_Stream.BroadcastIP == "" || !int.TryParse(BroadcastPort.Text, out port)) return;
            m_Stream.SendBroadcast(port, new SITBMsg_KeepAlive { Src = "MON" }.BuildMsg().ToArray());
        }
    }

    /// <summary>
    /// One received frame: the SITB message type named by its "Msg" code, and the message's text (the frame's, for a message that has none).
    /// </summary>
    public class ReceivedFrame
    {
        public string Type { get; set; }
        public string Content { get; set; }
        public SITB_MsgBase Message { get; set; }

        /// <summary>The SITB messages, each naming its type code in its "Msg" field.</summary>
        private static readonly Type[] s_MessageTypes =
        {
            typeof(SITBMsg_KeepAlive), typeof(SITBMsg_RT), typeof(SITBMsg_FrameSelect), typeof(SITBMsg_Start),
            typeof(SITBMsg_LiveEvent), typeof(SITBMsg_StartList), typeof(SITBMsg_ResultList), typeof(SITBMsg_SummaryList),
            typeof(SITBMsg_Podium), typeof(SITBMsg_LanePresentation), typeof(SITBMsg_HeatOfficial), typeof(SITBMsg_Schedule),
            typeof(SITBMsg_AskSchedule), typeof(SITB_PoolTest)
        };

        public static ReceivedFrame Decode(byte[] body)
        {
            string json = Encoding.UTF8.GetString(body);
            Type type = s_MessageTypes.FirstOrDefault(t => json.Contains("\"Msg\":\"" + t.GetProperty("Msg").GetValue(Activator.CreateInstance(t)) + "\""));
            SITB_MsgBase msg = type == null ? null : SITB_MsgBase.Extract(json, type);
            // A message without a text of its own gives its class name: the frame's text is shown instead.
            string text = msg?.ToString();
            return new ReceivedFrame { Type = msg == null ? "?" : type.Name, Content = text == null || text == type.FullName ? json : text, Message = msg };
        }
    }
}
