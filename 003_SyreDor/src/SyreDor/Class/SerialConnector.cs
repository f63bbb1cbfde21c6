/*
 * Puts a SerialPort behind the Connector contract. Incoming bytes from the DataReceived event go
 * to the base class's Received. doConnect and doDisconnect open and close the port and set the
 * resulting state. Setup reads and writes the port settings as one separated string.
 */
using System;
using System.IO.Ports;

namespace SyreDor.Class
{
    /// <summary>
    /// Serial I/O over a COMn port.
    /// </summary>
    public class SerialConnector : Connector
    {
        SerialPort port = new SerialPort();

        public SerialConnector()
        {
            port.DataReceived += new SerialDataReceivedEventHandler(Recv);
        }

        private void Recv(object sender, SerialDataReceivedEventArgs e)
        {
            // Reads exactly the bytes buffered when the event runs. The event comes from a
            // SerialPort worker thread, so Received relies on SynchronizingObject to reach the UI
            // thread.
            if (port.BytesToRead > 0)
            {
                int n = port.BytesToRead;
                byte[] buffer = new byte[n];
                port.Read(buffer, 0, n);
                Received(buffer);
            }
        }

        protected override void doConnect()
        {
            try
            {
                port.Open();
                // A successful Open moves to Connected. Any exception moves to Retrying, which
                // does not start the retry timer itself.
                State = ConnectorState.Connected;
            }
            catch
            {
                State = ConnectorState.Retrying;
            }
        }

        protected override void doDisconnect(bool hard)
        {
            port.Close();
            // Setting Disconnected here is what starts the base class's retry timer, if
            // RetryInterval is positive, which later calls Connect again.
            State = ConnectorState.Disconnected;
        }

        protected override void doSend(int target, int subTarget, byte[] message)
        {
            // Data sent while the port is closed is dropped without an error; target and subTarget
            // are not used by a serial link.
            if (port.IsOpen)
            {
                port.Write(message, 0, message.Length);
            }
        }

        public override string Setup
        {
            get
            {
                // Produces name;baud;databits;parity;stopbits, for example "COM3;9600;8;N;1", in
                // the same order the setter parses.
                string s = port.PortName + Connector.SetupSeparator +
                           port.BaudRate.ToString() + Connector.SetupSeparator +
                           port.DataBits.ToString() + Connector.SetupSeparator;
                switch (port.Parity)
                {
                    case Parity.Odd:
                        s += "O";
                        break;
                    case Parity.Even:
                        s += "E";
                        break;
                    case Parity.Mark:
                        s += "M";
                        break;
                    case Parity.Space:
                        s += "S";
                        break;
                    default:
                        s += "N";
                        break;
                }
                s += Connector.SetupSeparator;
                switch (port.StopBits)
                {
                    case StopBits.One:
                        s += "1";
                        break;
                    case StopBits.OnePointFive:
                        s += "1.5";
                        break;
                    case StopBits.Two:
                        s += "2";
                        break;
                    default:
                        s += "0";
                        break;
                }
                return s;
            }
            set
            {
                // Changes made while Connected are ignored without an error, so settings must be
                // applied before connecting or after disconnecting.
                if (State != ConnectorState.Connected)
                {
                    string[] substrings = value.Split(Connector.SetupSeparator);
                    // Fewer than five fields leave all settings unchanged. Non-numeric baud or
                    // data bits make Convert.ToInt32 throw, after the port name has already been
                    // set.
                    if (substrings.Length >= 5)
                    {
                        port.PortName = substrings[0];
                        port.BaudRate = Convert.ToInt32(substrings[1]);
                        port.DataBits = Convert.ToInt32(substrings[2]);
                        // Only the first character counts, in either case; an empty or unknown
                        // field becomes Parity.None. For example, "COM3;9600;8;e;1,5" gives Even
                        // parity and 1.5 stop bits.
                        switch (substrings[3].Length > 0 ? substrings[3][0] : 'N')
                        {
                            case 'O':
                            case 'o':
                                port.Parity = Parity.Odd;
                                break;
                            case 'E':
                            case 'e':
                                port.Parity = Parity.Even;
                                break;
                            case 'M':
                            case 'm':
                                port.Parity = Parity.Mark;
                                break;
                            case 'S':
                            case 's':
                                port.Parity = Parity.Space;
                                break;
                            default:
                                port.Parity = Parity.None;
                                break;
                        }
                        if (substrings[4] == "0")
                            port.StopBits = StopBits.None;
                        else if (substrings[4] == "2")
                            port.StopBits = StopBits.Two;
                        else if (substrings[4] == "1.5" || substrings[4] == "1,5")
                            port.StopBits = StopBits.OnePointFive;
                        else port.StopBits = StopBits.One;
                    }
                }
            }
        }

        public override void Dispose()
        {
            // The base Dispose runs first, so it still has a usable port when it disconnects; only
            // afterwards is the port disposed and the reference cleared.
            base.Dispose();

            port.Dispose();
            port = null;
        }
    }
}
