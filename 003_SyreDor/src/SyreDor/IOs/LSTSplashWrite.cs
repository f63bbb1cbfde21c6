/*
 * Collects text messages and writes them, one line each, to a file named by CstMyFileName under a
 * given path. Callers build SplashOneWriteElem items, queue them with AddOneElem on an
 * LSTSplashWrite, then call WriteFile. WriteFile turns each item into its text line, drops empty
 * lines and records whether any written item was an AskNames request. Each item picks its line
 * from its ElemType and the arguments given to its constructor. For the XML result type, FillInfo
 * must run first: it builds the heat results, serializes them and stores the XML as the text the
 * item later returns.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Diagnostics;
using System.Diagnostics.Tracing;
using System.Windows;
using Newtonsoft.Json;
using DradeZa.Drc.Data.QuantumAQ;
using DradeZa.Quantum.UILib.BaseView;
using DradeZa.Drc;
using System.Xml.Serialization;

using SyreDor.Class;
using System.Globalization;

namespace SyreDor.IOs
{
    // ---------------------------------------------------
    internal class LSTSplashWrite : LSTFileBase
    {
        /// <summary>
        /// GetFileName joins this leaf name to the caller's path, and both FileExists and WriteFile
        /// go through it, so they refer to the same file.
        /// </summary>
        private const           string                  CstMyFileName   = "splash_receive.txt";

        /// <summary>
        /// Items queued by AddOneElem, kept in the order added; WriteFile writes their lines in
        /// that same order.
        /// </summary>
        private readonly        List<SplashOneWriteElem> m_ElemList;

        /// <summary>
        /// WriteFile sets this to false before its loop, then to true only if an item that produced
        /// a non-empty line is an AskNames element. It is left unchanged when WriteFile returns
        /// early on an empty queue.
        /// </summary>
        public bool                                     HasWaitableElement
        { 
            get;
            set;
        }

        public int NbElement
        {
            get
            {
                return m_ElemList.Count();
            }
        }

        public LSTSplashWrite( ) : base()
        {
            m_ElemList = new List<SplashOneWriteElem>();
        }

        public static string GetFileName(string path)
        {
            string fileName = ConstructFileName(path, CstMyFileName);
            
            return fileName;
        }

        /// <summary>
        /// Appends with no checks, so a duplicate item is kept and yields its own line; the result
        /// is true in every case.
        /// </summary>
        public bool AddOneElem(SplashOneWriteElem el)
        {
            m_ElemList.Add(el);
            
            return true;
        }

        public bool FileExists(string path)
        {
            string fileName     = GetFileName(path);

            return File.Exists(fileName);
        }

        //////////////////ù//////////////////////////////
        /// <summary>
        /// Write the pending elements to the splash file
        /// </summary>
        public override bool WriteFile(string path)
        {
            // Counts the items visited so far, so a logged failure shows how far the loop got,
            // e.g. 3 when the third item threw.
            int                     eltId   = 0;
            // An empty queue returns false without writing any file.
            if (m_ElemList.Count == 0)
            {
                return false;
            }
            try
            {
                List<string>    LstVal  = new List<string>();

                HasWaitableElement      = false;
                foreach (var el in m_ElemList)
                {
                    eltId++;
                    string  s =   el.ToString();
                    // Null or empty text is skipped: e.g. a Status item with no heat, or an XML
                    // item whose FillInfo has not run. Such an item writes no line and does not
                    // count toward HasWaitableElement.
                    if (!string.IsNullOrEmpty(s))
                    {
                        HasWaitableElement |= el.IsWaitableElement;

                        LstVal.Add(s);
                        AQDebugAccess.Instance.DebugMessage(DebugCategory.DH, s);
                    }
                }
                string file02   = GetFileName(path);

                WriteLstFile(file02, LstVal, true, 10);
            }
            catch ( Exception e )
            {
                // Any exception from formatting, debug output or writing is logged with the class
                // name, method name and eltId, and the call reports false.
                Misc.LogException(GetType().Name, MethodInfo.GetCurrentMethod().Name, eltId, e.Message, EventLogEntryType.Error);
                return false;
            }
            return true;
        }
    }

    // ---------------------------------------------------
    internal class SplashOneWriteElem
    {
        /// <summary>
        /// Selects both which line ToString builds and which constructor arguments are read.
        /// </summary>
        public enum ElemType
        {
            Version,
            DownloadEventOK,
            DownloadEventAbort,
            DownloadEventBusy,
            AskNames,
            SendResultStart,
            SendResultElem,
            SendResultLaneStatus,
            SendResultEnd,
            SendResultNotFound,
            Status,
            SendResultElemXML
        }
        /// <summary>
        /// For AskNames at most one of m_Heat and m_Race is filled, depending on the argument's
        /// type; Status and SendResultElemXML use m_Heat only.
        /// </summary>
        private readonly    MvvmExtCstCompOneHeat           m_Heat;
        private readonly    MvvmExtCstScheduleOneEntry      m_Race;

        /// <summary>
        /// Not readonly because FillInfo replaces it with serialized XML. For SendResultElem and
        /// SendResultLaneStatus it holds the constructor string; for Status it holds the text
        /// appended after the ids.
        /// </summary>
        private             string                          m_Info;
        private readonly    ElemType                        m_ElemType;

        public              CompetitorStatus                m_Status    = CompetitorStatus.NONE;

        /// <summary>
        /// prms is read by position according to the type. AskNames takes an optional heat or
        /// schedule entry, SendResultElemXML a heat, SendResultElem and SendResultLaneStatus a
        /// string, and Status a heat then a string; the other types ignore it. The casts use as, so
        /// an argument of the wrong type leaves the field null instead of throwing.
        /// </summary>
        public SplashOneWriteElem(ElemType et, params object[] prms)
        {
            m_ElemType  = et;

            if ( et == ElemType.AskNames )
            {
                // Null or empty arguments give a bare ASK NAMES request.
                if (prms == null || !prms.Any() )
                {
                    m_Heat      = null;
                    m_Race      = null;
                }
                else
                {
                    // The same argument is tried against both types; whichever cast succeeds
                    // decides whether ToString sends event and heat ids or the event id only.
                    m_Heat      = prms[0] as MvvmExtCstCompOneHeat;
                    m_Race      = prms[0] as MvvmExtCstScheduleOneEntry;
                }
            }
            else if ( et == ElemType.SendResultElemXML )
            {
                m_Heat      = prms[0] as MvvmExtCstCompOneHeat;
            }
            else if ( et == ElemType.SendResultElem )
            {
                m_Info      = prms[0] as string;
            }
            else if (et == ElemType.SendResultLaneStatus)
            {
                m_Info      = prms[0] as string;
            }
            if ( et == ElemType.Status )
            {
                m_Heat      = prms[0] as MvvmExtCstCompOneHeat;
                m_Info      = prms[1] as string;
            }
        }

        /// <summary>
        /// Only AskNames items count; WriteFile folds this into HasWaitableElement.
        /// </summary>
        public bool IsWaitableElement
        {
            get
            {
                return ( m_ElemType == ElemType.AskNames  );
            }
        }

        /// <summary>
        /// This hides object.ToString instead of overriding it, so only calls through a
        /// SplashOneWriteElem reference, as in WriteFile, reach it. Fields are joined by
        /// semicolons, e.g. SendResultElem with "A;B" gives "LSTRESULT;A;B".
        /// </summary>
        public new string ToString()
        {
            string      s       = "";
            switch (m_ElemType)
            {
            case ElemType.Version:
                {
                    // Reports the file version of the running process's main module.
                    ProcessModule m = Process.GetCurrentProcess().MainModule;

                    s   = "VERSION;Quantum-AQ " + m.FileVersionInfo.FileVersion;
                }
                break;
            case ElemType.DownloadEventAbort:
                s   = "DOWNLOAD EVENT;ABORT";
                break;
            case ElemType.DownloadEventBusy:
                s   = "DOWNLOAD EVENT;BUSY";
                break;
            case ElemType.DownloadEventOK:
                s   = "DOWNLOAD EVENT;OK";
                break;
            case ElemType.SendResultStart:
                s   = "SEND RESULTS;START";
                break;        
            case ElemType.SendResultEnd:
                s   = "SEND RESULTS;END";
                break;
            case ElemType.SendResultNotFound:
                s   = "SEND RESULTS;NOT FOUND";
                break;
            case ElemType.SendResultLaneStatus:
                s   = "SEND RESULTS;LANESTATUS;" + m_Info;
                break;
            case ElemType.SendResultElem:
                s   = "LSTRESULT;" + m_Info;
                break;
            case ElemType.SendResultElemXML:
                // Stays null until FillInfo has run, and WriteFile skips a null line.
                s   = m_Info;
                break;
            case ElemType.AskNames:
                string  evt;
                // Example: a heat with heat id 3 whose parent race has event id 12 gives "ASK
                // NAMES;EVENTID=12;HEATID=3". The event id comes from the parent race and the heat
                // id from the heat itself.
                if (m_Heat != null)
                {
                    evt             = m_Heat.GetRaceParent().Params[HeatParams.EventId.ToString()].str.Value;
                    string  heatId  = m_Heat.Params[HeatParams.HeatId.ToString()].str.Value;
                    
                    s               = string.Format("ASK NAMES;EVENTID={0};HEATID={1}", evt, heatId);
                }
                else if (m_Race != null)
                {
                    evt             = m_Race.Params[HeatParams.EventId.ToString()].str.Value;
                    
                    s               = string.Format("ASK NAMES;EVENTID={0}", evt);
                }
                else
                {
                    s               = string.Format("ASK NAMES");
                }
                break;
            case ElemType.Status:
                // With no heat the line is empty, so WriteFile leaves it out.
                if (m_Heat == null)
                {
                    return "";
                }
                string evtId   = m_Heat.GetRaceParent().Params[HeatParams.EventId.ToString()].str.Value;
                string heatIId = m_Heat.Params[HeatParams.HeatId.ToString()].str.Value;
                // Example: event 12, heat 3 and info "X" give "STATUS;EVENTID=12;HEATID=3;X".
                s               = string.Format("STATUS;EVENTID={0};HEATID={1};{2}", evtId, heatIId, m_Info);
                break;
            }

            return s;
        }

        /// <summary>
        /// Builds the results object from m_Heat's lane results, stores its XML in m_Info and
        /// returns it. It returns null and leaves m_Info untouched when there is no heat. TCPmode
        /// decides whether the XML root is the whole results wrapper or only the heat.
        /// </summary>
        public SplashXmlHeatResults FillInfo( bool TCPmode)
        {
            if (m_Heat == null)
            {
                return null;
            }
            SplashXmlHeatResults      ret            = new SplashXmlHeatResults();
            ret.Heat                                = new SplashXmlHeat();
            ret.Heat.heatid                         = m_Heat.Params[HeatParams.HeatId.ToString()].str.Value;
            foreach ( var l in m_Heat.LaneResults )
            {
                // Lanes with DCR status get no result entry at all.
                if (l.StatusId.Value == (int)CompetitorStatus.DCR)
                {
                    continue;
                }
                SplashXmlResult   res     = new SplashXmlResult();
                ret.Heat.Results.Add(res);
                // NONE leaves status unset, and only DNS, DNF and DSQ map to text. Any other
                // status also leaves it unset.
                if ( l.StatusId.Value != (int)CompetitorStatus.NONE )
                {
                    switch ((CompetitorStatus)l.StatusId.Value )
                    {
                    case CompetitorStatus.DNS:
                        res.status  = "DNS";
                        break;
                    case CompetitorStatus.DNF:
                        res.status  = "DNF";
                        break;
                    case CompetitorStatus.DSQ:
                        res.status  = "DSQ";
                        break;
                    default:
                        break;
                    }
                }
                foreach (var p in l.Laps)
                {
                    // Laps with no lap info are skipped. Otherwise the lap info sets the lap's
                    // role: distance 0 is the start, IsFinish is the finish, and anything else is
                    // a split.
                    OneLapInfo      one     = m_Heat.LapsInfo.GetLapInfo(p.Lap.Value);

                    if (one != null )
                    {
                        // At the start only the platform pulse is used, and it becomes the
                        // result's reaction time.
                        if (one.Distance == 0)
                        {
                            if (p.PlatformTimePulse != null)
                            {
                                res.reactiontime    = FormatReactionTimeLenex(p.PlatformTimePulse.NetTime.Value);
                            }
                        }
                        else if (one.IsFinish)
                        {
                            // The lane number is written only when the lane has a finish lap with
                            // lap info, using invariant culture.
                            res.lane                = l.Lane.Value.ToString(CultureInfo.InvariantCulture);

                            if (p.OfficialTimePulse != null)
                            {
                                res.swimtime = p.OfficialTimePulse.NetTime.Value.ToString("HH:mm:ss.dc");
                            }
                            var t = p.B1Pulse;
                            if ( t!= null)
                            {
                                res.backuptime1     = t.NetTime.Value.ToString("HH:mm:ss.dc");
                            }
                            t = p.B2Pulse;
                            if (t != null)
                            {
                                res.backuptime2     = t.NetTime.Value.ToString("HH:mm:ss.dc");
                            }
                            t = p.B3Pulse;
                            if (t != null)
                            {
                                res.backuptime3     = t.NetTime.Value.ToString("HH:mm:ss.dc");
                            }
                        }
                        else // Split
                        {
                            // Each split lap adds one split, in lap order. Reaction time is added
                            // only for relay laps that have a platform pulse, and each backup time
                            // only when its pulse exists.
                            SplashXmlSplit  sp  = new SplashXmlSplit();
                            res.Splits.Add(sp);
                            sp.distance         = one.Distance.ToString(CultureInfo.InvariantCulture);
                           
                            if (p.OfficialTimePulse != null)
                            {
                                sp.swimtime             = p.OfficialTimePulse.NetTime.Value.ToString("HH:mm:ss.dc");
                            }
                            if ((one.IsRelay ) && (p.PlatformTimePulse != null))
                            {
                                sp.reactiontime     = FormatReactionTimeLenex(p.PlatformTimePulse.NetTime.Value);
                            }
                            var t = p.B1Pulse;
                            if (t != null)
                            {
                                sp.backuptime1      = t.NetTime.Value.ToString("HH:mm:ss.dc");
                            }
                            t = p.B2Pulse;
                            if (t != null)
                            {
                                sp.backuptime2      = t.NetTime.Value.ToString("HH:mm:ss.dc");
                            }
                            t = p.B3Pulse;
                            if (t != null)
                            {
                                sp.backuptime3      = t.NetTime.Value.ToString("HH:mm:ss.dc");
                            }
                        }
                    }
                }
            }
            StringWriter        strWTr              = new StringWriter();
            XmlSerializerNamespaces     ns          = new XmlSerializerNamespaces();
            // Mapping the empty prefix to the empty namespace stops the serializer from adding its
            // default xsi and xsd namespace declarations to the root.
            ns.Add("", "");
            if (TCPmode)
            {
                XmlSerializer xsWTr = new XmlSerializer(typeof(SplashXmlHeatResults));
                xsWTr.Serialize(strWTr, ret, ns);
            }
            else
            {
                XmlSerializer xsWTr = new XmlSerializer(typeof(SplashXmlHeat));
                xsWTr.Serialize(strWTr, ret.Heat, ns);
            }
            m_Info      = strWTr.ToString();

            // XmlSerializer writes the XML declaration first. Cutting at the first newline drops
            // that declaration and leaves text that begins with the newline.
            int         index       = m_Info.IndexOf('\n');
            m_Info      = m_Info.Substring(index);

            return ret;
        }

        /// <summary>
        /// Divides SignedTime1mus by 10000, truncating toward zero, and puts "+" before positive
        /// results. Example: 123456 gives "+12", while 5000 gives 0 and so "0" with no sign.
        /// </summary>
        private string FormatReactionTimeLenex(StTime rt)
        {
            long                sHundredt   = rt.SignedTime1mus / 10000;
            string              s           = "+";
            
            // When Negative is set no prefix is added, so any minus sign comes only from the
            // number's own text.
            if (rt.Negative)
            {
                s   = "";
            }
            if (sHundredt == 0)
            {
                s   = "";
            }
            s   += sHundredt.ToString(CultureInfo.InvariantCulture);

            return s;
        }


    };
}
