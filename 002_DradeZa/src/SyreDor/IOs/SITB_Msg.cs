using System;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;
using System.IO;
using DradeZa.Drc;
using System.Xml.Serialization;
using System.Data;
namespace SyreDor.IOs
{    
    /// <summary>
    /// Base class for communication messages
    /// </summary>
    [Serializable()]   
    public class SITB_MsgBase
    {
        /// <summary>
        /// One serializer is shared by every message type and every thread; JsonSerializer is not
        /// documented as thread-safe, so serialization takes a lock on it.
        /// </summary>
        static JsonSerializer sSerializer = JsonSerializer.CreateDefault();


        /// <summary>
        /// The one and only constructor
        /// </summary>
        public SITB_MsgBase()
        {

        }

        /// <summary>
        /// Creates a series of byte representing message content
        /// </summary>
        public IEnumerable<byte> BuildMsg()
        {
            // The whole JSON text is built before the first byte is yielded, so a serializer
            // failure surfaces on the first MoveNext and no partial frame is produced.
            using (StringWriter sw = new StringWriter())
            {
                // The lock is held for the whole enumeration, including while the caller consumes
                // the yielded bytes. A caller that stops early releases it only when the
                // enumerator is disposed, so consumers should use foreach or ToArray.
                lock (sSerializer)
                {
                    // Passing the runtime type makes the serializer write the derived message's
                    // properties (Msg, lanes and so on), not just the empty base class.
                    sSerializer.Serialize(sw, this, this.GetType());
                    // Frame layout: byte 1 marks the start, then the UTF-8 JSON body, then byte 4
                    // marks the end. For example, a body of 50 bytes gives a 52-byte frame. The
                    // receiver restarts a message on 1 and closes it on 4.
                    yield return 1;
                    // UTF8 is the static Encoding.UTF8 reached through the ASCIIEncoding class
                    // name, so non-ASCII names are encoded as multi-byte UTF-8. JSON escapes
                    // control characters in strings, so bytes 1 and 4 do not occur inside the
                    // body.
                    foreach (byte b in ASCIIEncoding.UTF8.GetBytes(sw.ToString()))
                        yield return b;
                    yield return 4;
                }
            }
        }

        /// <summary>
        /// Tries to cast (deserialize) the strig message into the correct message object
        /// </summary>
        public static SITB_MsgBase Extract(string str, Type type) 
        {
            // The caller chooses the concrete type, usually after reading the Msg code. Reading a
            // message with the wrong type fills only the matching property names and leaves the
            // others at their defaults.
            using (StringReader sr = new StringReader(str))
            {
                // Imports from exported property list
                object obj = sSerializer.Deserialize(sr, type);

                // This returns null when the JSON is the literal null or the type is not a
                // SITB_MsgBase. Malformed JSON throws instead, and this method does not catch it.
                return obj as SITB_MsgBase;
            }
        }
    }

    /// <summary>
    /// Message "TP" for "Keep Alive" messages
    /// This message will be sent every second.
    /// Nothing should be expected in response.
    /// Just a way for external applications to check whether and how SWM is alive. It also informs them about the connection to the Timing System.
    /// TCPIPAddress TCPMask TCPPorte are filled up with values when StartWatchDogServer.dat is supply tro SWMontage, just as the Remote address and port number,
    /// indicating that a TCP/IP connection is established with the Timing System.
    /// TCP port value being set to "\\LPT1" would mean that the serial link with the Timing System is ok.
    /// Other informations may be added later.
    /// </summary>
    [Serializable()]
    public class SITBMsg_KeepAlive : SITB_MsgBase
    {
        /// <summary>
        /// required
        /// Type of message 
        /// </summary>
        public string Msg { get; set; }

        /// <summary>
        /// Name of TCP Device
        /// </summary>
        public string Sport { get; set; }
        /// <summary>
        /// Connection Type: RS232, TCP..
        /// </summary>
        public string Src { get; set; }
        /// <summary>
        /// Version, like 2.0
        /// </summary>
        public string Vers { get; set; }
        /// <summary>
        /// time, in HH:mm:ss format
        /// </summary>
        public string DayTime { get; set; }
        /// <summary>
        /// Address that SITB is bound to
        /// </summary>
        public string TCPIPAddress { get; set; }
        /// <summary>
        /// Mask of Address that SITB is bound to
        /// </summary>
        public string TCPMask { get; set; }
        /// <summary>
        /// Port SITB is listening to (for TCP connection)
        /// </summary>
        public int TCPPort { get; set; }

