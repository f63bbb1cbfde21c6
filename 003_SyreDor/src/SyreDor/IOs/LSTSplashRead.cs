/*
 * Reads the Splash exchange file and applies its contents to the meet's tables. ReadFile reads
 * splash_send.txt as semicolon-separated command lines, hands each one to AddOneElem(string[]),
 * and then deletes the file. A DOWNLOAD EVENT or SEND NAMES start command switches m_ReadMode into
 * an XML mode. In that mode the raw-line overload appends lines to m_xmlString until a closing
 * MEET, STARTLIST or RECORDLISTS tag arrives, and then ProcessXmlInfo deserializes the buffer into
 * schedule entries, heats, competitors or records. Replies are queued on Parent as LSTSplashWrite
 * objects, and most commands re-arm the parent's TPCheck timer. State marks a refused download so
 * the remaining lines of that file are ignored until ReadFile picks up the next file.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Serialization;
using SyreDor.Class;
using SyreDor.DataAccess;
using SyreDor.ViewModels;
using DradeZa.Drc;
using DradeZa.Drc.DataDirectAcces;
using DradeZa.Drc.Data.QuantumAQ;
using DradeZa.Quantum.UILib.BaseView;


namespace SyreDor.IOs
{
    // class for splash output handling
    internal class LSTSplashRead : LSTFileBase
    {
        /// <summary>
        /// Chooses how incoming lines are treated. Only XmlDownloadEvent and XmlSendNames make the
        /// raw-line overload buffer text. The other values are passed to ProcessXmlInfo to pick
        /// which XML shape is deserialized.
        /// </summary>
        public enum ReadMode
        {
            Csv,
            XmlDownloadEvent,
            XmlDownloadEventDirect,
            XmlSendNames,
            XmlDownloadRecords
        }

        // dyn access on categories   m_ctx.gblCtx.Categories[1].Short
        private MvvmExtCstCategoryObsMapBin MvvmCat {
            // This accessor and the ones below read the current meet context again on every
            // access, so they follow whichever meet is current rather than holding on to a table.
            get { return DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.Categories; }
        }

        // dyn access on styles       m_ctx.gblCtx.Styles[1].Short
        private MvvmExtCstStyleObsMapBin MvvmStyle {
            get { return DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.Styles; }
        }

        // dyn access on distances    m_ctx.gblCtx.Distances[1].Length
        private MvvmExtCstDistanceObsMapBin MvvmDistance {
            get { return DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.Distances; }
        }

        // dyn access on schedule     m_ctx.gblCtx.ScheduleEntries["#1"].RaceDayTime
        private MvvmExtCstScheduleOneEntryObsMapString MvvmSchedule {
            get { return DRCAccessRace.Instance.RaceContext.ScheduleEntries; }
        }

        // dyn access on rounds       m_ctx.gblCtx.Rounds[0]
        private MvvmExtCstRoundObsMapBin MvvmRounds {
            get { return DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.Rounds; }
        }

        // dyn access on records      m_ctx.gblCtx.Records[key]
        private MvvmExtCstRecordEntryObsMapString MvvmRecords
        {
            get { return DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.Records; }
        }

        /// <summary>
        /// Competitors come from the competitors context, while the other tables come from the
        /// globals or race context. SEND NAMES END saves this table.
        /// </summary>
        private MvvmExtCstCompetitorObsMapBin MvvmCompetitors
        {
            get { return DRCAccessCompetitors.Instance.CompetitorsContext.Competitors; }
        }

        // read aggregated information
        private string m_xmlString;
        // define enum for reading mode so i can use direction xml support for offline testing
        private ReadMode m_ReadMode;


        // internal heat list for lane assignements to be applied after splash export
        private List<MvvmExtCstCompOneHeat> m_ListOfHeatsThatHaveBeenTouched = new List<MvvmExtCstCompOneHeat>();
        /// <summary>
        /// Each heat held in this list has its competitor list rebuilt when SEND NAMES END is
        /// processed.
        /// </summary>
        public List<MvvmExtCstCompOneHeat> ListOfHeatsThatHaveBeenTouched
        {
            get { return m_ListOfHeatsThatHaveBeenTouched; }
            set { m_ListOfHeatsThatHaveBeenTouched = value; }
        }

        // file name
        private const string CstMyFileName = "splash_send.txt";
        /// <summary>
        /// Set in the constructor through "as", so it is null when the constructor receives
        /// anything other than an IODH_Splash. Almost every command and XML path dereferences it.
        /// </summary>
        internal IODH_Splash Parent { get; private set; }

        /// <summary>
        /// Aborted makes AddOneElem(string[]) return false without acting, and ReadFile turns
        /// Aborted back into Idle. Waiting changes how a VERSION command is answered.
        /// </summary>
        public StateEnum State { get; set; }
        public enum StateEnum
        {
            Idle,
            Aborted,
            Download,
            Sendresults,
            Waiting
        }

        #region Interface


        /// <summary>
        /// A new reader starts Idle with m_ReadMode at its default, Csv, so no raw lines are
        /// buffered until a start command arrives.
        /// </summary>
        public LSTSplashRead(object parent)
        {
            State = StateEnum.Idle;
            Parent = parent as IODH_Splash;
        }


        /// <summary>
        /// Static so the exchange file can be located without an instance. ReadFile and DeleteFile
        /// both build their path through it, so they always address the same file.
        /// </summary>
        public static string GetFileName(string path)
        {
            return ConstructFileName(path, CstMyFileName);
        }

        /// <summary>
        /// Buffers lines only in the two XML modes; in Csv mode a line is just logged. The
        /// closing-tag test is a substring search, so a tag sharing a line with other text still
        /// triggers processing, and that line has already been added to the buffer.
        /// </summary>
        public override bool AddOneElem(string oneLine)
        {
            if (m_ReadMode == ReadMode.XmlDownloadEvent)
            {                
                // collect all the string until we found the end tag
                m_xmlString = m_xmlString + oneLine + "\n";               
                if (oneLine.IndexOf("</MEET>", StringComparison.Ordinal) != -1)
                {
                    // After </MEET> the mode stays XmlDownloadEvent. Later lines of the same
                    // download keep appending to the same buffer, so a later </STARTLIST> or
                    // </RECORDLISTS> is still caught. This is why the records path cuts the buffer
                    // at <RECORDLISTS>.
                    ProcessXmlInfo(ReadMode.XmlDownloadEvent);
                }
                else if (oneLine.IndexOf("</STARTLIST>", StringComparison.Ordinal) != -1)
                {
                    // Switching to Csv before processing stops any further buffering for this
                    // download.
                    m_ReadMode = ReadMode.Csv;
                    ProcessXmlInfo(ReadMode.XmlDownloadEventDirect);
                }
                else if (oneLine.IndexOf("</RECORDLISTS>", StringComparison.Ordinal) != -1)
                {
                    m_ReadMode = ReadMode.Csv;
                    ProcessXmlInfo(ReadMode.XmlDownloadRecords);
                }
            }
            else if (m_ReadMode == ReadMode.XmlSendNames)
            {
                // collect all the string until we found the end tag
                m_xmlString = m_xmlString + oneLine + "\n";
                if (oneLine.IndexOf("</STARTLIST>", StringComparison.Ordinal) != -1)
                {
                    // Start-list names are processed in two passes in this order. The direct pass
                    // first fills events and heats, storing their Splash heat ids. The names pass
                    // then finds those heats by heat id and assigns competitors to their lanes.
                    m_ReadMode = ReadMode.Csv;
                    ProcessXmlInfo(ReadMode.XmlDownloadEventDirect);
                    ProcessXmlInfo(ReadMode.XmlSendNames);
                }
            }

            // Every raw line, in any mode, goes to the DH debug category, which the DEBUG command
            // switches on and off.
            AQDebugAccess.Instance.DebugMessage(DebugCategory.DH, oneLine);
            return false; // no error
        }

        /// <summary>
        /// Deserializes m_xmlString according to readMode and writes the result into the meet
        /// tables. Each of the three branches catches any exception, logs it and reconnects the
        /// schedule. A malformed buffer can therefore leave partial updates behind, but no
        /// exception escapes to the line reader.
        /// </summary>
        private void ProcessXmlInfo(ReadMode readMode)
        {
            // Every processing pass, whatever its mode, first resets the first-heat offset timing
            // parameter to 0 and saves it.
            DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.TimingParams.FirstHeatOffset = 0;
            DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.Params[TimingParams.TimingParamsEnum.FirstHeatOffset.ToString()].Save();
            
            // extract meta containing splash meet events
            if ((readMode == ReadMode.XmlDownloadEvent) || (readMode == ReadMode.XmlDownloadEventDirect))
            {
                try
                {
                    // first clean up
                    if (readMode == ReadMode.XmlDownloadEvent)
                    {
                        // Only a full meet download wipes and saves the rounds here. The direct
                        // start-list path writes into the existing rounds.
                        MvvmRounds.Clear();
                        MvvmRounds.Save(DrcCommitFlags.Normal);
                    }

                    // Shows activity while deserializing, before the number of heats is known.
                    Parent.ProgressInit(2);
                    Parent.ProgressOneStep(1);

                    // and fetch
                    SplashXmlEvent[] splashEvents = null;
                    GlobalsContext gblCtx = DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx;

                    if (readMode == ReadMode.XmlDownloadEvent)
                    {
                        // extract meta containing splash meet events
                        XmlSerializer deserializer = new XmlSerializer(typeof(SplashXmlMeet));
                        // A UTF-8 XML declaration is prepended because the buffer holds only the
                        // lines received after the start command.
                        StringReader textReader = new StringReader("<?xml version=\"1.0\" encoding=\"utf-8\"?>" + m_xmlString);
                        SplashXmlMeet splashMeet = (SplashXmlMeet)deserializer.Deserialize(textReader);
                        if (splashMeet.Sessions.Any())
                        {
                            // Only the first session's events are imported; events in any later
                            // session of the meet XML are not read.
                            splashEvents = splashMeet.Sessions[0].Events;
                        }
                    }
                    // or extract directly the startlists
                    else if (readMode == ReadMode.XmlDownloadEventDirect)
                    {
                        // extract meta containing splash events
                        XmlSerializer deserializer = new XmlSerializer(typeof(SplashXmlStartlist));
                        StringReader textReader = new StringReader("<?xml version=\"1.0\" encoding=\"utf-8\"?>" + m_xmlString);
                        var splashEventsList = (SplashXmlStartlist)deserializer.Deserialize(textReader);
                        splashEvents = splashEventsList.Events.ToArray();
                    }

                    // we have nothing to read, return
                    if (splashEvents == null)
                        return;

                    
                    // Events with a null Heats array are skipped when counting; the count only
                    // sizes the progress bar.
                    int nbOfHeats = splashEvents.Where(splashXmlEvent => splashXmlEvent.Heats != null).SelectMany(splashXmlEvent => splashXmlEvent.Heats).Count();
                    Parent.ProgressInit(nbOfHeats);
                    

                    // disconnect, for event assignements only plus do build round table on the fly
                    var connectAgain = DRCAccessRace.Instance.RaceContext.ScheduleDisconnect();


                    // First pass: each XML event that has a number fills its schedule entry and
                    // heats, then UpdatePartial commits that entry. Events without a number are
                    // skipped along with their heats.
                    foreach (SplashXmlEvent splashXmlEvent in splashEvents)
                    {
                        // protect for empty event number, ignore the event
                        if (String.IsNullOrEmpty(splashXmlEvent.number))
                            continue;

                        MvvmExtCstScheduleOneEntry mvvmEv = CreateEventFromXmlEv(splashXmlEvent);
                        if (splashXmlEvent.Heats != null)
                        {
                            foreach (SplashXmlHeat splashXmlHeat in splashXmlEvent.Heats)
                            {
                                CreateHeatFromXmlHeat(mvvmEv, splashXmlHeat);
                            }
                        }
                        mvvmEv.UpdatePartial();
                    }

                    // The second pass covers the whole schedule, not only imported events, and
                    // reorders the lanes of every heat still Idle. Progress is reported as a
                    // percentage: with n = 4 entries the steps are 25, 50, 75 and 100. With an
                    // empty schedule the body never runs, so i * 100 / n is never evaluated with n
                    // = 0.
                    int i = 0;
                    int n = DRCAccessRace.Instance.RaceContext.ScheduleEntries.Count;
                    Parent.ProgressInit(n);

                    foreach (MvvmExtCstScheduleOneEntry mvvmEvent in DRCAccessRace.Instance.RaceContext.ScheduleEntries)
                    {
                        i++;
                        Parent.ProgressOneStep(i * 100 / n);
                        
                        foreach (MvvmExtCstCompOneHeat mvvmEventHeat in mvvmEvent.Heats)
                        {
                            if (mvvmEventHeat.ExtHeatStatus.Value == RacesStatus.Idle)
                            {
                                mvvmEventHeat.ReorderLanes();
                            }
                        }
                    }
                    
                    // ScheduleDisconnect's result tells whether the schedule was connected before
                    // the import, so on success it is reconnected only in that case. The catch
                    // block below reconnects unconditionally.
                    if (connectAgain)
                        DRCAccessRace.Instance.RaceContext.ScheduleConnect();

                    Parent.Progressing.Value = false;
                    
                    // Posts a timetable command carrying DATA_BIN_BROWSER_REFRESH once the import
                    // has finished, so views showing the schedule are refreshed.
                    AQTasksAccess.Instance.AQPostMessage(
                        DRCMsg.TIMETABLE_CMD.ToString(),
                        0,
                        0,
                        null,
                        null,
                        DrcCmd.DATA_BIN_BROWSER_REFRESH,
                        MethodBase.GetCurrentMethod().Name,
                        this);

                }
                catch (Exception ex)
                {
                    Misc.LogException(GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, ex.Message, EventLogEntryType.Error);
                    // always restore on error otherwise table is a mess
                    DRCAccessRace.Instance.RaceContext.ScheduleConnect();
                }
            }
            // extract meta containing competitors section
            else if (readMode == ReadMode.XmlSendNames)
            {
                try
                {
                    Parent.ProgressInit(2);
                    Parent.ProgressOneStep(1);

                    // extract meta containing splash meet events
                    XmlSerializer deserializer = new XmlSerializer(typeof(SplashXmlStartlist));
                    StringReader textReader = new StringReader("<?xml version=\"1.0\" encoding=\"utf-8\"?>" + m_xmlString);
                    var splashEventsList = (SplashXmlStartlist)deserializer.Deserialize(textReader);

                    // The heat count only sizes the progress bar; each XML heat then advances it
                    // through ProgressOneStep(-1).
                    int nbOfHeats = splashEventsList.Events.Where(splashXmlEvent => splashXmlEvent.Heats != null).SelectMany(splashXmlEvent => splashXmlEvent.Heats).Count();
                    Parent.ProgressInit(nbOfHeats);

                    var connectAgain = DRCAccessRace.Instance.RaceContext.ScheduleDisconnect();
                    GlobalsContext gblCtx = DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx;


                    if ((splashEventsList != null) && (splashEventsList.Events.Any()))
                    {
                        foreach (SplashXmlEvent splashXmlEvent in splashEventsList.Events)
                        {
                            if (splashXmlEvent.Heats != null)
                            {
                                foreach (SplashXmlHeat splashXmlHeat in splashXmlEvent.Heats)
                                {
                                    Parent.ProgressOneStep(-1);

                                    // The three name options are read from Parent.Param once per
                                    // XML heat and apply to every competitor in that heat.
                                    bool bUseClub = Parent.Param.UseClubNames;
                                    bool bUseCode = Parent.Param.UseClubCodeNames;
                                    bool bFirstFirst = Parent.Param.FirstNameBeforeLastName;

                                    // Matches schedule heats by their HeatId parameter, which
                                    // CreateHeatFromXmlHeat set from the Splash heatid. Every
                                    // event and heat is scanned for each XML heat, so one XML heat
                                    // may update several matching heats.
                                    foreach (MvvmExtCstScheduleOneEntry mvvmEv in MvvmSchedule)
                                    {
                                        foreach (MvvmExtCstCompOneHeat mvvmHeat in mvvmEv.Heats)
                                        {
                                            if (mvvmHeat.Params[HeatParams.HeatId.ToString()].str.Value == splashXmlHeat.heatid)
                                            {
                                                // An Official heat is left untouched. The break
                                                // leaves that event's heat loop, so its remaining
                                                // heats are not compared with this XML heat, and the
                                                // scan carries on with the next event.
                                                if (mvvmHeat.ExtHeatStatus.Value == RacesStatus.Official)
                                                    break;

                                                // Only an Idle heat has its lanes reordered and
                                                // every competitor slot set to 0 before
                                                // reassignment. A heat in any other non-official
                                                // status keeps its old assignments and only has the
                                                // listed lanes overwritten.
                                                if (mvvmHeat.ExtHeatStatus.Value == RacesStatus.Idle)
                                                {
                                                    // update competitor and do reorder play safe
                                                    mvvmHeat.ReorderLanes();

                                                    // and remove all heat lane's competitor assignments
                                                    foreach (MvvmExtCstCompOneLane mvvmLane in mvvmHeat.LaneResults)
                                                    {
                                                        foreach (MvvmExtCstCompetitorsIds mvvmCompId in mvvmLane.CompetitorId)
                                                        {
                                                            mvvmCompId.CompetitorId.Value = 0;
                                                        }
                                                    }
                                                }

                                                // update lane
                                                if (splashXmlHeat.Entries != null)
                                                {
                                                    foreach (SplashXmlEntry splashLaneEntry in splashXmlHeat.Entries)
                                                    {
                                                        // The lane is matched by lane number. When no lane
                                                        // matches, the handicap and slot assignment are
                                                        // skipped, but the competitor records are still
                                                        // updated.
                                                        MvvmExtCstCompOneLane mvvmLane = mvvmHeat.LaneResults.FirstOrDefault(l => l.Lane.Value == (int)splashLaneEntry.lane);
                                                        int countOfAthletes = splashLaneEntry.Athletes.Count();

                                                        // handle lane handicap
                                                        if (mvvmLane != null)
                                                        {
                                                            mvvmLane.LHandicap.Value = splashLaneEntry.handicap;
                                                        }

                                                        // Exactly one athlete is treated as a single entry.
                                                        // Any other count, including zero, goes to the team
                                                        // branch.
                                                        if (countOfAthletes == 1)
                                                        {
                                                            // assign one competitor to this lane. single swimmer can be individual or relays
                                                            SplashXmlAthlete splashAthlete = splashLaneEntry.Athletes[0];
                                                            long competitorId = splashAthlete.athleteid;
                                                            MvvmExtCstCompetitor mvvmCompetitor = DRCAccessCompetitors.Instance.CompetitorsContext.Competitors[(ulong)competitorId];

                                                            if (mvvmCompetitor != null)
                                                            {
                                                                mvvmCompetitor.Name.Value = GenerateName(splashAthlete, bFirstFirst);
                                                                // Nation is chosen from three sources. With
                                                                // UseClubNames and UseClubCodeNames it takes the
                                                                // entry's club code. With UseClubNames alone it
                                                                // takes the club name. Otherwise it takes the
                                                                // athlete's own nation. Club below takes the code
                                                                // when UseClubCodeNames is on and the club name
                                                                // otherwise.
                                                                if (bUseClub)
                                                                {
                                                                    if (bUseCode)
                                                                    {
                                                                        mvvmCompetitor.Nation.Value = splashLaneEntry.code;
                                                                    }
                                                                    else
                                                                    {
                                                                        mvvmCompetitor.Nation.Value = splashLaneEntry.clubname;
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    mvvmCompetitor.Nation.Value = splashAthlete.nation;
                                                                }

                                                                if (bUseCode)
                                                                {
                                                                    mvvmCompetitor.Club.Value = splashLaneEntry.code;
                                                                }
                                                                else
                                                                {
                                                                    mvvmCompetitor.Club.Value = splashLaneEntry.clubname;
                                                                }
                                                                
                                                                // The category is resolved from the athlete's gender
                                                                // abbreviation through the meet's category list.
                                                                mvvmCompetitor.CategoryId.Value = gblCtx.GetCategoryIdFromAbbrev(splashAthlete.gender);

                                                                mvvmCompetitor.BirthYear.Value = splashAthlete.birthdate;
                                                                mvvmCompetitor.CompetitorId.Value = (int)competitorId;
                                                            }

                                                            if (mvvmLane != null)
                                                            {
                                                                // A single entry occupies the lane's first
                                                                // competitor slot.
                                                                mvvmLane.CompetitorId[0].CompetitorId.Value = (int)competitorId;
                                                            }
                                                        }
                                                        // i have a team, need a creation of a temporary team, a team competitor
                                                        // cannot guarantee uniquness of competitor id so just crete a team id from the heat id and the lane :
                                                        // heat id * 100 + 1000000 + lane
                                                        else
                                                        {
                                                            uint result;
                                                            uint.TryParse(splashXmlHeat.heatid, out result);
                                                            // Worked example: heatid "37" in lane 4 gives 37 *
                                                            // 100 + 1000000 + 4 = 1003704. Ids stay distinct per
                                                            // heat and lane as long as lane numbers stay below
                                                            // 100.
                                                            uint uniqueTeamId = result * 100 + (uint)1000000 + (uint)splashLaneEntry.lane;
                                                            MvvmExtCstCompetitor mvvmTeamCompetitor = DRCAccessCompetitors.Instance.CompetitorsContext.Competitors[uniqueTeamId];
                                                            if (mvvmTeamCompetitor != null)
                                                            {
                                                                // The team competitor takes the entry's club name as
                                                                // its name.
                                                                mvvmTeamCompetitor.Name.Value = splashLaneEntry.clubname;
                                                                // no need to set nationality
                                                            }

                                                            if (mvvmLane != null)
                                                            {
                                                                // Slot 0 of the lane holds the team id; the members
                                                                // are placed by their own numbers below.
                                                                mvvmLane.CompetitorId[0].CompetitorId.Value = (int)(uniqueTeamId);
                                                            }
                                                            foreach (SplashXmlAthlete splashAthlete in splashLaneEntry.Athletes)
                                                            {
                                                                long competitorId = splashAthlete.athleteid;
                                                                MvvmExtCstCompetitor mvvmCompetitor = DRCAccessCompetitors.Instance.CompetitorsContext.Competitors[(ulong)competitorId];

                                                                if (mvvmCompetitor != null)
                                                                {
                                                                    mvvmCompetitor.Name.Value = GenerateName(splashAthlete, bFirstFirst);
                                                                    if (bUseClub)
                                                                    {
                                                                        if (bUseCode)
                                                                        {
                                                                            mvvmCompetitor.Nation.Value = splashLaneEntry.code;
                                                                        }
                                                                        else
                                                                        {
                                                                            mvvmCompetitor.Nation.Value = splashLaneEntry.clubname;
                                                                        }
                                                                    }
                                                                    else
                                                                    {
                                                                        mvvmCompetitor.Nation.Value = splashAthlete.nation;
                                                                    }


                                                                    mvvmCompetitor.CategoryId.Value = gblCtx.GetCategoryIdFromAbbrev(splashAthlete.gender);

                                                                    mvvmCompetitor.BirthYear.Value = splashAthlete.birthdate;
                                                                }

                                                                if (mvvmLane != null)
                                                                {
                                                                    // Each member goes into the lane slot indexed by the
                                                                    // athlete's number attribute, while slot 0 keeps the
                                                                    // team id.
                                                                    mvvmLane.CompetitorId[(ulong)splashAthlete.number].CompetitorId.Value = (int)competitorId;
                                                                }
                                                            }
                                                        }
                                                    }

                                                    // update heat competitor name
                                                    mvvmHeat.UpdateCompetitorsList();

                                                    // After the lanes change, the heat's competitor list
                                                    // and each lap's competitor name are refreshed so
                                                    // displayed names follow the new ids. This only
                                                    // happens when the XML heat has entries.
                                                    foreach (MvvmExtCstCompOneLane mvvmLane in mvvmHeat.LaneResults)
                                                    {
                                                        foreach (MvvmExtCstCompOneLap mvvmCompetitorLap in mvvmLane.Laps)
                                                        {
                                                            mvvmCompetitorLap.UpdateCompetitorName();
                                                        }
                                                    }

                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // The progress indicator is switched off only when the start list
                        // contained events.
                        Parent.Progressing.Value = false;
                    }
                    

                    if (connectAgain)
                        DRCAccessRace.Instance.RaceContext.ScheduleConnect();
                }
                catch (Exception ex)
                {
                    Misc.LogException(GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, ex.Message, EventLogEntryType.Error);
                    // always restore on error otherwise table is a mess
                    DRCAccessRace.Instance.RaceContext.ScheduleConnect();
                }
            }
            else if (readMode == ReadMode.XmlDownloadRecords)
            {
                try
                {
                    // extract records
                    if (readMode == ReadMode.XmlDownloadRecords)
                    {
                        XmlSerializer deserializer = new XmlSerializer(typeof(SplashXmlRecordLists));
                        // The buffer may also hold meet XML read earlier in the same download, so
                        // it is cut to start at <RECORDLISTS>. Processing runs only when the tag
                        // is found past the first character of the buffer.
                        int n = m_xmlString.IndexOf("<RECORDLISTS>", StringComparison.Ordinal);
                        if (n > 0)
                        {
                            Parent.ProgressInit(MvvmSchedule.Count);

                            m_xmlString = m_xmlString.Substring(n);
                            StringReader textReader = new StringReader("<?xml version=\"1.0\" encoding=\"utf-8\"?>" + m_xmlString);
                            var splashRecords = (SplashXmlRecordLists)deserializer.Deserialize(textReader);

                            if (splashRecords.RecordLists.Count > 0)
                            {
                                foreach (MvvmExtCstScheduleOneEntry mvvmEv in MvvmSchedule)
                                {
                                    Parent.ProgressOneStep(-1);

                                    // get event information to search into splashed records list
                                    var gender = mvvmEv.CategoryString.Value;
                                    // For each schedule entry, builds the criteria used to match
                                    // records: category string, relay count, per-leg distance and
                                    // stroke. The per-leg distance reverses the multiplication in
                                    // CreateEventFromXmlEv, so an event with distance value 400
                                    // over 4 relays searches for distance "100" with relaycount
                                    // "4".
                                    var nbRelay = MvvmDistance[(ulong)mvvmEv.DistanceId.Value].NbOfRelays.Value.ToString(CultureInfo.InvariantCulture);
                                    var dist = (mvvmEv.DistanceValue.Value / MvvmDistance[(ulong)mvvmEv.DistanceId.Value].NbOfRelays.Value).ToString(CultureInfo.InvariantCulture);
                                    var style = mvvmEv.StyleString.Value;

                                    // rec both counts the records filled for this event and names
                                    // the record slot. It advances only when a match is found, so
                                    // record lists of the event's gender fill slots 0, 1 and 2 in
                                    // list order, and the rec <= 2 test stops after three.
                                    int rec = 0;
                                    foreach (SplashXmlRecordList splashXmlRecordList in splashRecords.RecordLists)
                                    {
                                        if ((splashXmlRecordList.gender == gender) && (rec <= 2))
                                        {
                                            // Within one list, only the first record matching
                                            // stroke, relay count and distance is used.
                                            SplashXmlRecord splashRecord = splashXmlRecordList.Records.FirstOrDefault(c => (c.Style.stroke == style && c.Style.relaycount == nbRelay.ToString(CultureInfo.InvariantCulture) && c.Style.distance == dist));
                                            if (splashRecord != null)
                                            {
                                                // The record entry is looked up by event and slot
                                                // through KeyFromRace and overwritten. Its time is
                                                // built from swimtime with precision 1.
                                                string key = MvvmExtCstRecordEntry.KeyFromRace(mvvmEv, rec);
                                                MvvmExtCstRecordEntry mvvmRecord = MvvmRecords[key];

                                                mvvmRecord.idCat.Value = mvvmEv.CategoryId.Value;
                                                mvvmRecord.idLen.Value = mvvmEv.DistanceId.Value;
                                                mvvmRecord.IdStyle.Value = mvvmEv.StyleId.Value;
                                                mvvmRecord.idRec.Value = rec;
                                                mvvmRecord.Time.Value = new StTime((StPrecision)1, splashRecord.swimtime);

                                                if (splashRecord.Splits.Count > 0)
                                                {
                                                    // Splits are stored as "distance swimtime" pairs
                                                    // joined by ";". Two splits give "d1 t1;d2 t2", and
                                                    // with no splits the text is emptied so no earlier
                                                    // splits remain.
                                                    mvvmRecord.SplitAsString = string.Join(";", splashRecord.Splits.Select(r => r.distance + " " + r.swimtime));
                                                }
                                                else
                                                {
                                                    mvvmRecord.SplitAsString = "";
                                                }

                                                rec++;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }                  
                    Parent.Progressing.Value = false;
                }
                catch (Exception ex)
                {
                    Misc.LogException(GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, ex.Message, EventLogEntryType.Error);
                    DRCAccessRace.Instance.RaceContext.ScheduleConnect();
                }
            }
        }

        /// <summary>
        /// Uses the parsed XML heat number as the heat's key within the event and fills in its
        /// display id and sort order. It also stores the Splash heatid in the HeatId parameter,
        /// which the names pass and ASK RESULTS later match on, and marks the heat as imported from
        /// SPLASH.
        /// </summary>
        private static void CreateHeatFromXmlHeat(MvvmExtCstScheduleOneEntry mvvmEv, SplashXmlHeat xmlHeat)
        {
            GlobalsContext gblCtx = DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx;

            int heatID = 1;
            int.TryParse(xmlHeat.number, out heatID);
            string dbgRoundName = gblCtx.GetRoundTextFromHeatId(mvvmEv.RoundId.Value, heatID); // simply to avoid another call in debugger

            // heat creation
            MvvmExtCstCompOneHeat mvvmHeat = mvvmEv.Heats[heatID.ToString(CultureInfo.InvariantCulture)];
            mvvmHeat.HeatId.Value = heatID.ToString(CultureInfo.InvariantCulture);
            mvvmHeat.SortId.Value = xmlHeat.order;
            mvvmHeat.Params[HeatParams.HeatId.ToString()].str.Value = xmlHeat.heatid;
            mvvmHeat.ImportedFrom = "SPLASH";
        }

        /// <summary>
        /// Builds the schedule key as event number and round id: event "12" with round id 3 gives
        /// "12-3", so the same event number in different rounds gets separate entries. The Splash
        /// eventid is stored as the EventId parameter, which ASK RESULTS matches on.
        /// </summary>
        private MvvmExtCstScheduleOneEntry CreateEventFromXmlEv(SplashXmlEvent xmlev)
        {
            GlobalsContext gblCtx = DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx;
            int roundId = gblCtx.GetRoundIdFromAbbrev(xmlev.round);
            string eventKey = xmlev.number + "-" + roundId.ToString(CultureInfo.InvariantCulture);

            // event checks
            MvvmExtCstScheduleOneEntry mvvmEv = MvvmSchedule[eventKey];
            mvvmEv.RaceId.Value = xmlev.number;
            mvvmEv.RoundId.Value = roundId;
            mvvmEv.SetParam(HeatParams.EventId.ToString(), xmlev.eventid); // event id : VERY important parameter, use to identify some important stuff
            mvvmEv.Time.Value = xmlev.daytime;
            int genderId = gblCtx.GetCategoryIdFromAbbrev(xmlev.gender);
            mvvmEv.CategoryId.Value = genderId;
            mvvmEv.SortId.Value = xmlev.order;

            if (xmlev.Style != null)
            {
                // Splash gives the distance per leg, so the total is distance times relaycount:
                // "100" and "4" give 400, looked up as "400" with relay count "4". Convert.ToInt32
                // throws on non-numeric text, and the caller's catch logs it.
                int distance = Convert.ToInt32(xmlev.Style.distance) * Convert.ToInt32(xmlev.Style.relaycount);
                mvvmEv.DistanceId.Value = gblCtx.GetDistanceId(distance.ToString(CultureInfo.InvariantCulture), xmlev.Style.relaycount);
                // A stroke of "UNKNOWN" that comes with a style code is resolved through the code
                // instead of the stroke name.
                if ((xmlev.Style.stroke == "UNKNOWN") && (!string.IsNullOrEmpty(xmlev.Style.code)))
                {
                    mvvmEv.StyleId.Value = gblCtx.GetStyleId(xmlev.Style.code);
                }
                else
                {
                    mvvmEv.StyleId.Value = gblCtx.GetStyleId(xmlev.Style.stroke);
                }

                // special handling :  downloaded SEND STYLE = BACK|MEDLEY && nbRelay >= 2 => RT in water must be set to "ON
                if (Parent.Param.AutoSetRTInWater)
                {
                    // relaycount is compared as text, so only the exact string "1" counts as an
                    // individual medley.
                    if ((xmlev.Style.stroke == "BACK") || ((xmlev.Style.stroke == "MEDLEY") && (xmlev.Style.relaycount != "1")))
                    {
                        mvvmEv.IsStartInWater = true;
                    }
                }
            }
            return mvvmEv;
        }

        /// <summary>
        /// The prefix is joined to the last name and trimmed, so an empty prefix leaves no extra
        /// space. With firstname "F", prefix "P" and lastname "L" the result is "F P L", or "P L F"
        /// when the first name goes last; with no prefix it is "F L" or "L F".
        /// </summary>
        private string GenerateName(SplashXmlAthlete oa, bool firstNameBeforeLast)
        {
            if (firstNameBeforeLast)
            {
                return oa.firstname + " " + (oa.nameprefix + " " + oa.lastname).Trim();
            }
            return ((oa.nameprefix + " " + oa.lastname).Trim()) + " " + oa.firstname;
        }


        // main algo for reading, do as much as we can
        // record are excluded
        public override bool AddOneElem(string[] fields)
        {
            // Once a download has been refused, every later command in the same file is ignored
            // until ReadFile resets the state for the next file.
            if (State == StateEnum.Aborted)
                return false;

            if (fields.Count() == 0)
                return false;

            string key = fields[0];
            switch (key)
            {
                case "VERSION":
                    // In Waiting, a VERSION makes Parent restore and resend its last output,
                    // without the version reply or the TPCheck re-arm.
                    if (State == StateEnum.Waiting)
                    {
                        Parent.RestoreAndResendLast();
                    }
                    else
                    {
                        if (fields.Count() > 1)
                        {
                            Errors.Add(new LSTFileError(fields[1], 0));
                        }
                        // Answers with a version element, pushes back the TPCheck timer and marks
                        // the link as connected with the value 1.
                        LSTSplashWrite wrt = new LSTSplashWrite();
                        wrt.AddOneElem(new SplashOneWriteElem(SplashOneWriteElem.ElemType.Version));
                        Parent.AddOneSplashWrite(wrt);
                        TPCheckOK();

                        Parent.IsConnected.Value = 1;
                    }
                    break;
                case "ASK RESULTS":
                    TPCheckOK();
                    // Expects two "name=value" fields after the command. The text after the first
                    // '=' becomes the event id or heat id, so "X=1042" gives "1042". A field
                    // without '=', or one starting with it, keeps the default.
                    if (fields.Count() > 2)
                    {
                        string eventId = "blabla"; // default, not found
                        string heatId = "blabla"; // default, not found
                        int e = fields[1].IndexOf('=');
                        if ((e > 0) && (e < fields[1].Length))
                        {
                            eventId = fields[1].Substring(e + 1);
                        }

                        e = fields[2].IndexOf('=');
                        if ((e > 0) && (e < fields[2].Length))
                        {
                            heatId = fields[2].Substring(e + 1);
                        }

                        // Takes the first event whose EventId parameter matches, then the first
                        // heat in it whose HeatId parameter matches, and leaves both loops once a
                        // heat is found.
                        MvvmExtCstCompOneHeat mvvmHeat = null;
                        foreach (MvvmExtCstScheduleOneEntry mvvmEv in MvvmSchedule)
                        {
                            if (mvvmEv.Params[HeatParams.EventId.ToString()].str.Value == eventId)
                            {
                                foreach (MvvmExtCstCompOneHeat mvvmHt in mvvmEv.Heats)
                                {
                                    if (mvvmHt.Params[HeatParams.HeatId.ToString()].str.Value == heatId)
                                    {
                                        mvvmHeat = mvvmHt;
                                        break;
                                    }
                                }
                            }
                            if (mvvmHeat != null)
                                break;
                        }
                        // When no heat matched, Export still runs, with a default DHExportOption.
                        DHExportOption opt = new DHExportOption();
                        if (mvvmHeat != null)
                        {
                            opt.m_RaceAndRoundId = mvvmHeat.GetRaceParent().RaceAndRoundID;
                            opt.m_HeatId = mvvmHeat.HeatId.Value;
                        }

                        Parent.Export(opt, null); 
                    }
                    break;
                case "DOWNLOAD EVENT":
                    TPCheckOK();
                    if (fields.Count() > 1)
                    {
                        
                        if (fields[1] == "START")
                        {
                            // A download is refused while race timing events are routed to
                            // anything other than the dummy handler. A busy reply is queued and
                            // State becomes Aborted, so the rest of this file is ignored.
                            if (TimingEventsManager.Instance.OnRaceTimingEvents != TimingEventsManager.Instance.DummyTimingEvents)
                            {
                                LSTSplashWrite wrt = new LSTSplashWrite();
                                wrt.AddOneElem(new SplashOneWriteElem(SplashOneWriteElem.ElemType.DownloadEventBusy));
                                Parent.AddOneSplashWrite(wrt);
                                State = StateEnum.Aborted;
                            }
                            else
                            {
                                // create and empty all tables
                                MvvmCat.Clear();
                                MvvmDistance.Clear();
                                MvvmStyle.Clear();
                                MvvmSchedule.Clear();
                                MvvmRounds.Clear();

                                // continue with download xml
                                m_xmlString = "";
                                m_ReadMode = ReadMode.XmlDownloadEvent;
                            }
                        }
                        else if (fields[1] == "END")
                        {
                            // Acknowledges the end of the download, returns to Idle and saves the
                            // five tables the start command cleared.
                            LSTSplashWrite wrt = new LSTSplashWrite();
                            wrt.AddOneElem(new SplashOneWriteElem(SplashOneWriteElem.ElemType.DownloadEventOK));
                            Parent.AddOneSplashWrite(wrt);
                            State = StateEnum.Idle;

							// save tables
							MvvmCat.Save(DrcCommitFlags.Normal);
							MvvmDistance.Save(DrcCommitFlags.Normal);
							MvvmSchedule.Save(DrcCommitFlags.Normal);
							MvvmStyle.Save(DrcCommitFlags.Normal);
							MvvmRounds.Save(DrcCommitFlags.Normal);
						}
                    }
                    break;
                case "SEND NAMES":
                    TPCheckOK();
                    if ((fields.Count() > 1) && (fields[1] == "START"))
                    {
                       
                        // continue with download xml
                        m_xmlString = "";
                        // Starts a fresh buffer so the raw-line overload collects the start list
                        // until </STARTLIST>.
                        m_ReadMode = ReadMode.XmlSendNames;

                        // extract directly info from xml, no need to wait the COM part
                        if (MvvmSchedule.Count == 0)
                        {
                            // With no events yet, a closing </STARTLIST> first builds events and
                            // heats through the direct path, and the names pass then applies
                            // competitors and lanes.
                            m_ReadMode = ReadMode.XmlSendNames;
                        }
                    }
                    else if ((fields.Count() > 1) && (fields[1] == "END"))
                    {
                        // Ends the names exchange by saving the schedule and competitors, then
                        // rebuilding the competitor lists of the heats in
                        // ListOfHeatsThatHaveBeenTouched.
                        State = StateEnum.Idle;
						MvvmSchedule.Save(DrcCommitFlags.Normal);
						MvvmCompetitors.Save(DrcCommitFlags.Normal);
						// update heat competitor name 
						foreach (MvvmExtCstCompOneHeat mvvmHeat in ListOfHeatsThatHaveBeenTouched)
                        {
                            mvvmHeat.UpdateCompetitorsList();
                        }
                    }
                    else if ((fields.Count() > 1) && (fields[1].Contains("NOT FOUND")))
                    {
                        // A reply containing "NOT FOUND" ends the exchange and stops the progress
                        // indicator without saving anything.
                        State = StateEnum.Idle;
                        Parent.Progressing.Value = false;
                    }
                    break;
                case "DEBUG":
                    // "1" enables the DH debug category; any other value, or no value at all,
                    // disables it.
                    if ((fields.Count() > 1) && (fields[1] == "1"))
                    {
                        AQDebugAccess.Instance.EnableCategory(DebugCategory.DH, true);
                    }
                    else
                    {
                        AQDebugAccess.Instance.EnableCategory(DebugCategory.DH, false);
                    }
                    break;
                default:
                    break;
            }
            return true; // always OK
        }

        /// <summary>
        /// Removes any pending TPCheck timer on the parent and starts it again with 8000 as its
        /// delay argument, so each handled command pushes the check further back.
        /// </summary>
        private void TPCheckOK()
        {
            DrcApp.Remove(Parent.TPCheck);
            DrcApp.Timer(Parent.TPCheck, 1, 0, null, 8000, 0, DrcCmd.DATA_BIN_BROWSER_REFRESH);
        }

        /// <summary>
        /// Returns false only when the file is missing. Otherwise it clears an Aborted state, sets
        /// ";" as the separator, trims spaces and double quotes, keeps the first line, processes
        /// every line and deletes the file, so each posted file is handled once.
        /// </summary>
        public override bool ReadFile(string path, bool isForced)
        {
            string filePath = GetFileName(path);
            if (!File.Exists(filePath))
                return false; // file not found

            // in any case, set back idle state when new file is posted
            if (State == StateEnum.Aborted)
            {
                State = StateEnum.Idle;
            }

            // expand file with special command
            m_skip1stLine = false;
            FieldSeparator = ";";
            TrimString = @" """;
            ReadLstFile(filePath);
            DeleteFile(path);
            return true;
        }

        public void DeleteFile(string path)
        {
            string filePath = GetFileName(path);
            if (File.Exists(filePath))
            {
                // Makes up to 11 delete attempts, with j running from -1 to 9. Each failure is
                // logged and followed by a 30 ms sleep; after the last failure the method returns
                // without throwing.
                for (int i = 10, j = -1; j < i; j++)
                {
                    try
                    {
                        File.Delete(filePath);
                    }
                    catch (Exception ex)
                    {
                        Misc.LogException(GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, ex.Message.ToString(), EventLogEntryType.Error);
                        Thread.Sleep(30);
                        continue;
                    }
                    break;
                }
            }
        }

        #endregion
    }
}
