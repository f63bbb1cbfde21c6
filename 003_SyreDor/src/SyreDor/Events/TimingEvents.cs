/*
 * Records the timing pulses of one swimming heat, or of a "DUMMY" session when no heat is given,
 * in a pulse data file opened at construction and released by Close. Incoming input pulses are
 * mapped through the pool configuration to lane, side and contact, stored as new entries in the
 * file's pulse tree, printed, and announced with a PULSE_RECEIVED message. Backup pulses can be
 * inserted or removed by lane and lap, and each insert or removal of older pulses is announced
 * with REFRESH_PULSE_LIST. Query methods find the start pulse, the latest finish pulse, and the
 * pulses of one input within a time window around a given pulse. Open and close are serialised
 * through a per-instance mutex; the other methods do not use it.
 */
using Microsoft.CSharp.RuntimeBinder;
using SyreDor.Class;
using SyreDor.DataAccess;
using SyreDor.ViewModels;
using DradeZa.Drc;
using DradeZa.Drc.Data.QuantumAQ;
using DradeZa.Drc.DataDirectAcces;
using DradeZa.Quantum.Core;
using DradeZa.Quantum.UILib.BaseView;
using DradeZa.Quantum.UILib.Helpers;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.Versioning;
using System.Security.AccessControl;
using System.Threading;

namespace SyreDor.Events
{
  public class TimingEvents
  {
    #region Member Variables

    /// <summary>
    /// Held around opening and closing the data file so that the two cannot overlap on this
    /// instance.
    /// </summary>
    private readonly Mutex m_Mutex = new Mutex();

    /// <summary>
    /// Null means the dummy session: no lap numbers are computed, and pruning uses the larger dummy
    /// limit.
    /// </summary>
    public MvvmExtCstCompOneHeat m_CurrentHeat;
    private MvvmExtQuantumAQFT_RAW_PULSES m_DrcFile;
    private readonly string m_CompetitionPath = "";
    private string m_FileName = "";

    #endregion Member Variables

    #region Constructors

    /// <summary>
    /// The heat must be stored before ExtendedConstructor is called, because the FileName property
    /// is derived from it. In design mode the method returns at once, so DrcFile and
    /// MyPoolEventMvvmTree stay null.
    /// </summary>
    public TimingEvents(string competitionPath, MvvmExtCstCompOneHeat heat, Boolean fDummy = false)
    {
      if (DesignModeHelper.IsInDesignModeStatic)
        return;

      m_CompetitionPath = competitionPath;
      m_CurrentHeat = heat;
      ExtendedConstructor(FileName, fDummy);
    }

    /// <summary>
    /// Opens the pulse data file of the heat, or the dummy file.
    /// </summary>
    /// <param name="fullPath"></param>
    /// <param name="fDummy"></param>
    private void ExtendedConstructor(string fullPath, bool fDummy)
    {
      try
      {
        m_Mutex.WaitOne(1000);

        m_DrcFile = new MvvmExtQuantumAQFT_RAW_PULSES();
        m_DrcFile.AssociatedTimingEvent = this;

        // The fourth Open argument is "LF#" for a heat file and "T" for the dummy file; the dummy
        // file is always opened under the name "DUMMY", whatever path was passed in.
        string sAppe = "LF#";
        if (fDummy)
        {
          sAppe = "T";
          fullPath = "DUMMY";
        }

        // The object was just created, so this check matters only if the constructor of the file
        // object opens something itself.
        if (!m_DrcFile.IsOpen())
        {
          int res = m_DrcFile.Open(fullPath, "A1_0", "A2_0", sAppe, "PoolEvents", true);
          // A negative code from Open aborts construction; m_FileName is set only after a
          // successful open, so the Close log shows the path that was actually opened.
          if (res < 0)
            throw new Exception("Unable to open Drc data file Error code: " + res);

          m_FileName = fullPath;
          AQDebugAccess.Instance.DebugMessage(DebugCategory.DRCAccess, "********************************************DRC OPEN {0}", fullPath);
        }
      }
      finally
      {
        m_Mutex.ReleaseMutex();
      }
    }