        /// <summary>
        /// The Msg, Sport and Vers defaults are set here, and Json.NET overwrites them on
        /// deserialization only when the incoming JSON has those keys. DayTime is the local clock
        /// at construction time, for example "14:05:09".
        /// </summary>
        public SITBMsg_KeepAlive()
            : base()
        {
            // The Msg code is how receivers tell message types apart, so every subclass
            // constructor must set its own unique code.
            Msg = "TP";
            Sport = "SWM";
            Vers = "1.0";
            DayTime = DateTime.Now.ToString("HH:mm:ss");
        }

        public override string ToString()
        {
            // This text is for logs only and is not the wire format. Null fields appear as empty
            // text.
            return Msg + ": Sport:" + Sport + " Source:" + Src + " Vers:" + Vers + " Time:" + DayTime;
        }

    }

    /// <summary>
    /// Message "RT" for "Run Time"
    /// This message is sent regularly to monitor elapsed time. It  can be considered to replace another clock if any. 
    /// Elapsed time is a period starting from Start News message to Race End or Unofficial News message. Time reset as no effect on Elapsed Time computation.
    /// When no elapsed time running, RT is sent with no time value.
    /// Format of elapsed time field is  Mm:Ss.h (1/10 sec).The time value may come with a heading character as ~ or = if time line might be used by another system.
    /// For example: RT:=00:12.5 |RT:~00:12.5
    /// </summary>
    [Serializable()]
    public class SITBMsg_RT : SITB_MsgBase
    {
        /// <summary>
        /// required
        /// Type of message 
        /// </summary>
        public string Msg { get; set; }

        /// <summary>
        /// required
        /// Time to be displayed
        /// </summary>
        public string RT { get; set; }

        /// <summary>
        /// The null cast selects the StTime overload instead of being ambiguous. The result is RT
        /// null, meaning no elapsed time is running.
        /// </summary>
        public SITBMsg_RT()
            : this((StTime)null)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="stTime">The run time</param>
        public SITBMsg_RT(StTime stTime)
            : base()
        {
            Msg = "RT";
            // The format begins with "~", which the class summary describes as a leading marker.
            // It gives text such as "~00:12.5" with one decimal of tenths.
            RT = (stTime != null) ? stTime.ToString("~mm:ss.d") : null;
        }

        public override string ToString()
        {
            return Msg + ":" + RT;
        }

    }

    /// <summary>
    /// Message "FS" for "Frame select"
    /// This message is to select which SBGlai SwissBoard frame must be displayed by SWMontage software, this frame being identified by its ID as declared in FRAMES.DAT file. Frame 0 is the frame defined as 'Timelines'.
    /// For example: FS10
    /// </summary>
    [Serializable()]
    public class SITBMsg_FrameSelect : SITB_MsgBase
    {
        /// <summary>
        /// required
        /// Type of message 
        /// </summary>
        public string Msg { get; set; }

        /// <summary>
        /// required
        /// Frame ID
        /// </summary>
        public string Fr { get; set; }

        /// <summary>
        /// Frame 0 is the "Timelines" frame, so a default-constructed message selects it.
        /// </summary>
        public SITBMsg_FrameSelect()
            : this(0)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="frameId">The frame id</param>
        public SITBMsg_FrameSelect(int frameId)
            : base()
        {
            Msg = "FS";
            // The frame id travels as a string, so 10 is sent as "10".
            Fr = frameId.ToString();
        }

        public override string ToString()
        {
            // This gives the compact form with no separator, for example "FS10".
            return Msg + Fr;
        }
    }

    /// <summary>
    /// Message "ST" for "Start"
    /// Open a period of elapsed time (measured by an internal chronometer) can be managed by other applications.
    /// Elapsed time can be then retrieved from RT message or through SWValue.VDB file.
    /// Verbose fields exchanges in this message has been introduced with version 7.67 of Swissboard Manager.
    /// For example: ST:160049 or set time and display it in the chronometer : ST:172008:ELMAX
    /// when verbose fields are concerned no display rules applies, 
    /// no disqualifications check is made and none algorithm is applied : 
    /// only the string values set in this message is broadcasted.
    /// </summary>
    [Serializable()]
    public class SITBMsg_Start : SITB_MsgBase
    {
        /// <summary>
        /// required
        /// Type of message 
        /// </summary>
        public string Msg { get; set; }

