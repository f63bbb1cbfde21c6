// Stand-in for the DRC runtime's message serial port DradeZa.Drc.MessSerialPort (a PC COM port): hands on to
// System.IO.Ports.SerialPort and passes each received message (up to EndMessChar, or each character in
// CharMode) to OnMessage.
using System;
using System.IO;
using System.IO.Ports;
using System.Text;

namespace DradeZa.Drc
{
    public class MessSerialPort : IDisposable
    {
        private static readonly Encoding Latin1 = Encoding.GetEncoding(28591);
        private readonly System.IO.Ports.SerialPort m_Port = new System.IO.Ports.SerialPort();
        private readonly SerialPortParam m_Param = new SerialPortParam();
        private readonly StringBuilder m_Received = new StringBuilder();

        public MessSerialPort(DrcCmd mode, string logicalName)
        {
            m_Param.LogicName = logicalName;
            m_Port.Encoding = Latin1;
            m_Port.DataReceived += OnDataReceived;
        }

        public bool IsOpen => m_Port.IsOpen;

        public virtual void OnMessage(string message)
        {
        }

        // A port that cannot be opened (absent, busy, "Not used") stays closed.
        public void Open()
        {
            if (m_Port.IsOpen)
                return;
            try
            {
                m_Port.PortName = m_Param.Name;
                m_Port.BaudRate = m_Param.Speed;
                m_Port.DataBits = m_Param.DataBits;
                m_Port.StopBits = m_Param.StopBits == 2 ? StopBits.Two : StopBits.One;
                m_Port.Parity = m_Param.Parity == 1 ? Parity.Odd : m_Param.Parity == 2 ? Parity.Even : Parity.None;
                m_Port.Open();
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException || e is InvalidOperationException)
            {
                System.Diagnostics.Trace.WriteLine($"{m_Param.LogicName}: {m_Param.Name} not opened: {e.Message}");
            }
        }

        public void Close()
        {
            m_Port.Close();
        }

        public void Flush()
        {
            if (m_Port.IsOpen)
            {
                m_Port.DiscardInBuffer();
                m_Port.DiscardOutBuffer();
            }
            lock (m_Received) m_Received.Clear();
        }

        public void Dispose()
        {
            m_Port.Dispose();
        }

        public void Send(string message)
        {
            byte[] bytes = Latin1.GetBytes(message);
            Send(bytes, bytes.Length);
        }

        public void Send(byte[] message, int length)
        {
            if (m_Port.IsOpen)
                m_Port.Write(message, 0, length);
        }

        public void SetAllParam(SerialPortParam param)
        {
            CopyParam(param, m_Param);
        }

        public void GetAllParam(SerialPortParam param)
        {
            CopyParam(m_Param, param);
        }

        // The runtime's port dialog: the stand-in has none, so the port keeps its parameters (as on Cancel).
        public void ConfigureByDlg()
        {
        }

        private void OnDataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            string data = m_Port.ReadExisting();
            lock (m_Received)
            {
                foreach (char c in data)
                {
                    m_Received.Append(c);
                    if (m_Param.CharMode || c == (char)m_Param.EndMessChar)
                    {
                        OnMessage(m_Received.ToString());
                        m_Received.Clear();
                    }
                }
            }
        }

        private static void CopyParam(SerialPortParam from, SerialPortParam to)
        {
            to.Name = from.Name;
            to.LogicName = from.LogicName;
            to.Speed = from.Speed;
            to.DataBits = from.DataBits;
            to.StopBits = from.StopBits;
            to.Parity = from.Parity;
            to.EndMessChar = from.EndMessChar;
            to.DispSpyWind = from.DispSpyWind;
            to.CharMode = from.CharMode;
        }
    }
}