    #endregion Constructors

    #region Proterties

    private MvvmExtCstPoolConfig MyPoolConfig
    {
      get
      {
        return DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.PoolConfig;
      }
    }

    public MvvmExtQuantumAQFT_RAW_PULSES DrcFile
    {
      get
      {
        return m_DrcFile;
      }
      set
      {
        m_DrcFile = value;
      }
    }

    /// <summary>
    /// Builds the path from the competition folder and the race, round and heat ids. For example,
    /// race 3, round 1 and heat 2 give "Evt-3-1-2" under m_CompetitionPath. Without a heat, the
    /// name is "DUMMY".
    /// </summary>
    public string FileName
    {
      get
      {
        if (m_CurrentHeat == null)
          return "DUMMY";

        return System.IO.Path.Combine(m_CompetitionPath, String.Format("Evt-{0}-{1}-{2}", m_CurrentHeat.GetRaceParent().RaceId.Value, m_CurrentHeat.GetRaceParent().RoundId.Value, m_CurrentHeat.HeatId.Value));
      }
    }

    public MvvmExtCstPoolEventsOnePulseObsMapBin MyPoolEventMvvmTree
    {
      get
      {
        if (m_DrcFile == null)
          return null;
        return m_DrcFile.MyPoolEventMvvmTree;
      }
      // The setter dereferences m_DrcFile, so it may only be used while the file is open; the
      // getter returns null instead.
      set
      {
        m_DrcFile.MyPoolEventMvvmTree = value;
      }
    }

    #endregion Proterties

    #region Public Methods

    /// <summary>
    /// Shutdown sequence clear the current window
    /// </summary>
    public void Close()
    {
      try
      {
        m_Mutex.WaitOne(1000);
        // After a first Close the file field is null, so further calls return here and do nothing.
        if (m_DrcFile == null)
          return;

        // The tree is detached before the data is unloaded and disposed; m_DrcFile is cleared last
        // so that a repeated Close stops at the null check.
        MyPoolEventMvvmTree = null;
        m_DrcFile.Data.UnLoad();
        m_DrcFile.Data.Dispose();
        m_DrcFile = null;
        AQDebugAccess.Instance.DebugMessage(DebugCategory.DRCAccess, "********************************************DRC Close {0}", m_FileName);

      }
      finally
      {
        m_Mutex.ReleaseMutex();
      }
    }