        /// <summary>
        /// required
        /// Verbose field for start, usually time of day
        /// </summary>
        public string TS { get; set; }

        /// <summary>
        /// Verbose field for start, usually event and round name
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// TS and Type stay null until the sender sets them. The serializer writes them as null.
        /// </summary>
        public SITBMsg_Start()
            : base()
        {
            Msg = "ST";

        }

        public override string ToString()
        {
            // This text is for logging only. With TS "160049" and no Type it reads "ST: 160049 ".
            return Msg + ": " + TS + " " + Type;
        }

    }

    /// <summary>
    /// Message "TK" for "live event"
    /// This message transmits every change of time or state as soon as they occur which is useful for TV display of Lane status. 
    /// If a Swimmer is DISQUALIFIFED, his lap time is set to "Disqualified" and new lap time is sent with Statut "S" (for Swimmer DISQUALIFIED). 
    /// If a Swimmer is SCRATCHED, his lap time field is left unchanged (should behave as if the swimmer has not been transmitted at all, excepted that the RANK field is there). His Statut field is set to SCRATCHED and LTime is left unchanged. 
    /// Rank, DayTime, The Laptime are sent in these messages, therefore, an individual output may be generated by SBMonitoring application.
    /// Such new individual ranking might be useful in additional presentations for results by Classification, for timings by same Club ....
    /// Race period.After "Race End" or "Unofficial Race End" news message, Rank field of "TK" message may be invalid until next "Start" news message.
    /// For example: TKLa:1 Rk: T Time:00:15.67 LT:00:15.67 Kind:FM Type:I Dist:25m Lap: L Stat:
    /// </summary>
    [Serializable()]
    public class SITBMsg_LiveEvent : SITB_MsgBase
    {

        /// <summary>
        /// required
        /// Type of message 
        /// </summary>
        public string Msg { get; set; }

            /// required
            /// Lane
        public int    Ln  { get; set; }

        /// required
        /// Rank
        public string Rk  { get; set; }

        /// required
        /// Time
        public string Time{ get; set; }

        /// required
        /// Kind
        public string Kind{ get; set; }

        /// required
        /// Type
        public string Type{ get; set; }

        /// required
        /// Distance
        public string Dist{ get; set; }

        /// required
        /// Lap
        public int    Lap { get; set; }

        /// required
        /// Laptime
        public string LT  { get; set; }

        /// required
        /// Status
        public string Stat{ get; set; }

        /// <summary>
        /// required for relay
        /// Current swimmer in relay
        /// </summary>
        public string CurrentRelaySwimmer { get; set; }

        /// <summary>
        /// Current event number
        /// Helps apps that are not doing their own sorting
        /// </summary>
        public string EventNumber { get; set; }

        /// <summary>
        /// Current heat number
        /// Helps apps that are not doing their own sorting
        /// </summary>
        public string HeatNumber { get; set; }

        /// <summary>
        /// Head ID related to the live event
        /// Helps apps that might not have all the numbers resolved
        /// </summary>
        public int HeadID { get; set; }

        /// <summary>
        /// Ln, Lap and HeadID default to 0 when not set, and 0 goes out on the wire unchanged.
        /// </summary>
        public SITBMsg_LiveEvent()
            : base()
        {
            // Every lane change produces one TK message, so consumers must key on Ln (plus Event,
            // Heat and HeadID) to update a lane in place.
            Msg = "TK";
        }

        public override string ToString()
        {
            // This is a log line. Field order differs from the class example and does not affect
            // the JSON.
            return string.Format("{0}: La:{1} Rk:{2} Dist:{3} Lap:{4} Time:{5} LapTime:{6} Kind:{7} Type:{8} Stat:{9}", Msg, Ln, Rk, Dist, Lap, Time, LT, Kind, Type, Stat);        
        }
    }

    /// <summary>
    /// Message "SL" for "Start List"
    /// This message is a compilation of all starting list information available about START LIST tables. . Information comes from ini file chosen from sbmHeadbox
    /// Lane number, Last and First Name of Swimmer, Country Code, Club Name, Seed time are fields those values are transmitted with this message. Fixed number of lane Rank values are also sent (One for each Lane).
    /// START LIST message contains lane information for the 'refLane'. 
    /// Highest time won't be first displayed. The field Stat is forced at "I" (Information Is official). 
    /// If "Start List" message is sent before "Start" news, it's only for preview purpose and some data may be missing. 
    /// After "Start" news, the full set must be sent, for each Swimmer of his Team if concerned. Note Chrono Start/ Start News / Stock Time News are very useful to get elapsed time or time of day access. 
    /// </summary>
    [Serializable()]
    public class SITBMsg_StartList : SITB_MsgBase
    {
        /// <summary>
        /// required
        /// Type of message 
        /// </summary>
        public string Msg { get; set; }

