/*
 * Exercises UDPStream's listening, framing and broadcast over loopback, and ReceivedFrame's
 * decoding of a frame body. Each test takes a free port, found by binding a probe client to port 0
 * and closing it. The MessageReceived handler pushes every frame body into a blocking queue, which
 * the tests read with timeouts. Frames run from a byte 1 to a byte 4. The constructor resends a
 * probe frame until one comes back, then empties the queue, so each test sees only its own frames.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using DradeZa.Applications.SITB_Monitoring;
using Newtonsoft.Json;
using SyreDor.IOs;
using Xunit;

namespace SyreDor.Tests
{
    public class SitbMonitoringTests : IDisposable
    {
        private readonly UDPStream m_Stream = new UDPStream();
        private readonly BlockingCollection<byte[]> m_Received = new BlockingCollection<byte[]>();
        private readonly UdpClient m_Peer = new UdpClient();
        private readonly int m_Port;

        public SitbMonitoringTests()
        {
            var probe = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
            m_Port = ((IPEndPoint)probe.Client.LocalEndPoint).Port;
            probe.Close();
            // The handler is attached before listening starts, so no early frame is missed.
            m_Stream.MessageReceived += (sender, body) => m_Received.Add(body);
            m_Stream.UDPListener(m_Port);
            // The listener binds on its own task: probe until a frame comes back.
            for (int i = 0; i < 60 && m_Received.Count == 0; i++)
            {
                Send(new byte[] { 1, (byte)'p', 4 });
                System.Threading.Thread.Sleep(50);
            }
            Assert.True(m_Received.TryTake(out _, 1000), "listener not ready");
            // Several probes may have been sent before the first one came back, so every echo is
            // drained.
            while (m_Received.TryTake(out _, 100)) { }
        }

        public void Dispose()
        {
            m_Stream.Disconnect();
            m_Peer.Close();
        }

        private void Send(byte[] datagram)
        {
            m_Peer.Send(datagram, datagram.Length, new IPEndPoint(IPAddress.Loopback, m_Port));
        }

        private string Next()
        {
            byte[] body;
            // Returns null if nothing arrives within two seconds, which lets a test show that no
            // further frame was built.
            return m_Received.TryTake(out body, 2000) ? Encoding.ASCII.GetString(body) : null;
        }

        [Fact]
        public void FramesAreReassembledAcrossDatagramsAndStrayBytesIgnored()
        {
            Send(new byte[] { 1 });
            Send(Encoding.ASCII.GetBytes("hel"));
            Send(Encoding.ASCII.GetBytes("lo"));
            Send(new byte[] { 4 });
            Assert.Equal("hello", Next());

            Send(new byte[] { 4 });                                   // a stray end byte
            // Bytes 1 a b 1 x y z 4: the second start byte discards "ab", so only "xyz" becomes a
            // frame.
            Send(Encoding.ASCII.GetBytes("\u0001ab\u0001xyz\u0004"));  // a new start drops "ab"
            // This frame yields no message, since the next one read is "end".
            Send(new byte[] { 1, 4 });                                // an empty frame
            Send(Encoding.ASCII.GetBytes("\u0001end\u0004"));
            Assert.Equal("xyz", Next());
            Assert.Equal("end", Next());
            Assert.Null(Next());

            // Started again (as the window does at each start): the new listener frames, and the
            // closed one ends instead of spinning on its closed socket.
            m_Stream.UDPListener(m_Port);
            for (int i = 0; i < 60 && m_Received.Count == 0; i++)
            {
                Send(Encoding.ASCII.GetBytes("\u0001again\u0004"));
                System.Threading.Thread.Sleep(50);
            }
            Assert.Equal("again", Next());
            while (m_Received.TryTake(out _, 100)) { }
            // A closed listener that kept looping would burn CPU, so more than 500 ms of process
            // time in one idle second fails the test.
            TimeSpan cpu = System.Diagnostics.Process.GetCurrentProcess().TotalProcessorTime;
            System.Threading.Thread.Sleep(1000);
            Assert.InRange((System.Diagnostics.Process.GetCurrentProcess().TotalProcessorTime - cpu).TotalMilliseconds, 0, 500);
        }

        [Fact]
        public void BroadcastSitbMessageIsDecodedBackToTheBuiltObject()
        {
            var sent = new SITBMsg_KeepAlive { Src = "SCB PRY", TCPIPAddress = "127.0.0.1", TCPMask = "255.0.0.0", TCPPort = 4001 };
            byte[] frame = sent.BuildMsg().ToArray();
            Assert.Equal(1, frame[0]);
            Assert.Equal(4, frame[frame.Length - 1]);

            m_Stream.BroadcastIP = "127.0.0.1";
            // Only the body between the start and end bytes is passed to SendBroadcast.
            m_Stream.SendBroadcast(m_Port, frame.Skip(1).Take(frame.Length - 2).ToArray());
            byte[] body;
            Assert.True(m_Received.TryTake(out body, 2000));

            ReceivedFrame received = ReceivedFrame.Decode(body);
            Assert.Equal("SITBMsg_KeepAlive", received.Type);
            Assert.Equal(sent.ToString(), received.Content);
            Assert.Equal(JsonConvert.SerializeObject(sent), JsonConvert.SerializeObject(received.Message));
            // An unknown message code decodes with the type "?".
            Assert.Equal("?", ReceivedFrame.Decode(Encoding.UTF8.GetBytes("{\"Msg\":\"ZZ\"}")).Type);
            string askSchedule = "{\"Msg\":\"A1\",\"EventID\":3}";  // a message with no text of its own
            // A message with no text of its own has the raw JSON as its Content.
            Assert.Equal(askSchedule, ReceivedFrame.Decode(Encoding.UTF8.GetBytes(askSchedule)).Content);
        }
    }
}
