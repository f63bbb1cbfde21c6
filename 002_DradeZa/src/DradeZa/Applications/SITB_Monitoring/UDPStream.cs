/*
 * Receives and sends messages framed by a 0x01 start byte and a 0x04 end byte over UDP.
 * UDPListener runs a background loop that passes each received datagram through a private event to
 * a byte parser. The parser collects the bytes between the markers into a growing buffer and
 * raises MessageReceived with each completed body. The parse position is kept between datagrams,
 * so one frame may span several datagrams. SendBroadcast relies on this by sending the start byte,
 * the body and the end byte as three datagrams to the address last set through BroadcastIP.
 */
namespace DradeZa.Applications.SITB_Monitoring {
    using System;
    using System.Collections.Generic;
    using System.Net;
    using System.Net.Sockets;
    using System.Threading.Tasks;
    using System.Diagnostics;
    using System.Linq;
    using SyreDor.IOs;
    using DradeZa.Drc;
    using System.Windows;

    public class UDPStream {
        public bool StopListenning = false;
        private UdpClient MyListenner;
        private System.Net.IPAddress m_BroadcastIP;
        /// <summary>
        /// -1 means no frame is open and bytes are ignored; otherwise it is the count of body bytes
        /// stored so far in ReceiveBuffer.
        /// </summary>
        private int RBOffset = -1;
        private int m_portNbMaster;
        private int m_portNbKeypad;
        object LockReceiver;
        private bool fUseDRCDummy;
        private byte startChar = 0x01;
        private byte endChar = 0x04;
        // a message body travels in a single UDP datagram
        private const int MaxMessageLength = 0xFFFF;
        private byte[] ReceiveBuffer;
        private bool UDPRunning;
        internal int PortNbMaster { get { return m_portNbMaster; } }
        internal int PortNbKeypad { get { return m_portNbKeypad; } }
        internal string BroadcastIP {
            get {
                if (m_BroadcastIP == null)
                    return "";
                else
                    return m_BroadcastIP.ToString();

            }
            set {
                // Any value containing "broadcast", in any letter case, selects 255.255.255.255.
                // Otherwise an unparsable value leaves the address null, and the getter then
                // returns an empty string.
                if (value.ToLower().Contains("broadcast"))
                    m_BroadcastIP = System.Net.IPAddress.Broadcast;
                else
                    System.Net.IPAddress.TryParse(value, out m_BroadcastIP);
            }
        }



        public event EventHandler<byte[]> MessageReceived;
        private delegate void BytesReceivedEventHandler(byte[] obj, bool fLocal);

        private event BytesReceivedEventHandler OnBytesReceivedEventHandler;