        /// <summary>
        /// The header objects are not created by the constructor. A sender must assign them, or
        /// they serialize as null.
        /// </summary>
        public EvHeaderElem EvHeader { get; set; }
        public HeatHeaderElem HeatHeader { get; set; }
        /// <summary>
        /// The Lanes list is created empty so that senders can Add without a null check.
        /// Deserialization replaces it with the incoming list, or sets it to null when the JSON has
        /// null.
        /// </summary>
        public List<LaneElem> Lanes { get; set; }

        public SITBMsg_StartList()
            : base()
        {
            // SL and RL share the same shape, so only Msg distinguishes a start list from a result
            // list.
            Msg = "SL";
            Lanes = new List<LaneElem>();
        }
    }

    /// <summary>
    /// Message "RL" for "Result List"
    /// This message is a compilation of all information available about ranking and time values tables.This information comes from file chosen from sbmHeadbox
    /// Lane number, Time result, statut concerning this time value, Lane Rank and Last as as First Name of Swimmer are fields those values are transmitted with this message.
    /// </summary>
    [Serializable()]
    public class SITBMsg_ResultList : SITB_MsgBase
    {
        /// <summary>
        /// required
        /// Type of message 
        /// </summary>
        public string Msg { get; set; }

        /// <summary>
        /// Same layout as SITBMsg_StartList. Receivers pick the class by the Msg code "RL".
        /// </summary>
        public EvHeaderElem EvHeader { get; set; }
        public HeatHeaderElem HeatHeader { get; set; }
        /// <summary>
        /// Lanes starts empty here as well.
        /// </summary>
        public List<LaneElem> Lanes { get; set; }

        public SITBMsg_ResultList()
            : base()
        {
            Msg = "RL";
            Lanes = new List<LaneElem>();
        }

    }

    /// <summary>
    /// Message "RS" for "Event Summary"
    /// This message is a compilation of all ranking and time values tables available about  tables. . Information comes from INI file chosen from sbmHeadbox
    /// Fixed number of lane Rank values are also sent (One for each Lane).
    /// When a Lane is missing in a specific message of the series dedicated to (Event Summary), this lane value should be considered as null.
    /// </summary>
    [Serializable()]
    public class SITBMsg_SummaryList : SITB_MsgBase
    {
        /// <summary>
        /// required
        /// Type of message 
        /// </summary>
        public string Msg { get; set; }

        /// <summary>
        /// Same header and lane layout as the start and result lists.
        /// </summary>
        public EvHeaderElem EvHeader { get; set; }
        public HeatHeaderElem HeatHeader { get; set; }
        /// <summary>
        /// A lane missing from this list is to be treated as null by receivers, not as a lane with
        /// default values.
        /// </summary>
        public List<LaneElem> Lanes { get; set; }


        public SITBMsg_SummaryList()
            : base()
        {
            // The code is "RS", not "SL", despite the class name SummaryList.
            Msg = "RS";
            Lanes = new List<LaneElem>();
        }

    }

    /// <summary>
    /// Message "MC" for "Medal Ceremony"
    /// Refer to SERVOPODIUM Manager user manual for ServopodiumSummary.dat .ini file content description. This file content is exactly the same than the summary one.
    /// LNet fields itself is set to "Y" if refLane is involved in a integrated network. Setting of LRole field, depends on  refLane is source or SBsBackup or a SBrBackup. SBmonitoring is then able to manage backup priority properly.
    /// The server service does not impose any values except the message ID field.
    /// </summary>
    [Serializable()]
    public class SITBMsg_Podium : SITB_MsgBase
    {
        /// <summary>
        /// required
        /// </summary>
        public string Msg { get; set; }