    /// <summary>
    /// Returns the sequence id of the new pulse. An armed pulse becomes OFFICIAL_PULSE and is
    /// announced with AQSendMessage; an unarmed one becomes RAW_PULSE and is announced with
    /// AQPostMessage. A recovered start pulse is stored and printed but not announced.
    /// </summary>
    public UInt32 AddRawPulse(TfInputPulseEventArgs pulseInfo, Boolean fArmed, Boolean fRecoveredStartPulse = false)
    {
      var moduleID = MvvmExtCstPoolConfig.GetModuleIdFromInputId(pulseInfo.InputID);
      var contact = MvvmExtCstPoolConfig.GetContact(pulseInfo.InputID);
      var haID = MvvmExtCstPoolConfig.GetHaIdFromInputId(pulseInfo.InputID);
      var haSide = MyPoolConfig.GetHaSide(haID);
      int laneNb = MyPoolConfig.GetLaneNbFromModuleId(moduleID, haSide);
      MvvmExtCstPoolEventsOnePulse ptrNewRawPulse = MyPoolEventMvvmTree.CreateNewPulse();
      ptrNewRawPulse.Armed.Value = fArmed;
      ptrNewRawPulse.InputID.Value = (int)pulseInfo.InputID;
      ptrNewRawPulse.RealPulse.Value = pulseInfo.RealPulse;
      ptrNewRawPulse.TimeOfPulse.Value = pulseInfo.DayTimeAtPulse;
      ptrNewRawPulse.TfTs.Value = false;
      if (fArmed)
        ptrNewRawPulse.PulseType = P_Type.OFFICIAL_PULSE;
      else ptrNewRawPulse.PulseType = P_Type.RAW_PULSE;
      if (m_CurrentHeat != null)
      {
        // With a heat, a Start contact skips pruning, the net time update and the lap lookup;
        // every other contact gets all three. The expected lap comes from the lane on the pulse's
        // side, and Lap is left unset when the lane number has no lane in the heat.
        if (contact != Contact.Start)
        {
          // Remove Pulses
          RemovePulsesIfNotStarted();
          ptrNewRawPulse.CallUpdateNetTime();
          var lane = m_CurrentHeat.GetLane(laneNb);
          if (lane != null)
            ptrNewRawPulse.Lap.Value = lane.GetExpectedLap(haSide);
        }
      }
      else
      {
        // In the dummy session every pulse is given lap 0 and the tree is pruned past 2000
        // entries.
        ptrNewRawPulse.Lap.Value = 0;
        RemovePulsesFromDummy();
      }
      ptrNewRawPulse.UpdatePartialMembers(m_CurrentHeat, MyPoolConfig);
      AQPrinterAccess.Instance.PrintRawNetTime(ptrNewRawPulse);
      // Notify the world of the new pulse
      if (fRecoveredStartPulse==false)
      {
        if (fArmed)
          AQTasksAccess.Instance.AQSendMessage(DRCMsg.PULSE_RECEIVED.ToString(), ptrNewRawPulse.SeqID.Value, 0, null, null,
            MethodBase.GetCurrentMethod().Name, this);
        else
          AQTasksAccess.Instance.AQPostMessage(DRCMsg.PULSE_RECEIVED.ToString(), ptrNewRawPulse.SeqID.Value, 0, null, null,
            DradeZa.Drc.DrcCmd.NOT_USED, MethodBase.GetCurrentMethod().Name, this);
      }
      return ptrNewRawPulse.SeqID.Value;
    }

    /// <summary>
    /// The Add new Raw pulse contructor for Touch Start pulses
    /// </summary>
    /// <param name="pulseInfo"></param>
    /// <returns></returns>
    public UInt32 AddRawPulse(TfTsInputPulseEventArgs pulseInfo)
    {
      if (pulseInfo == null)
        throw new ArgumentNullException("pulseInfo");

      var moduleID = MvvmExtCstPoolConfig.GetModuleIdFromInputId(pulseInfo.InputID);
      var contact = MvvmExtCstPoolConfig.GetContact(pulseInfo.InputID);
      var haID = MvvmExtCstPoolConfig.GetHaIdFromInputId(pulseInfo.InputID);
      var haSide = MyPoolConfig.GetHaSide(haID);
      int laneNb = MyPoolConfig.GetLaneNbFromModuleId(moduleID, haSide);
      MvvmExtCstPoolEventsOnePulse ptrNewRawPulse = MyPoolEventMvvmTree.CreateNewPulse();
      ptrNewRawPulse.Armed.Value = false;
      ptrNewRawPulse.InputID.Value = (int)pulseInfo.InputID;
      ptrNewRawPulse.RealPulse.Value = pulseInfo.RealPulse;
      ptrNewRawPulse.TimeOfPulse.Value = pulseInfo.DayTimeAtPulse;
      ptrNewRawPulse.TfTs.Value = true;
      if (m_CurrentHeat != null)
      {
        RemovePulsesIfNotStarted();
        ptrNewRawPulse.CallUpdateNetTime();
        var lane = m_CurrentHeat.GetLane(laneNb);
        if (lane != null) 
           ptrNewRawPulse.Lap.Value = lane.GetExpectedLap(haSide);
      }
      else
      {
        ptrNewRawPulse.Lap.Value = 0;
        RemovePulsesFromDummy();
      }
      ptrNewRawPulse.UpdatePartialMembers(m_CurrentHeat, MyPoolConfig);
      // Only TouchPad and B1 to B3 are set to RAW_PULSE here; any other contact keeps the type
      // that CreateNewPulse gave the pulse.
      switch (contact)
      {
        case Contact.TouchPad:
        case Contact.B1:
        case Contact.B2:
        case Contact.B3:
          ptrNewRawPulse.PulseType = P_Type.RAW_PULSE;
          break;
      }
      AQPrinterAccess.Instance.PrintRawNetTime(ptrNewRawPulse);
      // Notify the world of the new pulse
      AQTasksAccess.Instance.AQPostMessage(DRCMsg.PULSE_RECEIVED.ToString(), ptrNewRawPulse.SeqID.Value, 0, null, null,
        DradeZa.Drc.DrcCmd.NOT_USED, MethodBase.GetCurrentMethod().Name, this);
      return ptrNewRawPulse.SeqID.Value;
    }

