/*
 * Exercises the SITB scoreboard's network link on loopback. A TCPServerConnector and a
 * UDPConnector are set up as IOSCB_SITB.SetActive sets them up, real TcpClient and UdpClient peers
 * talk to them, and the private DecodeSITB is called by reflection on an uninitialized IOSCB_SITB.
 * Frames are a 0x01 byte, a UTF-8 JSON body and a 0x04 byte. The tests check delivery to every TCP
 * client, reassembly of a frame written in pieces, and the UDP keep-alive round trip. Every
 * connector and client opened is added to m_Open and disposed after each test. The second class
 * feeds a schedule over TCP into a DH-mode IOSCB_SITB on top of ProgramData's singletons and
 * checks the races and globals entries it creates.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.Threading;
using DradeZa.Drc;
using DradeZa.Drc.Data.QuantumAQ;
using DradeZa.Drc.DataDirectAcces;
using SyreDor.Class;
using SyreDor.DataAccess;
using SyreDor.Interfaces;
using SyreDor.IOs;
using Xunit;

namespace SyreDor.Tests
{
    /// <summary>
    /// SITB scoreboard and Swimify link: the link pieces joined as IOSCB_SITB.SetActive joins them, on
    /// loopback. The IO slot and IOSCB_SITB.SendMessageToSocket (reads StTimerShell.NewTimer) touch WPF: Windows only.
    /// </summary>
    public class SitbScoreboardTests : IDisposable
    {
        /// <summary>
        /// Servers, clients and connectors opened by one test, disposed in the order they were
        /// added.
        /// </summary>
        private readonly List<IDisposable> m_Open = new List<IDisposable>();

        public void Dispose()
        {
            foreach (var d in m_Open) d.Dispose();
        }

        private static int FreePort()
        {
            // Port 0 lets the OS choose a free port; the probe is stopped again so the connector
            // can bind that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        private static void Wait(Func<bool> done)
        {
            // Polls up to 100 times at 20 ms (about 2 s), then asserts the condition once more, so
            // a timeout fails the test.
            for (int i = 0; i < 100 && !done(); i++) Thread.Sleep(20);
            Assert.True(done());
        }

        // As IOSCB_SITB.SetActive: listen port as Setup, 0x01/0x04 interpreter, Connect.
        private TCPServerConnector Listen(int port)
        {
            var server = new TCPServerConnector();
            server.Setup = port.ToString();
            // 1 and 4 are the frame start and end bytes.
            server.MsgInterpreter = new MainMessageInterpreter { StartByte = 1, EndByte = 4 };
            server.Connect();
            m_Open.Add(server);
            return server;
        }

        private TcpClient Peer(int port)
        {
            var client = new TcpClient();
            client.Connect(IPAddress.Loopback, port);
            // With this timeout, a blocking Read in ReadFrames throws after 2 s instead of hanging
            // when frames never arrive.
            client.ReceiveTimeout = 2000;
            m_Open.Add(client);
            return client;
        }

        private static List<byte[]> ReadFrames(TcpClient client, int count)
        {
            var bytes = new List<byte>();
            var buffer = new byte[4096];
            // Counts 0x04 bytes as frame ends and reads until at least count of them have arrived.
            // A zero-length read means the peer closed, which fails the test.
            while (bytes.Count(b => b == 4) < count)
            {
                int n = client.GetStream().Read(buffer, 0, buffer.Length);
                Assert.True(n > 0);
                bytes.AddRange(buffer.Take(n));
            }
            var frames = new List<byte[]>();
            // Splits after each 0x04. Every frame keeps its start and end bytes, and bytes after
            // the last end byte are dropped.
            for (int start = 0, end; (end = bytes.IndexOf(4, start)) >= 0; start = end + 1)
                frames.Add(bytes.Skip(start).Take(end - start + 1).ToArray());
            return frames;
        }

        private static SITB_MsgBase Decode(string body)
        {
            // No constructor runs; DecodeSITB is private, so it is reached through reflection.
            var sitb = (IOSCB_SITB)FormatterServices.GetUninitializedObject(typeof(IOSCB_SITB));
            return (SITB_MsgBase)typeof(IOSCB_SITB).GetMethod("DecodeSITB", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(sitb, new object[] { body });
        }

        [Fact]
        public void StartListAndRunningTimeFramesReachEveryConnectedDisplay()
        {
            int port = FreePort();
            TCPServerConnector server = Listen(port);
            TcpClient[] displays = { Peer(port), Peer(port) };
            // Both displays must be accepted before anything is sent, since each is expected to
            // get both frames.
            Wait(() => server.NbClientsConnected == 2);

            var startList = new SITBMsg_StartList { EvHeader = new EvHeaderElem { Number = "12", Dist = "100m" }, HeatHeader = new HeatHeaderElem { Number = "3", Stat = "W" } };
            startList.Lanes.Add(new LaneElem { Ln = 4, Name = "Zoé Åberg", Nat = "SWE" });
            server.Send(0, startList.BuildMsg().ToArray());
            // 65.4 s is 1 minute 5.4 s; the body below shows it as "1:05.4".
            server.Send(0, new SITBMsg_RT(new StTime(2, "65.4")).BuildMsg().ToArray());

            foreach (TcpClient display in displays)
            {
                List<byte[]> frames = ReadFrames(display, 2);
                Assert.Equal(2, frames.Count);
                Assert.All(frames, f => Assert.Equal(1, f[0]));
                // Cuts off the first and last byte (0x01 and 0x04) before decoding the JSON.
                var sl = (SITBMsg_StartList)SITB_MsgBase.Extract(Encoding.UTF8.GetString(frames[0], 1, frames[0].Length - 2), typeof(SITBMsg_StartList));
                Assert.Equal("SL", sl.Msg);
                Assert.Equal("12", sl.EvHeader.Number);
                Assert.Equal("W", sl.HeatHeader.Stat);
                Assert.Equal("Zoé Åberg", sl.Lanes.Single().Name);
                // The raw body fixes both the field order and the time text.
                Assert.Equal("{\"Msg\":\"RT\",\"RT\":\"1:05.4\"}", Encoding.UTF8.GetString(frames[1], 1, frames[1].Length - 2));
            }
        }

        [Fact]
        public void SwimifyScheduleSentInPiecesIsFramedAndDecodedToEventsHeatsAndStartList()
        {
            int port = FreePort();
            TCPServerConnector server = Listen(port);
            // Bodies arrive on the connector's thread; the blocking collection lets the test wait
            // for them with a timeout.
            var bodies = new BlockingCollection<byte[]>();
            server.MsgInterpreter.OnMessageReceived += (sender, body) => bodies.Add(body);
            TcpClient swimify = Peer(port);

            string json = "{\"Msg\":\"SC\",\"Events\":[{\"EventID\":7,\"Order\":2,\"RoundID\":30,\"RoundText\":\"Final\",\"StartTime\":\"18:30\","
                + "\"Distance\":400,\"RelaySwimmer\":4,\"StyleId\":1,\"StyleName\":\"Freestyle\",\"CategoryID\":100,\"CategoryName\":\"Open\",\"StartInWater\":true,"
                + "\"Records\":[{\"Name\":\"WR\",\"Time\":\"3:27.96\",\"Splits\":[[\"100\",\"51.10\"]]}],"
                + "\"Heats\":[{\"HeatNumber\":\"1\",\"HeatID\":30,\"Order\":1,\"StartList\":[{\"Lane\":4,\"Name\":\"Team Ö\",\"CompetitorID\":501,\"Handicap\":\"S9\","
                + "\"RelayCompetitors\":[{\"Order\":2,\"Name\":\"Bea\",\"CompetitorID\":12},{\"Order\":1,\"Name\":\"Ann\",\"CompetitorID\":11}]}]}]}]}";
            // The stream opens with a frame cut short by a new 0x01, then carries the full
            // schedule frame, then an empty 0x01 0x04 frame.
            byte[] stream = Encoding.UTF8.GetBytes("\u0001{\"Msg\":\"SC\",\"Ev\u0001" + json + "\u0004\u0001\u0004");
            // Four writes. Cut 9 falls inside the aborted 16-byte prefix and 40 inside the real
            // body. The last 3 bytes are the real frame's end byte plus the empty frame.
            int[] cuts = { 0, 9, 40, stream.Length - 3, stream.Length };
            for (int i = 0; i + 1 < cuts.Length; i++)
            {
                swimify.GetStream().Write(stream, cuts[i], cuts[i + 1] - cuts[i]);
                // The pauses make it likely that each piece is read on its own.
                Thread.Sleep(30);
            }

            Assert.True(bodies.TryTake(out byte[] received, 2000));
            // Only one body comes out: neither the aborted start nor the empty frame produces a
            // message.
            Assert.False(bodies.TryTake(out _, 300));
            var schedule = Assert.IsType<SITBMsg_Schedule>(Decode(Encoding.UTF8.GetString(received)));
            ScheduleElem ev = schedule.Events.Single();
            Assert.Equal(7, ev.EventID);
            Assert.Equal(30, ev.RoundID);
            Assert.Equal(4, ev.RelaySwimmer);
            Assert.True(ev.StartInWater);
            Assert.Equal(new[] { "100", "51.10" }, ev.Records.Single().Splits.Single());
            StartListElem lane = ev.Heats.Single().StartList.Single();
            Assert.Equal(4, lane.Lane);
            Assert.Equal("Team Ö", lane.Name);
            // Relay members keep the order they were sent in, 2 then 1, rather than being sorted.
            Assert.Equal(new[] { 2, 1 }, lane.RelayCompetitors.Select(r => r.Order));
            Assert.Equal(new[] { 12, 11 }, lane.RelayCompetitors.Select(r => r.CompetitorID));
        }

        [Fact]
        public void KeepAlivePingIsReceivedAndTheAnswerGoesBackToTheDisplayThatSentIt()
        {
            int listenPort = FreePort();
            // The display binds to an OS-chosen loopback port, which becomes the connector's send
            // port.
            var display = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
            m_Open.Add(display);
            display.Client.ReceiveTimeout = 2000;
            int displayPort = ((IPEndPoint)display.Client.LocalEndPoint).Port;

            // As IOSCB_SITB.SetActive: "listen;0.0.0.0;send".
            var udp = new UDPConnector();
            // Listen port, remote address and send port, joined by Connector.SetupSeparator.
            udp.Setup = listenPort + Connector.SetupSeparator.ToString() + "0.0.0.0" + Connector.SetupSeparator + displayPort;
            udp.MsgInterpreter = new MainMessageInterpreter { StartByte = 1, EndByte = 4 };
            var bodies = new BlockingCollection<byte[]>();
            udp.MsgInterpreter.OnMessageReceived += (sender, body) => bodies.Add(body);
            udp.Connect();
            m_Open.Add(udp);

            // An empty datagram is legal: the connector goes on listening.
            display.Send(new byte[0], 0, new IPEndPoint(IPAddress.Loopback, listenPort));
            byte[] ping = new SITBMsg_KeepAlive { Src = "SITB" }.BuildMsg().ToArray();
            display.Send(ping, ping.Length, new IPEndPoint(IPAddress.Loopback, listenPort));
            Assert.True(bodies.TryTake(out byte[] received, 2000));
            Assert.Equal("SITB", Assert.IsType<SITBMsg_KeepAlive>(Decode(Encoding.UTF8.GetString(received))).Src);
            // The sender's address is recorded on receipt; the reply below goes back to it.
            Assert.Equal(IPAddress.Loopback, udp.RemoteEP.Address);

            udp.Send(0, new SITBMsg_KeepAlive { Src = "SCB PRY", TCPPort = 26700 }.BuildMsg().ToArray());
            var from = new IPEndPoint(IPAddress.Any, 0);
            byte[] answer = display.Receive(ref from);
            // The answer comes from listenPort, so the connector replies from its listening
            // socket.
            Assert.Equal(listenPort, from.Port);
            var reply = (SITBMsg_KeepAlive)SITB_MsgBase.Extract(Encoding.UTF8.GetString(answer, 1, answer.Length - 2), typeof(SITBMsg_KeepAlive));
            Assert.Equal(new byte[] { 1, 4 }, new[] { answer[0], answer[answer.Length - 1] });
            Assert.Equal("SCB PRY", reply.Src);
            Assert.Equal(26700, reply.TCPPort);
        }

        [Fact]
        public void BodyWithoutMsgOrWithAnUnknownTypeIsIgnored()
        {
            // A body with no Msg field, or with an unknown type, decodes to null.
            Assert.Null(Decode("{\"RT\":\"1:05.4\"}"));
            Assert.Null(Decode("{\"Msg\":\"ZZ\",\"RT\":\"1:05.4\"}"));
            Assert.Equal("1:05.4", Assert.IsType<SITBMsg_RT>(Decode("{\"Msg\":\"RT\",\"RT\":\"1:05.4\"}")).RT);
        }
    }

    /// <summary>
    /// A Swimify "SC" schedule arriving on the DH link is imported into the races, competitors and globals data.
    /// Under Mono neither the IO slot (its IO type list is translated through WPF) nor the data singletons (their
    /// constructors read App.DRCSwimmingDataFolder) can be built: both are set up as their constructors set them (the singletons by ProgramData).
    /// </summary>
    [Collection("DRCAccessGlobals")]
    public class SitbSwimifyImportTests : IDisposable
    {
        /// <summary>
        /// A new instance is made for each test, so each one gets fresh singletons; the collection
        /// attribute keeps such tests from overlapping.
        /// </summary>
        private readonly ProgramData m_Data = new ProgramData();
        private readonly TCPServerConnector m_Server = new TCPServerConnector();

        public void Dispose()
        {
            // The server is closed before the singletons it imports into are cleared.
            m_Server.Dispose();
            m_Data.Dispose();
        }

        [Fact]
        public void ScheduleReceivedOverTcpCreatesARacePerRoundWithItsRoundCategoryDistanceStyleAndRecord()
        {
            // The DH-mode device as its constructor leaves it, listening as SetActive(true) sets it up.
            var sitb = (IOSCB_SITB)FormatterServices.GetUninitializedObject(typeof(IOSCB_SITB));
            // Only the members the receive path is given here are set on the uninitialized device.
            sitb.Mode = IOSCB_SITB.SITB_Mode.DH_Swimify;
            sitb.RacesToImportQueue = new Queue<MvvmExtCstScheduleOneEntry>();
            sitb.Progress = new CustomDataWrapper<int>();
            sitb.Progressing = new CustomDataWrapper<bool>();
            sitb.Enabled = new CustomDataWrapper<int>();
            // The same free-port probe as FreePort in the other test class.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            m_Server.Setup = port.ToString();
            m_Server.MsgInterpreter = new MainMessageInterpreter { StartByte = 1, EndByte = 4 };
            m_Server.Connect();
            // M_Socket_OnReceived is private. A delegate bound to sitb is made by reflection and
            // hooked to the interpreter.
            m_Server.MsgInterpreter.OnMessageReceived += (CommunicationEvent)Delegate.CreateDelegate(typeof(CommunicationEvent), sitb, typeof(IOSCB_SITB).GetMethod("M_Socket_OnReceived", BindingFlags.Instance | BindingFlags.NonPublic));

            // Heats are left out: a heat's constructor sorts its lanes through WPF's CollectionViewSource (Windows only).
            string json = "{\"Msg\":\"SC\",\"Events\":[{\"EventID\":0,\"RoundID\":1},{\"EventID\":7,\"Order\":2,\"RoundID\":30,\"RoundText\":\"Final\","
                + "\"StartTime\":\"18:30\",\"Distance\":400,\"RelaySwimmer\":4,\"StyleId\":1,\"StyleName\":\"Freestyle\",\"CategoryID\":100,\"CategoryName\":\"Open\","
                + "\"StartInWater\":true,\"Records\":[{\"Name\":\"WR\",\"Time\":\"3:27.96\",\"Splits\":[[\"100\",\"51.10\"],[\"200\",\"1:43.20\"]]}]},"
                + "{\"EventID\":7,\"Order\":1,\"RoundID\":10,\"RoundText\":\"Heats\",\"StartTime\":\"09:30\",\"Distance\":400,\"RelaySwimmer\":4,\"StyleId\":1,\"StyleName\":\"Freestyle\",\"CategoryID\":100,\"CategoryName\":\"Open\"}]}";
            // The first event, EventID 0, creates no race: only the two rounds of event 7 show up
            // in the schedule keys.
            byte[] frame = Encoding.UTF8.GetBytes("\u0001" + json + "\u0004");
            using (var swimify = new TcpClient())
            {
                swimify.Connect(IPAddress.Loopback, port);
                swimify.GetStream().Write(frame, 0, frame.Length);
                // Polls up to 150 times at 20 ms (3 s) for Enabled to become 1, which the test
                // takes as the end of the import.
                for (int i = 0; i < 150 && sitb.Enabled.Value != 1; i++) Thread.Sleep(20);
            }
            Assert.Equal(1, sitb.Enabled.Value);

            MvvmExtCstScheduleOneEntryObsMapString schedule = DRCAccessRace.Instance.RaceContext.ScheduleEntries;
            // Keys are event and round ids. They come out as 7-10 then 7-30, although the final
            // was sent first.
            Assert.Equal(new[] { "7-10", "7-30" }, schedule.Keys.ToArray());
            MvvmExtCstScheduleOneEntry race = schedule["7-30"];
            Assert.Equal("7", race.RaceId.Value);
            Assert.Equal(30, race.RoundId.Value);
            Assert.Equal(2, race.SortId.Value);
            // "18:30" is stored with seconds as "18:30:00".
            Assert.Equal("18:30:00", race.Time.Value);
            Assert.True(race.IsStartInWater);
            GlobalsContext globals = DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx;
            Assert.Equal("Final", globals.Rounds[30UL].RoundName.Value);
            Assert.Equal("Open", globals.Categories[(ulong)race.CategoryId.Value].Category.Value);
            Assert.Equal("Freestyle", globals.Styles[(ulong)race.StyleId.Value].Style.Value);
            MvvmExtCstScheduleOneEntry heats = schedule["7-10"];
            Assert.Equal("Heats", globals.Rounds[(ulong)heats.RoundId.Value].RoundName.Value);
            // Both rounds share category, style and distance ids, so equal names are not entered
            // twice.
            Assert.Equal(race.CategoryId.Value, heats.CategoryId.Value);
            Assert.Equal(race.StyleId.Value, heats.StyleId.Value);
            Assert.Equal(race.DistanceId.Value, heats.DistanceId.Value);
            // One distance entry serves both rounds; RelaySwimmer 4 becomes its NbOfRelays.
            MvvmExtCstDistance distance = Assert.Single(globals.Distances);
            Assert.Equal(race.DistanceId.Value, (int)globals.Distances.GetKey(distance));
            Assert.Equal(400, distance.Distance.Value);
            Assert.Equal(4, distance.NbOfRelays.Value);
            // The record is keyed from the race and index 0.
            MvvmExtCstRecordEntry record = globals.Records[MvvmExtCstRecordEntry.KeyFromRace(race, 0)];
            Assert.Equal(new StTime(StPrecision.Hundredth, "3:27.96", null).SignedTime, record.Time.Value.SignedTime);
            // The split distances "100" and "200" become the record's lap distances.
            Assert.Equal(new[] { 100, 200 }, record.LapDistances.Select(d => (int)d.LapDistance.Value));
        }
    }
}