        /// <summary>
        /// Same headers as the list messages, with VisibleRanks added.
        /// </summary>
        public EvHeaderElem EvHeader { get; set; }
        public HeatHeaderElem HeatHeader { get; set; }
        /// <summary>
        /// VisibleRanks is not created by the constructor, so it stays null unless the sender sets
        /// it.
        /// </summary>
        public List<int> VisibleRanks { get; set; }
        public List<LaneElem> Lanes { get; set; }


        public SITBMsg_Podium()
            : base()
        {
            // The code "MC" is the only value set by default, consistent with the summary's note
            // that only the message id is imposed.
            Msg = "MC";
            Lanes = new List<LaneElem>();
        }
    }


    /// <summary>
    /// Message "LP" for "Lane Presentation"
    /// Give information about people currently selected from Swissboard sbmHeadbox in the last selected lane.
    /// This information is sent when new data is received by Swissboard.
    /// </summary>
    [Serializable()]
    public class SITBMsg_LanePresentation : SITB_MsgBase
    {
        /// <summary>
        /// required
        /// </summary>
        public string Msg { get; set; }

        /// <summary>
        /// This message carries a single Lane rather than a list. Lane stays null until assigned.
        /// </summary>
        public EvHeaderElem EvHeader { get; set; }
        public HeatHeaderElem HeatHeader { get; set; }
        public LaneElem Lane { get; set; }

        public SITBMsg_LanePresentation()
            : base()
        {
            Msg = "LP";
        }
    }


    /// <summary>
    /// Message "HO" for "Heat Official"
    /// This message is a compilation of all information available about start categories information for each swimmers of each heat.Information clearly refers to File.RUN program files
    /// No information about any events 
    /// Information about START LIST may be overwritten by an insertion or a deletion of swimmers in an heat.
    /// </summary>
    [Serializable()]
    public class SITBMsg_HeatOfficial : SITB_MsgBase
    {
        /// <summary>
        /// required
        /// </summary>
        public string Msg { get; set; }
        /// <summary>
        /// Same header layout as the list messages.
        /// </summary>
        public EvHeaderElem EvHeader { get; set; }
        public HeatHeaderElem HeatHeader { get; set; }
        /// <summary>
        /// Unlike the other list messages, Lanes is not created here. It is null until assigned, so
        /// calling Add on a fresh instance throws.
        /// </summary>
        public List<LaneElem> Lanes { get; set; }


        public SITBMsg_HeatOfficial()
            : base()
        {
            // Only the code "HO" is set by default.
            Msg = "HO";

        }


    }

    /// <summary>
    /// The event header shared by the SL, RL, RS, MC, LP and HO messages. String fields are passed
    /// through as text from the source files.
    /// </summary>
    [Serializable()]
    public class EvHeaderElem
    {
        /// <summary>
        /// required
        /// Event name to be displayed 
        /// </summary>
        public string CompName { get; set; }
        /// <summary>
        /// required
        /// Event number in the program
        /// </summary>
        public string Number { get; set; }
        /// <summary>
        /// required
        /// event's round as displayed in the start list file
        /// </summary>
        public string Round { get; set; }
        /// <summary>
        /// required
        /// event's round ID (1st being 0)
        /// </summary>
        public int RoundID { get; set; }

        /// <summary>
        /// required
        /// Date in Start List File
        /// </summary>
        public string Date { get; set; }

        /// <summary>
        /// required
        /// Time in Start List File
        /// </summary>
        public string Time { get; set; }
        /// <summary>
        /// required
        /// distance as it appears in event resuts export file.
        /// </summary>
        public string Dist { get; set; }
        /// <summary>
        /// required
        /// stroke as it appears in event resuts export file.
        /// </summary>
        public string Stroke { get; set; }
        /// <summary>
        /// required
        /// Category
        /// </summary>
        public string Cat { get; set; }

        /// <summary>
        /// required
        /// Sub title
        /// </summary>
        public string ScbTitle { get; set; }

        /// <summary>
        /// required
        /// Number of heats
        /// </summary>
        public int Heats { get; set; }

        /// <summary>
        /// required
        /// Number of laps (100m freestyle would have 4 laps)
        /// </summary>
        public int Laps { get; set; }

        /// <summary>
        /// required
        /// Number of competitors
        /// </summary>
        public int Swimmers { get; set; }

        /// <summary>
        /// Records for this event. Each record holds its splits as pairs of strings.
        /// </summary>
        public List<RecordElem> Records { get; set; }