    /// <summary>
    /// Trims the tree only while the heat has a start time object whose Time is not yet positive; a
    /// missing start time object also leaves the tree alone. Once the tree holds more than 1000
    /// pulses, 200 are removed on each call.
    /// </summary>
    private void RemovePulsesIfNotStarted()
    {
      if (m_CurrentHeat != null && m_CurrentHeat.GetStartTime()!=null)
      {
        if (m_CurrentHeat.GetStartTime().Time > 0)
          return;
        if (MyPoolEventMvvmTree.Count > 1000)
        {
          // The first 200 entries in the tree's own order are taken. OrderBy reads its whole
          // source before yielding the first key, so the removals in the loop do not change the
          // sequence being enumerated.
          foreach (var obj in MyPoolEventMvvmTree.Where((c, index) => index < 200).OrderBy(c => c.SeqID.Value).Select(c => c.ObjectInfo.Key))
          {
            MyPoolEventMvvmTree.Remove(MyPoolEventMvvmTree[obj]);
          }
          DrcApp.PostMess(DRCMsg.REFRESH_PULSE_LIST.ToString(), 0, 0, null, this);
        }
      }
    }

    /// <summary>
    /// The same trimming for the dummy session, with a limit of 2000 pulses, so a long idle session
    /// keeps a bounded list.
    /// </summary>
    private void RemovePulsesFromDummy()
    {
      if (m_CurrentHeat == null)
      {
        if (MyPoolEventMvvmTree.Count > 2000)
        {
          foreach (var obj in MyPoolEventMvvmTree.Where((c, index) => index < 200).OrderBy(c => c.SeqID.Value).Select(c => c.ObjectInfo.Key))
          {
            MyPoolEventMvvmTree.Remove(MyPoolEventMvvmTree[obj]);
          }
          DrcApp.PostMess(DRCMsg.REFRESH_PULSE_LIST.ToString(), 0, 0, null, this);
        }
      }
    }

    /// <summary>
    /// Removes only the first backup pulse that matches the lane and lap, even if there are
    /// several. Any exception is logged and not rethrown.
    /// </summary>
    public void RemoveBackupPulseDRC(int lane, int lap)
    {
      try
      {
        if (MyPoolEventMvvmTree.Any(p => p.Lane.Value == lane && p.Lap.Value == lap && p.ContactType.Value == Contact.Backup))
        {
          var tmp = MyPoolEventMvvmTree.Where(ll => ll.Lane.Value == lane && ll.Lap.Value == lap && ll.ContactType.Value == Contact.Backup);
          MyPoolEventMvvmTree.Remove((ulong)tmp.ElementAt(0).SeqID.Value);
          DrcApp.PostMess(DRCMsg.REFRESH_PULSE_LIST.ToString(), 0, 0, null, this);
        }
      }
      catch (Exception ex)
      {
        Misc.LogException(this.GetType().ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name, 0, ex.Message, EventLogEntryType.Error);
      }
    }