        public UDPStream() {
            this.LockReceiver = new object();
            this.MyIPs = new List<System.Net.IPAddress>();
            this.m_portNbMaster = 11110;
            this.m_portNbKeypad = 11111;
            this.BroadcastIP = "";
            this.OnBytesReceivedEventHandler += UDPStream_OnBytesReceivedEventHandler;
            // Only the IPv4 addresses of the local host are kept.
            foreach(System.Net.IPAddress ip in System.Net.Dns.GetHostAddresses(System.Net.Dns.GetHostName())) {
                if(ip.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                    this.MyIPs.Add(ip);
            }
            this.MyProcessID = Process.GetCurrentProcess().Id;
        }

        /// <summary>
        /// A frame is open from a start byte until the next end byte. The offset and buffer persist
        /// between calls, so a body may arrive across several datagrams. The lock keeps bytes from
        /// concurrent calls from being interleaved in the shared buffer.
        /// </summary>
        private void UDPStream_OnBytesReceivedEventHandler(long p1, long p2, byte[] data, object sender) {
            if(this.ReceiveBuffer == null) {
                this.ReceiveBuffer = new byte[0x400];
                this.RBOffset = -1;
            }
            lock(this.LockReceiver) {
                for(int i = 0; i < data.Length; i++) {
                    // A start byte inside an open frame drops the bytes collected so far and
                    // begins a new body, so a body cannot carry 0x01 or 0x04 bytes.
                    if(data[i] == this.startChar) {
                        this.RBOffset = 0;
                        continue;
                    }
                    if(data[i] == this.endChar) {
                        // A start byte followed directly by an end byte raises no message.
                        if(this.RBOffset > 0) {
                            // it is the end of a message
                            byte[] msg = new byte[this.RBOffset];
                            for(int j = 0; j < this.RBOffset; j++) {
                                msg[j] = this.ReceiveBuffer[j];
                            }
                            // raise event with new message
                            this.MessageReceived?.Invoke(this, msg);
                        }
                        // wait for the next start byte
                        this.RBOffset = -1;
                        continue;
                    }
                    if(this.RBOffset < 0) {
                        continue;
                    }
                    // A body that reaches MaxMessageLength without an end byte is discarded whole.
                    if(this.RBOffset >= MaxMessageLength) {
                        // discard the incomplete message and wait for the next start
                        this.RBOffset = -1;
                        continue;
                    }
                    // The buffer grows in 0x400 steps, capped at MaxMessageLength. For example, a
                    // 3000-byte body grows it from 1024 to 2048 at offset 1024, then to 3072 at
                    // offset 2048.
                    if((((int)this.ReceiveBuffer.Length) <= this.RBOffset) ) {
                        Array.Resize(ref this.ReceiveBuffer, Math.Min(((int)this.ReceiveBuffer.Length) + 0x400, MaxMessageLength));
                    }
                    this.ReceiveBuffer.SetValue(data[i], this.RBOffset++);
                }
            }
        }
        private void UDPStream_OnBytesReceivedEventHandler(byte[] obj, bool fLocal) {
            // UDPListener always passes false, so every received datagram is parsed.
            if(!fLocal) {
                UDPStream_OnBytesReceivedEventHandler(0, 0, obj, this);
            }
        }

        private List<System.Net.IPAddress> MyIPs { get; set; }
        private long MyProcessID { get; set; }

        public void UDPListener(int PortNb) {
            // Closing the previous client ends its loop, so only one loop keeps reading the port.
            if(MyListenner != null) {
                MyListenner.Close();
                MyListenner.Dispose();
            }
            Task.Run(() => {
                // The flag is cleared inside the task, so a Disconnect issued before the task
                // starts does not stop the new loop.
                StopListenning = false;

                // The client is stored in MyListenner so that Disconnect or the next UDPListener
                // call can close it.
                using(UdpClient listener = MyListenner = new UdpClient(PortNb)) {
                    // Other exceptions are swallowed and the loop continues, so it ends only on
                    // the stop flag or a disposed socket.
                    while(!StopListenning) {
                        try {
                            System.Net.IPEndPoint RemoteIpEndPoint = new System.Net.IPEndPoint(System.Net.IPAddress.Any, PortNb);
                            // Receive blocks. Disconnect, or a new start, closes the socket, which
                            // makes Receive throw; a closed socket ends the loop.
                            byte[] bytes = listener.Receive(ref RemoteIpEndPoint);
                            bool fLocal = false;
                            OnBytesReceivedEventHandler?.Invoke(bytes, fLocal);
                        }
                        catch(ObjectDisposedException) {
                            break;
                        }
                        catch(Exception) {
                        }
                    }
                    return;
                }
            });
        }
        public void SendBroadcast(int portNb, byte[] msg) {
            UdpClient udpClient = new UdpClient();
            System.Net.IPEndPoint udpendpoint = new System.Net.IPEndPoint(this.m_BroadcastIP, portNb);
            udpClient.EnableBroadcast = true;
            // DontFragment asks the network not to fragment each datagram.
            udpClient.DontFragment = true;

            try {                
                // The markers go in separate datagrams, so the receiver depends on its parse state
                // carrying over between datagrams.
                udpClient.Send(new byte[] { 0x01 }, 1, udpendpoint);
                udpClient.Send(msg, msg.Length, udpendpoint);
                udpClient.Send(new byte[] { 0x04 }, 1, udpendpoint);
                udpClient.Close();         
            }
            catch(Exception) {

            }
        }

        internal void Disconnect() {
            this.StopListenning = true;
            UDPRunning = false;
            this.MyListenner?.Close();
        }
    }
}