        public EvHeaderElem()
        {
            // Records starts empty, so ToString can enumerate it safely. A null from
            // deserialization would throw there.
            Records = new List<RecordElem>();
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            // This is a diagnostic text form, not sent on the wire. Null strings append as
            // nothing.
            sb.Append(CompName); sb.Append(" ID:"); sb.Append(Number); sb.Append(" Rnd:"); sb.Append(Round); sb.Append(" Rndid:"); sb.Append(RoundID); sb.Append(" Date:"); sb.Append(Date); sb.Append(" Time:"); sb.Append(Time);
            sb.Append(" Dist:"); sb.Append(Dist); sb.Append(" Stk:"); sb.Append(Stroke); sb.Append(" Cat:"); sb.Append(Cat); sb.Append(" Title:"); sb.Append(ScbTitle); sb.Append(" Hts:"); sb.Append(Heats); sb.Append(" Lps:"); sb.Append(Laps); sb.Append(" Swm:"); sb.Append(Swimmers);
            foreach (var r in Records)
            {
                // Each record goes on its own line after the header.
                sb.AppendLine();
                sb.Append("Rec:");sb.Append(r.Name);sb.Append(" ");sb.Append(r.Time);sb.Append("");
                // Splits must be non-null here, or this throws.
                foreach (var s in r.Splits)
                {
                   // Each split array needs at least two items, shown as [s0:s1]. A shorter array
                   // throws IndexOutOfRangeException.
                   sb.Append("["); sb.Append(s[0]); sb.Append(":"); sb.Append(s[1]); sb.Append("] ");
                }                    
            }
            return sb.ToString();
        }
    }

    /// <summary>
    /// One row per lane in the list messages. Rk, Time and Stat are strings, so status text can go
    /// in place of numbers.
    /// </summary>
    [Serializable()]
    public class LaneElem
    {
        /// <summary>
        /// required
        /// </summary>
        public int Ln    { get; set; }
        /// <summary>
        /// required
        /// </summary>
        public string Rk { get; set; }

        /// <summary>
        /// required
        /// Name
        /// </summary>
        public string Name{ get; set; }

        /// <summary>
        /// required
        /// </summary>
        public string ScbName { get; set; }

        /// <summary>
        /// Country
        /// </summary>
        public string Nat { get; set; }

        /// <summary>
        /// Club name
        /// </summary>
        public string Club { get; set; }

        /// <summary>
        /// handicap
        /// </summary>
        public string Hcp { get; set; }
        /// <summary>
        /// required
        /// </summary>
        public string Cat { get; set; }

        /// <summary>
        /// required
        /// </summary>
        public string Born { get; set; }
        /// <summary>
        /// required
        /// </summary>
        public string Time{ get; set; }
        /// <summary>
        /// required
        /// </summary>
        public string Stat{ get; set; }
        /// <summary>
        /// required
        /// </summary>
        public string Note{ get; set; }
        /// <summary>
        /// Swimmers is not created by default, so it is null for individual events unless the
        /// sender fills it.
        /// </summary>
        public List<string> Swimmers { get; set; }



    }

    /// <summary>
    /// Heat identity. Number is display text, and HeatID is the numeric key.
    /// </summary>
    [Serializable()]
    public class HeatHeaderElem
    {
        /// <summary>
        /// required
        /// </summary>
        public string Number { get; set; }

         /// <summary>
        /// required
        /// </summary>
        public int HeatID { get; set; }
       
         /// <summary>
        /// required
        /// </summary>
        public string Stat{ get; set; }
    }

    /// <summary>
    /// Name and Time of a record, plus its splits.
    /// </summary>
    [Serializable()]
    public class RecordElem
    {
        public string Name { get; set; }
        public string Time { get; set; }
        /// <summary>
        /// Each entry is read as a two-item array by EvHeaderElem.ToString.
        /// </summary>
        public List<string[]> Splits { get; set; }

        public RecordElem()
        {
            // Starts empty so that callers can add splits directly.
            Splits = new List<string[]>();
        }

    }

    /// <summary>
    /// Pool test message
    /// </summary>
    [Serializable()]
    public class SITB_PoolTest : SITB_MsgBase
    {
        /// <summary>
        /// Type of Message
        /// </summary>
        public string Msg { get; set; }

        /// <summary>
        /// Contact state
        /// </summary>
        public string Contact { get; set; }
        /// <summary>
        /// L or R
        /// </summary>
        public string Side { get; set; }
        /// <summary>
        /// Lane number as string
        /// </summary>
        public string Ln { get; set; }
        /// <summary>
        /// Total and Time are kept as text exactly as supplied.
        /// </summary>
        public string Total { get; set; }
        public string Time { get; set; }