    /// <summary>
    /// The given seqId is the lowest starting point, not the id used: the id is increased until it
    /// is free. For example, with 10 passed in and 11 and 12 already in the tree, the new pulse
    /// gets 13, and 13 is returned. A heat must be set, because its lap info is read.
    /// </summary>
    public UInt32 AddBackupPulseDRC(P_Type type, StTime time, int lap, int lane, Contact contact, UInt32 seqId)
    {
      seqId++;
      while (MyPoolEventMvvmTree.ContainsKey(seqId))
      {
        seqId++;
      }

      var backupPulse = MyPoolEventMvvmTree.CreateItem(seqId);
      backupPulse.SeqID.Value = seqId;
      backupPulse.Lap.Value = lap;
      backupPulse.Lane.Value = lane;
      var lapInfo = m_CurrentHeat.LapsInfo.GetLapInfo(lap);

      if (lapInfo != null)
      {
        // Without lap info for this lap, HaSide keeps the value CreateItem gave it, and that value
        // then selects the module and HA id below.
        backupPulse.HaSide.Value = lapInfo.Side;
      }

      backupPulse.ContactType.Value = contact;
      backupPulse.ModuleId.Value = MyPoolConfig.GetModuleIdFromLaneNb(backupPulse.Lane.Value,
                                                                                backupPulse.HaSide.Value);
      backupPulse.HaId.Value = MyPoolConfig.GetHaId(backupPulse.HaSide.Value);

      switch (contact)
      {
        case Contact.TouchPad:
          {
            var inputId = MvvmExtCstPoolConfig.GetInputId(backupPulse.HaId.Value, backupPulse.ModuleId.Value, contact);
            backupPulse.InputID.Value = (int)inputId;
            backupPulse.TfTs.Value = false;
            break;
          }
        case Contact.Start:
          {
            // A start backup pulse uses input id 1, whatever the lane or side is.
            backupPulse.InputID.Value = 1;
            backupPulse.TfTs.Value = false;
            break;
          }
        case Contact.Platform:
        case Contact.B1:
        case Contact.B2:
        case Contact.B3:
          {
            // THESE ARE ALL NO SIDE SPECIFIC INPUTS
            var inputId = MvvmExtCstPoolConfig.GetInputId(backupPulse.HaId.Value, backupPulse.ModuleId.Value, contact, null);
            backupPulse.InputID.Value = (int)inputId;
            backupPulse.TfTs.Value = true;
            break;
          }
        case Contact.Backup:
          {
            // A backup pulse is stored on the B1 input of the lane
            // that belongs to the HaId and ModuleId.
            var inputId = MvvmExtCstPoolConfig.GetInputId(backupPulse.HaId.Value, backupPulse.ModuleId.Value, Contact.B1, null);
            backupPulse.InputID.Value = (int)inputId;
            backupPulse.TfTs.Value = true;
            break;
          }
        // An Invalid contact leaves InputID and TfTs as they were created.
        case Contact.Invalid:
          break;
      }

      backupPulse.TimeOfPulse.Value = time;
      backupPulse.Armed.Value = false;
      backupPulse.RealPulse.Value = false;
      backupPulse.PulseType = type;
      backupPulse.CallUpdateNetTime();
      // No pool configuration is passed here, unlike the live pulse paths.
      backupPulse.UpdatePartialMembers(m_CurrentHeat, null);
      return seqId;
    }

    public UInt32 StartSeqId { get; set; }

    /// <summary>
    /// When StartSeqId names no pulse, including the value 0, the start pulse is searched for once
    /// more; if there is still none, a new StTime with CenthMs precision is returned.
    /// </summary>
    public StTime StartTime
    {
      get
      {
        MvvmExtCstPoolEventsOnePulse startPulse = GetPulse(StartSeqId);
        if (startPulse == null)
        {
          RefreshStartTime();
          startPulse = GetPulse(StartSeqId);
          if (startPulse == null)
            return new StTime(StPrecision.CenthMs);
        }
        return startPulse.TimeOfPulse.Value;
      }
    }

