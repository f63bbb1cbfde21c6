/*
 * Handles XML messages arriving from Splash over TCP. ProcessXml picks a path from the start of
 * the root element. Requests for the event list or for a heat result are answered through the
 * parent connection. Meet, start list and record list documents are deserialized into the shared
 * schedule, rounds, competitors and records contexts. Start lists run both the event-creation pass
 * and the name-filling pass, sharing one deserialized object, and start list and record imports
 * end by asking the parent for the next start list. All model data is reached through singleton
 * contexts, and the parent supplies parameters, progress reporting, sending and export.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using SyreDor.Class;
using SyreDor.DataAccess;
using SyreDor.ViewModels;
using DradeZa.Drc;
using DradeZa.Drc.Data.QuantumAQ;
using DradeZa.Drc.DataDirectAcces;
using DradeZa.Quantum.UILib.BaseView;

namespace SyreDor.IOs
{
  // Reads the XML messages received from Splash over TCP
  internal class SplashReadtcp
  {
    #region PUBLIC ENUM

    /// <summary>
    /// ProcessXml maps root elements to modes: MEET goes to XmlDownloadEvent, STARTLIST to
    /// XmlDownloadEventDirect and RECORDLISTS to XmlDownloadRecords.
    /// </summary>
    public enum ReadMode
    {
      Csv,
      XmlDownloadEvent, // Xml file of the full event
      XmlDownloadEventDirect, // Xml file of a event to download
      XmlSendNames, // Xml file of a event to send names
      XmlDownloadRecords, // Xml file of the full record list
    }

    public enum StateEnum : int
    {
      Idle = 0, // Idle
      Aborted, // Abort send message
      Download, // Dowload event
      Sendresults, // Sending of result
      Waiting, // waiting for message to send
    }

    #endregion

    #region PUBLIC Property

    // MVVM bases
    
    private MvvmExtCstCategoryObsMapBin MvvmCat
    {
      get { return DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.Categories; }
    }

    private MvvmExtCstStyleObsMapBin MvvmStyle
    {
      get { return DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.Styles; }
    }

    private MvvmExtCstDistanceObsMapBin MvvmDistance
    {
      get { return DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.Distances; }
    }

    private MvvmExtCstScheduleOneEntryObsMapString MvvmSchedule
    {
      get
      {
        return DRCAccessRace.Instance.RaceContext.ScheduleEntries;
      }
    }

    private MvvmExtCstRoundObsMapBin MvvmRounds
    {
      get { return DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.Rounds; }
    }

    private MvvmExtCstRecordEntryObsMapString MvvmRecords
    {
      get { return DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.Records; }
    }

    private MvvmExtCstCompetitorObsMapBin MvvmCompetitors
    {
      get { return DRCAccessCompetitors.Instance.CompetitorsContext.Competitors; }
    }

    private List<MvvmExtCstCompOneHeat> m_ListOfHeatsThatHaveBeenTouched = new List<MvvmExtCstCompOneHeat>();

    public List<MvvmExtCstCompOneHeat> ListOfHeatsThatHaveBeenTouched
    {
      get
      {
        return m_ListOfHeatsThatHaveBeenTouched;
      }

      set
      {
        m_ListOfHeatsThatHaveBeenTouched = value;
      }
    }

    /// <summary>
    /// Holds the connection object that supplies Param settings, progress reporting, SendTCP,
    /// Export and ImportNextStartList; most paths below call through it.
    /// </summary>
    internal IODH_SplashTCP Parent { get; private set; }

    public StateEnum State { get; set; }

    #endregion

    #region Constructor

    //*************************************************************************
    /// <summary>
    /// Initializes a new instance of the <see cref="SplashReadtcp"/> class.
    /// </summary>
    /// <param name="parent">The parent.</param>
    //*************************************************************************
    public SplashReadtcp(object parent)
    {
      State = StateEnum.Idle;
      // The as cast yields null when the argument is not an IODH_SplashTCP, and later calls
      // through Parent assume a real instance.
      Parent = parent as IODH_SplashTCP;
    }

    #endregion

    #region Mehods

    /// <summary>
    /// Every received message is parsed with this declaration prepended before it reaches
    /// XmlSerializer.
    /// </summary>
    private const string xmlheader = "<?xml version=\"1.0\" encoding=\"utf-8\"?>";

    /// <summary>
    /// Dispatches on a plain prefix test in the order shown; a message matching none of the
    /// prefixes is ignored apart from spy logging, and the method returns false on every path.
    /// </summary>
    public bool ProcessXml(string xml)
    {
      if (xml.StartsWith("<ASKRESULT"))
      {
        // please send me the official result for this race and this heat
        ProcessXmlCommand(xml);
      }
      else if (xml.StartsWith("<MEET"))
      {
        ProcessXmlInfo(ReadMode.XmlDownloadEvent, xml);
      }
      else if (xml.StartsWith("<STARTLIST"))
      {
        ProcessXmlInfo(ReadMode.XmlDownloadEventDirect, xml);
      }
      else if (xml.StartsWith("<RECORDLISTS"))
      {
        ProcessXmlInfo(ReadMode.XmlDownloadRecords, xml);
      }
      else if (xml.StartsWith("<ASKEVENTS"))
      {
        // please send me the result for this meet
        ProcessXmlCommand(xml);
      }

      // spy
      if (Parent.Param.SpyEnable)
      {
        // Spy output is split into 1024-character pieces; a 2500-character message is logged as
        // 1024, 1024 and 452 characters.
        for (int i = 0, l = xml.Length; i < l; i += 1024)
        {
          int chunk = Math.Min(l - i, /* chunk */ 1024);
          if (chunk > 0)
          {
            AQDebugAccess.Instance.DebugMessage(DebugCategory.DH, xml.Substring(i, chunk));
          }
        }
      }

      return false;
    }

    private void ProcessXmlCommand(string xml)
    {
      // Before answering, every event without an EventId and every heat without a HeatId gets a
      // generated numeric id, so each entry sent has an id that a later ASKRESULTS can match.
      if (xml.StartsWith("<ASKEVENTS"))
      {

        MvvmExtCstScheduleOneEntryObsMapString mvvmSchedule = MvvmSchedule;
        MvvmExtCstScheduleOneEntry[] arrayWhithoutEv =
          mvvmSchedule.Where(A => A.Params[HeatParams.EventId.ToString()].str.Value == "").ToArray();
        if ((arrayWhithoutEv != null) && (arrayWhithoutEv.Count() > 0))
        {
          // New event ids continue after the highest id that parses as an int, spaced by 100; with
          // existing ids 7 and 12 and two blank events, the blanks get 112 and 113.
          int eventMax = 0, n = 0;

          List<int> listid = new List<int>();
          foreach (MvvmExtCstScheduleOneEntry ev in mvvmSchedule)
          {
            if (int.TryParse(ev.Params[HeatParams.EventId.ToString()].str.Value, out n))
            {
              listid.Add(n);
            }
          }

          // Fallback base when no existing id parses; the first blank event then gets 2147479100.
          eventMax = 2147479000;
          if(listid.Count > 0)
          {
            eventMax = listid.Max();
          }
          
          for (int i = 0; i < arrayWhithoutEv.Count(); i++)
            arrayWhithoutEv[i].Params[HeatParams.EventId.ToString()].str.Value = ( eventMax + 100 + i ).ToString();
        }

          // One reply carries every schedule entry with its heats, built after the id assignment
          // above so the sent ids match what is stored.
          SplashXmlSendEvents se = new SplashXmlSendEvents();

          foreach (MvvmExtCstScheduleOneEntry ev in mvvmSchedule)
          {
            MvvmExtCstCompOneHeat[] arrayWhithoutHeat =
              ev.Heats.Where(A => A.Params[HeatParams.HeatId.ToString()].str.Value == "").ToArray();

            if ((arrayWhithoutHeat != null) && (arrayWhithoutHeat.Count() > 0))
            {
              // Same scheme as for events, but per event: the highest parsable HeatId among that
              // event's heats plus 100 plus the position among the blank heats, with 2147482000 as
              // the base when none parses.
              int heatMax = 0, m = 0;

              List<int> listhid = new List<int>();
              foreach (MvvmExtCstCompOneHeat hid in ev.Heats)
              {
                if (int.TryParse(hid.Params[HeatParams.HeatId.ToString()].str.Value, out m))
                {
                  listhid.Add(m);
                }
              }

              heatMax = 2147482000;

              if (listhid.Count > 0)
              {
                heatMax = listhid.Max();
              }
              for (int i = 0; i < arrayWhithoutHeat.Count(); i++)
                arrayWhithoutHeat[i].Params[HeatParams.HeatId.ToString()].str.Value = ( heatMax + 100 + i ).ToString();
            }

            SplashXmlEvent s = new SplashXmlEvent();
            s.daytime = ev.Time.ToString();
            s.eventid = ev.Params[HeatParams.EventId.ToString()].str.Value;
            s.gender = ev.CategoryAbbrevString.Value;
            s.number = ev.RaceId.Value;
            s.order = ev.SortId.Value;
            s.round = ev.RoundsAbbrevString.Value;
            s.Style = new SplashXmlSwimmStyle();
            s.Style.code = ev.StyleAbbrevString.Value;
            // Splash expects the distance of one leg, so the total is divided by the relay count;
            // 400 with 4 relays is sent as 100.
            s.Style.distance = ( ev.DistanceValue.Value / ev.DistanceInfo.NbOfRelays.Value ).ToString();
            s.Style.relaycount = ev.DistanceInfo.NbOfRelays.Value.ToString();
            s.Style.stroke = ev.StyleAbbrevString.Value;
            int heatid = 0;
            foreach (MvvmExtCstCompOneHeat heat in ev.Heats)
            {
              SplashXmlHeat h = new SplashXmlHeat();
              // Heat counter is 1-based by position and only fills HeatSeqNb when it is empty, so
              // existing sequence numbers are kept.
              ++heatid;
              if (heat.Params[HeatParams.HeatSeqNb.ToString()].str.Value.Length == 0)
                heat.Params[HeatParams.HeatSeqNb.ToString()].str.Value = heatid.ToString();
              h.heatid = heat.Params[HeatParams.HeatId.ToString()].str.Value;
              h.number = heat.Params[HeatParams.HeatSeqNb.ToString()].str.Value;
              // get status now !!
              switch (heat.ExtHeatStatus.Value)
              {
                case RacesStatus.WaitingForStart:
                  h.status = IODH_SplashTCP.StatusEnum.READY.ToString();
                  break;

                case RacesStatus.Started:
                case RacesStatus.Finished:
                case RacesStatus.Unfinished:
                case RacesStatus.StartPulseReceived:
                  h.status = IODH_SplashTCP.StatusEnum.START.ToString();
                  break;

                case RacesStatus.Official:
                  h.status = IODH_SplashTCP.StatusEnum.OFFICIAL.ToString();
                  break;
              }
              s.Heats.Add(h);
            }
           
            se.Events.Add(s);
          }
          // The whole list is sent in one call once all events are built.
          Parent.SendTCP(se);
      }
      else if (xml.StartsWith("<ASKRESULTS"))
      {
        //send result from an heat
        TextReader stringreader = new StringReader(xmlheader + xml);
        XmlSerializer serializer = new XmlSerializer(typeof(SplashXmlAskResults));
        var xmlres = serializer.Deserialize(stringreader) as SplashXmlAskResults;

        if (xmlres != null)
        {
          // Searches for the heat whose HeatId param equals the requested heatid inside events
          // whose EventId param equals the requested eventid; the first match ends both loops.
          MvvmExtCstCompOneHeat heat = null;

          //find heat
          foreach (var mvvmEv in MvvmSchedule)
          {
            // find event
            if (mvvmEv.Params[HeatParams.EventId.ToString()].str.Value == xmlres.eventid)
            {
              foreach (var oneHeat in mvvmEv.Heats)
              {
                //find heat
                if (oneHeat.Params[HeatParams.HeatId.ToString()].str.Value == xmlres.heatid)
                {
                  heat = oneHeat;
                  break;
                }
              }
            }
            if (heat != null)
            {
              break;
            }
          }
          // Export is still called when no heat matched, with the option left as constructed.
          DHExportOption option = new DHExportOption();
          if (heat != null)
          {
            option.m_RaceAndRoundId = heat.GetRaceParent().RaceAndRoundID;
            option.m_HeatId = heat.HeatId.Value;
          }

          Parent.Export(option, null);
        }
      }
    }

    private void ProcessXmlInfo(ReadMode readMode, string xml)
    {
      // Every info import first resets FirstHeatOffset to 0 and saves that parameter.
      DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.TimingParams.FirstHeatOffset = 0;
      DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.Params[TimingParams.TimingParamsEnum.FirstHeatOffset.ToString()].Save();

      GlobalsContext globalsContext = DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx;

      SplashXmlStartlist starlist = null;

      // XmlDownloadEventDirect runs this block and then the names block below, which reuses
      // starlist instead of parsing again.
      if ((readMode == ReadMode.XmlDownloadEvent) || (readMode == ReadMode.XmlDownloadEventDirect))
      {
        try
        {
          if (readMode == ReadMode.XmlDownloadEvent)
          {
            // A full meet download clears and saves the rounds before parsing, so rounds are
            // rebuilt from the message.
            MvvmRounds.Clear();
            MvvmRounds.Save(DrcCommitFlags.DrcCommit_MarshallerDefault); // saved here to make sure UI detects changes!
          }

          // Init
          Parent.ProgressInit(2);
          Parent.ProgressOneStep(1);

          SplashXmlEvent[] events = null;
          SplashXmlRound[] rounds = null;

          // Generate events from xml
          if (readMode == ReadMode.XmlDownloadEvent)
          {
            XmlSerializer serializer = new XmlSerializer(typeof(SplashXmlMeet));
            TextReader stringreader = new StringReader(xmlheader + xml);

            SplashXmlMeet myMeet = ( SplashXmlMeet )serializer.Deserialize(stringreader);
            // Only the first session of the meet is read; with no sessions, events stays null and
            // the method returns below.
            if (myMeet.Sessions.Any())
            {
              events = myMeet.Sessions[0].Events;
              rounds = myMeet.Sessions[0].Rounds;
            }
          }
          else if (readMode == ReadMode.XmlDownloadEventDirect)
          {
            XmlSerializer serializer = new XmlSerializer(typeof(SplashXmlStartlist));
            TextReader stringreader = new StringReader(xmlheader + xml);
            starlist = ( SplashXmlStartlist )serializer.Deserialize(stringreader);

            // An empty start list is passed over by asking the parent for the next one and
            // returning, so the names block does not run.
            if (starlist.Events.Count == 0)
            {
              Parent.ImportNextStartList();
              return;
            }

            events = starlist.Events.ToArray();
          }

          // Reached for a meet without sessions; the method exits without resetting progress.
          if (events == null)
          {
            return;
          }

          if (rounds != null)
          {
            // Create local rounds (if a band is already downloaded, we have to delete rounds in DH to be able to get them from Splash.)
            CreateRoundsFromXml(rounds);
          }

          // Counts heats across events that carry a heat array, to size the progress bar for the
          // creation loop.
          int nbHeats = events.Where(splashXmlEvent => splashXmlEvent.Heats != null).Select(splashXmlEvent => splashXmlEvent.Heats).SelectMany(xmlHeats => xmlHeats).Count();

          Parent.ProgressInit(nbHeats + 1);

          // ScheduleDisconnect reports whether it switched the schedule; only then is it
          // reconnected after the loop, while the catch reconnects unconditionally.
          bool switchedToConfig = DRCAccessRace.Instance.RaceContext.ScheduleDisconnect();

          // Create object for each event
          foreach (SplashXmlEvent splashXmlEvent in events)
          {
            // Events with no number are skipped because the number forms part of the schedule key.
            if (string.IsNullOrEmpty(splashXmlEvent.number))
            {
              continue;
            }

            // CreateEventFromXmlEv fills an entry keyed by number and round, so a repeated
            // download updates the same entry rather than adding one.
            MvvmExtCstScheduleOneEntry mvvmEv = CreateEventFromXmlEv(splashXmlEvent);

            if (splashXmlEvent.Heats != null)
            {
              foreach (SplashXmlHeat xmlHeat in splashXmlEvent.Heats)
              {
                // create the heat to an obsarray
                CreateHeatFromXmlHeat(mvvmEv, xmlHeat);
              }
            }

            mvvmEv.UpdatePartial();
          }

          // Second pass over the whole schedule, including entries not in this message, to reorder
          // lanes of heats that have not started.
          int cnt = 0;
          int heatscnt = MvvmSchedule.Count;
          Parent.ProgressInit(heatscnt + 1);

          foreach (MvvmExtCstScheduleOneEntry mvvmEv in (DRCAccessRace.Instance.RaceContext.ScheduleEntries))
          {
            cnt++;
            // Progress is passed as a percentage; entry 3 of 12 gives 25. The division only runs
            // inside the loop, so an empty schedule never divides by zero.
            Parent.ProgressOneStep((cnt * 100) / heatscnt);

            foreach (MvvmExtCstCompOneHeat heat in mvvmEv.Heats)
            {
              if (heat.ExtHeatStatus.Value == RacesStatus.Idle)
              {
                heat.ReorderLanes();
              }
            }
          }

          if (switchedToConfig)
          {
            DRCAccessRace.Instance.RaceContext.ScheduleConnect();
          }

          // Posts a timetable export command after the schedule is updated.
          AQTasksAccess.Instance.AQPostMessage(DRCMsg.TIMETABLE_CMD.ToString(), 0L, 0L, null, null, DrcCmd.ExportTimetable, MethodBase.GetCurrentMethod().Name, this, DebugCategory.None);
          
          // Resets the progress display once the import has finished without an exception.
          Parent.ProgressInit(0);
          Parent.Progressing.Value = false;
        }
        catch (Exception ex)
        {
          // On failure the exception message is logged and the schedule is reconnected regardless
          // of whether this call disconnected it.
          Misc.LogException(GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, ex.Message, EventLogEntryType.Error);
          DRCAccessRace.Instance.RaceContext.ScheduleConnect();
        }
      }

      // got the full name of all entry
      if ((readMode == ReadMode.XmlSendNames) || (readMode == ReadMode.XmlDownloadEventDirect))
      {
        try
        {
          // Names pass: for each Splash heat, finds the local heat with the same HeatId param in
          // any event and fills its lanes and competitors from the entries.
          Parent.ProgressInit(2);
          Parent.ProgressOneStep(1);

          if (starlist == null)
          {
            XmlSerializer serializer = new XmlSerializer(typeof(SplashXmlStartlist));
            TextReader stringreader = new StringReader(xmlheader + xml);
            starlist = ( SplashXmlStartlist )serializer.Deserialize(stringreader);
          }

          int nbOfEvents = starlist.Events.Count;

          Parent.ProgressInit(nbOfEvents + 1);

          bool switchedToConfig = DRCAccessRace.Instance.RaceContext.ScheduleDisconnect();
          GlobalsContext context = DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx;

          if ((starlist != null) && (starlist.Events.Any()))
          {
            foreach (SplashXmlEvent ev in starlist.Events)
            {
              if (ev.Heats != null)
              {
                Parent.ProgressOneStep(-1);

                foreach (SplashXmlHeat heat in ev.Heats)
                {
                  // The naming options are read again for every Splash heat, so they follow the
                  // current parameter values.
                  bool useClubName = Parent.Param.UseClubNames;
                  bool useClubCode = Parent.Param.UseClubCodeNames;
                  bool firstNameBeforeLast = Parent.Param.FirstNameBeforeLastName;

                  foreach (MvvmExtCstScheduleOneEntry mvvmEv in MvvmSchedule)
                  {
                    foreach (MvvmExtCstCompOneHeat mvvmHeat in mvvmEv.Heats)
                    {
                      // Matching is by the Splash heatid string stored in the HeatId param by
                      // CreateHeatFromXmlHeat.
                      if (mvvmHeat.Params[HeatParams.HeatId.ToString()].str.Value != heat.heatid)
                      {
                        continue;
                      }

                      // Official heats are left untouched; the break ends the scan of this event's
                      // heats.
                      if (mvvmHeat.ExtHeatStatus.Value == RacesStatus.Official)
                      {
                        break;
                      }
                      // Heats that have not started are reordered and have every lane competitor
                      // id reset to 0 before refilling, so lanes absent from the message end up
                      // empty; heats already running keep their ids except where entries overwrite
                      // them.
                      if (mvvmHeat.ExtHeatStatus.Value == RacesStatus.Idle)
                      {
                        mvvmHeat.ReorderLanes();

                        foreach (MvvmExtCstCompOneLane lane in mvvmHeat.LaneResults)
                        {
                          foreach (MvvmExtCstCompetitorsIds laneCompetitorid in lane.CompetitorId)
                          {
                            laneCompetitorid.CompetitorId.Value = 0;
                          }
                        }
                      }

                      if (heat.Entries != null)
                      {
                        foreach (SplashXmlEntry entry in heat.Entries)
                        {
                          MvvmExtCstCompOneLane mvvmLane =
                            mvvmHeat.LaneResults.FirstOrDefault(l => l.Lane.Value == (int)entry.lane);
                          int nba = entry.Athletes.Count();
                          if (mvvmLane != null)
                          {
                            mvvmLane.LHandicap.Value = entry.handicap;
                          }

                          // A single athlete is treated as an individual entry; any other count,
                          // zero included, takes the relay path.
                          if (nba == 1)
                          {
                            SplashXmlAthlete att = entry.Athletes[0];

                            long athleteid = att.athleteid;
                            // Individual competitors are looked up by the Splash athlete id.
                            MvvmExtCstCompetitor comp = DRCAccessCompetitors.Instance.CompetitorsContext.Competitors[ ( ulong )athleteid];

                            if (comp != null)
                            {
                              comp.Name.Value = GenerateName(att, firstNameBeforeLast);
                              // Nation holds the club code or club name when UseClubNames is set
                              // and the athlete nation otherwise; Club always holds the code or
                              // name according to UseClubCodeNames.
                              if (useClubName)
                              {
                                if (useClubCode)
                                {
                                  comp.Nation.Value = entry.code;
                                }
                                else
                                {
                                  comp.Nation.Value = entry.clubname;
                                }
                              }
                              else
                              {
                                comp.Nation.Value = att.nation;
                              }

                              if (useClubCode)
                              {
                                comp.Club.Value = entry.code;
                              }
                              else
                              {
                                comp.Club.Value = entry.clubname;
                              }

                              comp.CategoryId.Value = context.GetCategoryIdFromAbbrev(att.gender);

                              comp.BirthYear.Value = att.birthdate;
                              comp.CompetitorId.Value = ( int )athleteid;
                            }
                            if (mvvmLane != null)
                            {
                              mvvmLane.CompetitorId[0].CompetitorId.Value = ( int )athleteid;
                            }
                          }
                          else
                          {
                            uint hd;
                            uint.TryParse(heat.heatid, out hd);
                            // Relay teams get a derived competitor id from the heat id and lane:
                            // heatid 12 in lane 4 gives 12*100 + 1000000 + 4 = 1001204. A heatid
                            // that does not parse leaves hd at 0, giving 1000000 plus the lane.
                            uint relayId = hd * 100 + 1000000 + ( uint )entry.lane;
                            MvvmExtCstCompetitor comp =
                              DRCAccessCompetitors.Instance.CompetitorsContext.Competitors[relayId];
                            if (comp != null)
                            {
                              // The relay team competitor is named after the club name of the
                              // entry.
                              comp.Name.Value = entry.clubname;
                            }
                            if (mvvmLane != null)
                            {
                              mvvmLane.CompetitorId[0].CompetitorId.Value = ( int )relayId;
                            }

                            foreach (SplashXmlAthlete relayAthlete in entry.Athletes)
                            {
                              long athleteid = relayAthlete.athleteid;
                              MvvmExtCstCompetitor relayComp =
                                DRCAccessCompetitors.Instance.CompetitorsContext.Competitors[ ( ulong )athleteid];

                              if (relayComp != null)
                              {
                                relayComp.Name.Value = GenerateName(relayAthlete, firstNameBeforeLast);

                                if (useClubName)
                                {
                                  if (useClubCode)
                                  {
                                    relayComp.Nation.Value = entry.code;
                                  }
                                  else
                                  {
                                    relayComp.Nation.Value = entry.clubname;
                                  }
                                }
                                else
                                {
                                  relayComp.Nation.Value = relayAthlete.nation;
                                }

                                relayComp.CategoryId.Value = context.GetCategoryIdFromAbbrev(relayAthlete.gender);
                                relayComp.BirthYear.Value = relayAthlete.birthdate;
                              }
                              if (mvvmLane != null)
                              {
                                // Each relay swimmer is placed in the lane's competitor slot
                                // indexed by the athlete number from the message.
                                mvvmLane.CompetitorId[
                                  ( ulong )relayAthlete.number].CompetitorId.Value = ( int )athleteid;
                              }
                            }
                          }
                        }

                        // After the entries, lane and lap names are refreshed and both the heat
                        // and the competitor list are saved for each matched heat.
                        mvvmHeat.UpdateCompetitorsList();
                        foreach (MvvmExtCstCompOneLane lane in mvvmHeat.LaneResults)
                        {
                          foreach (MvvmExtCstCompOneLap laps in lane.Laps)
                          {
                            laps.UpdateCompetitorName();
                          }
                        }

                        mvvmHeat.Save(DrcCommitFlags.DrcCommit_MarshallerDefault);
                        DRCAccessCompetitors.Instance.CompetitorsContext.Competitors.Save(DrcCommitFlags.DrcCommit_MarshallerDefault);
                      }
                    }
                  }
                }
              }
            }
          }
          if (switchedToConfig)
          {
            DRCAccessRace.Instance.RaceContext.ScheduleConnect();
          }
        }
        catch (Exception ex)
        {
          Misc.LogException(GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, ex.Message, EventLogEntryType.Error);
          DRCAccessRace.Instance.RaceContext.ScheduleConnect();
        }

        // Runs after the names pass whether it succeeded or failed, so the parent moves on to the
        // next start list.
        Parent.ImportNextStartList();
      }
      else if (readMode == ReadMode.XmlDownloadRecords)
      {
        try
        {
          if (readMode == ReadMode.XmlDownloadRecords)
          {
            XmlSerializer serializer = new XmlSerializer(typeof(SplashXmlRecordLists));

            // Records are read only when the exact text <RECORDLISTS> occurs in the message.
            if (xml.IndexOf("<RECORDLISTS>", StringComparison.Ordinal) >= 0)
            {
              Parent.ProgressInit(MvvmSchedule.Count + 1);

              TextReader stringreader = new StringReader(xmlheader + xml);
              SplashXmlRecordLists myRecordLists = ( SplashXmlRecordLists )serializer.Deserialize(stringreader);

              if (myRecordLists.RecordLists.Count > 0)
              {
                // For each schedule entry, looks for records matching its category abbreviation,
                // stroke, relay count and per-leg distance; a 200 event with 4 relays is compared
                // with distance 50 and relay count 4.
                foreach (MvvmExtCstScheduleOneEntry ev in MvvmSchedule)
                {
                  Parent.ProgressOneStep(-1);
                  string catinrace = ev.CategoryAbbrevString.Value;
                  string nbRelay =
                    MvvmDistance[ ( ulong )ev.DistanceId.Value].NbOfRelays.Value.ToString(CultureInfo.InvariantCulture);
                  string dist =
                    ( ev.DistanceValue.Value /
                      MvvmDistance[ ( ulong )ev.DistanceId.Value].NbOfRelays.Value ).ToString(
                        CultureInfo.InvariantCulture);

                  string style = ev.StyleString.Value;

                  // Counts the records stored for this entry and is used as the record type; the
                  // test below stops at three records, types 0, 1 and 2.
                  int recordType = 0;
                  foreach (SplashXmlRecordList recordlist in myRecordLists.RecordLists)
                  {
                    if ((recordlist.gender != catinrace) || !( recordType <= 2 ))
                    {
                      continue;
                    }
                    SplashXmlRecord rec =
                      recordlist.Records.FirstOrDefault(
                        c =>
                          c.Style.stroke == style &&
                          c.Style.relaycount == nbRelay.ToString(CultureInfo.InvariantCulture) &&
                          c.Style.distance == dist);
                    if (rec != null)
                    {
                      string key = MvvmExtCstRecordEntry.KeyFromRace(ev, recordType);
                      // The record entry is fetched by a key built from the race and record type,
                      // then overwritten with this event's ids and the record time.
                      MvvmExtCstRecordEntry item = MvvmRecords[key];

                      item.idCat.Value = ev.CategoryId.Value;
                      item.idLen.Value = ev.DistanceId.Value;
                      item.IdStyle.Value = ev.StyleId.Value;
                      item.idRec.Value = recordType;

                      // Record times are stored at hundredth precision.
                      item.Time.Value = new StTime(StPrecision.Hundredth, rec.swimtime, null);

                      if (rec.Splits.Count > 0)
                      {
                        // Splits are stored as distance and time pairs joined by semicolons, each
                        // pair separated by a space; no splits gives an empty string.
                        item.SplitAsString =
                          string.Join(";",
                                      rec.Splits.Select(r => r.distance + " " + r.swimtime));
                      }
                      else
                      {
                        item.SplitAsString = string.Empty;
                      }

                      recordType++;
                    }
                  }
                }
              }
            }
          }

          // Hands control back to the parent even when no record list matched.
          Parent.ImportNextStartList();
        }
        catch (Exception ex)
        {
          Misc.LogException(GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, ex.Message, EventLogEntryType.Error);
          DRCAccessRace.Instance.RaceContext.ScheduleConnect();
        }
      }
    }

    /// <summary>
    /// Rebuilds the rounds collection from the meet's round list.
    /// </summary>
    private void CreateRoundsFromXml(SplashXmlRound[] rounds)
    {
      // Create local rounds (if a band is already downloaded, we have to delete rounds in DH to be able to get them from Splash.)
      if (rounds.Length == 0)
      {
        return;
      }

      MvvmRounds.Clear();

      // now create the new list of rounds
      foreach (SplashXmlRound item in rounds)
      {
        // Looks up a round by short name so that repeated short names in the list update one item
        // instead of creating two.
        MvvmExtCstRound mvvmRound = ( from r in MvvmRounds where r.ShortRoundName.Value == item.round select r )
                        .FirstOrDefault();

        if (mvvmRound == null)
        {
          // New rounds get the highest existing key plus 1, starting at 1 when the collection is
          // empty.
          ulong id = 0;

          if (MvvmRounds.Keys.Count > 0)
          {
            id = MvvmRounds.Keys.Max();
          }

          mvvmRound = MvvmRounds.CreateItem(id + 1);
        }

        mvvmRound.RoundName.Value = item.roundtitle;
        mvvmRound.ShortRoundName.Value = item.round;
        mvvmRound.OneRoundName.Value = item.roundone;
        mvvmRound.HeatListAsAString = item.heats;
      }

      // Saved once after all rounds are set.
      MvvmRounds.Save(DrcCommitFlags.DrcCommit_MarshallerDefault); // done here to protect from crash
    }

    //***********************************************************
    /// <summary>
    /// Creates a heat
    /// </summary>
    /// <param name="mvvmEv">the mvvmEventt to be modified</param>
    /// <param name="splashXmlHeat">the xml heat with all data</param>
    //***********************************************************
    private static void CreateHeatFromXmlHeat(MvvmExtCstScheduleOneEntry mvvmEv, SplashXmlHeat splashXmlHeat)
    {
      GlobalsContext context = DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx;

      // Splash used the sequential number for heats
      int heatID;
      // Splash numbers heats from 1 while local heat keys start at 0, so heat number 3 maps to key
      // 2; a number that does not parse becomes -1.
      int.TryParse(splashXmlHeat.number, out heatID);
      heatID -= 1;

      // Check for round override (WS extension)
      context.GetRoundTextFromHeatId(mvvmEv.RoundId.Value, heatID, true);

      // Heats are keyed by the zero-based index as an invariant-culture string.
      MvvmExtCstCompOneHeat mvvmHeat = mvvmEv.Heats[heatID.ToString(CultureInfo.InvariantCulture)];

      mvvmHeat.HeatId.Value = heatID.ToString(CultureInfo.InvariantCulture);
      mvvmHeat.SortId.Value = splashXmlHeat.order;
      mvvmHeat.Params[HeatParams.HeatId.ToString()].str.Value = splashXmlHeat.heatid;
      mvvmHeat.ImportedFrom = "SPLASH";
    }

    //***********************************************************
    /// <summary>
    /// Creates the event from XML ev.
    /// </summary>
    /// <param name="xmlev">The xml source</param>
    /// <returns>the event</returns>
    //***********************************************************
    private MvvmExtCstScheduleOneEntry CreateEventFromXmlEv(SplashXmlEvent xmlev)
    {
      GlobalsContext context = DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx;

      int roundid = context.GetRoundIdFromAbbrev(xmlev.round);
      // The schedule key joins the event number and the local round id; event 5 in round 2 gives
      // 5-2.
      string evname = xmlev.number + "-" + roundid.ToString(CultureInfo.InvariantCulture);

      MvvmExtCstScheduleOneEntry mvvmEv = MvvmSchedule[evname];

      mvvmEv.RaceId.Value = xmlev.number;
      mvvmEv.RoundId.Value = roundid;
      mvvmEv.SetParam(HeatParams.EventId.ToString(), xmlev.eventid);
      mvvmEv.Time.Value = xmlev.daytime;
      int categoryId = context.GetCategoryIdFromAbbrev(xmlev.gender);
      mvvmEv.CategoryId.Value = categoryId;
      mvvmEv.SortId.Value = xmlev.order;
      if (xmlev.Style != null)
      {
        // Splash sends the distance of one leg, so it is multiplied by the relay count to find the
        // local distance; 100 with relay count 4 gives 400.
        int dist = Convert.ToInt32(xmlev.Style.distance) * Convert.ToInt32(xmlev.Style.relaycount);
        mvvmEv.DistanceId.Value = context.GetDistanceId(dist.ToString(CultureInfo.InvariantCulture),
                                                        xmlev.Style.relaycount);
        // The stroke name is used for the style unless it is UNKNOWN and a code is present, in
        // which case the code is used.
        if ((xmlev.Style.stroke == "UNKNOWN") && !string.IsNullOrEmpty(xmlev.Style.code))
        {
          mvvmEv.StyleId.Value = context.GetStyleId(xmlev.Style.code);
        }
        else
        {
          mvvmEv.StyleId.Value = context.GetStyleId(xmlev.Style.stroke);
        }

        // With AutoSetRTInWater set, backstroke events and medley relays are marked as starting in
        // the water.
        if (Parent.Param.AutoSetRTInWater)
        {
          //flag backstroke and medley rt as in the water
          if (( xmlev.Style.stroke == "BACK" ) || (( xmlev.Style.stroke == "MEDLEY" ) && ( xmlev.Style.relaycount != "1" )))
          {
            mvvmEv.IsStartInWater = true;
          }
        }
      }
      return mvvmEv;
    }

    /// <summary>
    /// Builds the display name; Trim drops the extra space when nameprefix is empty. First name F,
    /// prefix P and last name L give "F P L" when the first name goes first, and "P L F" otherwise.
    /// </summary>
    private string GenerateName(SplashXmlAthlete att, bool firstNameBeforeLast)
    {
      if (firstNameBeforeLast)
      {
        return att.firstname + " " + ( att.nameprefix + " " + att.lastname ).Trim();
      }
      return ( att.nameprefix + " " + att.lastname ).Trim() + " " + att.firstname;
    }

    #endregion
  }
}