        public SITB_PoolTest()
            : base()
        {
            // This code is longer than the two-letter codes, so receivers must not assume a fixed
            // code length.
            Msg = "POOLTEST";
        }
    }


    /// <summary>
    /// A request for the schedule. EventID and RoundID select what to return, and the flags add
    /// extra detail.
    /// </summary>
    [Serializable()]
    public class SITBMsg_AskSchedule : SITB_MsgBase
    {
        public string Msg { get; set; }
        /// <summary>
        /// Both ids are ints and default to 0 when the sender leaves them unset.
        /// </summary>
        public int EventID { get; set; }
        public int RoundID { get; set; }
        public bool IncludeStartList { get; set; }
        public bool IncludeRecords { get; set; }

        public SITBMsg_AskSchedule()
            : base()
        {
            // The request code is "A1". The reply type SITBMsg_Schedule uses "SC".
            Msg = "A1";
        }
    }

    /// <summary>
    /// The schedule reply, holding a list of events.
    /// </summary>
    [Serializable()]
    public class SITBMsg_Schedule : SITB_MsgBase
    {
        public string Msg { get; set; }
        public List<ScheduleElem> Events { get; set; }

        /// <summary>
        /// Events starts empty, so an empty schedule serializes as [] rather than null.
        /// </summary>
        public SITBMsg_Schedule()
            : base()
        {
            Msg = "SC";
            Events = new List<ScheduleElem>();
        }
    }

    /// <summary>
    /// One event round in the schedule, with its records and heats.
    /// </summary>
    [Serializable()]
    public class ScheduleElem
    {
        public int EventID { get; set; }
        public int Order { get; set; }
        public int RoundID { get; set; }
        public string RoundText { get; set; }
        public string StartTime { get; set; }
        public int Distance { get; set; } 
        public string DistanceName { get; set; }
        public int RelaySwimmer { get; set; }
        public int StyleId { get; set; }
        public string StyleName { get; set; }
        public int CategoryID { get; set; }
        public string CategoryName { get; set; }
        /// <summary>
        /// StartInWater defaults to false when the JSON omits it.
        /// </summary>
        public bool StartInWater { get; set; } = false;

        public List<RecordElem> Records { get; set; }
        public List<HeatElem> Heats { get; set; }



        /// <summary>
        /// Both lists start empty so that schedule builders can add to them directly.
        /// </summary>
        public ScheduleElem()
        {
            Records = new List<RecordElem>();
            Heats = new List<HeatElem>();
        }
    }

    /// <summary>
    /// One heat of an event, with its start list.
    /// </summary>
    [Serializable()]
    public class HeatElem
    {
        public string HeatNumber { get; set; }
        public int HeatID { get; set; }
        public int Order { get; set; }
        public List<StartListElem> StartList { get; set; }

        /// <summary>
        /// StartList starts empty and can be filled by Add.
        /// </summary>
        public HeatElem()
        {
            StartList = new List<StartListElem>();
        }
    }

    /// <summary>
    /// One start-list row. For relays, RelayCompetitors holds the team members.
    /// </summary>
    [Serializable()]
    public class StartListElem
    {

        public int Lane { get; set; }
        public string Name { get; set; }
        public int CompetitorID { get; set; }  
        public string Nation { get; set; }
        public string Club { get; set; }
        public int Birthyear { get; set; }
        public int CategoryID { get; set; }
        public string CategoryName { get; set; }

        public string Handicap { get; set; }
        public List<RelayCompetitor> RelayCompetitors { get; set; }


        /// <summary>
        /// RelayCompetitors starts empty and stays empty for individual events.
        /// </summary>
        public StartListElem()
        {

            RelayCompetitors = new List<RelayCompetitor>();
        }
    }

    /// <summary>
    /// One relay team member. Order is the swimmer's position in the relay.
    /// </summary>
    [Serializable()]
    public class RelayCompetitor
    {
        public int Order { get; set; }
        public string Name { get; set; }
        public int CompetitorID { get; set; }   
        public string Nation { get; set; }
        public string Club { get; set; }
        public int Birthyear { get; set; }
        public int CategoryID { get; set; }
        public string CategoryName { get; set; }
        public string Handicap { get; set; }
    }
}