    public void RefreshStartTime()
    {
      // The contact is derived from the input id and TfTs through the pool configuration, not from
      // ContactType. The second OrderByDescending replaces the first as the main key, and because
      // LINQ ordering is stable, pulse time only breaks ties between equal SeqIDs; the highest
      // SeqID comes first.
      var startPulses = MyPoolEventMvvmTree.Where(rawPulse => rawPulse.Armed.Value &&
                                                              MyPoolConfig.GetContactFromIntInputId(rawPulse.InputID.Value, rawPulse.TfTs.Value).
                                                                           Equals(Contact.Start)).
                                                                            OrderByDescending(rawPulse => rawPulse.TimeOfPulse.Value.Time).
                                                                            OrderByDescending(rawPulse => rawPulse.SeqID.Value);

      // The first element in this order, the latest start pulse, gives StartSeqId, as a live
      // start does. StartSeqId is unchanged when there is no start pulse.
      if (startPulses.Count() > 0)
        this.StartSeqId = startPulses.First().SeqID.Value;
    }

    /// <summary>
    /// Selects by the stored ContactType, unlike RefreshStartTime. The highest SeqID among armed
    /// start pulses wins, with time as the tie-breaker, and null is returned when there is none.
    /// </summary>
    public MvvmExtCstPoolEventsOnePulse GetLatestStartPulse()
    {
      var softStart = MyPoolEventMvvmTree.Where(rawPulse => rawPulse.Armed.Value &&
                                              rawPulse.ContactType.Value.Equals(Contact.Start)).
                                              OrderByDescending(rawPulse => rawPulse.TimeOfPulse.Value.Time)
                                              .OrderByDescending(rawPulse => rawPulse.SeqID.Value)
                                              .FirstOrDefault();
      return softStart;
    }

    public MvvmExtCstPoolEventsOnePulse GetPulse(UInt32 seqIq)
    {
      // Zero is treated as "no pulse" and is never looked up.
      if (seqIq == 0)
        return null;
      
      MvvmExtCstPoolEventsOnePulse startPulse = null;
      MyPoolEventMvvmTree.TryGetValue(seqIq, out startPulse);
      return startPulse;
    }

    /// <summary>
    /// Same ordering as GetLatestStartPulse, applied to armed TouchPad pulses.
    /// </summary>
    public MvvmExtCstPoolEventsOnePulse GetLatestFinishPulse()
    {
      var softFinish = MyPoolEventMvvmTree.Where(rawPulse => rawPulse.Armed.Value &&
                                              rawPulse.ContactType.Value.Equals(Contact.TouchPad)).
                                              OrderByDescending(rawPulse => rawPulse.TimeOfPulse.Value.Time).
                                              OrderByDescending(rawPulse => rawPulse.SeqID.Value).
                                              FirstOrDefault();
      return softFinish;
    }

    /// <summary>
    /// Returns the pulses of one input and TfTs flag whose time lies within the window on both
    /// sides of the given pulse, in ascending time order. It returns null when the pulse is not
    /// found or an exception occurs, and an empty list when nothing matches.
    /// </summary>
    public List<MvvmExtCstPoolEventsOnePulse> GetPulsesInWindowList(int inputID, bool fTfTs, int timeWindow, UInt32 currentPulseSeqId)
    {
      try
      {
        var currentPulse = GetPulse(currentPulseSeqId);
        if (currentPulse == null)
          return null;
        StTime upperBoundTime = currentPulse.TimeOfPulse.Value;
        StTime lowerBoundTime = currentPulse.TimeOfPulse.Value;
        StTime highNetLimit = currentPulse.NetTime.Value;
        StTime lowNetLimit  = currentPulse.NetTime.Value;

        // The window is scaled by 1000 for CenthMs and Millisec precision, and left as passed for
        // any other precision. For example, a window of 2 at Millisec precision moves each bound
        // by 2000 in SignedTime units.
        int multiplier = 1;
        switch (upperBoundTime.Precision)
        {
          case StPrecision.CenthMs:
            multiplier = 1000;
            break;
          case StPrecision.Millisec:
            multiplier = 1000;
            break;
          default:
            break;
        }
        timeWindow *= multiplier;
        lowerBoundTime.SignedTime = lowerBoundTime.SignedTime - timeWindow;
        upperBoundTime.SignedTime = upperBoundTime.SignedTime + timeWindow;
        // The net-time limits appear only in the debug messages; the filter uses the time-of-pulse
        // bounds.
        lowNetLimit.SignedTime -= timeWindow;
        highNetLimit.SignedTime += timeWindow;

        var pulsesInWindow = MyPoolEventMvvmTree.Where(rawPulse => rawPulse.InputID.Value.Equals(inputID)
                                                                   && rawPulse.TimeOfPulse.Value >= lowerBoundTime
                                                                   && rawPulse.TimeOfPulse.Value <= upperBoundTime
                                                                   && rawPulse.TfTs.Value == fTfTs).
                                         OrderBy(rawPulse => rawPulse.TimeOfPulse.Value.Time);
        // The query is deferred, so Count and ToList each run the filter again over the tree.
        if (pulsesInWindow.Count() > 0)
        {
          int lane = MyPoolConfig.GetLaneFromIntInputId(inputID, fTfTs);
          Contact contact = MyPoolConfig.GetContactFromIntInputId(inputID, fTfTs);
          AQDebugAccess.Instance.DebugMessage(DebugCategory.ReactionTime,
              "Found {4} pulses between {0} and {1} for {2} lane {3}",
              lowNetLimit.ToString("hh:mm:ss.dc").Trim(),
              highNetLimit.ToString("hh:mm:ss.dc").Trim(),
              contact.ToString(),
              lane.ToString(),
              pulsesInWindow.Count());
        }
        else
        {
          Contact contact = MyPoolConfig.GetContactFromIntInputId(inputID, fTfTs);
          int lane = MyPoolConfig.GetLaneFromIntInputId(inputID, fTfTs);
          AQDebugAccess.Instance.DebugMessage(DebugCategory.ReactionTime,
              "Unable to find pulses between {0} and {1} for {2} lane {3}",
              lowNetLimit.ToString("hh:mm:ss.dc").Trim(),
              highNetLimit.ToString("hh:mm:ss.dc").Trim(),
              contact.ToString(),
              lane.ToString());
        }
        return pulsesInWindow.ToList();
      }
      catch (Exception ex)
      {
        Misc.LogException(this.GetType().ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name,
                                       0, ex.Message, EventLogEntryType.Error);
        return null;
      }
    }

    /// <summary>
    /// Always searches touch-start (TfTs) pulses. Because the list is in ascending time order, its
    /// first element is the earliest pulse in the window; null covers both a failed search and an
    /// empty window.
    /// </summary>
    public MvvmExtCstPoolEventsOnePulse GetEarliestPulse(TfTsInputID inputID, int timeWindow, UInt32 currentPulseSeqId)
    {
      try
      {
        var pulsesInWindow = GetPulsesInWindowList((int)inputID, true, timeWindow, currentPulseSeqId);
        if (pulsesInWindow == null)
          return null;
        if (pulsesInWindow.Count == 0)
          return null;
        var pulse = pulsesInWindow.FirstOrDefault();
        return pulse;
      }
      catch (Exception ex)
      {
        Misc.LogException(this.GetType().ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name,
                                       0, ex.Message, EventLogEntryType.Error);
        return null;
      }
    }

    /// <summary>
    /// Takes the last element of the same ascending list, which is the latest touch-start pulse in
    /// the window.
    /// </summary>
    public MvvmExtCstPoolEventsOnePulse GetLatestPulse(TfTsInputID inputID, int timeWindow, UInt32 curPulseSeqId)
    {
      try
      {
        var pulsesInWindow = GetPulsesInWindowList((int)inputID, true, timeWindow, curPulseSeqId);
        if (pulsesInWindow == null)
          return null;
        if (pulsesInWindow.Count == 0)
          return null;
        var pulse = pulsesInWindow.LastOrDefault();
        return pulse;
      }
      catch (Exception ex)
      {
        Misc.LogException(this.GetType().ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name,
                                       0, ex.Message, EventLogEntryType.Error);
        return null;
      }
    }

    #endregion Public Methods
  
  }
}
